/*
 * Moves a pooled arrow straight along its local right axis at the speed set in the boss data, with
 * a looping sound attached while it flies. Unless it has exploded first, it returns to the pool
 * after arrowMaxDuration seconds. Contact with a damageable on the character layer deals damage
 * and, when the hit lands, explodes the arrow at the contact point; wall or ground contact also
 * explodes it. While exploding it stands still but can still damage characters it overlaps,
 * landing on the player at most once per activation.
 */
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class CyanBasicProjectileScript : MonoBehaviour // Script for a basic homing arrow shot with the bow (central section attack, every cycle 1st or 3rd step)
{
    private Rigidbody2D rb;
    private Collider2D hitbox;
    private BossCyan bossCyan;

    /// <summary>
    /// Lifetime in seconds, measured from startTime, after which an arrow that has not exploded
    /// returns to the pool.
    /// </summary>
    [SerializeField] private float arrowMaxDuration = 1.5f;

    [SerializeField] private Transform auxTransform;
    [SerializeField] private Animator anim;
    [SerializeField] private ParticleSystem[] particleSystems;

    private int projectileDirection;
    /// <summary>
    /// Set only by Explode and cleared on enable; it freezes movement, stops the lifetime check and
    /// prevents a second explosion.
    /// </summary>
    private bool isExploding;
    /// <summary>
    /// Set after a landed hit on the player so later trigger stays skip the player; other
    /// damageables are not limited.
    /// </summary>
    private bool alreadyHit;
    private float startTime;

    public EventInstance arrowLoopSound;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        bossCyan = FindObjectOfType<BossCyan>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        anim.ResetTrigger("explosion"); // Fixes bug that would artificially trigger it when activating the object that wasn't there before
        isExploding = false;
        alreadyHit = false;
        startTime = Time.time;

        // Releases any loop left from the previous activation before creating a new one, so loops
        // do not stack across reuses.
        if (arrowLoopSound.isValid() == true)
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(arrowLoopSound);
        }

        arrowLoopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyanBasicArrowLoop);
        RuntimeManager.AttachInstanceToGameObject(arrowLoopSound, gameObject);
        arrowLoopSound.start();
    }

    private void FixedUpdate()
    {
        if (isExploding == false)
        {
            // Velocity is reapplied every physics step, so the arrow keeps a constant speed along
            // its current rotation.
            rb.velocity = transform.right * bossCyan.bossCyanData.bossCyanBasicProjectileSpeed;

            if(Time.time >= startTime + arrowMaxDuration) // Returns to pool if it's not exploding after a while
            {
                ReturnToPool();
            }
        }
        else
        {
            rb.velocity = Vector2.zero;
        }
    }

    private void OnTriggerStay2D(Collider2D collision) // Manages explosion or hit logic when it interacts with something
    {
        IDamageable target = collision.GetComponent<IDamageable>(); // Checks if it's damageable object

        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && target != null) // Damage logic if it's an enemy
        {
            if (collision.gameObject.CompareTag("PlayerTag") == false || alreadyHit == false)
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // The arrow counts as striking from above when the closest point on the
                    // player's collider to the arrow's center lies within 0.01 of that collider's
                    // top.
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }
                int hitDamage = bossCyan.bossCyanData.bossCyanBasicProjectileDamage;

                // Direction 2 is used for an arrow that has not exploded and has almost no
                // horizontal speed, such as one travelling vertically; otherwise the sign depends
                // on which side of the arrow the contact nearest aux lies.
                if (isExploding == false && Mathf.Abs(rb.velocity.x) <= 0.1f)
                {
                    projectileDirection = 2;
                }
                else if (collision.ClosestPoint(auxTransform.position).x > transform.position.x)
                {
                    projectileDirection = 1;
                }
                else
                {
                    projectileDirection = -1;
                }
                target.TakeHit(hitDamage, projectileDirection, HitEffectsScript.HitEffect.None);

                if (target.HasTakenHit == true) // Mark logic if it hit player
                {
                    if (collision.gameObject.CompareTag("PlayerTag"))
                    {
                        alreadyHit = true;
                        if (bossCyan.Player.HasTakenDamage == true && bossCyan.CurrentMark != null)
                        {
                            bossCyan.CurrentMark.ExplodeMark();
                        }
                    }

                    if (isExploding == false) // Explodes only if it hits when it isn't on cooldown after already exploding
                    {
                        Explode(collision.ClosestPoint(transform.position));
                    }
                }
            }
        }
        else if (isExploding == false)
        {     
            // Non-character contacts count only when tagged as wall or ground, and only before the
            // first explosion.
            if(collision.gameObject.CompareTag("WallTag") || collision.gameObject.CompareTag("GroundTag"))
            {
                Explode(collision.ClosestPoint(auxTransform.position));
            }
        }   
    }

    // Function to explode in some situations, like hitting an enemy or the environment

    private void Explode(Vector2 position)
    {
        // Stops the trail particles and the loop sound, then moves the arrow onto the impact point
        // so the explosion plays there.
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }

        if (arrowLoopSound.isValid() == true)
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(arrowLoopSound);
        }

        rb.velocity = Vector2.zero;
        // This flag also makes FixedUpdate hold velocity at zero and skip the lifetime return.
        isExploding = true;
        gameObject.transform.position = position;

        bossCyan.gameMaster.QueueShakeCamera(bossCyan.bossCyanData.basicShotExplosionShakeIntensity, bossCyan.bossCyanData.basicShotExplosionShakeDuration, 0);

        anim.SetTrigger("explosion");
        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanBasicArrowExplosion, transform.position);
    }

    private void ReturnToPool()
    {
        // After releasing the loop sound, the arrow is added to the boss's pool list, deactivated
        // and reset to the origin with no rotation.
        if (gameObject.activeSelf && bossCyan != null)
        {
            if (arrowLoopSound.isValid() == true)
            {
                AudioSingletonScript.Instance.StopAndReleaseEventInstance(arrowLoopSound);
            }
            bossCyan.gameObjectPoolBossCyan.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f));
        }
    }
}
