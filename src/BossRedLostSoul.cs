/*
 * Drives one pooled lost soul that drifts upward until it ends in one of two ways. While it is
 * unfinished, FixedUpdate pushes it up at the boss data's rise speed. Update ends it when the boss
 * fight is over or when the soul reaches the rise height. Rise counts the soul with the boss and
 * plays the rise trigger, while SoulDestroyedByPlayer plays the destroy trigger. Both set
 * isFinishing, which stops motion and blocks any further ending until ReturnToPool hands the
 * object back.
 */
using UnityEngine;

public class BossRedLostSoul : MonoBehaviour, IDamageable
{
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Animator anim;
    [SerializeField] private HitEffectsScript hitEffectsScript;
    [SerializeField] private Collider2D thisCollider;

    public bool HasTakenHit { get ; set ; }
    public bool CanTakeHit { get; set; }

    private Vector2 workVector;
    /// <summary>
    /// Reset in OnEnable so a reused pooled soul starts live again; once true, hits, height checks
    /// and upward velocity are all ignored.
    /// </summary>
    private bool isFinishing;

    private void OnEnable()
    {
        isFinishing = false;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.red_LostSouls_Surge, transform.position);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (!isFinishing)
        {
            // Dash attacks and player projectiles send the soul up and count it, as if it had
            // reached the height; any other hit, including one with a null attacker, dissipates
            // it.
            if (attackerCollider != null && (attackerCollider.gameObject.layer == (int)Layers.PlayerDashAttack || attackerCollider.gameObject.layer == (int)Layers.PlayerProjectile))
            {
                Rise(true);
            }
            else
            {
                hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, thisCollider, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
                SoulDestroyedByPlayer();
            }
        }
    }

    private void SoulDestroyedByPlayer()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.red_LostSouls_Dissipate, transform.position);
        anim.SetTrigger("destroy");
        isFinishing = true;
    }

    public void Rise(bool alsoActivateSkyEffect)
    {
        if (alsoActivateSkyEffect)
        {
            // The sky effect is placed at the camera and parented to it, keeping only the soul's Y
            // rotation.
            BossRed.firstBossRed.ActivateObjectFromPool(BossRed.firstBossRed.bossRedData.lostSoulsAscendEffect,
                Camera.main.transform.position,
                Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0),
                Camera.main.transform);
        }
        anim.SetTrigger("rise");
        isFinishing = true;
        BossRed.firstBossRed.IncreaseLostSoulCount();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.red_LostSouls_Ascend, transform.position);
    }

    private void Update()
    {
        if (!isFinishing)
        {
            if (!GameMaster.IsFightingBoss)
            {
                SoulDestroyedByPlayer();
            }
            else if (transform.position.y >= BossRed.firstBossRed.bossRedData.lostSoulsHeightToRise)
            {
                Rise(true);
            }
        }
    }

    private void FixedUpdate()
    {
        if (!isFinishing)
        {
            workVector.Set(0, BossRed.firstBossRed.bossRedData.lostSoulsRiseSpeed);
        }
        else
        {
            // Zero velocity holds the soul in place while its rise or destroy animation plays.
            workVector.Set(0, 0);
        }

        rb.velocity = workVector;
    }

    // Called by animation event
    public void ReturnToPool()
    {
        BossRed.firstBossRed.ReturnObjectToPool(gameObject);
    }
}
