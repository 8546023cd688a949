/*
 * Looks up and keeps the PurpleBarrelScript on this object or one of its parents when the object
 * awakens.
 */
using UnityEngine;

public class PurpleBarrelGroundColliderScript : MonoBehaviour
{
    private PurpleBarrelScript purpleBarrelScript;

    private void Awake()
    {
        purpleBarrelScript = GetComponentInParent<PurpleBarrelScript>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
    }
}
