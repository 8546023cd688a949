/*
 * Switches its GameObject off unconditionally as soon as the component awakes.
 */
using UnityEngine;

public class DeactivateIfNotDevBuild : MonoBehaviour
{
    void Awake() 
    {
        // No check is made; the object is deactivated every time.
        this.gameObject.SetActive(false);    
    }
}
