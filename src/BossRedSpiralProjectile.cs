/*
 * Handles one segment of a pooled spiral attack whose parent object is what the pool activates and
 * returns. Awake remembers the segment's first scale and X offset. OnEnable restores them and
 * clears the parent's Z rotation. Update counts seconds and returns the parent once curveDuration
 * has passed. While overlapping the player hurtbox layer, the segment deals the boss's current
 * damage.
 */
using UnityEngine;

public class BossRedSpiralProjectile : MonoBehaviour
{
    [SerializeField] private GameObject parentObj; // Parent of this prefab
    [SerializeField] private Collider2D hitbox;

    private BossRed bossRed;
    private Vector3 workVector;
    private float startScale, startDistanceFromCenterX;
    private float curveTime, curveDuration;
    private bool touchingGround;
    /// <summary>
    /// Set only after a hit on the player lands. It is cleared when the segment leaves a ground
    /// collider after touching wall or ground, which lets it hit the player again.
    /// </summary>
    private bool alreadyHit;

    private void Awake()
    {
        bossRed = (BossRed)FindObjectOfType(typeof(BossRed));
        startScale = transform.localScale.x;
        startDistanceFromCenterX = transform.localPosition.x;
    }

    private void OnEnable()
    {
        curveTime = 0;
        touchingGround = false;
        alreadyHit = false;
        workVector.Set(parentObj.transform.rotation.eulerAngles.x, parentObj.transform.rotation.eulerAngles.y, 0);
        parentObj.transform.rotation = Quaternion.Euler(workVector);
        workVector.Set(startScale, startScale, 0);
        transform.localScale = workVector;
        workVector.Set(startDistanceFromCenterX, 0, 0);
        transform.localPosition = workVector;
    }

    private void Update()
    {
        curveTime += Time.deltaTime;

        parentObj.transform.rotation = Quaternion.Euler(workVector);
        transform.localScale = workVector;
        transform.localPosition = workVector;

        if (curveTime >= curveDuration)
        {
            ReturnToPool();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("WallTag") || collision.CompareTag("GroundTag"))
        {
            touchingGround = true;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        var collisionDamageable = collision.GetComponent<IDamageable>();

        if (collision.gameObject.layer == (int)Layers.PlayerHurtbox && collisionDamageable != null)
        {
            // Non-player damageables on the hurtbox layer are hit on every physics step they
            // overlap, but the player is hit only until one hit lands.
            if (!collision.CompareTag("PlayerTag") || !alreadyHit)
            {
                // Marks a downward hit when the player's center is on the side the boss is facing.
                if (collision.CompareTag("PlayerTag") && ((collision.bounds.center.x > bossRed.transform.position.x && bossRed.FacingDirection == 1)
                    || (collision.bounds.center.x < bossRed.transform.position.x && bossRed.FacingDirection == -1)))
                {
                    GameMaster.EnemyDownwardsHitOnPlayer = true;
                }
                collisionDamageable.TakeHit(bossRed.BossCurrentDamage, bossRed.FacingDirection, HitEffectsScript.HitEffect.None, hitbox);
                // Because of the HasTakenHit check, a hit the player did not take leaves
                // alreadyHit false, so the next overlap step tries again.
                if (collision.CompareTag("PlayerTag") && collisionDamageable.HasTakenHit)
                {
                    alreadyHit = true;
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (touchingGround && collision.CompareTag("GroundTag"))
        {
            touchingGround = false;
            alreadyHit = false;
        }
    }

    // Called by animation event
    public void ReturnToPool()
    {
        // The parent is returned only if it is still active and a first boss exists, and it goes
        // through the boss found in Awake.
        if (transform.parent.gameObject.activeSelf && BossRed.firstBossRed != null)
        {
            bossRed.ReturnObjectToPool(transform.parent.gameObject);
        }
    }
}
