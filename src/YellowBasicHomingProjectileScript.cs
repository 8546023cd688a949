/*
 * A pooled boss projectile that chases the first entry of GameMaster.CurrentTargetForEnemiesList,
 * turning its Rigidbody2D toward the target at a capped rate each physics step and always moving
 * along its local right axis. While the mirror is not reflecting, FixedUpdate offers this
 * projectile to BossYellow as ProjectileToUseMirrorOn when it is far from the target, turned well
 * away from it and not facing a ground wall. After SetProjectileToBeTeleportedWithMirror aims it
 * at the mirror, Update detects when it passes the mirror and teleports it there, facing the
 * target. Damaging a character or touching ground calls Explode, which releases any mirror claim
 * and schedules ReturnToPool, the path back into the boss's object pool.
 */
using DG.Tweening;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class YellowBasicHomingProjectileScript : MonoBehaviour
{
    #region Variables
    //Component references
    [SerializeField] Rigidbody2D rb;
    /// <summary>
    /// Its position is used for the mirror-passing check and the redirect distance, not the
    /// transform's position.
    /// </summary>
    [SerializeField] Transform aux;

    //Explosion parameters  
    [SerializeField] float explodeParticlesDuration = 1; //The length of the explosion particles.

    //Particles
    [SerializeField] GameObject defaultParticlesObj; //The particles for the projectile.
    [SerializeField] GameObject explosionObj; //The explosion for the projectile

    //Collider
    [SerializeField] Collider2D hitbox; //The collider for the projectile.

    //Sound
    EventReference soundEventReference;
    /// <summary>
    /// Created once and kept across pool reuse; Explode sends keyOff and ReturnToPool stops it
    /// immediately.
    /// </summary>
    EventInstance soundReference;

    BossYellow bossYellow;

    private Vector3 currentTarget = new Vector3(0, 0, 0);

    private Vector2 directionVector = new Vector2(0, 0);

    /// <summary>
    /// Time of the last mirror teleport; ground contact is ignored until
    /// mirrorReflectIgnoreGroundAddedTime has passed after it.
    /// </summary>
    float reflectTime= 0;

    /// <summary>
    /// Once set, movement stops and trigger contacts no longer deal damage until the object is
    /// re-enabled.
    /// </summary>
    bool isExploding;
    /// <summary>
    /// While true, currentTarget holds the mirror's position instead of following the player.
    /// </summary>
    bool willBeReflected;

    /// <summary>
    /// Position of aux at the previous physics step while heading to the mirror, used as the
    /// baseline for CheckIfReachedMirror.
    /// </summary>
    Vector2 previousPosition;

    #endregion

    #region   Project Methods

    //switches projectile behavior to reflected behavior and sets  current target to yellow mirror
    public void SetProjectileToBeTeleportedWithMirror(Vector2 mirrorInPosition)
    {
        SetWillBeReflectedTrue();
        currentTarget = mirrorInPosition;

        // Seeding the baseline here keeps the first check in Update from comparing against a stale
        // position from an earlier flight.
        previousPosition = aux.position;
    }
    #endregion

    private void Awake()
    {
        // The boss must already be in the scene when the projectile wakes; every later step reads
        // its data and mirror through this reference.
        bossYellow = FindObjectOfType<BossYellow>();

        soundEventReference = AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowHomingShot_Projectile;
    }

    private void OnEnable()
    {
        // Pushing the time far into the past lets ground contact explode a fresh projectile at
        // once, since Time.time is already beyond reflectTime plus the grace time.
        reflectTime = Time.time - 999f;
        isExploding = false;
        willBeReflected = false;

        currentTarget.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x, GameMaster.CurrentTargetForEnemiesList[0].position.y, 0);
        // Faces the target on spawn plus the sprite offset; a target straight above gives 90
        // degrees before the offset is added.
        float rotz = (Mathf.Atan2(currentTarget.y - transform.position.y, currentTarget.x - transform.position.x)) * Mathf.Rad2Deg + bossYellow.bossYellowData.homingShotSpriteRotationIncreaseInRadians * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0f, 0f, rotz);

        //sound
        if (!soundReference.isValid())
        {
            // A valid instance from an earlier activation is reused, so pooled projectiles do not
            // create a new event instance each time.
            soundReference = AudioSingletonScript.Instance.CreateEventInstance(soundEventReference);
        }

        RuntimeManager.AttachInstanceToGameObject(soundReference, gameObject);
        soundReference.start();
    }

    private bool CheckIfReachedMirror()
    {
        float distance = Vector2.Distance(previousPosition, bossYellow.yellowMirror.transform.position);
        // True on the first step where aux is farther from the mirror than at the previous step,
        // meaning it has passed it; for example 0.3 before and 0.5 now returns true.
        return Vector2.Distance(aux.position, bossYellow.yellowMirror.transform.position) > distance;
    }

    private void Update()
    {
        // Leaving the boss fight sends every active projectile back to the pool on its next frame.
        if(!GameMaster.IsFightingBoss)
        {
            ReturnToPool();
            return;
        }

        // The teleport waits until the mirror has no move tween running, so the projectile is not
        // placed at a position the mirror is still moving away from.
        if (willBeReflected && bossYellow.yellowMirror.CurrentMirrorMoveTween == null && CheckIfReachedMirror())
        {
            // Clearing the flag first makes the next FixedUpdate return to chasing the player.
            willBeReflected = false;
            bossYellow.yellowMirror.ProjectileWasReflected();

            // The new heading points from the mirror to the target without the sprite offset used
            // on spawn.
            float rotz = Mathf.Atan2(GameMaster.CurrentTargetForEnemiesList[0].position.y - bossYellow.yellowMirror.transform.position.y, GameMaster.CurrentTargetForEnemiesList[0].position.x - bossYellow.yellowMirror.transform.position.x) * Mathf.Rad2Deg;
            transform.SetPositionAndRotation(bossYellow.yellowMirror.transform.position, Quaternion.Euler(0.0f, 0.0f, rotz));

            // Starts the grace period so ground near the mirror does not explode the projectile
            // right after the teleport.
            reflectTime = Time.time;
        }

    }

    private void FixedUpdate()
    {
        if (!isExploding)
        {
            if (!willBeReflected)
            {
                // The target follows the player every physics step only while the projectile is
                // not heading to the mirror.
                currentTarget.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x, GameMaster.CurrentTargetForEnemiesList[0].position.y, 0);
            }
            else
            {
                // Keeps the baseline one physics step behind so CheckIfReachedMirror sees the
                // projectile pass the mirror.
                previousPosition = aux.position;
            }


            float angle = Mathf.Atan2(currentTarget.y - transform.position.y , currentTarget.x - transform.position.x) + bossYellow.bossYellowData.homingShotSpriteRotationIncreaseInRadians;
            directionVector.Set(Mathf.Cos(angle), Mathf.Sin(angle));

            Vector3 direction = (currentTarget - transform.position).normalized;
            // LookRotation with forward fixed on the z axis turns the transform's up axis toward
            // the target.
            Quaternion lookRotation = Quaternion.LookRotation(Vector3.forward, direction);
            // Adding 90 degrees turns the right axis, which the velocity follows, toward the
            // target instead of the up axis.
            Quaternion lookRotationOffseted = Quaternion.Euler(0f, 0f, lookRotation.eulerAngles.z + 90);
            // Limits the turn to homingShotRotationSpeed times the step length in degrees; 180 per
            // second over a 0.02 second step turns at most 3.6 degrees.
            Quaternion customRotation = Quaternion.RotateTowards(transform.rotation, lookRotationOffseted, bossYellow.bossYellowData.homingShotRotationSpeed * Time.deltaTime);
            rb.SetRotation(customRotation);

            // Speed stays constant; only the heading changes.
            rb.velocity = transform.right * bossYellow.bossYellowData.homingShotSpeed;

            // Looks ahead along the current heading for ground within the configured distance.
            RaycastHit2D hitGround = Physics2D.Raycast(transform.position, transform.right, bossYellow.bossYellowData.mirrorDistanceToCheckForProjectileCollisionWalls, bossYellow.bossYellowData.whatIsGround);

            if (!bossYellow.yellowMirror.isReflecting)
            {
                // A projectile qualifies for the mirror only if it is beyond the minimum distance
                // from its target, its heading is off from the direct line by more than the
                // minimum angle, no ground-tagged collider is ahead, and either no jewel is
                // attacking or the jewels are bouncing or accelerating.
                bool willSetCurrentBossMirror =Vector2.Distance(aux.transform.position, currentTarget) > bossYellow.bossYellowData.mirrorHomingProjectileMinDistanceToRedirect
                    &&
                    Quaternion.Angle(customRotation, lookRotationOffseted) > bossYellow.bossYellowData.mirrorHomingProjectileMinAngleToRedirect
                    && (hitGround.collider == null
                    || (hitGround.collider != null && !hitGround.collider.CompareTag("GroundTag"))) && 
                    (YellowJewelChildScript.attackingJewel == null || bossYellow.yellowJewels.jewelsAreBouncing || bossYellow.yellowJewels.accelerateIsActive);
                if (willSetCurrentBossMirror)
                {
                    // Only the first qualifying projectile takes the slot; others wait until it is
                    // released.
                    if (bossYellow.ProjectileToUseMirrorOn == null)
                    {
                        bossYellow.ProjectileToUseMirrorOn = this;
                    }                   
                }
                else
                {
                    // The slot is released only by the projectile that holds it.
                    if (bossYellow.ProjectileToUseMirrorOn == this)
                    {
                        bossYellow.ProjectileToUseMirrorOn = null;
                    }
                }
            }
        }
        else
        {
            // Holds the projectile still while the explosion particles play.
            rb.velocity = Vector2.zero;
        }   
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!isExploding)
        {
            var damageableObj = collision.GetComponent<IDamageable>();        
            // Only damageable objects on the character layer take damage; anything else can only
            // be ground.
            if (damageableObj != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    // Flags a downward hit when the closest point on the player's collider to the
                    // hitbox centre lies at its top edge, within 0.01 units.
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }
                int hitDirection;
                // Direction comes from the sign of horizontal velocity; zero counts as a hit to
                // the right.
                if (rb.velocity.x < 0)
                {
                    hitDirection = -1;
                }
                else
                {
                    hitDirection = 1;
                }
                damageableObj.TakeHit(bossYellow.bossYellowData.homingShotDamage, hitDirection, HitEffectsScript.HitEffect.None, hitbox);
                // The projectile explodes only when the target reports that the hit landed.
                if (damageableObj.HasTakenHit)
                {
                    Explode();
                }            
            }
            else if (!willBeReflected)
            {
                // Ground explodes the projectile only when it is not heading to the mirror and the
                // grace time after the last reflection has passed.
                if (collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer && Time.time >= reflectTime + bossYellow.bossYellowData.mirrorReflectIgnoreGroundAddedTime)
                {
                    Explode();
                }
            }

        }
    }

    public void SetWillBeReflectedTrue()
    {
        willBeReflected = true;
    }

    private void Explode()
    {
        // Trigger stay can fire on many steps, so this guard makes the cleanup run once per
        // activation.
        if(!isExploding)
        {
            // Exploding on the way to the mirror clears the mirror's reflecting state and sends it
            // back to its default position.
            if (willBeReflected)
            {
                bossYellow.yellowMirror.SetIsReflectingFalse();
                bossYellow.yellowMirror.SetMirrorShouldReturnToDefaultPos();
            }

            if (bossYellow.ProjectileToUseMirrorOn == this)
            {
                bossYellow.ProjectileToUseMirrorOn = null;
            }

            soundReference.keyOff();

            isExploding = true;

            explosionObj.SetActive(true);
            defaultParticlesObj.SetActive(false);

            // The name-based Invoke calls ReturnToPool once the explosion particles have had time
            // to play.
            Invoke("ReturnToPool", explodeParticlesDuration);
        }
    }

    //pool
    public void ReturnToPool()
    {
        // The activeSelf check makes a second call after deactivation do nothing, so the object is
        // added to the pool once per activation.
        if (gameObject.activeSelf && bossYellow != null)
        {
            //sound
            soundReference.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

            //particle
            defaultParticlesObj.SetActive(true);
            // Particle objects are reset so the next activation starts with the trail on and the
            // explosion off.
            explosionObj.SetActive(false);

            //pool
            bossYellow.gameObjectPoolBossYellow.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }
}
