/*
 * Each spawn moves along its local right at a fixed speed for dungTrailDuration seconds, then
 * clears its trail and returns to the boss's pool.
 */
using UnityEngine;

public class PurpleDungTrailScript : MonoBehaviour
{
    private Rigidbody2D rb;
    private BossPurple bossPurple;
    private float startTime;
    [SerializeField] private TrailRenderer trailRenderer;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        bossPurple = FindObjectOfType<BossPurple>();
        startTime = Time.time;
    }

    private void OnEnable()
    {
        // The timer restarts on every spawn from the pool, not just the first.
        startTime = Time.time;
    }

    private void FixedUpdate()
    {
        if (Time.time < startTime + bossPurple.bossPurpleData.dungTrailDuration)
        {
            // Velocity is reapplied every physics step, which keeps the speed constant.
            rb.velocity = transform.right * bossPurple.bossPurpleData.dungTrailSpeed;
        }
        else
        {
            ReturnToPool();
        }
    }

    private void ReturnToPool()
    {
        // Removes the trail's points so a reused object does not start with its old trail.
        trailRenderer.Clear();
        bossPurple.ReturnObjectToPool(gameObject);
    }
}
