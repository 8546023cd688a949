/*
 * Spins this object about its Z axis at rotationSpeed degrees per second.
 */
using UnityEngine;

public class RotateScript : MonoBehaviour
{
    [SerializeField] private float rotationSpeed;

    void FixedUpdate()
    {
        transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
    }
}
