/*
 * Drives a pooled rolling barrel during a boss fight. FixedUpdate pushes it sideways at the boss
 * data's barrel speed. The trigger callbacks then handle ground impacts, damage to IDamageable
 * targets and wall bounces. It breaks on its final allowed wall contact, after a target confirms a
 * hit, when struck, when it meets a decoy, or once the boss fight ends. OnEnable resets all
 * per-run state, so a reused instance starts fresh. Damage stays off until the first ground impact
 * calls BarrelHitGround.
 */
using UnityEngine;

public class PurpleBarrelScript : MonoBehaviour, IDamageable
{
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Animator anim;
    [SerializeField] private LayerMask whatIsGround;
    [SerializeField] private LayerMask whatIsOnlyBlocksBoss;
    [SerializeField] private float groundCheckLength = 0.5f;
    [SerializeField] private SpriteRenderer sparksObj;
    private float sparksRotation;
    [SerializeField] private HitEffectsScript hitEffects;

    private SpriteRenderer spriteRenderer;

    private int collisionCounter;
    private bool isBroken = false;
    private bool alreadyHit = false;
    private Vector2 workspaceVector;
    private int direction;
    private bool changeDirectionLock = false;
    private bool barrelCanDealDamage;
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }
    public bool IsGrounded { get; set; }

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        // A Y rotation near 0 rolls right; any other value, such as 180, rolls left.
        if (Mathf.Abs(transform.rotation.eulerAngles.y) < .1f)
        {
            direction = 1;
        }
        else
        {
            direction= -1;
        }
        spriteRenderer.flipX = false;
        // Stays off until BarrelHitGround runs on the first ground contact.
        barrelCanDealDamage = false;

        // Restores gravity, which BreakBarrel sets to zero.
        rb.gravityScale = 1;

        alreadyHit = false;
        isBroken= false;
        collisionCounter = 0;
        // Clears a pending break trigger so a reused barrel does not replay the break animation.
        anim.ResetTrigger("break");
        changeDirectionLock= false;
    }

    private void Update()
    {
        if (GameMaster.IsFightingBoss)
        {
            IsGrounded = CheckIfIsGrounded();

            // A turn sets the lock, and it is lifted only once the raycast finds whatIsGround
            // within 2 units in the current direction. This stops one long wall overlap, which
            // fires OnTriggerStay2D repeatedly, from flipping the barrel every frame.
            if (changeDirectionLock && CheckIfNearWall())
            {
                changeDirectionLock = false;
            }

            sparksObj.flipX = spriteRenderer.flipX;

            if (isBroken || (!IsGrounded && sparksObj.gameObject.activeSelf))
            {
                sparksObj.gameObject.SetActive(false);
            }
            else if (IsGrounded && !sparksObj.gameObject.activeSelf)
            {
                sparksObj.gameObject.SetActive(true);
            }
        }
        else
        {
            // Ending the fight breaks any live barrel; the isBroken guard makes the repeated
            // per-frame calls do nothing.
            BreakBarrel();
        }
    }

    private void FixedUpdate()
    {
        if (!isBroken)
        {
            // Keeps the vertical velocity so gravity still acts, and overwrites only the
            // horizontal part each physics step.
            workspaceVector.Set(direction * BossPurple.mainBossPurple.bossPurpleData.barrelSpeed, rb.velocity.y);
            rb.velocity = workspaceVector;
        }
    }

    private bool CheckIfIsGrounded()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, groundCheckLength, whatIsOnlyBlocksBoss);
        // Trigger colliders under the ray do not count as ground.
        return hit.collider != null && !hit.collider.isTrigger;
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawLine(transform.position, new Vector2(transform.position.x, transform.position.y - groundCheckLength));
    }

    public void BarrelHitGround()
    {
        barrelCanDealDamage = true;
        BossPurple.mainBossPurple.gameMaster.QueueShakeCamera(BossPurple.mainBossPurple.bossPurpleData.barrelShakeIntensity, BossPurple.mainBossPurple.bossPurpleData.barrelShakeDuration, 0);
        AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleBarrelObj_HitGround, transform.position);
    }

    /// <summary>
    /// Counts as a ground impact too, so it shakes the camera and plays the sound on every turn.
    /// </summary>
    private void ChangeBarrelDirection()
    {
        BarrelHitGround();
        direction *= -1;
        spriteRenderer.flipX = !spriteRenderer.flipX;
        collisionCounter++;
        changeDirectionLock = true;
    }

    private void BreakBarrel()
    {
        if (!isBroken)
        {
            BarrelHitGround();
            // Switches damage back off after BarrelHitGround has just enabled it.
            barrelCanDealDamage = false;
            anim.SetTrigger("break");
            isBroken = true;
            // With no gravity and no velocity the barrel freezes where it broke, and FixedUpdate
            // stops driving it.
            rb.gravityScale = 0;
            rb.velocity = Vector2.zero;
            changeDirectionLock = true;
            AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleBarrelObj_Explode, transform.position);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer) //Ground
        {
            Vector2 hitPoint = collision.ClosestPoint(hitbox.bounds.center);
            float rotationZValue;

            // Ground-tagged surfaces get a 90 degree effect. Other ground-layer colliders get 180
            // if the contact lies right of the barrel's pivot, otherwise 0.
            if (collision.CompareTag("GroundTag") || collision.CompareTag("DropDownGroundTag"))
            {
                rotationZValue = 90;
            }
            else if (hitPoint.x >= transform.position.x)
            {
                rotationZValue = 180;
            }
            else
            {
                rotationZValue = 0;
            }
            BarrelHitGround();
            BossPurple.mainBossPurple.ActivateObjectFromPool(BossPurple.mainBossPurple.bossPurpleData.groundHitEffect, hitPoint, Quaternion.Euler(0, 0, rotationZValue));
        }
        else if (!isBroken && collision.gameObject.layer == (int)GameMaster.Layers.MinibossLayer && collision.CompareTag("PurpleDecoyTag"))
        {
            BreakBarrel();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable target = collision.GetComponent<IDamageable>();

        if (barrelCanDealDamage && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && target != null) //Player
        {
            // Non-player targets can be hit on every stay call; the player only once until they
            // leave the trigger.
            if (!collision.CompareTag("PlayerTag") || !alreadyHit)
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    Vector2 hitPoint = collision.ClosestPoint(hitbox.bounds.center);

                    // A contact within 0.01 of the top of the player's bounds is flagged as a hit
                    // from above.
                    if (hitPoint.y >= collision.bounds.center.y + collision.bounds.extents.y - .01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int barrelDamage = BossPurple.mainBossPurple.bossPurpleData.barrelDamage;
                int attackDirection;

                // Pushes the target away from the barrel; equal x positions give -1.
                if (collision.transform.position.x > transform.position.x)
                {
                    attackDirection = 1;
                }
                else
                {
                    attackDirection = -1;
                }

                target.TakeHit(barrelDamage, attackDirection, HitEffectsScript.HitEffect.None, null);

                // If the target did not register the hit, the barrel keeps rolling and retries on
                // the next stay call.
                if (target.HasTakenHit)
                {
                    BreakBarrel();

                    if (collision.CompareTag("PlayerTag"))
                    {
                        alreadyHit= true;
                    }
                }

                // Skips the wall check for this call once damage was attempted.
                return;
            }
        }
        
        if (!isBroken && !changeDirectionLock && collision.gameObject.CompareTag("WallTag"))
        {
            // With barrelNumberOfCollisionsToBreak at 3, counters 0 and 1 turn the barrel and the
            // third wall contact breaks it. A setting of 1 or less breaks it on the first wall.
            if (collisionCounter < BossPurple.mainBossPurple.bossPurpleData.barrelNumberOfCollisionsToBreak - 1)
            {
                ChangeBarrelDirection();
            }
            else
            {
                BreakBarrel();
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (alreadyHit && collision.CompareTag("PlayerTag"))
        {
            // Re-arms damage so the player can be hit again after re-entering.
            alreadyHit= false;
        }
    }

    public void ReturnToPool()
    {
        BossPurple.mainBossPurple.ReturnObjectToPool(gameObject);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (!isBroken)
        {
            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hitbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            HasTakenHit = true;

            // Hit effect values 5 through 7 still show effects and set HasTakenHit but leave the
            // barrel intact.
            if ((int)hitEffect < 5 || (int)hitEffect > 7)
            {
                BreakBarrel();
            }
        }
    }

    public bool CheckIfNearWall()
    {
        // Casts 2 units along the rolling direction against whatIsGround.
        if ((bool)Physics2D.Raycast(transform.position, Vector2.right * direction, 2, whatIsGround))
            return true;

        return false;
    }
}
