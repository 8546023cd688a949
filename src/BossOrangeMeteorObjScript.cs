/*
 * Drives a pooled meteor that falls along its own downward axis and damages characters it touches,
 * hitting the player at most once per activation. On its first ground contact it stops, plays the
 * explosion animation, particles, shake and sound. At a high enough fight level it also scatters
 * collapse rocks and spawns a collapse wave offset in the boss's facing direction.
 */
using UnityEngine;

public class BossOrangeMeteorObjScript : MonoBehaviour
{
    private Rigidbody2D rb;
    private BossOrange bossOrange;
    private Animator anim;

    private bool isExploding;
    private bool alreadyHit;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        bossOrange = FindObjectOfType<BossOrange>();
    }

    private void OnEnable()
    {
        isExploding = false;
        alreadyHit = false;

        // Moves opposite transform.up at meteorFallSpeed, using the rotation the object has at the
        // moment it is enabled.
        rb.velocity = -1 * bossOrange.bossOrangeData.meteorFallSpeed * transform.up;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable targetDamageable = collision.GetComponent(typeof(IDamageable)) as IDamageable;

        if (targetDamageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            // Other characters take damage on every stay call, but the player takes damage only
            // until one hit succeeds.
            if (!collision.CompareTag("PlayerTag") || !alreadyHit)
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    GameMaster.EnemyDownwardsHitOnPlayer = true;
                }

                targetDamageable.TakeHit(bossOrange.bossOrangeData.meteorDamage, 2, HitEffectsScript.HitEffect.None);

                if (collision.CompareTag("PlayerTag") && targetDamageable.HasTakenHit)
                {
                    alreadyHit = true;
                }

                // Character contact ends the call here, so the ground check runs only for other
                // colliders or once the player has already been hit.
                return;
            }
        }

        if (!isExploding && collision.CompareTag("GroundTag"))
        {
            bossOrange.ActivateRoofRockParticles();
            bossOrange.ActivateRoofDustParticles();

            bossOrange.gameMaster.QueueShakeCamera(bossOrange.bossOrangeData.bossOrangeMeteorShakeIntensity, bossOrange.bossOrangeData.bossOrangeMeteorShakeDuration, 1);

            // With gravity and velocity zeroed, the explosion stays at the point of impact.
            rb.gravityScale = 0;

            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeMeteorExplosion, transform.position);

            isExploding = true;

            anim.SetTrigger("explodeTrigger");
            rb.velocity = Vector2.zero;

            // The passive collapse needs BossFightLevel at or above passiveCollapseMinLvToUse, and
            // the boss must not already be spawning collapse projectiles.
            if (DataSingleton.BossFightLevel >= bossOrange.bossOrangeData.passiveCollapseMinLvToUse && !bossOrange.IsSpawningCollapseProjectiles)
            {
                // The casts truncate toward zero, so for example (2.9, 5.0) becomes a minimum of 2
                // and a maximum of 5.
                bossOrange.SpawnAddedAttackRocks((int)bossOrange.bossOrangeData.meteorCollapseMinAndMaxRocks.x, (int)bossOrange.bossOrangeData.meteorCollapseMinAndMaxRocks.y);

                // First convert the x from local axis to world axis
                Vector2 newPosition = new Vector2(transform.position.x + (bossOrange.bossOrangeData.meteorCollapseWaveOffsets.x * bossOrange.FacingDirection), transform.position.y + bossOrange.bossOrangeData.meteorCollapseWaveOffsets.y);
                AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orange_PassiveCollapse, newPosition);
                // Only the boss's Y rotation is copied, which orients the wave to the boss's
                // facing.
                bossOrange.ActivateObjectFromPool(bossOrange.bossOrangeData.collapseWaveObj, newPosition, Quaternion.Euler(0, bossOrange.transform.rotation.eulerAngles.y, 0));
            }
        }
    }

    public void DestroyThisIfPossible()
    {
        if (gameObject != null && gameObject.activeSelf) bossOrange.ReturnObjectToPool(gameObject);
    }
}
