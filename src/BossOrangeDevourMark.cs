/*
 * Steers a marker toward a point above the player by setting its Rigidbody2D velocity every frame,
 * with speed proportional to the remaining distance.
 */
using UnityEngine;

public class BossOrangeDevourMark : MonoBehaviour
{
    private Vector2 workVector;
    private BossOrange bossOrange;
    [SerializeField] private Rigidbody2D rb;

    private void Awake()
    {
        bossOrange = FindObjectOfType<BossOrange>();
    }

    private void Update()
    {
        // Vector used to reference the target position
        workVector.Set(bossOrange.Player.playerPositionVirtual.position.x, bossOrange.Player.playerPositionVirtual.position.y + bossOrange.bossOrangeData.devourReadyMarkHeightFromPlayer);

        float angle = Mathf.Atan2(workVector.y - transform.position.y, workVector.x - transform.position.x);

        // InverseLerp clamps to 0..1, so speed rises with distance up to
        // devourReadyMarkMaxDistanceToLerp. For example, with a maximum of 2, a gap of 1 gives
        // half of devourReadyMarkFollowSpeed.
        float lerpMultiplier = Mathf.Lerp(0, bossOrange.bossOrangeData.devourReadyMarkFollowSpeed, Mathf.InverseLerp(0, bossOrange.bossOrangeData.devourReadyMarkMaxDistanceToLerp, Vector2.Distance(transform.position, workVector)));

        workVector.Set(lerpMultiplier * Mathf.Cos(angle), lerpMultiplier * Mathf.Sin(angle));

        rb.velocity = workVector;
    }
}
