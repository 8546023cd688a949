/*
 * Moves the object along its right axis at cyanTrailSpeed for cyanTrailDuration seconds after each
 * enable, then hands it back to the boss's pool.
 */
using UnityEngine;

public class TairaCyanTrail : MonoBehaviour
{
    Rigidbody2D rb;
    TairaBossScript tairaBossScript;
    float startTime;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        tairaBossScript = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        startTime = Time.time;
    }

    private void FixedUpdate()
    {
        // Velocity is reapplied every physics step; e.g. enabled at 4 s with a duration of 0.8 s,
        // it returns on the first step at or after 4.8 s.
        if (Time.time < startTime + tairaBossScript.tairaData.cyanTrailDuration)
        {
            rb.velocity = transform.right * tairaBossScript.tairaData.cyanTrailSpeed;
        }
        else
        {
            ReturnToPool();
        }
    }

    void ReturnToPool()
    {
        if (gameObject.activeSelf && tairaBossScript != null)
        {
            tairaBossScript.ReturnToPool(gameObject);
        }
    }
}
