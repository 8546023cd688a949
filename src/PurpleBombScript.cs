/*
 * A pooled bomb. On each enable it jumps along a DOTween arc to the shared static target, then
 * falls under gravity until it touches ground. There it makes a short upward anticipation hop and
 * fires the animator trigger. Once SetBombIsExplodingToTrue sets isExploding, trigger contacts
 * with damageable characters deal damage, and ReturnToPool kills the tween and hands the object
 * back to the boss's pool. rotationCounter tracks the phases: 0 in the air, 1 during the
 * anticipation hop, 2 once exploding. Update spins the bomb only in the first two phases.
 * currentPurpleBombTarget must be set before the object is enabled, because OnEnable reads it at
 * once.
 */
using DG.Tweening;
using UnityEngine;

public class PurpleBombScript : MonoBehaviour
{
    /// <summary>
    /// Read once per spawn in StartTween, so changing it later does not redirect bombs already
    /// flying.
    /// </summary>
    public static Vector2 currentPurpleBombTarget;

    private Tween currentTween;
    private Animator anim;
    private Collider2D hitbox;
    private Rigidbody2D rb;

    private bool isExploding;
    private bool firstTweenIsActive;
    private Vector2 targetPosition;
    private float jumpHeight;
    private float jumpDuration;
    private int rotationCounter;
    private int movementDirection; //-1 or 1, depending on the direction of the jump
    /// <summary>
    /// Set true on every spawn and cleared after the player takes a hit, which limits the player to
    /// one hit per bomb.
    /// </summary>
    private bool newAttack;
    private Vector3 rotationVector;
    private float rotation;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        hitbox = GetComponent<Collider2D>();
        anim = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        newAttack = true;
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        isExploding = false;
        firstTweenIsActive = false;
        rotationCounter = 0;
        StartTween();
    }
    private void OnDisable()
    {
        // Clears a pending trigger so it does not carry over into the next spawn from the pool.
        anim.ResetTrigger("trigger");
        KillCurrentTweenIfNotNull();
    }

    private void Update()
    {
        if (rotationCounter < 2)
        {
            if (rotationCounter == 0)
            {
                // Multiplying by deltaTime makes the speed per second, and movementDirection makes
                // the spin sign follow the travel direction.
                rotation = BossPurple.mainBossPurple.bossPurpleData.bombsRotationSpeedDuringAir * Time.deltaTime * movementDirection;
            }
            else
            {
                rotation = BossPurple.mainBossPurple.bossPurpleData.bombsRotationSpeedBeforeExploding * Time.deltaTime * movementDirection;
            }
            rotationVector.Set(0, 0, rotation);
            transform.Rotate(rotationVector);
        }
    }

    private void StartTween()
    {
        rb.gravityScale = 0;
        rb.velocity = Vector2.zero;

        firstTweenIsActive = true;

        targetPosition = currentPurpleBombTarget;
        float tweenDistance = Vector2.Distance(transform.position, targetPosition);

        jumpHeight = BossPurple.mainBossPurple.bossPurpleData.bombsBaseAirTweenPower;
        // Example: base 0.5 s, multiplier 0.1 and a distance of 6 give 1.1 s of flight, and a
        // later fall speed of 6 / 1.1 ≈ 5.45. The fall speed uses the full distance, not only the
        // vertical part.
        jumpDuration = BossPurple.mainBossPurple.bossPurpleData.bombsBaseAirTimeDuration + (tweenDistance * BossPurple.mainBossPurple.bossPurpleData.bombsAirTimeDistanceAddedTimeMultiplier);
        float afterwardsFallSpeedY = 0;
        if(jumpDuration != 0)
        {
            afterwardsFallSpeedY = tweenDistance / jumpDuration;
        }

        //defining rotationMovement for future update() increments
        if (targetPosition.x >= transform.position.x)
        {
            movementDirection = 1;
        }
        else
        {
            movementDirection = -1;
        }

        // Killing the old tween first keeps two tweens from driving the transform at once.
        KillCurrentTweenIfNotNull();
        // On completion, gravity returns and firstTweenIsActive goes false, which lets the ground
        // contact in OnTriggerStay2D start the anticipation hop.
        currentTween = transform.DOJump(targetPosition, jumpHeight, 1, jumpDuration).SetEase(Ease.Linear).OnComplete(() => {
            rb.gravityScale = 1;
            rb.velocity = new Vector2(0, -afterwardsFallSpeedY); //rb does not take a y = 0 gracefully, so it waits for the object to reduce vel on its own and then reapply gravity
            firstTweenIsActive = false;
            currentTween = null;
        });
    }

    public void QueueBombExplosionShake()
    {
        BossPurple.mainBossPurple.gameMaster.QueueShakeCamera(BossPurple.mainBossPurple.bossPurpleData.bombsShakeIntensity, BossPurple.mainBossPurple.bossPurpleData.bombsShakeDuration, 0);
    }

    private void StartSecondTween() //this is the little jump for antecipation right before the explosion
    {
        rotationCounter++; //first time when the first tween ends, second when it jumps a bit and next begins to explode

        rb.gravityScale = 0;
        rb.velocity = Vector2.zero;

        anim.SetTrigger("trigger");

        // The hop target sits straight above the landing point by the configured height.
        targetPosition.Set(transform.position.x, transform.position.y + BossPurple.mainBossPurple.bossPurpleData.bombsAntecipationMovementAddedHeight);
        jumpHeight = BossPurple.mainBossPurple.bossPurpleData.bombsAntecipationMovementTweenPower;
        jumpDuration = BossPurple.mainBossPurple.bossPurpleData.bombsAntecipationMovementDuration;

        AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleBombObj_Antecipation, transform.position);

        KillCurrentTweenIfNotNull();
        currentTween = (transform.DOJump(targetPosition, jumpHeight, 1, jumpDuration).SetEase(Ease.OutSine).OnComplete(() => {
            currentTween = null;
        }));
    }

    public void SetBombIsExplodingToTrue()
    {
        // The random angle is set once at explosion, and moving the counter to 2 stops the spin in
        // Update.
        gameObject.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
        rotationCounter++; //second time when it reaches the final position
        isExploding = true;
        AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleBombObj_Explode, transform.position);
    }
    /// <summary>
    /// Before exploding, touching layer 8 after the first jump ends starts the small antecipation
    /// jump. It fires only once per spawn, bumping rotationCounter to 1.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (isExploding)
        {
            IDamageable damageable = collision.GetComponent<IDamageable>();

            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && damageable != null)
            {
                if ((!collision.CompareTag("PlayerTag")  || newAttack)) //player can only take one hit per attack, because he doesnt always leave it right away, enemies can be double hit if hitbox is left and re-entered
                {
                    if (collision.gameObject.CompareTag("PlayerTag"))
                    {
                        // The closest point on the character's collider to the bomb's centre lies
                        // within 0.01 of that collider's top edge only when the bomb is above it,
                        // which marks a downward hit.
                        if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                        {
                            GameMaster.EnemyDownwardsHitOnPlayer = true;
                        }
                    }


                    int direction;
                    // The hit direction points away from the bomb: a bomb to the right of the
                    // character, or level with it, gives -1.
                    if (transform.position.x >= collision.transform.position.x)
                    {
                        direction = -1;
                    }
                    else
                    {
                        direction = 1;
                    }
                    damageable.TakeHit(BossPurple.mainBossPurple.bossPurpleData.bombsDamage, direction, HitEffectsScript.HitEffect.None, hitbox);

                    // newAttack is cleared only when the damageable reports HasTakenHit. A contact
                    // that leaves it false keeps the player hittable on later frames.
                    if (collision.CompareTag("PlayerTag") && damageable.HasTakenHit)
                    {
                        newAttack = false;
                    }
                }
            }
        }
        else if (!firstTweenIsActive && rotationCounter == 0 && collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
        {
            // Gravity and velocity are zeroed so the hop tween starts from rest rather than
            // fighting the fall.
            rb.gravityScale = 0;
            rb.velocity = Vector2.zero;
            StartSecondTween();
        }
    }

    private void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            // Passing false kills without completing, so OnComplete callbacks such as re-enabling
            // gravity do not run.
            DG.Tweening.TweenExtensions.Kill(currentTween, false);
            currentTween = null;
        }
    }

    public void ReturnToPool()
    {
        KillCurrentTweenIfNotNull();
        BossPurple.mainBossPurple.ReturnObjectToPool(gameObject);
    }
}
