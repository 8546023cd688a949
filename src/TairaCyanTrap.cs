/*
 * A buried trap that registers itself in the boss's tairaCyanTraps list on enable and removes
 * itself when it erupts through SummonDoveRising. It erupts when the player or a decoy touches it,
 * when TrapTimeOut runs, or when the boss fight ends while it is still active. Eruption enables
 * the activation child, which reads CanDamage when enabled, so every path sets CanDamage before
 * calling SummonDoveRising. After a randomized duration it keeps setting the warning trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class TairaCyanTrap : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private Collider2D thisCollider;
    [SerializeField] private TairaCyanTrapActivation trapActivationScript;
    [SerializeField] private ParticleSystem[] idleParticles;
    /// <summary>
    /// True from enable until eruption; it gates contact damage and the fight-end branch.
    /// </summary>
    bool trapActive;
    float startTime;
    float currentTrapDuration;
    TairaBossScript tairaBoss;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        idleParticles[0].gameObject.SetActive(true);
        trapActive = true;
        anim.SetTrigger("bury");
        tairaBoss.tairaCyanTraps.Add(this);
        // The activation child stays off until eruption, so its OnEnable copies CanDamage at that
        // moment.
        trapActivationScript.gameObject.SetActive(false);
        startTime = Time.time;

        // Varies the base duration by a random fraction, e.g. base 4 with variation 0.25 gives
        // between 3 and 5 seconds.
        currentTrapDuration = tairaBoss.tairaData.cyanTrapDuration + tairaBoss.tairaData.cyanTrapDuration * Random.Range(-tairaBoss.tairaData.cyanTrapDurationMaxVariation, tairaBoss.tairaData.cyanTrapDurationMaxVariation);
    }
    private void Update()
    {
        // When the fight ends, an active trap erupts first, and a later frame, with trapActive now
        // false, returns it to the pool.
        if (!GameMaster.IsFightingBoss)
        {
            if(trapActive)
            {
                SummonDoveRising();
            }
            else
            {
                ReturnToPool();
            }
        }
        else
        {
            // Once the duration has elapsed, the warning trigger is set again on every frame.
            if (Time.time >= startTime + currentTrapDuration)
            {
                anim.SetTrigger("warning");
            }
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (trapActive)
        {
            if (other.CompareTag("PlayerTag") && GameMaster.playerStaticRef.CanTakeHit)
            {
                // Horizontal overlap test: the centres must be no farther apart than the trap's
                // half-width plus half the player's default width, e.g. 0.5 + 0.5 = 1.0.
                if (Mathf.Abs(GameMaster.playerStaticRef.playerCollider.bounds.center.x - thisCollider.bounds.center.x) <= thisCollider.bounds.extents.x + GameMaster.playerStaticRef.PlayerDefaultColliderSize.x * 0.5f)
                {
                    IDamageable charToDamage = other.GetComponent<IDamageable>();
                    if (charToDamage != null)
                    {
                        charToDamage.TakeHit(1, 3, HitEffectsScript.HitEffect.None, thisCollider);
                        // If the player took damage from the contact, the eruption will not damage
                        // them again; otherwise CanDamage keeps its previous value.
                        if (GameMaster.playerStaticRef.HasTakenDamage)
                        {
                            trapActivationScript.CanDamage = false;
                        }
                        SummonDoveRising();
                    }
                }
            }
            else if (other.CompareTag("PlayerDecoyTag"))
            {
                IDamageable charToDamage = other.GetComponent<IDamageable>();
                // The decoy is made hittable before the hit so the contact can land on it.
                other.GetComponent<PlayerPurpleDecoyScript>().SetDecoyCanTakeHitToTrue();
                if (charToDamage != null)
                {
                    charToDamage.TakeHit(1, 3, HitEffectsScript.HitEffect.None, thisCollider);
                    SummonDoveRising();
                }
            }
        }
    }

    /// <summary>
    /// Stops all idle particles, unregisters the trap from the boss, shakes the camera, plays the
    /// eruption sound and enables the activation child, then clears trapActive so contacts stop.
    /// </summary>
    public void SummonDoveRising()
    {
        for (int i = 0; i < idleParticles.Length; i++)
        {
            idleParticles[i].Stop();
        }

        tairaBoss.tairaCyanTraps.Remove(this);
        anim.SetTrigger("tairaExplode");
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.cyanTrapShakeIntensityAndDuration.x, tairaBoss.tairaData.cyanTrapShakeIntensityAndDuration.y, 1);
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_cyan_doveAttack, transform.position);
        trapActivationScript.gameObject.SetActive(true);
        trapActive = false;
    }

    void TrapTimeOut()
    {
        // Enabling damage before eruption lets the activation hit the player once when the trap
        // erupts on its own.
        trapActivationScript.CanDamage = true;
        SummonDoveRising();
    }

    public void ReturnToPool()
    {
        // Returns to the pool only while active and with a boss reference, so repeated calls after
        // deactivation do nothing.
        if (gameObject.activeSelf && tairaBoss != null)
        {
            tairaBoss.ReturnToPool(gameObject);
        }
    }
}
