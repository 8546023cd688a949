/*
 * Spins its object about the z axis every physics step at the rate last set, starting at zero.
 */
using UnityEngine;

public class BossPinkAxisScript : MonoBehaviour
{
    private float currentRotationSpeed;

    void FixedUpdate()
    {
        transform.Rotate(0, 0, currentRotationSpeed * Time.deltaTime);
    }

    public void SetAxisRotationSpeed(float rotationSpeed)
    {
        currentRotationSpeed = rotationSpeed;
    }
}
