/*
 * A pooled minion for a Unity boss fight. On enable it takes a free slot index from the BossGreen
 * owner and starts in an intro state. Each frame a state machine then hops between platform zones
 * toward the current enemy target, turns to face it, or fires once it is in range and the boss's
 * shared attack queue and global cooldown allow it. ChangeStateTo drives animator bools, and
 * animation events call the End methods to return to idle. FixedUpdate owns the rigidbody
 * velocity, and a hit may flash, knock back or kill the minion, which returns its object and slot
 * to the boss's pools.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;


public class BossGreenBombardier : MonoBehaviour, IDamageable, GreenMinionInterface
{
    [SerializeField]
    private Collider2D hurtbox;
    [SerializeField]
    private HitEffectsScript hitEffects;
    [SerializeField]
    private Rigidbody2D rb;
    [SerializeField]
    private Collider2D groundCollider;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private Transform aux;
    [SerializeField]
    private BossGreenMinionCollision minionCollision;
    [SerializeField]
    private GameObject shootParticles;

    /// <summary>
    /// Each value's ToString() is used as an animator bool parameter name by ChangeStateTo and
    /// SetStateToNull, so renaming a value requires renaming the matching animator parameter.
    /// </summary>
    enum BombardierState
    { none, idle, jump, turn, land, attack, hurt, fall, intro }
    private BombardierState currentState;

    /// <summary>
    /// Created once by StartAttackSound and reused on later attacks; TakeHit and MinionDeath stop
    /// it immediately.
    /// </summary>
    private FMOD.Studio.EventInstance attackSoundInstance;

    /// <summary>
    /// Non-null only while a DOJump tween is moving the transform; Update skips ground detection
    /// and FixedUpdate zeroes velocity during that time.
    /// </summary>
    private Tween currentTween;
    private Material spriteMaterial;
    /// <summary>
    /// Scratch vector shared by FixedUpdate (velocity) and PersecuteLogic (candidate points and
    /// jump target). PrepareJumpToPlatform reads it again, so it must still hold the jump target
    /// when that method is called.
    /// </summary>
    private Vector3 workVector;
    private Vector3 defaultScale;
    private Vector2 target;
    private Vector2 currentJumpTarget;
    /// <summary>
    /// Zones are packed as (left x, right x, surface y): code clamps x between .x and .y and
    /// compares .z with heights. Vector3.zero means no zone was chosen.
    /// </summary>
    private Vector3 targetZone;
    private Vector3 currentMinionZone;
    /// <summary>
    /// Shared by every instance; set when one starts attacking and cleared whenever any instance
    /// leaves the attack state.
    /// </summary>
    public static bool anyBombardierIsAttacking;
    private bool isSufferingKnockback;
    private bool isFollowingTarget;
    private bool faceTargetAfterJump;
    /// <summary>
    /// Set by every state change and cleared at the end of Update, so only the first change in a
    /// frame takes effect and later ones are ignored.
    /// </summary>
    private bool isExitingState;
    private bool isBlinking;
    private int facingDirection;
    /// <summary>
    /// Slot taken from BossGreen.minionUnusedIndexes; used as this minion's id in the attack queue
    /// and to pick its sorting order.
    /// </summary>
    private int uniqueIndex;
    /// <summary>
    /// Static, so one jump by any bombardier delays jumps by all of them until the global cooldown
    /// passes.
    /// </summary>
    private static float globalJumpLastTime;
    private float uniqueJumpTime;
    private float distance1;
    private float distance2;
    private float currentKnockbackDuration;
    private float curveTime;
    private float lastAttack;
    private float currentHealth;
    private float blinkCurveTime;
    /// <summary>
    /// Random factor in [-max, max], set per hit and applied as (1 + factor) to the knockback
    /// curve.
    /// </summary>
    private float currentKnockbackMultiplier;

    private FMOD.Studio.EventInstance buffSoundInstance;
    private GameObject buffEffectRef;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }
    public bool IsBuffed { get; private set; }
    public bool IsGrounded { get; private set; }
    public BossGreen BossGreen { get; private set; }
    public BossGreen.GreenMinionType MinionType { get; set; } = BossGreen.GreenMinionType.Bombardier;

    private void Awake()
    {
        this.defaultScale = transform.localScale;
        // Requires a BossGreen in the scene before Awake; every later step reads its data through
        // this reference.
        BossGreen = FindObjectOfType<BossGreen>();
        this.facingDirection = 1;
        // Knockback ends at the time of the curve's last key, so the curve needs at least one key.
        Keyframe lastKnockbackKeyframe = BossGreen.bossGreenData.bombardierKnockbackCurve[BossGreen.bossGreenData.bombardierKnockbackCurve.length - 1];
        this.currentKnockbackDuration = lastKnockbackKeyframe.time;
    }

    private void Start()
    {
        // The material is copied so that flash and buff fades on one minion don't tint every
        // sprite sharing the asset.
        spriteMaterial = Instantiate(spriteRenderer.material);
        spriteRenderer.material = spriteMaterial;

        spriteMaterial.SetColor("_AddedColor", BossGreen.bossGreenData.minionHitFlashColor);
    }

    private void OnEnable()
    {
        this.facingDirection = 1;
        this.isExitingState = false;

        // Random.Range with ints excludes the upper bound, giving 0 or 1: a 50% chance to start
        // facing left. facingDirection was just reset to 1, matching the identity rotation
        // MinionDeath leaves behind.
        int randomInt = UnityEngine.Random.Range(0, 2);
        if (randomInt == 0)
            Flip();

        ChangeStateTo(BombardierState.intro);

        // Requires at least one free index; the slot goes back to the list in MinionDeath.
        this.uniqueIndex = BossGreen.minionUnusedIndexes[0];
        BossGreen.minionUnusedIndexes.RemoveAt(0);

        shootParticles.SetActive(false);

        this.isSufferingKnockback = false;
        IsGrounded = true;
        IsBuffed = false;
        this.isFollowingTarget = false;

        // Hurtbox and gravity stay off during the intro until UpdateLayer turns them on.
        hurtbox.enabled = false;

        rb.gravityScale = 0f;
        anim.SetBool("buffed", false);

        transform.localScale = defaultScale;

        this.currentHealth = BossGreen.bossGreenData.bombardierHealth;

        spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
        // The summon offset added here is subtracted again by UpdateLayer, so UpdateLayer should
        // run once per spawn.
        spriteRenderer.sortingOrder = BossGreen.bossGreenData.minionUniqueLayers[uniqueIndex] + BossGreen.bossGreenData.bombardierSpriteOrderAddedValue 
                                                        + BossGreen.bossGreenData.minionSummonAddedOrderLayer;
    }

    private void Update()
    {
        // Outside a boss fight the minion just deactivates itself every frame.
        if (GameMaster.IsFightingBoss)
        {
            #region Blink and buff sprite material color
            if (isBlinking)
            {
                // The flash curve is sampled from the hit time; once it reaches 1 the blink ends
                // with the fade held at 1.
                blinkCurveTime += Time.deltaTime;

                float colorFadeValue = BossGreen.bossGreenData.minionHitFlashCurve.Evaluate(blinkCurveTime);
                if (colorFadeValue >= 1)
                {
                    colorFadeValue = 1;
                    isBlinking = false;
                }

                spriteMaterial.SetFloat("_AddedColorFade", colorFadeValue);
            }
            else if (IsBuffed)
            {
                // PingPong runs from 0 to (max − min) and back, shifted by min. For example, with
                // min 0.2 and max 0.6 the fade swings between 0.2 and 0.6 at the buff blink speed.
                float colorFadeValue =
                       Mathf.PingPong(Time.time * BossGreen.bossGreenData.minionBuffBlinkSpeed,
                       BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.y - BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.x)
                       + BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.x;

                spriteMaterial.SetFloat("_AddedColorFade", colorFadeValue);
            }
            #endregion

            // Grounding is judged only when not tweening. Falling faster than 0.1 units/s marks it
            // airborne, and the collision helper grounds it again unless knockback is running.
            if (currentTween == null)
            {
                if (IsGrounded && rb.velocity.y <= -0.1f)
                    IsGrounded = false;
                else if (!IsGrounded && minionCollision.IsGrounded && !isSufferingKnockback)
                    IsGrounded = true;
            }
            
            // If a state change already happened this frame (including from animation events),
            // this frame's decisions are skipped.
            if (!isExitingState)
            {
                if (currentState == BombardierState.fall && IsGrounded)
                {
                    PlayLandSound();
                    ChangeStateTo(BombardierState.land);
                }
                else if (currentState == BombardierState.idle)
                {
                    if (IsGrounded)
                    {
                        // For a non-player target the range is measured from the target itself;
                        // for the player it is measured from the main camera position.
                        bool targetIsPlayer = GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag");
                        if ((!targetIsPlayer && Mathf.Abs(transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) <= BossGreen.bossGreenData.bombardierDistanceFromTargetToReadyX
                        && Mathf.Abs(transform.position.y - GameMaster.CurrentTargetForEnemiesList[0].position.y) <= BossGreen.bossGreenData.bombardierDistanceFromTargetToReadyY)
                        || (targetIsPlayer && Mathf.Abs(transform.position.x - Camera.main.transform.position.x) <= BossGreen.bossGreenData.bombardierDistanceFromTargetToReadyX
                        && Mathf.Abs(transform.position.y - Camera.main.transform.position.y) <= BossGreen.bossGreenData.bombardierDistanceFromTargetToReadyY))
                        {
                            this.isFollowingTarget = false;

                            if (Time.time >= lastAttack + BossGreen.bossGreenData.bombardierAttackCooldown)
                            {
                                // Queues this slot each frame while ready. Only the slot BossGreen
                                // reports as next may attack, and only after the shared minion
                                // cooldown.
                                BossGreen.AddUniqueIndexToAttackOrder(uniqueIndex);

                                if (BossGreen.CheckIfIndexIsNextInAttackOrder(uniqueIndex) && Time.time >= BossGreen.MinionsGlobalAttackTime + BossGreen.bossGreenData.minionsSharedGlobalAttackCooldown)
                                {
                                    BossGreen.StartGlobalMinionAtkCooldown();
                                    lastAttack = Time.time;

                                    StartAttackSound();
                                    ChangeStateTo(BombardierState.attack);

                                    // The slot leaves the queue once its attack starts, so the
                                    // next queued minion can go after the global cooldown.
                                    BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);

                                    anyBombardierIsAttacking = true;
                                }
                            }
                            // Skipped when the attack was just chosen; otherwise a target behind
                            // it triggers a turn.
                            if (!isExitingState && !FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x))
                            {
                                ChangeStateTo(BombardierState.idle);
                            }
                        }
                        else if (!isFollowingTarget)
                        {
                            // First frame out of range: it drops out of the attack queue and turns
                            // toward the target before chasing on later frames.
                            BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                            isFollowingTarget = true;
                            FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x);
                        }
                        else
                        {
                            BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                            // Chasing runs on later frames, which may start a jump.
                            PersecuteLogic();
                        }
                    }
                    else
                    {
                        BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                        // Standing in idle without ground under it switches to fall; the fall
                        // branch then plays the land sound and enters land once grounded.
                        ChangeStateTo(BombardierState.fall);
                    }
                }
                else
                {
                    // In every other state the slot is kept out of the attack queue.
                    BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                }
            }

            isExitingState = false;
        }
        else
        {
            gameObject.SetActive(false);
        }

    }

    private void FixedUpdate()
    {
        if (isSufferingKnockback)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the curve advances in
            // physics time.
            curveTime += Time.deltaTime;

            float currentKnockbackMagnitude = BossGreen.bossGreenData.bombardierKnockbackCurve.Evaluate(curveTime);
            // Example: curve value 5 with multiplier −0.2 gives 5 + 5 × −0.2 = 4 units/s.
            currentKnockbackMagnitude += currentKnockbackMagnitude * currentKnockbackMultiplier;
            // The push goes opposite to facing. TakeHit flips the minion when direction equals
            // facingDirection, making facingDirection = −direction, so the push moves along the
            // hit direction.
            workVector.Set(currentKnockbackMagnitude * -facingDirection, rb.velocity.y, 0);

            if (curveTime >= currentKnockbackDuration)
            {
                this.isSufferingKnockback = false;
                this.curveTime = 0;
            }
        }
        else if (currentTween != null)
        {
            // The tween moves the transform directly, so physics velocity is zeroed and can't
            // fight it.
            workVector = Vector3.zero;
        }
        else
        {
            // Horizontal speed is cancelled each step while gravity still acts on the vertical
            // part.
            workVector.Set(0, rb.velocity.y, 0);
        }

        rb.velocity = workVector;

    }

    private void PersecuteLogic()
    {
        // Zones are resolved from the aux point, which is also the projectile spawn and
        // GetPosition point.
        currentMinionZone = BossGreen.ReturnClosestZoneFromTarget(aux.position);

        target.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x, GameMaster.CurrentTargetForEnemiesList[0].position.y + BossGreen.bossGreenData.spiderTargetAddedY);

        targetZone = Vector3.zero;
        var willJump = false;
        // A zone search runs only when the target stands nearest a different zone than the minion.
        if (currentMinionZone != BossGreen.ReturnClosestZoneFromTarget(target))
        {
            // Target x limited to horizontal jump reach: self at 0, reach 4, target at 10 gives x
            // = 4.
            float x = Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x, transform.position.x - BossGreen.bossGreenData.bombardierPlatformJumpMaxDistances.x, transform.position.x + BossGreen.bossGreenData.bombardierPlatformJumpMaxDistances.x);

            for (int i = 0; i < BossGreen.bossGreenData.spawnZones.Length; i++)
            {
                // A zone qualifies when its surface is within vertical reach of aux. The clamp
                // finds the nearest point of the zone's span, and that point must be within
                // horizontal reach.
                if (Mathf.Abs(BossGreen.bossGreenData.spawnZones[i].z - aux.position.y) <= BossGreen.bossGreenData.bombardierPlatformJumpMaxDistances.y
                 && Mathf.Abs(Mathf.Clamp(transform.position.x, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y) - transform.position.x) <= BossGreen.bossGreenData.bombardierPlatformJumpMaxDistances.x)
                {
                    // The first qualifying zone is compared with staying on the current zone;
                    // later ones are compared with the best zone so far. distance1 is the
                    // candidate landing point's distance to the target, distance2 the baseline's.
                    if (targetZone == Vector3.zero)
                    {
                        workVector.Set(Mathf.Clamp(x, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y), BossGreen.bossGreenData.spawnZones[i].z, 0);
                        distance1 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);
                        workVector.Set(Mathf.Clamp(x, currentMinionZone.x, currentMinionZone.y), currentMinionZone.z, 0);
                        distance2 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);

                        // Standing on zone 4 with the target's zone beyond vertical reach, zone 3
                        // or 5 is taken at once and the search stops. Requires spawnZones to have
                        // at least five entries.
                        var bothJumpsAreToTheSamePlatform = currentMinionZone == BossGreen.bossGreenData.spawnZones[4]
                                && (i == 3 || i == 5) && Mathf.Abs(currentMinionZone.z - BossGreen.ReturnClosestZoneFromTarget(target).z) > BossGreen.bossGreenData.bombardierPlatformJumpMaxDistances.y;
                        if (bothJumpsAreToTheSamePlatform)
                        {
                            targetZone = BossGreen.bossGreenData.spawnZones[i];
                            break;
                        }
                        else if (distance1 < distance2)
                        {
                            targetZone = BossGreen.bossGreenData.spawnZones[i];
                        }
                    }
                    else
                    {
                        workVector.Set(Mathf.Clamp(x, targetZone.x, targetZone.y), targetZone.z, 0);
                        distance2 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);
                        workVector.Set(Mathf.Clamp(x, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y), BossGreen.bossGreenData.spawnZones[i].z, 0);
                        distance1 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);

                        var bothJumpsAreToTheSamePlatform = currentMinionZone == BossGreen.bossGreenData.spawnZones[4]
                                && (i == 3 || i == 5) && Mathf.Abs(currentMinionZone.z - BossGreen.ReturnClosestZoneFromTarget(target).z) > BossGreen.bossGreenData.bombardierPlatformJumpMaxDistances.y;
                        if (bothJumpsAreToTheSamePlatform)
                        {
                            targetZone = BossGreen.bossGreenData.spawnZones[i];
                            break;
                        }
                        else if (distance1 < distance2)
                        {
                            targetZone = BossGreen.bossGreenData.spawnZones[i];
                        }
                    }
                }
            }

            // Jumping needs a chosen zone other than the current one and an elapsed shared jump
            // cooldown.
            if (targetZone != Vector3.zero && targetZone != currentMinionZone && Time.time >= globalJumpLastTime + BossGreen.bossGreenData.bombardierJumpGlobalCooldown)
            {
                willJump = true;

                // Landing x keeps the current x but pulls it inside the zone narrowed by the
                // margin on both sides.
                float newTargetX = Mathf.Clamp(transform.position.x, targetZone.x + BossGreen.bossGreenData.bombardierPlatformJumpAddedMargins,
                                                                                    targetZone.y - BossGreen.bossGreenData.bombardierPlatformJumpAddedMargins);


                // Landing y starts from the zone surface and adds hurtbox extents, offset and
                // pivot-to-center terms plus a 0.01 lift, so the collider lands just above the
                // surface.
                workVector.Set(newTargetX, targetZone.z + hurtbox.bounds.extents.y - hurtbox.offset.y + 0.01f + (transform.position.y - hurtbox.bounds.center.y), 0f);

                currentJumpTarget = workVector;

                if ((newTargetX > transform.position.x && facingDirection == -1)
                || (newTargetX < transform.position.x && facingDirection == 1))
                {
                    Flip();
                }

                // Marks this as a chase jump so PrepareJumpToPlatform clears isFollowingTarget and
                // the minion turns to the target again afterwards.
                faceTargetAfterJump = true;
                PrepareJumpToPlatform();
            }

        }
        else
        {
            // Same zone as the target: it only turns toward it.
            FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x);
        }

        if (!willJump && !isExitingState)
        {
            if (targetZone == Vector3.zero || targetZone == currentMinionZone)
            {
                // With no better zone, it hops along its own platform after both its own and the
                // shared jump cooldowns.
                if (Time.time >= uniqueJumpTime + BossGreen.bossGreenData.bombardierJumpUniqueCooldown
                 && Time.time >= globalJumpLastTime + BossGreen.bossGreenData.bombardierJumpGlobalCooldown)
                {

                    // Hops a full max horizontal distance ahead, clamped inside the platform's
                    // margins. For example, at x 2 facing right with reach 4 on a zone from 0 to 5
                    // with margin 0.5, it lands at 4.5.
                    float newTargetX = Mathf.Clamp(transform.position.x + (BossGreen.bossGreenData.bombardierPlatformJumpMaxDistances.x * facingDirection),
                                                                                            currentMinionZone.x + BossGreen.bossGreenData.bombardierPlatformJumpAddedMargins,
                                                                                            currentMinionZone.y - BossGreen.bossGreenData.bombardierPlatformJumpAddedMargins);

                    workVector.Set(newTargetX,
                        currentMinionZone.z + hurtbox.bounds.extents.y - hurtbox.offset.y + 0.01f,
                        0);


                    currentJumpTarget = workVector;

                    if ((currentJumpTarget.x > transform.position.x && facingDirection == -1)
                    || (currentJumpTarget.x < transform.position.x && facingDirection == 1))
                    {
                        Flip();
                    }
                    faceTargetAfterJump = false;
                    PrepareJumpToPlatform();
                }
            }

        }
    }

    private void PrepareJumpToPlatform()
    {
        // Only switches to the jump state and records timings; JumpOnPlatform starts the tween
        // separately.
        ChangeStateTo(BombardierState.jump);
        // Copies the scratch vector again, so callers must leave it holding the jump target.
        currentJumpTarget = workVector;
        // Stamps both the shared and the per-minion jump cooldowns.
        globalJumpLastTime = Time.time;
        uniqueJumpTime = Time.time;
    
        if (faceTargetAfterJump)
        {
            isFollowingTarget = false;
        }
        faceTargetAfterJump = false;
    }

    private void JumpOnPlatform()
    {
        this.IsGrounded = false;

        // Called before the tween is assigned, because SetLayerToPlayer ignores calls while a
        // tween is active.
        SetLayerToPlayer();
        PlayJumpSound();

        KillCurrentTweenIfNotNull();

        // One arc of the configured height, at linear speed. On completion the tween reference is
        // cleared, re-enabling ground checks, and the state returns to idle.
        currentTween = transform.DOJump(currentJumpTarget, BossGreen.bossGreenData.bombardierJumpTweenHeight, 1, BossGreen.bossGreenData.bombardierJumpBaseDuration)
            .SetEase(Ease.Linear).OnComplete(() => { currentTween = null; ChangeStateTo(BombardierState.idle); });
    }

    #region Sounds
    public void PlayLandSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Spider_Land, transform.position);
    }

    public void PlayJumpSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Spider_Jump, transform.position);
    }

    public void StartAttackSound()
    {
        // The instance is created and positioned once, then reattached and restarted on each
        // attack.
        if (!attackSoundInstance.isValid())
        {
            attackSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Bombardier_Antecipation);
            attackSoundInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
        }
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(attackSoundInstance, gameObject, false);
        attackSoundInstance.start();
    }
    #endregion

    #region Animations Events
    /// <summary>
    /// Each End method is an animation event that returns the minion to idle at the end of its
    /// clip.
    /// </summary>
    public void EndIntro()
    {
        ChangeStateTo(BombardierState.idle);
    }

    public void EndJump()
    {
        ChangeStateTo(BombardierState.idle);
    }

    public void EndHurt()
    {
        ChangeStateTo(BombardierState.idle);
    }

    public void EndTurn()
    {
        ChangeStateTo(BombardierState.idle);
    }

    public void EndAttack()
    {
        ChangeStateTo(BombardierState.idle);
    }

    private void EndLand()
    {
        ChangeStateTo(BombardierState.idle);
    }
    #endregion

    /// <summary>
    /// Fires a pooled projectile from the aux point, then restarts the muzzle particles.
    /// </summary>
    public void SpawnProjectile()
    {
        BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.bombardierProjectileObj, aux.position, Quaternion.Euler(0f, 0f, 0f));
        InvokeShootParticles();
    }

    /// <summary>
    /// Returns true and requests the turn state when the target is behind; it does not change
    /// facingDirection itself. A target at the same x counts as in front.
    /// </summary>
    private bool FaceTarget(float targetX)
    {
        if ((targetX < transform.position.x && facingDirection == 1)
            || (targetX > transform.position.x && facingDirection == -1))

        {
            if (currentState != BombardierState.turn)
            {
                ChangeStateTo(BombardierState.turn);
            }
            return true;
        }

        return false;
    }

    private void Flip()
    {
        // The 180° y rotation mirrors the sprite, and facingDirection is kept in step with it.
        facingDirection *= -1;

        transform.Rotate(0f, 180f, 0f);
    }

    private void ChangeStateTo(BombardierState newState)
    {
        // Ignored for the current state or after a change already made this frame. The new bool is
        // set before the old one is cleared.
        if (newState != currentState && isExitingState == false)
        {
            anim.SetBool(newState.ToString(), true);

            if (currentState != BombardierState.none)
            {
                anim.SetBool(currentState.ToString(), false);

                // Leaving the attack state clears the shared attack flag, whichever state comes
                // next.
                if (currentState == BombardierState.attack) anyBombardierIsAttacking = false;
            }

            currentState = newState;

            isExitingState = true;
        }
    }

    /// <summary>
    /// Skips the same-state and once-per-frame guards and leaves no animator state bool set; used
    /// when the minion dies.
    /// </summary>
    private void SetStateToNull()
    {
        if (currentState != BombardierState.none)
        {
            anim.SetBool(currentState.ToString(), false);

            if (currentState == BombardierState.attack) anyBombardierIsAttacking = false;
        }

        currentState = BombardierState.none;
        isExitingState = true;
    }


    #region Minion Interface
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Hits on an inactive object do nothing; otherwise every hit restarts the flash and plays
        // hit effects.
        if (gameObject.activeSelf)
        {
            isBlinking = true;
            blinkCurveTime = 0;

            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

            currentHealth -= amount;

            if (currentHealth <= 0)
            {
                float directionInDeg = 0;
                // The destroyed-parts effect is mirrored with a 180° y rotation for hits from the
                // left.
                if (direction == -1)
                    directionInDeg = 180;
                // The static type is set before the pooled parts activate.
                BossGreenBreakableParts.currentMinionType = BossGreen.GreenMinionType.Bombardier;
                BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.destroyedPartsObj, transform.position, Quaternion.Euler(0f, directionInDeg, 0f));

                MinionDeath();
            }
            else if (!IsBuffed)
            {
                // Hit effects between SwordNail and TiarudaSword in the enum's order cause no
                // knockback; all values outside that range do.
                if (hitEffect < HitEffectsScript.HitEffect.SwordNail || hitEffect > HitEffectsScript.HitEffect.TiarudaSword)
                {
                    attackSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                    // A hit during a jump stops the tween where it is. Killing it doesn't run
                    // OnComplete, so the state doesn't return to idle from there.
                    KillCurrentTweenIfNotNull();

                    currentKnockbackMultiplier = UnityEngine.Random.Range(-BossGreen.bossGreenData.minionKnockbackMaxRandomMultiplier, BossGreen.bossGreenData.minionKnockbackMaxRandomMultiplier);

                    this.isSufferingKnockback = true;
                    this.isFollowingTarget = false;
                    this.curveTime = 0;
                    // Forced grounded so the falling check doesn't trip during the push.
                    IsGrounded = true;

                    if (currentState == BombardierState.hurt)
                    {
                        // Already hurt: ChangeStateTo would ignore the same state, so the
                        // animation restarts through the trigger instead.
                        anim.SetTrigger("trigger");
                    }
                    else
                    {
                        ChangeStateTo(BombardierState.hurt);
                    }

                    if (direction == facingDirection)
                    {
                        Flip();
                    }
                }
            }

            // Set for every hit on an active minion, including the fatal one.
            HasTakenHit = true;
        }
    }

    public void MinionDeath()
    {
        attackSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        // A buffed minion's death also ends the buff loop and effect, stamps the boss's last buff
        // time and lowers its buffed count.
        if (IsBuffed)
        {
            buffSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            BossGreen.ReturnObjectToPool(buffEffectRef);
            BossGreen.LastBuffTime = Time.time;
            BossGreen.numberOfBuffedMinions--;
        }

        SetStateToNull();

        // Cleared so the next OnEnable can enter the intro state. facingDirection is reset to
        // match the identity rotation set below.
        this.isExitingState = false;
        this.facingDirection = 1;
        anim.ResetTrigger("trigger");

        // Gives the slot, active-minion entry and object back to the boss's pools for reuse.
        BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
        BossGreen.minionUnusedIndexes.Add(uniqueIndex);
        BossGreen.activeMinions.Remove(this);
        BossGreen.gameObjectPoolBossGreen.Add(gameObject);


        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        gameObject.SetActive(false);
    }

    public void StartBuffSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Buff_Burst, transform.position);
        // The burst plays every time; the loop instance is created once and restarted.
        if (!buffSoundInstance.isValid())
        {
            buffSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Buff_Loop);
            buffSoundInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
        }
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(buffSoundInstance, gameObject, false);
        buffSoundInstance.start();
    }

    public void Buff()
    {
        StartBuffSound();
        anim.SetBool("buffed", true);
        IsBuffed = true;

        // Adds a share of base health: 10 health with multiplier 0.5 adds 5.
        currentHealth += BossGreen.bossGreenData.bombardierHealth * BossGreen.bossGreenData.minionBuffAddedHealthMultiplier;

        // The effect is parented to the minion and takes its y rotation, so it follows and mirrors
        // with it; MinionDeath returns it to the pool.
        buffEffectRef = BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.minionBuffEffects, transform.position, Quaternion.Euler(0f, transform.eulerAngles.y, 0f), transform);

        // This scale tween isn't stored in currentTween, so it doesn't pause ground checks or
        // velocity control. OnEnable restores the default scale.
        transform.DOScale(new Vector3(defaultScale.x * BossGreen.bossGreenData.minionBuffSpriteScale, defaultScale.y * BossGreen.bossGreenData.minionBuffSpriteScale, 0f), BossGreen.bossGreenData.minionBuffScaleIncreaseTime)
            .SetEase(Ease.OutCirc).OnComplete(() => { });

        BossGreen.numberOfBuffedMinions++;
    }

    public void Explode()
    {
    }

    public float ReturnDistanceFromTarget()
    {
        // Measured from the transform, not from the aux point.
        return Vector2.Distance(transform.position, GameMaster.CurrentTargetForEnemiesList[0].position);
    }


    #endregion
    private void InvokeShootParticles()
    {
        // Deactivating first and reactivating after 0.01 s makes the particle object activate
        // again on every shot.
        shootParticles.SetActive(false);
        Invoke("ActivateShootParticles", 0.01f);
    }

    private void ActivateShootParticles()
    {
        shootParticles.SetActive(true);
    }

    private void KillCurrentTweenIfNotNull()
    {
        // DOTween's Kill doesn't run OnComplete here, so callers handle the state themselves.
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }

    public void UpdateLayer()
    {
        // Removes the summon offset added in OnEnable and turns on hurtbox and gravity at the end
        // of the summon.
        spriteRenderer.sortingOrder -= BossGreen.bossGreenData.minionSummonAddedOrderLayer;
        hurtbox.enabled = true;
        rb.gravityScale = 1f;
    }

    public void Intro()
    {
        gameObject.SetActive(true);
    }

    public Vector2 GetPosition()
    {
        return aux.position;
    }

    public void SetLayerToMinions()
    {
        // Layer swaps are ignored before the intro ends and while a jump tween runs.
        if (currentState != BombardierState.none && currentState != BombardierState.intro && currentTween == null)
        {
            spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
        }
    }
    public void SetLayerToPlayer()
    {
        if (currentState != BombardierState.none && currentState != BombardierState.intro && currentTween == null)
        {
            spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionFrontPlayerName;
        }
    }
}
