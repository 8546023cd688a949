using UnityEngine;

// ReSharper disable once RedundantUsingDirective
using Debug = System.Diagnostics.Debug;

// ReSharper disable once CheckNamespace
public class OpenUrlScript : MonoBehaviour
{
    public void OpenTargetURL(string url)
    {
        // The URL is passed unchanged to the platform handler, which opens it outside the game.
        Application.OpenURL(url);
    }
}
