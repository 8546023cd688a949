/*
 * Drives a hovering enemy that fires a projectile at a fixed interval and moves by DOTween tweens.
 * When the dash cooldown has passed it dashes toward a point above the player; otherwise it makes
 * short hops, random or player-ward, whose rays avoid ground-tagged walls. canMoveAgain is cleared
 * when a tween starts and set again in its OnComplete callback, so only one move runs at a time
 * and every cooldown counts from the end of the last move.
 */
using DG.Tweening;
using UnityEngine;

public class TestYellowBoss : MonoBehaviour
{
    [SerializeField] private Collider2D thisCollider;

    [SerializeField] private float dashCooldown = 2f;
    [SerializeField] private float dashDuration = 0.5f;
    /// <summary>
    /// Subtracted from the dash length so the dash stops short of the wall or the aim point.
    /// </summary>
    [SerializeField] private float dashReducedDistanceFromTargetPosition = 1f;

    [SerializeField] private float baseMovementDistance = 2f;
    [SerializeField] private float baseCooldownBetweenMovements = 1f;
    /// <summary>
    /// Fraction of the base cooldown used as random spread; with 1 and 0.1 each cooldown falls
    /// between 0.9 and 1.1 seconds.
    /// </summary>
    [SerializeField] private float cooldownBetweenMovementsRandomMultiplier = 0.1f;
    [SerializeField] private float timeForMovement;

    /// <summary>
    /// Extra ray length past a hop, so a hop is rejected when a wall sits just beyond its end.
    /// </summary>
    [SerializeField] private float addedDistanceToCheckForWallsWhenMoving = 1f;

    /// <summary>
    /// If the player is farther than either limit on its axis, hops head roughly toward the player
    /// instead of any direction.
    /// </summary>
    [SerializeField] private float maxHoverDistanceY;
    [SerializeField] private float maxHoverDistanceX;

    [SerializeField] private float randomAngleToAddOrSubtractWhenPersecuting = 15f;
    /// <summary>
    /// Added to the player's y, so the boss aims above the player.
    /// </summary>
    [SerializeField] private float playerAddedDistanceToFollowOnY = 2f;

    [SerializeField] private Transform auxTransform;
    [SerializeField] private LayerMask whatIsGround;

    [SerializeField] private Player player;

    [SerializeField] private GameObject projectile;
    [SerializeField] private float timeBetweenProjectiles = 1f;

    private float lastProjectileSpawnTime;

    private float lastMovementTime;

    private Rigidbody2D rb;
    private Vector2 targetPosition;

    private float currentMovementCooldown;

    /// <summary>
    /// False while a tween runs; set back in a tween's completion callback, or at once when no hop
    /// direction is found.
    /// </summary>
    private bool canMoveAgain;

    private float lastDashTime;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        player = FindObjectOfType<Player>();

        canMoveAgain = true;

        currentMovementCooldown = baseCooldownBetweenMovements + Random.Range(-baseCooldownBetweenMovements * cooldownBetweenMovementsRandomMultiplier, baseCooldownBetweenMovements * cooldownBetweenMovementsRandomMultiplier);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, targetPosition);
    }

    // Update is called once per frame
    void Update()
    {
        // Fires whatever the movement state; with lastProjectileSpawnTime starting at 0, the first
        // shot comes once Time.time reaches the interval.
        if(Time.time >= lastProjectileSpawnTime + timeBetweenProjectiles)
        {
            Instantiate(projectile, auxTransform.position, Quaternion.Euler(0, 0, 0));

            lastProjectileSpawnTime = Time.time;
        }

        if (canMoveAgain)
        {
            float angle = 0;

            Vector2 playerPosition = new Vector2(player.playerPositionVirtual.position.x, player.playerPositionVirtual.position.y + playerAddedDistanceToFollowOnY);

            // A dash takes priority over a hop whenever its cooldown has passed.
            if (Time.time >= lastDashTime + dashCooldown)
            {
                canMoveAgain = false;

                // Angle in degrees from the boss to the aim point.
                angle = Mathf.Atan2(playerPosition.y - transform.position.y, playerPosition.x - transform.position.x) * Mathf.Rad2Deg;

                // MaxValue means no wall limit, so the Min below picks the target distance when
                // the ray finds no ground-tagged collider.
                float distanceToMove = float.MaxValue;

                RaycastHit2D raycastHit2D = Physics2D.Raycast(transform.position, rotate(Vector2.right, angle), 30f, whatIsGround);

                if (raycastHit2D.collider != null)
                {
                    if (raycastHit2D.collider.CompareTag("GroundTag"))
                    {
                        // Uses the gap between the hit collider and the boss's own collider, not
                        // the ray's hit distance.
                        ColliderDistance2D colliderDistance = raycastHit2D.collider.Distance(thisCollider);

                        distanceToMove = colliderDistance.distance - dashReducedDistanceFromTargetPosition;
                    }
                }

                // Example: wall gap 5, aim point 8 away, reduction 1: min(4, 7) gives a 4-unit
                // dash.
                distanceToMove = Mathf.Min(distanceToMove, Vector2.Distance(transform.position, playerPosition) - dashReducedDistanceFromTargetPosition);

                targetPosition = new Vector2(transform.position.x + (Mathf.Cos(angle * Mathf.Deg2Rad) * distanceToMove),
                                    transform.position.y + (Mathf.Sin(angle * Mathf.Deg2Rad) * distanceToMove));

                // lastDashTime is set on completion, so the dash cooldown counts from the end of
                // the dash.
                transform.DOMove(targetPosition, dashDuration).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    lastDashTime = Time.time;
                    canMoveAgain = true;});
            }
            else if(Time.time >= lastMovementTime + currentMovementCooldown)
            {
                canMoveAgain = false;

                int count = 0;

                bool isOkToMove = false;

                // At most 50 direction tries per hop attempt.
                while(!isOkToMove && count < 50)
                {
                    count++;

                    // Out of hover range on either axis: head at the player with random jitter of
                    // up to plus or minus the persecution angle.
                    if (Mathf.Abs(transform.position.x - playerPosition.x) > maxHoverDistanceX ||
                        Mathf.Abs(transform.position.y - playerPosition.y) > maxHoverDistanceY)
                    {
                        angle = Mathf.Atan2(playerPosition.y - transform.position.y, playerPosition.x - transform.position.x) * Mathf.Rad2Deg + Random.Range(-randomAngleToAddOrSubtractWhenPersecuting, randomAngleToAddOrSubtractWhenPersecuting);
                    }
                    else
                    {
                        angle = Random.Range(0, 360f);
                    }

                    // The ray covers the hop length plus the wall margin.
                    RaycastHit2D raycastHit2D = Physics2D.Raycast(transform.position, rotate(Vector2.right, angle), baseMovementDistance + addedDistanceToCheckForWallsWhenMoving, whatIsGround);

                    if (raycastHit2D.collider != null)
                    {
                        // A hit on a collider without the ground tag still counts as a clear path.
                        if (!raycastHit2D.collider.CompareTag("GroundTag"))
                        {
                            isOkToMove = true;
                        }
                    }
                    else
                    {
                        isOkToMove = true;
                    }
                }

                // No clear direction after 50 tries: restart the hop cooldown without moving.
                if (!isOkToMove)
                {
                    lastMovementTime = Time.time;
                    canMoveAgain = true;
                    
                    return;
                }

                // Example: from (0, 0) at 90 degrees with distance 2 the target is (0, 2).
                targetPosition = new Vector2(transform.position.x + (Mathf.Cos(angle * Mathf.Deg2Rad) * baseMovementDistance),
                                    transform.position.y + (Mathf.Sin(angle * Mathf.Deg2Rad) * baseMovementDistance));

                transform.DOMove(targetPosition, timeForMovement).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    lastMovementTime = Time.time;
                    // A fresh random cooldown is drawn after each finished hop.
                    currentMovementCooldown = baseCooldownBetweenMovements + Random.Range(-baseCooldownBetweenMovements * cooldownBetweenMovementsRandomMultiplier, baseCooldownBetweenMovements * cooldownBetweenMovementsRandomMultiplier);
                    canMoveAgain = true;
                });

            }  
        }
    }

    /// <summary>
    /// Adds angle degrees to vec's direction and returns a unit vector; with Vector2.right it is
    /// simply the direction at that angle.
    /// </summary>
    private Vector2 rotate(Vector2 vec, float angle)
    {
        float auxAngle = Mathf.Atan2(vec.y, vec.x) + angle * Mathf.Deg2Rad;

        return new Vector2(Mathf.Cos(auxAngle), Mathf.Sin(auxAngle));
    }
}
