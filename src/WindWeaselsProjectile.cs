/*
 * Drives a pooled projectile for the wind weasels minigame, reading its speed, damage and pool
 * list from the WindWeaselsScript found in the scene. OnEnable resets it and launches it along its
 * right axis with a looping sound. OnTriggerStay2D damages targets or hits walls and ground, and
 * Explode then either ends the minigame with a short fade or, on a parry, shows parry effects.
 * Both paths end in ReturnToPool, which puts the object back into the pool list.
 */
using UnityEngine;
using FMODUnity;

public class WindWeaselsProjectile : MonoBehaviour
{
    #region Variables and Components

    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private GameObject parryEffects;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private ParticleSystem[] activeParticles;
    [SerializeField] private float maxProjectileDuration = 2.0f;
    [SerializeField] private float delayToReturnToPool = 2.0f;
    [SerializeField] private float fadeDuration = 0.5f;

    [SerializeField] private EventReference projectileSound;
    [SerializeField] private EventReference parrySound;
    /// <summary>
    /// One sound instance is kept per pooled object and reused across activations; it is created
    /// only when it is not already valid.
    /// </summary>
    private FMOD.Studio.EventInstance soundInstance;

    private WindWeaselsScript windWeasels;

    private bool isFading;
    /// <summary>
    /// Limits the player to one hit per launch; other damageable targets are not limited by it.
    /// </summary>
    private bool alreadyHit;
    private float startTime;
    #endregion

    private void Awake()
    {
        windWeasels = FindObjectOfType<WindWeaselsScript>();
    }

    private void OnEnable()
    {
        for (int i = 0; i < activeParticles.Length; i++)
        {
            activeParticles[i].Play();
        }
        isFading = false;
        startTime = Time.time;
        alreadyHit = false;
        rb.velocity = (transform.right * windWeasels.projectileSpeed);
        parryEffects.SetActive(false);
        // Pooling leaves the sprite at the alpha it faded to, so full opacity is restored here.
        spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, 1);

        if (!soundInstance.isValid())
        {
            soundInstance = AudioSingletonScript.Instance.CreateEventInstance(projectileSound);
        }
        RuntimeManager.AttachInstanceToGameObject(soundInstance, gameObject, false);
        soundInstance.start();
    }

    private void Update()
    {
        // No timeout check runs while a parry is showing; that path returns to the pool through
        // Invoke.
        if (isFading == false && !parryEffects.activeInHierarchy)
        {
            if (Time.time >= startTime + maxProjectileDuration || !windWeasels.minigameActive)
            {
                Explode(false);
                return;
            }
        }
        if (isFading)
        {
            // startTime was reset by Explode, so alpha falls from 1 to 0 over fadeDuration. With
            // 0.5 s, the alpha 0.25 s after the explosion is 0.5.
            spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, Mathf.InverseLerp((startTime + fadeDuration), startTime, Time.time));
            if (Time.time >= (startTime + fadeDuration))
            {
                ReturnToPool();
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!isFading)
        {
            IDamageable entity = collision.GetComponent<IDamageable>();
            // Damage needs a damageable object on the character layer; the player is skipped once
            // alreadyHit is set.
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && entity != null && (!collision.CompareTag("PlayerTag") || alreadyHit == false))
            {
                //Downwards hit
                if (collision.CompareTag("PlayerTag"))
                {
                    // Counts as a downward hit when the player's nearest point to the hitbox
                    // centre lies within 0.01 of the top of the player's collider.
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + (collision.bounds.extents.y - 0.01f))
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }
                int hitDirection;
                // Near-zero horizontal speed reports direction 2; otherwise the sign shows which
                // side of the projectile the target is on.
                if (Mathf.Abs(rb.velocity.x) <= 0.1f) //Vertical hit
                {
                    hitDirection = 2;
                }
                else if (collision.ClosestPoint(transform.position).x > transform.position.x)
                {
                    hitDirection = 1;
                }
                else
                {
                    hitDirection = -1;
                }

                if (collision.CompareTag("PlayerTag") && GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth > 0)
                {
                    GameMaster.playerStaticRef.SetCanTakeHitTo(true);
                }
                entity.TakeHit(windWeasels.projectileDamage, hitDirection, HitEffectsScript.HitEffect.GuardBreakOnPlayer, hitbox);
                // A damageable target that refuses the hit makes the projectile return without
                // exploding, so it also skips the wall and ground check.
                if (entity.HasTakenHit)
                {
                    bool hitCancelled = false;
                    if (collision.CompareTag("PlayerTag"))
                    {
                        alreadyHit = true;
                        if (GameMaster.playerStaticRef.ShieldState.currentShieldModifier == PlayerShieldState.ShieldModifier.parry)
                        {
                            hitCancelled = true;
                        }
                    }
                    Explode(hitCancelled);
                    return;
                }
                return;
            }
            if (collision.CompareTag("WallTag") || collision.CompareTag("GroundTag"))
            {
                Explode(false);
            }
            return;
        }
    }

    private void Explode(bool attackWasParried)
    {
        soundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        // Restarts the clock so the fade in Update measures from the explosion.
        startTime = Time.time;
        for (int i = 0; i < activeParticles.Length; i++)
        {
            activeParticles[i].Stop();
        }
        if (attackWasParried == false)
        {
            rb.velocity = (windWeasels.projectileHitSpeedMultiplier * windWeasels.projectileSpeed * transform.right);
            // A failed hit ends the minigame, while the projectile keeps flying at a scaled speed
            // as it fades.
            windWeasels.EndMinigame(false);
            isFading = true;
        }
        else
        {
            rb.velocity = Vector2.zero;
            spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, 0);
            // A parried shot is hidden and moved to the player's position so the parry effects
            // play there.
            transform.SetPositionAndRotation(GameMaster.playerStaticRef.playerPositionVirtual.position, Quaternion.Euler(Vector3.zero));
            parryEffects.SetActive(true);
            AudioSingletonScript.Instance.PlayOneShot(parrySound, transform.position);
            Invoke(nameof(ReturnToPool), delayToReturnToPool);
        }
    }

    private void ReturnToPool()
    {
        // The active check keeps a second call from adding the same object to the pool twice.
        if (gameObject.activeSelf)
        {
            windWeasels.objectPool.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }
}
