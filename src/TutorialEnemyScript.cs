/*
 * Runs a tutorial enemy as a small state machine driven by Update, FixedUpdate and Animator bools.
 * It stays idle for idleDelay, then starts its teleport animation; Teleport places it beside the
 * player and starts the next attack, up to three in a row, and at a combo count of 3 it drops from
 * above if the player was not hit. While vulnerable, each hit costs one health point and restarts
 * the vulnerable timer; at zero health it plays death and invokes enemyDeathEvent, and when the
 * timer runs out it returns to idle. UnityEvents raise the dodge and attack pop-ups.
 */
using UnityEngine;
using UnityEngine.Animations;
using FMODUnity;
using FMOD.Studio;
using UnityEngine.Events;

public class TutorialEnemyScript : MonoBehaviour, IDamageable
{
    public UnityEvent enemyDeathEvent;
    public UnityEvent enableToDodgePopUp;
    public UnityEvent enableToAttackPopUp;
    /// <summary>
    /// The number of hits, each taken while vulnerable, needed to trigger death.
    /// </summary>
    [SerializeField] private int maxHealth = 4;
    [SerializeField] private float idleDelay = 3f;
    [SerializeField] private float vulnerableTotalTime;
    [SerializeField] private float attackSpeed;
    [SerializeField] private float teleportDistanceFromPlayerX = 2.5f;
    [SerializeField] private float teleportDistanceFromPlayerY = 5f;
    [SerializeField] private float speed;
    [SerializeField] private float dropAttackSpeedY = -15f;
    [SerializeField] private AnimationCurve attackCurve;
    [SerializeField] private HitEffectsScript hitEffectsScript;
    [SerializeField] private Collider2D thisCollider;
    [SerializeField] private Transform centerOfArena;
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    public Player Player { get; set; }
    private Animator anim;
    private Rigidbody2D rb;
    private bool isMovingAttack;

    private bool idle;
    private bool vulnerable;

    /// <summary>
    /// Public so outside code can record a hit on the player; Teleport clears it before each side
    /// attack.
    /// </summary>
    public bool PlayerWasHit { get; set; }
    private int comboCounter;

    private int health;
    private int facingDirection;

    private float idleStartTime;
    private float speedMultiplier;
    private float curveTime;
    private float vulnerableStartTime;
    /// <summary>
    /// Set true as each attack starts; it is not cleared in this class.
    /// </summary>
    public bool NewAttackWithHitbox { get; set; }

    private void Awake()
    {
        // Registers this collider in GameMaster's static field as soon as the object wakes.
        GameMaster.CurrentOpposingCollider = thisCollider;
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        Player = FindObjectOfType<Player>();
    }

    private void Start()
    {
        isMovingAttack = false;
        facingDirection = 1;
        health = maxHealth;
        idleStartTime = Time.time;
        curveTime = 0f;
        speedMultiplier = 0f;
        comboCounter = 0;
        idle = true;
        vulnerable = false;
        anim.SetBool("idle", true);
        enableToDodgePopUp.Invoke();
    }

    private void Update()
    {
        // Idle is checked first, so if both flags were set, the vulnerable timer would not run.
        if (idle)
        {
            Idle();
        }
        else if (vulnerable)
        {
            Vulnerable();
        }
    }

    private void FixedUpdate()
    {
        if (isMovingAttack)
        {
            // The curve is sampled before curveTime advances, so the first physics step uses
            // curve(0). For example, attackSpeed 10, a curve value of 0.5 and facing -1 give an x
            // velocity of -5.
            speedMultiplier = attackCurve.Evaluate(curveTime);
            curveTime += Time.deltaTime;
            SetVelocityX(attackSpeed * speedMultiplier * facingDirection);
        }
    }

    private void SetVelocityX(float speed)
    {
        // The whole velocity is replaced, so vertical speed is zeroed; SetVelocityY likewise
        // zeroes horizontal speed.
        rb.velocity = Vector2.right * speed;
    }

    private void SetVelocityY(float speed)
    {
        rb.velocity = Vector2.up * speed;
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // HasTakenHit is set on every hit, including the ones that deal no damage.
        HasTakenHit = true;

        if (vulnerable == true)
        {
            hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, thisCollider, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            // Each hit restarts the vulnerable window, so landing hits keeps the enemy open
            // longer.
            vulnerableStartTime = Time.time;
            health--;
        }
        else
        {
            // Outside the vulnerable window, hits deal no damage and play only the BossOrEnemy
            // target effect.
            hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(HitEffectsScript.HitEffect.None, thisCollider, attackerCollider, HitEffectsScript.TargetType.BossOrEnemy);
        }
    }

    public void FacePlayer()
    {
        // When the x positions are equal, it turns to face left (-1).
        if (transform.position.x < Player.playerPositionVirtual.transform.position.x && facingDirection == -1)
        {
            Flip();
        }
        else if (transform.position.x >= Player.playerPositionVirtual.transform.position.x && facingDirection == 1)
        {
            Flip();
        }
    }

    public void Flip()
    {
        facingDirection *= -1;
        // Mirrors the sprite by rotating 180 degrees about Y, which keeps transform and
        // facingDirection in step.
        transform.Rotate(0, 180f, 0);
    }

    public void StartMovingAttack()
    {
        isMovingAttack = true;
    }

    public void FinishMovingAttack()
    {
        isMovingAttack = false;
        // Resets the curve so the next moving attack starts from its beginning.
        curveTime = 0f;
        speedMultiplier = 0f;
    }

    private void Idle()
    {
        rb.velocity = Vector2.zero;
        if (Time.time >= idleStartTime + idleDelay)
        {
            idle = false;
            anim.SetBool("idle", false);
            anim.SetBool("teleport", true);
        }
    }

    private void Teleport()
    {
        anim.SetBool("teleport", false);
        // At combo counts 0 to 2 the enemy appears beside the player and attacks. At 3 it drops
        // from above only if the player was not hit; otherwise it stays where it is.
        if (comboCounter != 3)
        {
            // Example: the player is at x 3 with the arena centre at 0, so the direction is -1 and
            // the enemy lands at 3 - 2.5 = 0.5, on the player's centre side.
            transform.position = new Vector2(Player.transform.position.x + teleportDistanceFromPlayerX * CheckPlayerDirectionToTeleport(), transform.position.y);
            PlayerWasHit = false;
            DoNextAttackIfAble();
        }
        else if (PlayerWasHit == false)
        {
            transform.position = new Vector2(Player.transform.position.x, Player.transform.position.y + teleportDistanceFromPlayerY);
            // The drop moves straight down at dropAttackSpeedY, with no horizontal speed.
            SetVelocityY(dropAttackSpeedY);
        }
        FacePlayer();
    }

    public void EnableToAttackPopUpIfPlayerDodged()
    {
        if (PlayerWasHit == false)
        {
            enableToAttackPopUp.Invoke();
        }
    }

    private void DoNextAttackIfAble()
    {
        if (PlayerWasHit == false && comboCounter < 3)
        {
            NewAttackWithHitbox = true;
            if (comboCounter > 0)
            {
                // Clears the previous attack bool so only one attackN is true. For example, at a
                // count of 1 attack0 goes off, attack1 goes on and the count becomes 2.
                anim.SetBool("attack" + (comboCounter - 1).ToString(), false);
            }
            anim.SetBool("attack" + (comboCounter).ToString(), true);
            comboCounter++;
        }
        else
        {
            // Ends the combo: clears the last attack bool, resets the count and restarts the idle
            // timer.
            anim.SetBool("attack" + (comboCounter - 1).ToString(), false);
            comboCounter = 0;
            idle = true;
            anim.SetBool("idle", true);
            idleStartTime = Time.time;
        }
    }

    private void StartVulnerable()
    {
        vulnerableStartTime = Time.time;
        vulnerable = true;
        anim.SetBool("vulnerable", true);
        // Resets the combo so the next round after vulnerability starts at attack0.
        comboCounter = 0;
    }

    private void Vulnerable()
    {
        // Checked every frame while vulnerable, so death fires on the first frame health reaches
        // zero, even before the timer ends.
        if (health <= 0)
        {
            anim.SetBool("death", true);
            enemyDeathEvent.Invoke();
        }
        else if (Time.time >= vulnerableStartTime + vulnerableTotalTime)
        {
            vulnerable = false;
            anim.SetBool("vulnerable", false);
            idleStartTime = Time.time;
            idle = true;
            anim.SetBool("idle", true);
            // Going back to idle shows the dodge prompt again for the next round.
            enableToDodgePopUp.Invoke();
        }
    }

    /// <summary>
    /// Returns -1 when the player is right of the arena centre and 1 otherwise, which places the
    /// enemy on the centre side of the player.
    /// </summary>
    private float CheckPlayerDirectionToTeleport()
    {
        float playerDirection;
        if (Player.playerPositionVirtual.transform.position.x > centerOfArena.position.x)
        {
            playerDirection = -1f;
        }
        else
        {
            playerDirection = 1f;
        }
        return playerDirection;
    }

    public void DestroyThis()
    {
        // Uses Unity's overloaded null check, so an object that is already destroyed is skipped.
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }


}
