/*
 * Exposes a public method that destroys this GameObject.
 */
using UnityEngine;

public class PixelSmokeScript : MonoBehaviour
{
    public void DestroyThis()
    {
        if (gameObject != null) GameObject.Destroy(gameObject);
    }
}
