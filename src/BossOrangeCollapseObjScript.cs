/*
 * Drives a pooled rock that falls onto the arena. OnEnable resets its flags and launches it
 * downward with a random spin direction and sprite variant. OnTriggerStay2D damages characters,
 * the boss shield or the boss body, and calls Explode on those hits and on walls or ground.
 * Explode plays the sound and shake, then freezes the body while the explode animation runs.
 * DestroyThisIfPossible hands the object back to the boss pool.
 */
using UnityEngine;

public class BossOrangeCollapseObjScript : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private ParticleSystem particleTrail;

    private BossOrange bossOrange;
    private bool isExploding;
    private bool alreadyHitPlayer;
    /// <summary>
    /// Static, so all rocks share one value, which is set whenever any rock damages the player.
    /// </summary>
    public static float lastCollapseHitTime;
    private float startingGravityScale;

    public bool HasTakenHit { get; set; }

    private void Awake()
    {
        // A BossOrange must already exist in the scene, because every later step reads its data
        // through this reference.
        bossOrange = FindObjectOfType<BossOrange>();
        // Cached because Explode sets gravity to 0, and OnEnable restores this value when the rock
        // is reused.
        startingGravityScale = rb.gravityScale;
    }

    /// <summary>
    /// The object is reused from a pool, so every per-flight flag is reset here.
    /// </summary>
    private void OnEnable()
    {
        alreadyHitPlayer = false;
        HasTakenHit = false;

        isExploding = false;

        anim.SetBool("explode", false);

        rb.velocity = new Vector2(0, -bossOrange.bossOrangeData.collapseObjStartSpeed);
        rb.gravityScale = startingGravityScale;

        // The integer overload excludes the maximum, so this yields 0 or 1, and the branch below
        // picks each spin direction with equal chance.
        anim.SetInteger("startSpriteModifier", Random.Range(0, 2));

        if (Random.Range(0, 2) == 0)
        {
            rb.angularVelocity = bossOrange.bossOrangeData.collapseObjStartAngularVelocity;
        }

        else
        {
            rb.angularVelocity = -bossOrange.bossOrangeData.collapseObjStartAngularVelocity;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable targetDamageable = collision.GetComponent(typeof(IDamageable)) as IDamageable;

        if (targetDamageable != null)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer) // Player
            {
                // Other characters can be hit on every stay call, but the player can be hit only
                // once per activation.
                if (!collision.CompareTag("PlayerTag") || !alreadyHitPlayer)
                {
                    // Yields -1 when the rock is to the right of the target and 1 otherwise, which
                    // is passed as the hit direction.
                    int num = (transform.position.x > collision.transform.position.x) ? -1 : 1;

                    targetDamageable.TakeHit(bossOrange.bossOrangeData.collapseObjDamageToPlayer, num, HitEffectsScript.HitEffect.None);

                    // Only destroy the projectile if it was really damaging
                    if (targetDamageable.HasTakenHit)
                    {
                        Explode();

                        if (collision.CompareTag("PlayerTag"))
                        {
                            alreadyHitPlayer = true;
                            lastCollapseHitTime = Time.time;
                        }
                    }
                }
            }
            else if (!isExploding)
            {
                // Layers 21 and 17 are compared by raw number. On layer 21, the shield flag and
                // this rock's position are recorded before TakeHit is called, and direction 2 is
                // passed instead of a side.
                if (collision.gameObject.layer == 21)
                {
                    bossOrange.shieldScript.ShieldWasHitByCollapse = true;

                    bossOrange.BossOrangeAttack4.CollapseHitShieldPosition = transform.position;

                    targetDamageable.TakeHit(bossOrange.bossOrangeData.collapseObjDamageToBossShield, 2, HitEffectsScript.HitEffect.None, hitbox);
                    Explode();
                }
                else if (collision.gameObject.layer == 17)
                {
                    targetDamageable.TakeHit(bossOrange.bossOrangeData.collapseObjDamageToBoss, 2, HitEffectsScript.HitEffect.None, hitbox);
                    Explode();
                }
            }
        }
        else if (!isExploding)
        {
            if (collision.CompareTag("WallTag") || collision.CompareTag("GroundTag"))
            {
                Explode();
            }
        }
    }

    private void Explode()
    {
        particleTrail.Stop();

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeCollapseRockExplosion, transform.position);
        bossOrange.gameMaster.QueueShakeCamera(bossOrange.bossOrangeData.orangeCollapseRockScreenShakeIntensity, bossOrange.bossOrangeData.orangeCollapseRockScreenShakeDuration, 0);

        isExploding = true;
        anim.SetBool("explode", true);
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;
        // Zeroing velocity, spin and gravity keeps the explosion animation at the impact point.
        rb.gravityScale = 0;
    }

    private void DestroyThisIfPossible()
    {
        // The activeSelf check stops an already returned rock from being handed to the pool a
        // second time.
        if (gameObject.activeSelf) bossOrange.ReturnObjectToPool(gameObject);
    }
}
