/*
 * Pooled beetle projectile that flies along its local right axis, at the speed in the boss data,
 * on each physics step. It explodes after one second, when no boss fight is on, on touching a
 * wall, or after landing a hit on a damageable character. Exploding freezes it and plays the
 * explode animation, and ReturnToPool hands it back to the boss pool. The beetle's NewAttack flag
 * is shared state: the player can be hit only while it is set, and a hit on the player clears it.
 */
using UnityEngine;

public class BossGreenBeetleProjectile : MonoBehaviour
{
    private BossGreenBigBeetle bigBeetle;
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Animator anim;

    private float startTime;
    private bool isExploding;

    private void Awake()
    {
        bigBeetle = FindObjectOfType<BossGreenBigBeetle>();
    }

    void OnEnable()
    {
        // Pooled instances are reused, so this state is reset on every activation.
        isExploding = false;
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isExploding)
        {
            // A projectile enabled at t = 10 explodes on the first frame where Time.time is at or
            // past 11.
            if (GameMaster.IsFightingBoss == false || Time.time >= startTime + 1)
            {
                Explode();
            }
        }
    }

    private void FixedUpdate()
    {
        if (isExploding)
        {
            rb.velocity = Vector2.zero;
            return;
        }

        rb.velocity = transform.right * bigBeetle.BossGreen.bossGreenData.bigBeetleProjectileSpeed;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!isExploding)
        {
            IDamageable target;
            target = collision.GetComponent<IDamageable>();

            // Other characters can be hit at any time; the player only while NewAttack is set.
            if (target != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && (!collision.gameObject.CompareTag("PlayerTag") || bigBeetle.NewAttack))
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // Counts as a hit from above when the contact point lies within 0.01 of the
                    // player's top edge. For example, a center y of 2 and an extent of 0.5 give a
                    // threshold of 2.49.
                    if (collision.ClosestPoint(this.hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int knockbackDirection;
                int damage = bigBeetle.BossGreen.bossGreenData.bigBeetleProjectileDamage;

                // The knockback side is found from the beetle's position, not from this
                // projectile's.
                if (collision.transform.position.x > bigBeetle.transform.position.x)
                {
                    knockbackDirection = 1;
                }
                else
                {
                    knockbackDirection = -1;
                }

                target.TakeHit(damage, knockbackDirection, HitEffectsScript.HitEffect.None, hitbox);

                // If the target did not register the hit, the projectile keeps flying.
                if (target.HasTakenHit)
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        bigBeetle.NewAttack = false;
                    }
                    Explode();
                }
            }
            else if (collision.CompareTag("WallTag"))
            {
                Explode();
            }
        }
    }

    private void Explode()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Beetle_Projectile_Explode, transform.position);
        isExploding = true;
        anim.SetTrigger("explode");
    }

    private void ReturnToPool()
    {
        // Clearing the trigger keeps a reused instance from replaying the explosion.
        anim.ResetTrigger("explode");
        bigBeetle.BossGreen.ReturnObjectToPool(gameObject);
    }
}
