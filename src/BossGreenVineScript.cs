/*
 * A pooled vine-whip attack. Enabling it plays its sound, re-arms its single player hit and picks
 * the sprite and particle sorting layers from the static lane index, so that index must hold the
 * lane before the vine is activated. While something overlaps the trigger, damageables on the
 * character layer are hit and pushed away along x. The vine disables itself once no boss fight is
 * running, and ReturnToPool hands it back to the boss's shared pool.
 */
using UnityEngine;

public class BossGreenVineScript : MonoBehaviour
{
    private BossGreen bossGreen; // Initialized through an Awake()

    [SerializeField] private Collider2D hitbox;
    [SerializeField] private SpriteRenderer spriteRenderer;

    [SerializeField] private ParticleSystem[] particles;

    public static int vineWhipZone; // Used for the lane on the stage. Static due to being shared value between multiple vines but only one can be used at a time.

    private bool newAttack;

    void Awake()
    {
        bossGreen = FindObjectOfType<BossGreen>();
    }

    private void OnEnable()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_VineWhip, transform.position);

        // Re-armed on each activation so a reused vine can hit the player again.
        newAttack = true;

        // Lanes below 3 draw on the upper-platform layer: zone 2 is upper, zone 3 is lower.
        if (vineWhipZone < 3)
        {
            spriteRenderer.sortingLayerName = bossGreen.bossGreenData.vineWhipUpperPlatformsLayerName;
        }
        else
        {
            spriteRenderer.sortingLayerName = bossGreen.bossGreenData.vineWhipLowerPlatformsLayerName;
        }

        // Particles copy the sprite's layer so they draw with it; entries without a
        // ParticleSystemRenderer are skipped.
        for (int i = 0; i < particles.Length; i++)
        {
            ParticleSystemRenderer partRenderer = particles[i].GetComponent<ParticleSystemRenderer>();

            if (partRenderer != null)
            {
                partRenderer.sortingLayerName = spriteRenderer.sortingLayerName;
            }
        }
    }
    void Update() // Not a bug! no need to cache the gamemaster.
    {
        if (!GameMaster.IsFightingBoss)
            this.gameObject.SetActive(false);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableObject = collision.GetComponent<IDamageable>();
        if (damageableObject != null)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer) // "Hittable" layermask
            {
                // Non-player damageables are hit on every stay callback, but the player only while
                // the attack is armed.
                if (!collision.CompareTag("PlayerTag") || newAttack)
                {
                    int knockbackDirection;
                    int vineDamage = bossGreen.bossGreenData.vineWhipDamage;
                    // Equal x positions push to the left (-1).
                    if (collision.transform.position.x > transform.position.x) 
                        knockbackDirection = 1;
                    else
                        knockbackDirection = -1;

                    damageableObject.TakeHit(vineDamage, knockbackDirection, HitEffectsScript.HitEffect.None, hitbox);

                    // Disarms only when the hit registered, so an ignored hit leaves the attack
                    // live for the next overlap step.
                    if (collision.CompareTag("PlayerTag") && damageableObject.HasTakenHit)
                    {
                        newAttack = false;
                    }
                }
            }
        }
    }

    public void ReturnToPool()
    {
        bossGreen.gameObjectPoolBossGreen.Add(this.gameObject);
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0)); 
        gameObject.SetActive(false);
    }
}
