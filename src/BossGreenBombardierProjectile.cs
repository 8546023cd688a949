/*
 * Drives a pooled bomb lobbed by the green boss. On each enable it picks a landing point near the
 * first enemy target, snaps it onto the nearest spawn zone, and tweens there in an arc. After a
 * delay its trigger damages characters it touches. A successful hit or the end of the jump starts
 * the explode animation, and ReturnToPool hands the object back to the boss's pool. All per-flight
 * state is reset in OnEnable, so the same object can be reused.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class BossGreenBombardierProjectile : MonoBehaviour
{
    /// <summary>
    /// Found once in Awake; every later step reads its tuning from bossGreen.bossGreenData and
    /// returns the object through it.
    /// </summary>
    private BossGreen bossGreen;

    /// <summary>
    /// Limits the player to one hit per activation; other damageables have no such limit.
    /// </summary>
    private bool alreadyHit;

    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Animator anim;

    [SerializeField] private ParticleSystem[] explosionParticles;

    /// <summary>
    /// Set by Explode so that a hit during the explosion does not start it again.
    /// </summary>
    private bool isExploding;
    /// <summary>
    /// Jump tween started in OnEnable; cleared in its completion callback so
    /// KillCurrentTweenIfNotNull skips it afterwards.
    /// </summary>
    private Tween currentTween;

    /// <summary>
    /// Reused buffer: first holds the aimed target, then the clamped drop point.
    /// </summary>
    private Vector2 workVector;

    /// <summary>
    /// Stays false until bombardierProjectileDelayForDamage seconds after startTime, as checked in
    /// Update.
    /// </summary>
    private bool canDealDamage;
    private float startTime;

    private void Awake()
    {
        bossGreen = (BossGreen)FindObjectOfType(typeof(BossGreen));
    }
    void OnEnable()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Bombardier_Projectile_Cast, transform.position);

        alreadyHit = false;
        isExploding = false;

        canDealDamage = false;
        startTime = Time.time;

        // Aim point: the first target's X plus a random offset within
        // ±bombardierMaxTargetRandomOffsetX, and its Y raised by spiderTargetAddedY.
        workVector.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x + UnityEngine.Random.Range(-bossGreen.bossGreenData.bombardierMaxTargetRandomOffsetX, bossGreen.bossGreenData.bombardierMaxTargetRandomOffsetX), GameMaster.CurrentTargetForEnemiesList[0].position.y + bossGreen.bossGreenData.spiderTargetAddedY);

        //Find closest spawn zone
        int indexOfClosestZone = 0;
        // Each zone is read as a horizontal segment from x to y at height z. The aim point is
        // clamped onto each segment, and the zone with the nearest clamped point wins. Zone 0 is
        // the starting candidate, so the loop skips it, and on a tie the earlier zone stays.
        // Example: aim (5, 2); zone 0 spans 0..3 at 0, giving (3, 0) at about 2.83; zone 1 spans
        // 4..8 at 1, giving (5, 1) at 1, so zone 1 is picked.
        for (int i = 0; i < bossGreen.bossGreenData.spawnZones.Length; i++)
        {
            if (i == 0)
            {
                continue;
            }

            if (Vector2.Distance(new Vector2(Mathf.Clamp(workVector.x, bossGreen.bossGreenData.spawnZones[indexOfClosestZone].x, bossGreen.bossGreenData.spawnZones[indexOfClosestZone].y), bossGreen.bossGreenData.spawnZones[indexOfClosestZone].z), workVector) > Vector2.Distance(new Vector2(Mathf.Clamp(workVector.x, bossGreen.bossGreenData.spawnZones[i].x, bossGreen.bossGreenData.spawnZones[i].y), bossGreen.bossGreenData.spawnZones[i].z), workVector))
            {
                indexOfClosestZone = i;
            }
        }
        //Set drop position
        workVector.Set(Mathf.Clamp(workVector.x, bossGreen.bossGreenData.spawnZones[indexOfClosestZone].x, bossGreen.bossGreenData.spawnZones[indexOfClosestZone].y), bossGreen.bossGreenData.spawnZones[indexOfClosestZone].z);

        //Move the bomb
        float jumpDuration = bossGreen.bossGreenData.bombardierProjectileTweenBaseDuration + Vector2.Distance(workVector, transform.position) * bossGreen.bossGreenData.bombardierProjectileTweenDurationByDistance;
        // Duration is the base plus distance times the per-distance factor, e.g. base 0.4 with
        // factor 0.1 over 6 units gives 1.0 s. The tween makes a single linear arc of
        // bombardierProjectileJumpHeight, and landing explodes the bomb.
        currentTween = transform.DOJump(workVector, bossGreen.bossGreenData.bombardierProjectileJumpHeight, 1, jumpDuration).SetEase(Ease.Linear).OnComplete(delegate
        {
            Explode();
            currentTween = null;
        });

        //Change particles sorting layer
        for (int i = 0; i < explosionParticles.Length; i++)
        {
            // Zones with index below 3 draw the explosion on the "Player" sorting layer, the rest
            // on "Foreground".
            if (indexOfClosestZone < 3)
            {
                explosionParticles[i].GetComponent<ParticleSystemRenderer>().sortingLayerName = "Player";
            }
            else
            {
                explosionParticles[i].GetComponent<ParticleSystemRenderer>().sortingLayerName = "Foreground";
            }
        }
    }

    void Update()
    {
        // One-way switch that stays on until OnEnable resets it.
        if (!canDealDamage && Time.time >= startTime + bossGreen.bossGreenData.bombardierProjectileDelayForDamage)
        {
            canDealDamage = true;
        }
    }

    /// <summary>
    /// Runs every physics step while overlapping, so non-player damageables can be hit repeatedly.
    /// Only objects on the character layer with an IDamageable are hit.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (canDealDamage)
        {
            IDamageable thisIDamageable = collision.GetComponent<IDamageable>();
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && thisIDamageable != null)
            {
                if (!collision.CompareTag("PlayerTag") || (collision.CompareTag("PlayerTag") && alreadyHit == false))
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        // Flags a downward hit when the point of the player's collider nearest the
                        // hitbox centre lies at the collider's top edge, within 0.01.
                        if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                        {
                            GameMaster.EnemyDownwardsHitOnPlayer = true;
                        }
                    }
                    int damageToApply = bossGreen.bossGreenData.bombardierDamage;
                    int hitDirection;
                    // Knockback points away from the bomb: right if the target's centre is to its
                    // right, otherwise left.
                    if (collision.bounds.center.x > transform.position.x)
                    {
                        hitDirection = 1;
                    }
                    else
                    {
                        hitDirection = -1;
                    }
                    thisIDamageable.TakeHit(damageToApply, hitDirection, HitEffectsScript.HitEffect.None, null);
                    // Only a hit the target accepted sets alreadyHit and starts the explosion.
                    if (thisIDamageable.HasTakenHit)
                    {
                        if (collision.CompareTag("PlayerTag"))
                        {
                            alreadyHit = true;
                        }
                        if (!isExploding)
                        {
                            Explode();
                        }
                    }
                }
            }
        }
    }

    void Explode()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Bombardier_Projectile_Explode, transform.position);
        // Stops the jump so the bomb explodes where it struck instead of flying on to the drop
        // point.
        KillCurrentTweenIfNotNull();
        isExploding = true;
        anim.SetTrigger("explode");
    }

    void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
        }
    }
    /// <summary>
    /// Does nothing if the object is already inactive, so repeated calls do not return it twice.
    /// </summary>
    public void ReturnToPool()
    {
        if (gameObject != null && gameObject.activeSelf == true)
        {
            bossGreen.ReturnObjectToPool(gameObject);
        }
    }
}
