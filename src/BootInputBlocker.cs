/*
 * Start and Update have empty bodies, so this component performs no work of its own.
 */
using UnityEngine;

public class BootInputBlocker : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        
    }
}
