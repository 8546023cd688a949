/*
 * Moves a pooled trail object along its local right axis at a fixed speed and returns it to the
 * boss's pool once its duration has passed since it was enabled. Velocity is reapplied on each
 * physics step.
 */
using UnityEngine;

public class CyanTrailScript : MonoBehaviour
{
    private Rigidbody2D rb;
    private BossCyan bossCyan;

    private float startTime;
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        bossCyan = FindObjectOfType<BossCyan>();
    }
    private void OnEnable()
    {
        startTime = Time.time;
    }

    private void FixedUpdate()
    {
        if(Time.time < startTime + bossCyan.bossCyanData.arrowTrailDuration)
        {
            rb.velocity = transform.right * bossCyan.bossCyanData.arrowTrailSpeed ;
            
        }
        else
        {
           ReturnToPool();
        }
    }

    private void ReturnToPool()
    {
        // The activeSelf check keeps the object from being added to the pool twice.
        if (gameObject.activeSelf)
        {
            bossCyan.gameObjectPoolBossCyan.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0,0,0));
        }
    }
}
