/*
 * Runs a vine attack spawned by the boss. Each time it is enabled it clears its player-hit flag,
 * plays a sound and shows its water effects after 0.97 seconds. While something overlaps it, it
 * deals 1 damage to damageable colliders on the character layer. The player is hit at most once
 * per activation, but other targets can be hit on every stay callback. It goes back to the boss
 * pool as soon as no boss fight is active.
 */
using UnityEngine;

public class TairaGreenVine : MonoBehaviour
{
    [SerializeField] Collider2D hitbox;
    [SerializeField] GameObject waterEffects;

    TairaBossScript tairaBoss;
    bool alreadyHit;

    void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        alreadyHit = false;

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_green_vine, transform.position);

        waterEffects.SetActive(false);
        // Water effects start hidden and appear after a fixed delay of 0.97 seconds.
        Invoke(nameof(ActivateWaterEffects), 0.97f);
    }

    void Update()
    {
        if (gameObject.activeSelf && GameMaster.IsFightingBoss == false)
        {
            // Drops any pending delayed return so the vine is not pooled twice once it has already
            // been sent back here.
            CancelInvoke(nameof(ReturnToPool));
            ActuallyReturnToPool();
        }
    }

    public void ActivateWaterEffects()
    {
        waterEffects.SetActive(true);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable idamageable = collision.GetComponent<IDamageable>();
        if (idamageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if (collision.CompareTag("PlayerTag") == false || alreadyHit == false) //so the player isn't hit by this more than once
            {
                idamageable.TakeHit(1, 2, HitEffectsScript.HitEffect.None, hitbox);
                // The flag is only set when the player reports a registered hit, so a hit the
                // player did not take lets the vine try again.
                if (collision.CompareTag("PlayerTag") && idamageable.HasTakenHit)
                {
                    alreadyHit = true;
                }
            }
        }
    }

    public void StartShake()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.yellowMandalaShakeIntensityAndDuration.x, tairaBoss.tairaData.yellowMandalaShakeIntensityAndDuration.y, 0);
    }

    /// <summary>
    /// Waits 2.5 seconds before actually returning to the pool.
    /// </summary>
    void ReturnToPool() { Invoke(nameof(ActuallyReturnToPool), 2.5f); }
    public void ActuallyReturnToPool()
    {
        if (gameObject.activeSelf && tairaBoss != null) { tairaBoss.ReturnToPool(gameObject); }
    }
}
