using UnityEngine;

// ReSharper disable once RedundantUsingDirective
using Debug = System.Diagnostics.Debug;

// ReSharper disable once CheckNamespace
public class PaperGeyserScript : MonoBehaviour
{
    
}
