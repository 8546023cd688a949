/*
 * A pooled spinning scythe projectile for the red boss. On enable it takes the boss's facing
 * direction, flies horizontally at a fixed speed and starts a looping sound attached to itself.
 * CheckIfScytheCanReturn reports when a return may begin. StartReturn then switches FixedUpdate to
 * velocities from a return curve, and the scythe turns around once it reverses. Damaging hits or
 * walls call Destroy, which plays the break animation and slows the body, and ScytheGrab stops the
 * sound and puts the object back in the pool.
 */
using UnityEngine;

public class BossRedProjectileScript : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Transform aux;
    [SerializeField] private ParticleSystem trailParticles;
    [SerializeField] private Collider2D hitbox;

    /// <summary>
    /// Lets the scythe damage a PlayerTag collider. It is cleared after a player hit so an ongoing
    /// overlap doesn't hit again every physics step, and it is set again on enable and on the
    /// return flip.
    /// </summary>
    private bool newAttack;
    private Rigidbody2D rb;
    private FMOD.Studio.EventInstance scytheSound;

    public bool isReturning = false;
    
    private float curveTime = 0;
    private int direction;
    
    private bool alreadyFlipped;
    private bool destroyed;
    
    private float startTime;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }


    private void OnEnable()
    {
        startTime = Time.time;

        destroyed = false;
        alreadyFlipped = false;
        
        // The code treats this as 1 or -1. It stays fixed for the whole throw, so the return
        // curve's sign alone decides when travel reverses.
        direction = FindObjectOfType<BossRed>().FacingDirection;

        newAttack = true;
        isReturning = false;
        rb.velocity = BossRed.firstBossRed.bossRedData.redSpinningScytheSpeed * direction * Vector2.right;
        
        // A loop left over from an earlier use of this pooled object is stopped and released
        // first, so loops never stack.
        if (scytheSound.isValid()) AudioSingletonScript.Instance.StopAndReleaseEventInstance(scytheSound);
        scytheSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.red_ScytheThrow_Loop);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(scytheSound, gameObject);
        scytheSound.start();

        var trail = trailParticles.emission;
        // Restores the trail emission that Destroy sets to zero.
        trail.rateOverDistanceMultiplier = 1;
    }


    private void FixedUpdate()
    {
        if (!destroyed)
        {
            if (isReturning)
            {
                // curveTime starts at 0 in StartReturn, so the curve is read from its start on
                // each return.
                curveTime += Time.deltaTime;
                rb.velocity = BossRed.firstBossRed.bossRedData.spinningScytheReturnCurve.Evaluate(curveTime) * direction * Vector2.right;
            
                // Example: with direction 1, once the curve turns negative the first step with x
                // velocity below 0 turns the scythe 180 degrees about y once. It also re-arms
                // newAttack so the returning scythe can hit the player again.
                if (!alreadyFlipped && ((direction == 1 && rb.velocity.x < 0) || (direction == -1 && rb.velocity.x > 0)))  //  WHEN THE CURVE IS SO FAR THAT PROJECTILE MUST FLIP
                {
                    alreadyFlipped = true;
                    newAttack = true;
                    transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180, 0);
                }
            }
            else
            {
                rb.velocity = BossRed.firstBossRed.bossRedData.redSpinningScytheSpeed * direction * Vector2.right;
            }
        }
    }

    public bool CheckIfScytheCanReturn()
    {
        // All three nested checks must pass, otherwise control falls through to false.
        if (Time.time >= startTime + BossRed.firstBossRed.bossRedData.spinningScytheMinTimeToReturn) //  Checks if min time for returning has passed
            if (gameObject.activeSelf && !destroyed) //  Checks if is active and not a to be destroyed scythe
            {
                // Only the first entry of the target list is used, and the scythe must already be
                // beyond it along its direction of travel.
                if ((direction == 1 && transform.position.x > GameMaster.CurrentTargetForEnemiesList[0].position.x) || (direction == -1 && transform.position.x < GameMaster.CurrentTargetForEnemiesList[0].position.x)) //  Checks if projectile has passed the player hitbox already
                {
                    // Casts 99 units ahead on the ground layers and succeeds only if the wall is
                    // at least the minimum distance away. A miss reports distance 0, so open space
                    // counts as too close unless the minimum is 0 or less.
                    return Physics2D.Raycast(transform.position, Vector2.right * direction, 99f, (LayerMask)BossRed.firstBossRed.bossRedData.whatIsGround).distance >= BossRed.firstBossRed.bossRedData.spinningScytheReturnMinDistanceWall;
                }
            }
        return false;
    }

    public void StartReturn()
    {
        isReturning = true;
        curveTime = 0;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableObject = collision.GetComponent<IDamageable>();
        // If entering object is damageable
        if (damageableObject != null)
        {
            // If is player
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
            {
                // If not an old hit on player
                if (!collision.CompareTag("PlayerTag") || newAttack)
                {
                    // Get damage amount and enemy direction
                    int directionEnemy;
                    float damageAmount = BossRed.firstBossRed.bossRedData.redSpinningScytheDamage;
                    
                    // directionEnemy is 1 when the collider point nearest aux lies to its right,
                    // else -1.
                    if (collision.ClosestPoint(aux.position).x > aux.position.x) directionEnemy = 1;
                    else directionEnemy = -1;
                    
                    // Call take hit function
                    damageableObject.TakeHit(damageAmount, directionEnemy, HitEffectsScript.HitEffect.None, hitbox);
                    // If the object has taken hit
                    if (damageableObject.HasTakenHit)
                    {
                        // OnTriggerStay2D keeps firing while overlapping, but the destroyed guard
                        // makes the break happen only once.
                        Destroy();
                        
                        // If is player, change state info
                        if (collision.CompareTag("PlayerTag"))
                        {
                            newAttack = false;

                            if (BossRed.firstBossRed.Player.HasTakenDamage)
                            {
                                BossRedHubState.playerJustTookDamage = true;
                            }
                        }
                    }
                }
            }
            // If is player hurtbox or player hitbox in parry
            else if (collision.gameObject.layer == (int)GameMaster.Layers.MinibossLayer)
            {
                // Objects on this layer get a hit with zero damage and zero direction, and the
                // scythe is not destroyed.
                damageableObject.TakeHit(0, 0, HitEffectsScript.HitEffect.None, hitbox);
            }
        }

        //  Destroys scythe if it hits wall
        if (collision.CompareTag("WallTag"))
        {
            // This check runs for any collider, damageable or not.
            Destroy();
        }
    }

    private void Destroy()
    {
        if (!destroyed)
        {
            isReturning = false;
            destroyed = true;
            
            anim.SetTrigger("scytheDestroy");
            // FixedUpdate stops overwriting velocity once destroyed is set, so this slowed speed
            // persists.
            rb.velocity *= BossRed.firstBossRed.bossRedData.redSpinningScytheSlowMultiplier;
            
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.redScytheThrow_Impact, transform.position);
            
            var trail = trailParticles.emission;
            trail.rateOverDistanceMultiplier = 0;
            
            // The fade-out here contrasts with the immediate stop in ScytheGrab.
            scytheSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    // Triggers for scythe return
    public void ScytheGrab()
    {
        scytheSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        isReturning = false;
        ReturnToPool();
    }
    
    private void ReturnToPool()
    {
        // An inactive object is skipped, so it is never added to the pool twice.
        if (gameObject.activeSelf && BossRed.firstBossRed != null)
        {
            // Make sure Boss is in scene
            var firstBoss = FindObjectOfType<BossRed>();
            if (firstBoss != null)
            {
                firstBoss.Anim.SetBool("scythePull", false);
                firstBoss.Anim.SetTrigger("trigger");
            }
                
            spriteRenderer.sprite = null;
            BossRed.firstBossRed.gameObjectPoolBossRed.Add(gameObject);
            gameObject.SetActive(false);
            // Resetting rotation to zero undoes any return flip before reuse.
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }
}
