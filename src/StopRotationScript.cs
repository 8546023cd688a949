/*
 * Forces the object's world rotation back to zero on every Update, cancelling rotation inherited
 * from a parent.
 */
using UnityEngine;

public class StopRotationScript : MonoBehaviour
{
    void Update()
    {
        transform.rotation = Quaternion.Euler(0, 0, 0);
    }
}
