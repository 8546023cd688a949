/*
 * A pooled projectile that flies along its right axis at the boss data speed and damages
 * characters it overlaps. It explodes where it hits a character or a wall or ground collider, and
 * goes back to the boss's pool after a timeout if it never explodes. A looping sound is created
 * and attached to the arrow on each enable, and it is stopped and released on explosion or on
 * return. The player can be hit at most once per flight, while other characters can be hit on
 * every stay callback.
 */
using UnityEngine;
using DG.Tweening;
using FMODUnity;
using FMOD.Studio;

public class TairaCyanArrow : MonoBehaviour
{
    Rigidbody2D rb;
    TairaBossScript tairaBoss;
    private Collider2D hitbox;
    [SerializeField] private Transform auxTransform;
    [SerializeField] private Animator anim;
    [SerializeField] private ParticleSystem[] particleSystems;

    /// <summary>
    /// Seconds of flight before an unexploded arrow returns to the pool; the check runs only while
    /// not exploding.
    /// </summary>
    [SerializeField] float arrowMaxDuration = 1.5f;

    /// <summary>
    /// Recomputed per hit: 2 when the arrow is nearly stopped, otherwise -1 or 1 by the side of
    /// contact.
    /// </summary>
    int projectileDirection = 0;
    private bool isExploding;
    private bool alreadyHit;
    private float startTime;

    public EventInstance arrowLoopSound;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        tairaBoss = FindObjectOfType<TairaBossScript>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        anim.ResetTrigger("explosion");
        isExploding = false;
        alreadyHit = false;
        startTime = Time.time;

        // Releases a loop left valid from a previous use before creating a new one, so a reused
        // pooled arrow does not keep its old loop.
        if (arrowLoopSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(arrowLoopSound);
        }
        arrowLoopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyanBasicArrowLoop);
        // Attaching ties the sound's position to the arrow while it flies.
        RuntimeManager.AttachInstanceToGameObject(arrowLoopSound, gameObject, false);
        arrowLoopSound.start();
    }

    private void FixedUpdate()
    {
        if (!isExploding)
        {
            // Velocity is reapplied every physics step; e.g. enabled at time 10 with the default
            // 1.5 s, it returns at 11.5.
            rb.velocity = transform.right * tairaBoss.tairaData.cyanArrowSpeed;
            if (Time.time >= startTime + arrowMaxDuration)
            {
                ReturnToPool();
            }
        }
        else
        {
            // Holds the arrow in place while the explosion animation plays.
            rb.velocity = Vector2.zero;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable charToDamage = collision.GetComponent<IDamageable>();
        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && charToDamage != null)
        {
            if (!collision.CompareTag("PlayerTag") || !alreadyHit)
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    // Flags a downward hit when the point on the player's collider closest to the
                    // arrow lies on its top edge, e.g. centre y 2 and extent 1 gives a threshold
                    // of 2.99.
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }
                // An arrow that has not exploded but moves at 0.1 or less horizontally reports
                // direction 2 instead of a side.
                if (!isExploding && Mathf.Abs(rb.velocity.x) <= 0.1f)
                {
                    projectileDirection = 2;
                }
                else
                {
                    // The side comes from the contact point nearest auxTransform compared with the
                    // arrow's own x.
                    if (collision.ClosestPoint(auxTransform.position).x > transform.position.x)
                    {
                        projectileDirection = 1;
                    }
                    else
                    {
                        projectileDirection = -1;
                    }
                }

                charToDamage.TakeHit(1, projectileDirection, HitEffectsScript.HitEffect.None);
                // Only a registered hit closes the player gate and triggers the explosion, so an
                // unregistered hit lets the arrow keep flying.
                if (charToDamage.HasTakenHit)
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        alreadyHit = true;
                    }

                    if (!isExploding)
                    {
                        // Explodes at the point on the target nearest the arrow, without water
                        // effects.
                        Explode(collision.ClosestPoint(transform.position), false);
                    }
                }
            }
        }
        else
        {
            // Any other collider tagged as wall or ground explodes the arrow once, with water
            // effects.
            if (!isExploding)
            {
                if (collision.CompareTag("WallTag") || collision.CompareTag("GroundTag"))
                {
                    Explode(collision.ClosestPoint(auxTransform.position), true);
                }
            }
        }
    }

    /// <summary>
    /// Stops the particles and the loop sound, freezes the arrow at the impact point, queues a
    /// camera shake (x intensity, y duration) and starts the explosion animation. Setting
    /// isExploding here stops further movement, the timeout and repeat explosions.
    /// </summary>
    void Explode(Vector2 position, bool waterEffects)
    {
        for(int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }

        if (arrowLoopSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(arrowLoopSound);
        }

        rb.velocity = Vector2.zero;
        isExploding = true;
        gameObject.transform.position = position;

        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.cyanArrowShakeIntensityAndDuration.x, tairaBoss.tairaData.cyanArrowShakeIntensityAndDuration.y, 0);

        anim.SetTrigger("explosion");
        if (waterEffects)
        {
            // The water effect is spawned at the impact x but at a fixed y of 0.
            tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.cyanArrowWaterEffectsObj, new Vector2(position.x, 0), Quaternion.Euler(0, 0, 0));
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_cyan_arrow_impact, transform.position);
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyanBasicArrowExplosion, transform.position);
        }
    }

    void ReturnToPool()
    {
        // The guard makes the return happen only while the arrow is still active and the boss
        // reference exists.
        if (gameObject.activeSelf && tairaBoss != null)
        {
            if (arrowLoopSound.isValid())
            {
                AudioSingletonScript.Instance.StopAndReleaseEventInstance(arrowLoopSound);
            }
            tairaBoss.ReturnToPool(gameObject);
        }
    }
}
