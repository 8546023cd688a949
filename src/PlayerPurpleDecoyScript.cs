/*
 * Purple decoy spawned by the player. On enable it becomes the static instance and the first entry
 * in the enemies' target list, sets the player's skill max charge, starts its sound and rolls
 * forward along a speed curve. When the roll ends it stops, becomes hittable and stops taking
 * knockback. A hit, timing out outside boss fights, or drifting far from the camera during the
 * blue kami calls DecoyDeath, which stops sound and motion and removes the decoy from the target
 * list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPurpleDecoyScript : MonoBehaviour, IDamageable
{
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    public Collider2D groundCollider;
    public Collider2D hurtbox;

    /// <summary>
    /// decoyCanTakeHit stays false through the roll, so hits during the roll are ignored;
    /// decoyIsDead starts true so Update and FixedUpdate do nothing before the first enable.
    /// </summary>
    private bool decoyCanTakeHit;
    private bool decoyIsMoving;
    private bool decoyIsDead = true;
    private float decoySpawnTime;

    private Animator anim;
    private Rigidbody2D rb;

    private Vector2 speedVector;

    private float curveTime;

    private bool decoyIsSufferingKnockback;
    private bool canSufferKnockback;

    SpriteRenderer spriteRenderer;
    TrailRenderer trailRenderer;

    public Player Player { get; private set; }
    public static PlayerPurpleDecoyScript instance;

    /// <summary>
    /// One sound instance is shared by every decoy; it is created only when not already valid, and
    /// later spawns restart it.
    /// </summary>
    public static FMOD.Studio.EventInstance soundReference;

    public static bool decoyShouldRespectGlobalPush;

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Any hit kills the decoy whatever its amount, but only after the roll and while the decoy
        // is alive.
        if (decoyCanTakeHit && !decoyIsDead)
        {
            HasTakenHit = true;

            DecoyDeath();
        }
    }

    private void Awake()
    {
        trailRenderer = GetComponentInChildren<TrailRenderer>();
        hurtbox = GetComponent<Collider2D>();
        anim = GetComponent<Animator>();
        Player = FindObjectOfType<Player>();

        rb = GetComponent<Rigidbody2D>();

        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        instance = this;

        ChangeLayerToPlayer();

        Player.IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.PURPLE, Player.playerData.playerDecoyData.decoyUsagePointsCast);
        // While the decoy is out, the max charge is the bow charge time if cyan is unlocked and
        // zero otherwise. It goes back to the decoy charge time when the registered instance is
        // pooled or reset.
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN))
            Player.PlayerSkillCurrentMaxCharge = Player.playerData.playerBowData.bowSkillChargeTime;
        else
            Player.PlayerSkillCurrentMaxCharge = 0f;

        canSufferKnockback = true;
        decoyIsSufferingKnockback = false;

        decoyIsDead = false;

        decoyIsMoving = true;
        HasTakenHit = false;
        decoySpawnTime = Time.time;

        decoyCanTakeHit = false;

        anim.SetBool("death", false);

        curveTime = 0f;
        rb.gravityScale = 1f;

        speedVector.Set(transform.right.x * Player.playerData.playerDecoyData.decoyBallMovementCurveX.Evaluate(0f), Player.playerData.playerDecoyData.decoyBallMovementStartSpeedY);
        rb.velocity = speedVector;

        // Inserting at index 0 places the decoy before other entries; DecoyDeath removes it.
        GameMaster.CurrentTargetForEnemiesList.Insert(0, this.transform);

        if (!soundReference.isValid())
            soundReference = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.playerDecoy_Obj);

        soundReference.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(this.transform));
        soundReference.start();
    }

    void Update()
    {
        if (!decoyIsDead)
        {
            // Outside boss fights the decoy expires after decoyFullDuration. During the blue kami
            // it also dies at 9.5 or more units horizontally from the main camera, even in a boss
            // fight.
            if ((!GameMaster.IsFightingBoss && Time.time >= decoySpawnTime + Player.playerData.playerDecoyData.decoyFullDuration) || (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.BLUE && Mathf.Abs(transform.position.x - Camera.main.transform.position.x) >= 9.5f))
            {
                DecoyDeath();
                return;
            }



            if (decoyIsMoving && Time.time >= decoySpawnTime + Player.playerData.playerDecoyData.decoyRollDuration)
            {
                SetDecoyCanTakeHitToTrue();

                decoyIsMoving = false;
                anim.SetTrigger("trigger");

                canSufferKnockback = false;
            }
        }
    }

    public void DecoyDeath()
    {
        if (!decoyIsDead)
        {
            soundReference.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleDecoyDeath, this.transform.position);

            decoyIsDead = true;
            decoyCanTakeHit = false;
            canSufferKnockback = false;
            decoyIsSufferingKnockback = false;

            decoyIsMoving = false;

            rb.gravityScale = 0f;
            rb.velocity = Vector2.zero;

            if (GameMaster.CurrentTargetForEnemiesList.Contains(this.transform))
            {
                GameMaster.CurrentTargetForEnemiesList.Remove(this.transform);
            }
            
            anim.SetBool("death", true);
        }
    }

    /// <summary>
    /// The instance check lets only the currently registered decoy reset the charge, so an older
    /// decoy cannot overwrite a newer one's setting.
    /// </summary>
    public void ResetMaxChargeTime()
    {
        if (instance == this)
        {
            instance = null;
            Player.PlayerSkillCurrentMaxCharge = Player.playerData.playerDecoyData.decoySkillChargeTime;
        }
    }

    public void StopParticles()
    {
        var myList = GetComponentsInChildren<ParticleSystem>();
        foreach (var psLevels in myList)
        {
            if (psLevels.gameObject.activeSelf)
                psLevels.Stop();
        }
    }

    private void FixedUpdate()
    {
        if (!decoyIsDead)
        {
            // While rolling, x follows the roll curve plus the player's global push speed. Once
            // stopped, x is either the push speed or zero, depending on the static flag. y keeps
            // the current vertical velocity.
            if (decoyIsSufferingKnockback == false)
            {
                if (decoyIsMoving)
                {
                    curveTime += Time.deltaTime;

                    speedVector.Set(transform.right.x * Player.playerData.playerDecoyData.decoyBallMovementCurveX.Evaluate(curveTime) + Player.CurrentGlobalPushSpeed, rb.velocity.y);
                }
                else
                {
                    if (decoyShouldRespectGlobalPush)
                    {
                        speedVector.Set(Player.CurrentGlobalPushSpeed, rb.velocity.y);
                    }
                    else
                    {
                        speedVector.Set(0f, rb.velocity.y);
                    }
                }

                rb.velocity = speedVector;
            }
            else
            {
                // A knockback lasts until canSufferKnockback turns off at the end of the roll;
                // until then, FixedUpdate leaves the knockback velocity alone.
                if (canSufferKnockback == false)
                    decoyIsSufferingKnockback = false;
            }
        }
    }

    public void ChangeLayerToForeground()
    {
        spriteRenderer.sortingLayerName = "Foreground";
        trailRenderer.sortingLayerName = "Foreground";
    }

    public void ChangeLayerToPlayer()
    {
        spriteRenderer.sortingLayerName = "Player";
        trailRenderer.sortingLayerName = "Player";
    }

    private void ReturnToPlayerPool()
    {
        if (this.gameObject.activeSelf)
        {
            if (instance == this)
            {
                instance = null;
                Player.PlayerSkillCurrentMaxCharge = Player.playerData.playerDecoyData.decoySkillChargeTime;
            }

            Player.ReturnObjectToPool(this.gameObject);
        }
    }

    public void SetDecoyCanTakeHitToTrue()
    {
        decoyCanTakeHit = true;
    }

    public void DecoyJump()
    {
        // A jump happens only when vertical speed is below 0.1, so repeated contacts while rising
        // do not stack jumps.
        if (rb.velocity.y < 0.1f)
        {
            speedVector.Set(rb.velocity.x, Player.playerData.playerDecoyData.decoyJumpSpeed);
            rb.velocity = speedVector;
        }
    }

    public void StartPlayerDecoyKnockback(Vector2 directionVector, float knockbackSpeed)
    {
        // Knockback is accepted only during the roll and replaces the whole velocity.
        if (canSufferKnockback == true)
        {
            decoyIsSufferingKnockback = true;

            rb.velocity = (directionVector * knockbackSpeed);
        }
    }
}
