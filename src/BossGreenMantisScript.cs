/*
 * Runs one mantis minion in the green boss fight as a small state machine whose states map
 * one-to-one onto animator bool parameters. Update reads the target and the boss's shared attack
 * queue to choose between idling, following, jumping to other platforms and starting an attack
 * run; FixedUpdate turns the current state into a velocity; animator events end each animation and
 * pick the next state. Static fields shared by every mantis hold back a second attack preparation
 * while one mantis has set the ready flag, and spread out the moments when mantises start
 * following. Instances are pooled: OnEnable borrows a unique index from BossGreen and MinionDeath
 * gives it back along with the GameObject.
 */
using System.Collections.Generic;
using DG.Tweening;
using EnemySpace;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class BossGreenMantisScript : MonoBehaviour, IDamageable, GreenMinionInterface
{
    /// <summary>
    /// Each name except none is also an animator bool parameter, because ChangeStateTo passes
    /// ToString() of the state to SetBool; renaming a value means renaming the animator parameter
    /// too.
    /// </summary>
    private enum MantisState { none, idle, walk, jump, turn, land, attackPreparation, attack, hurt, fall, leaveReady, intro }

    /// <summary>
    /// Located once in Awake; all tuning values in this class come from its bossGreenData.
    /// </summary>
    public BossGreen BossGreen { get; private set; }

    public BossGreen.GreenMinionType MinionType { get; set; } = BossGreen.GreenMinionType.Mantis;

    /// <summary>
    /// Set on every hit taken while active, including the killing one.
    /// </summary>
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    /// <summary>
    /// Set by Buff and cleared in OnEnable, so a reused instance starts unbuffed.
    /// </summary>
    public bool IsBuffed { get; private set; }
    /// <summary>
    /// Recomputed in Update; while neither the airborne nor the grounded condition holds, it keeps
    /// its previous value.
    /// </summary>
    public bool IsGrounded { get; private set; }
    /// <summary>
    /// Set true when EndPreparation starts an attack run.
    /// </summary>
    public bool NewAttack { get; set; }

    [SerializeField] private Collider2D hurtbox;

    [SerializeField] private HitEffectsScript hitEffects;

    [SerializeField] private Rigidbody2D rb;

    [SerializeField] private Collider2D groundCollider;

    [SerializeField] private Animator anim;

    /// <summary>
    /// Point used for zone lookups, the forward wall raycast and GetPosition.
    /// </summary>
    [SerializeField] public Transform aux;
    [SerializeField] private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Its horizontal extent places the origin of the ray in CheckIfOverlappingOtherMinion just
    /// past the front of the body.
    /// </summary>
    [SerializeField] private Collider2D onlyBlocksBossCollider;

    /// <summary>
    /// Active only during an attack run, from EndPreparation until the run times out, ends or turns
    /// into a counter.
    /// </summary>
    [SerializeField] private GameObject counterCheckCollider;

    [SerializeField] private BossGreenMinionCollision minionCollision;

    MantisState currentState;
    /// <summary>
    /// Non-null only while a jump tween runs; Update treats that as airborne and the layer setters
    /// do nothing during it.
    /// </summary>
    Tween currentTween;
    /// <summary>
    /// Per-instance copy made in Start, so hit flashes and buff pulses affect only this mantis.
    /// </summary>
    Material spriteMaterial;
    /// <summary>
    /// Created the first time it is needed, then reused on every later start.
    /// </summary>
    EventInstance readySoundInstance;

    /// <summary>
    /// Captured in Awake and restored on each OnEnable, which undoes the buff scale-up of a
    /// previous life.
    /// </summary>
    private Vector3 defaultScale;

    /// <summary>
    /// Shared scratch vector: FixedUpdate rebuilds it in every branch before writing velocity, and
    /// PersecuteLogic also uses it to hold candidate points and the jump target.
    /// </summary>
    Vector3 workVector;
    /// <summary>
    /// Zones are read as x = left edge, y = right edge, z = surface height; Vector3.zero means no
    /// candidate was found.
    /// </summary>
    Vector3 targetZone;
    Vector3 currentMinionZone;

    Vector2 target;
    Vector2 currentJumpTarget;
    /// <summary>
    /// Switches between the follow stop distances while approaching and the attack activation
    /// distances once in range.
    /// </summary>
    Vector2 currentDistancesFromTarget;
    bool isSufferingKnockback;
    bool isFollowingTarget;
    bool isBlinking;
    bool isExitingState;
    bool attackActive;
    bool shouldLeaveReady;
    /// <summary>
    /// Set to the time of the knockback curve's last key, so knockback lasts exactly as long as the
    /// curve.
    /// </summary>
    float currentKnockbackDuration;
    float curveTime;
    float currentHealth;
    float distance1;
    float distance2;
    float walkCurveTime;
    float blinkCurveTime;
    float attackStartTime;
    /// <summary>
    /// Refreshed every frame of an attack run outside the attack state, so the unique cooldown
    /// counts from the end of the run.
    /// </summary>
    float lastUniqueAttackTime;
    float currentKnockbackMultiplier;
    /// <summary>
    /// Static, so one follow cooldown covers every mantis: at most one of them starts following per
    /// cooldown period.
    /// </summary>
    static float followLastTime;

    /// <summary>
    /// Borrowed from BossGreen.minionUnusedIndexes; it selects the sorting layer and identifies
    /// this mantis in the boss's attack order.
    /// </summary>
    int uniqueIndex;
    /// <summary>
    /// Either 1 or -1; Flip changes it together with a 180 degree turn about y, so transform.right
    /// always points the way the mantis faces.
    /// </summary>
    int facingDirection;
    /// <summary>
    /// ChangeStateTo succeeds only with a priority at least this high; hurt uses 1, which blocks
    /// ordinary priority-0 changes until EndHurt sets it back to 0.
    /// </summary>
    int currentStatePriority;

    EventInstance buffSoundInstance;

    GameObject buffEffectRef;

    /// <summary>
    /// Static; set when any mantis starts an attack run and checked before any mantis may begin a
    /// new preparation.
    /// </summary>
    public static bool staticMantisIsReady;

    private void Awake()
    {
        defaultScale = transform.localScale;
        BossGreen = FindObjectOfType<BossGreen>();
        facingDirection = 1;
        isSufferingKnockback = false;
        // The curve needs at least one key, or the index length - 1 is out of range. For example,
        // a last key at 0.4 makes knockback end after 0.4 seconds.
        Keyframe lastKnockbackKeyframe = BossGreen.bossGreenData.mantisKnockbackCurve[BossGreen.bossGreenData.mantisKnockbackCurve.length - 1];
        currentKnockbackDuration = lastKnockbackKeyframe.time;
    }

    private void Start()
    {
        // Assigning the copy back to the renderer stops material changes from reaching other
        // renderers that share the original material.
        spriteMaterial = Instantiate(spriteRenderer.material);
        spriteRenderer.material = spriteMaterial;
        spriteMaterial.SetColor("_AddedColor", BossGreen.bossGreenData.minionHitFlashColor);
    }

    /// <summary>
    /// Resets everything a previous pooled life may have left behind.
    /// </summary>
    private void OnEnable()
    {
        isExitingState = false;
        facingDirection = 1;
        // Gives a 50% chance of starting to face left.
        if (Random.Range(0, 2) == 0)
        {
            Flip();
        }
        IsGrounded = true;
        IsBuffed = false;
        isFollowingTarget = false;
        isSufferingKnockback = false;
        attackActive = false;
        shouldLeaveReady = false;

        // No gravity during the intro; UpdateLayer switches gravity on and enables the hurtbox
        // when the summon finishes.
        rb.gravityScale = 0f;
        anim.SetBool("ready", false);

        // Cleared before the intro change because a mantis that died while hurt keeps priority 1,
        // which would block a priority-0 change.
        currentStatePriority = 0;
        ChangeStateTo(MantisState.intro);

        // Takes the first free index; this throws if every index is already in use.
        uniqueIndex = BossGreen.minionUnusedIndexes[0];
        BossGreen.minionUnusedIndexes.RemoveAt(0);

        spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
        // Base unique layer plus the mantis offset plus a summon offset; UpdateLayer later removes
        // the summon offset.
        spriteRenderer.sortingOrder = BossGreen.bossGreenData.minionUniqueLayers[uniqueIndex] + BossGreen.bossGreenData.mantisSpriteOrderAddedValue + BossGreen.bossGreenData.minionSummonAddedOrderLayer;
        hurtbox.enabled = false;
        transform.localScale = defaultScale;

        currentHealth = BossGreen.bossGreenData.mantisHealth;
    }

    private void Update()
    {
        if (GameMaster.IsFightingBoss)
        {
            // Falling faster than 0.1 downward or jumping counts as airborne; grounded needs
            // ground contact, no jump and no knockback.
            if (rb.velocity.y <= -0.1f || currentTween != null)
            {
                IsGrounded = false;
            }
            else if (minionCollision.IsGrounded && currentTween == null && !isSufferingKnockback)
            {
                IsGrounded = true;
            }

            // The hit flash follows its curve from the moment of the hit and stops once the curve
            // reaches 1; otherwise a buffed mantis pulses continuously.
            if (isBlinking)
            {
                blinkCurveTime += Time.deltaTime;

                float colorFadeValue = BossGreen.bossGreenData.minionHitFlashCurve.Evaluate(blinkCurveTime);

                if (colorFadeValue >= 1f)
                {
                    colorFadeValue = 1f;
                    isBlinking = false;
                }
                spriteMaterial.SetFloat("_AddedColorFade", colorFadeValue);
            }
            else if (IsBuffed)
            {
                // PingPong over the span between min and max, shifted up by min. With min 0.2, max
                // 0.6 and speed 2, the fade moves between 0.2 and 0.6, driven by time × 2.
                float buffColorFadeValue = Mathf.PingPong(Time.time * BossGreen.bossGreenData.minionBuffBlinkSpeed, BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.y - BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.x) + BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.x;
                spriteMaterial.SetFloat("_AddedColorFade", buffColorFadeValue);
            }

            // Attack run timeout: with attackStartTime 10 and a maximum duration of 5, leaving is
            // flagged at time 15 and the counter check collider turns off.
            if (attackActive)
            {
                if (!shouldLeaveReady && currentState != MantisState.attack)
                {
                    lastUniqueAttackTime = Time.time;
                    if (Time.time >= attackStartTime + BossGreen.bossGreenData.mantisAttackMaxDuration)
                    {
                        shouldLeaveReady = true;
                        counterCheckCollider.SetActive(false);
                    }
                }
            }

            // ChangeStateTo sets isExitingState and it is cleared at the end of Update, so a
            // change made outside Update, such as by an animator event or TakeHit, makes the next
            // frame skip all decisions.
            if (!isExitingState)
            {
                if (currentState == MantisState.fall && IsGrounded)
                {
                    PlayLandSound();
                    ChangeStateTo(MantisState.land);
                }
                else if (currentState == MantisState.walk || currentState == MantisState.idle)
                {
                    // Only idle and walk make decisions; other states wait for their animator
                    // events.
                    if (IsGrounded)
                    {
                        // The first entry of the enemy target list is the target. When it is the
                        // player, the range check below measures against the main camera instead
                        // of the player.
                        bool targetIsPlayer = GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag");

                        target.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x, GameMaster.CurrentTargetForEnemiesList[0].position.y + BossGreen.bossGreenData.spiderTargetAddedY);
                        // A pending leave comes before any other decision and fully resets the
                        // ready state, both globally and locally.
                        if (shouldLeaveReady)
                        {
                            staticMantisIsReady = false;
                            ChangeStateTo(MantisState.leaveReady);
                            attackActive = false;
                            shouldLeaveReady = false;
                            anim.SetBool("ready", false);
                        }
                        else
                        {
                            // In-range check on both axes against currentDistancesFromTarget; it
                            // is skipped during an attack run, and the && binds before the ||
                            // inside the parentheses.
                            if (!attackActive && (!targetIsPlayer && Mathf.Abs(transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) <= currentDistancesFromTarget.x && Mathf.Abs(transform.position.y - GameMaster.CurrentTargetForEnemiesList[0].position.y) <= currentDistancesFromTarget.y 
                                || (targetIsPlayer && Mathf.Abs(transform.position.x - Camera.main.transform.position.x) <= currentDistancesFromTarget.x && Mathf.Abs(transform.position.y - Camera.main.transform.position.y) <= currentDistancesFromTarget.y)))
                            {
                                // Switching to the activation distances once in range gives
                                // hysteresis, so the mantis does not flicker between following and
                                // holding.
                                currentDistancesFromTarget = BossGreen.bossGreenData.mantisAttackActivationMinDistances;
                                isFollowingTarget = false;

                                // The mantis rejoins the attack queue only after the unique
                                // cooldown has passed since its last attack run.
                                if (Time.time >= lastUniqueAttackTime + BossGreen.bossGreenData.mantisAttackUniqueCooldown)
                                {
                                    BossGreen.AddUniqueIndexToAttackOrder(uniqueIndex);
                                }

                                // A preparation starts only if no mantis has set the ready flag,
                                // this index is next in the queue and the shared minion cooldown
                                // has elapsed.
                                if (!staticMantisIsReady && BossGreen.CheckIfIndexIsNextInAttackOrder(uniqueIndex) && Time.time >= BossGreen.MinionsGlobalAttackTime + BossGreen.bossGreenData.minionsSharedGlobalAttackCooldown)
                                {
                                    BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                                    BossGreen.StartGlobalMinionAtkCooldown();
                                    ChangeStateTo(MantisState.attackPreparation);
                                    StartReadySound();
                                }
                                else
                                {
                                    // Otherwise it turns toward the target, or idles if already
                                    // facing it.
                                    if (!FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x))
                                    {
                                        ChangeStateTo(MantisState.idle);
                                    }
                                }
                            }
                            else
                            {
                                // Out of range, so the mantis gives up its place in the attack
                                // queue.
                                BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                                // When another minion blocks the way ahead, the mantis enters turn
                                // with following on, so EndTurn sends it on to walk.
                                if (!attackActive && CheckIfOverlappingOtherMinion())
                                {
                                    if (currentState != MantisState.turn)
                                    {
                                        isFollowingTarget = true;
                                        walkCurveTime = 0f;
                                        ChangeStateTo(MantisState.turn);
                                    }
                                }
                                else if (!isFollowingTarget)
                                {
                                    // The static follow timer spaces out when mantises begin
                                    // following.
                                    if (Time.time >= followLastTime + BossGreen.bossGreenData.mantisGlobalFollowCooldown)
                                    {
                                        followLastTime = Time.time;
                                        isFollowingTarget = true;
                                        walkCurveTime = 0f;
                                        currentDistancesFromTarget = BossGreen.bossGreenData.mantisFollowMinDistancesToStop;
                                        FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x);
                                    }
                                }
                                else
                                {
                                    PersecuteLogic();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Walking or idle but not grounded means the mantis falls; it leaves the
                        // queue first.
                        BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                        ChangeStateTo(MantisState.fall);
                    }
                }
                else
                {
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

    /// <summary>
    /// Velocity is overwritten every physics step, so whichever branch below runs alone decides
    /// horizontal speed, while vertical speed is kept except in the attack state.
    /// </summary>
    private void FixedUpdate()
    {
        #region Knockback
        if (isSufferingKnockback)
        {
            curveTime += Time.deltaTime;

            float tempValue = BossGreen.bossGreenData.mantisKnockbackCurve.Evaluate(curveTime);
            // Scales the curve value by (1 + multiplier); a curve value of 4 with multiplier -0.25
            // gives 3.
            tempValue = tempValue + (tempValue * currentKnockbackMultiplier);

            // TakeHit leaves the mantis facing against the hit direction, so -facingDirection
            // pushes it along the direction of the hit.
            workVector.Set(tempValue * (-facingDirection), rb.velocity.y, 0f);

            if (curveTime >= currentKnockbackDuration)
            {
                isSufferingKnockback = false;
                curveTime = 0f;
                walkCurveTime = 0f;
            }
        }
        #endregion

        else
        {
            if (currentState == MantisState.attack)
            {
                // Both axes are zeroed; with gravity set to 0 by StartCounter, the mantis hangs in
                // place during a counter.
                workVector = Vector3.zero;
                walkCurveTime = 0f;
            }
            else if (currentState == MantisState.walk)
            {
                // walkCurveTime resets whenever the mantis is not walking, so each walk starts
                // from the beginning of its curve; the run curve replaces the walk curve during an
                // attack run.
                walkCurveTime += Time.deltaTime;
                if (attackActive)
                {
                    workVector.Set(BossGreen.bossGreenData.mantisRunCurve.Evaluate(walkCurveTime) * facingDirection, rb.velocity.y, 0f);
                }
                else
                {
                    workVector.Set(BossGreen.bossGreenData.mantisWalkCurve.Evaluate(walkCurveTime) * facingDirection, rb.velocity.y, 0f);
                }
            }
            else
            {
                walkCurveTime = 0f;
                workVector.Set(0f, rb.velocity.y, 0f);
            }
        }

        rb.velocity = workVector;
    }

    private void PrepareJumpToPlatform()
    {
        ChangeStateTo(MantisState.jump);
        // Copies workVector, which PersecuteLogic has just set to the jump target.
        currentJumpTarget = workVector;
    }

    private void JumpOnPlatform()
    {
        PlayJumpSound();
        // Called before the tween is created, because the layer setters do nothing while a tween
        // exists.
        SetLayerToPlayer();

        KillCurrentTweenIfNotNull();
        // A single linear jump arc; clearing currentTween on completion lets Update count the
        // mantis as grounded again.
        currentTween = transform.DOJump(currentJumpTarget, BossGreen.bossGreenData.mantisJumpTweenHeight, 1, BossGreen.bossGreenData.mantisJumpBaseDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
            currentTween = null;
        });
    }

    #region Animator Events

    public void EndIntro()
    {
        ChangeStateTo(MantisState.idle);
    }
    /// <summary>
    /// Begins an attack run: it records the start time for the timeout, sets the shared ready flag,
    /// enables the counter check and runs toward the target.
    /// </summary>
    public void EndPreparation()
    {
        attackStartTime = Time.time;
        staticMantisIsReady = true;
        attackActive = true;
        NewAttack = true;
        anim.SetBool("ready", true);
        counterCheckCollider.SetActive(true);
        isFollowingTarget = true;
        ChangeStateTo(MantisState.walk);
    }
    /// <summary>
    /// The mantis leaves ready mode through Update's leave branch once it is grounded in idle.
    /// </summary>
    public void EndAttack()
    {
        shouldLeaveReady = true;
        counterCheckCollider.SetActive(false);
        rb.gravityScale = 1f;
        KillCurrentTweenIfNotNull();
        ChangeStateTo(MantisState.idle);
    }
    private void EndJump()
    {
        if (isFollowingTarget)
        {
            ChangeStateTo(MantisState.walk);
        }
        else
        {
            ChangeStateTo(MantisState.idle);
        }
    }
    public void EndTurn()
    {
        if (isFollowingTarget)
        {
            ChangeStateTo(MantisState.walk);
        }
        else
        {
            ChangeStateTo(MantisState.idle);
        }
    }
    /// <summary>
    /// Priority must drop first, or the priority-0 change below would be rejected after a hurt
    /// state.
    /// </summary>
    private void EndHurt()
    {
        currentStatePriority = 0;
        if (isFollowingTarget)
        {
            ChangeStateTo(MantisState.walk);
        }
        else
        {
            ChangeStateTo(MantisState.idle);
        }
    }
    private void EndLand()
    {
        if (isFollowingTarget)
        {
            ChangeStateTo(MantisState.walk);
        }
        else
        {
            ChangeStateTo(MantisState.idle);
        }
    }
    private void EndLeaveReady()
    {
        if (isFollowingTarget)
        {
            ChangeStateTo(MantisState.walk);
        }
        else
        {
            ChangeStateTo(MantisState.idle);
        }
    }

    /// <summary>
    /// Ignored if already attacking; otherwise it cancels knockback and any jump tween so the
    /// counter starts in place.
    /// </summary>
    public void StartCounter()
    {
        if (currentState != MantisState.attack)
        {
            PlayAttackSound();
            rb.gravityScale = 0f;
            ChangeStateTo(MantisState.attack);

            isFollowingTarget = false;
            isSufferingKnockback = false;
            counterCheckCollider.SetActive(false);
            KillCurrentTweenIfNotNull();
        }
    }
    #endregion

    /// <summary>
    /// If the target is on the mantis's zone, it walks unless a wall is right ahead. Otherwise it
    /// looks for a reachable zone that gets it closer and jumps there.
    /// </summary>
    private void PersecuteLogic()
    {
        currentMinionZone = BossGreen.ReturnClosestZoneFromTarget(aux.position);

        if (currentMinionZone == BossGreen.ReturnClosestZoneFromTarget(target))
        {
            if (!attackActive)
            {
                // The wall check reaches half the hurtbox width plus 0.1 forward from aux along
                // the ground mask; a hit ends following.
                if (Physics2D.Raycast(aux.position, transform.right, hurtbox.bounds.extents.x + 0.1f, (int)BossGreen.bossGreenData.whatIsGround))
                {
                    isFollowingTarget = false;
                }
                else
                {
                    ChangeStateTo(MantisState.walk);
                }
            }
            else
            {
                // During an attack run the mantis keeps running and only stops to turn when the
                // target is behind it.
                if (!FaceTarget(target.x))
                {
                    ChangeStateTo(MantisState.walk);
                }
            }
        }
        else
        {
            int directionToGetToTarget;

            if (target.x > transform.position.x)
            {
                directionToGetToTarget = 1;
            }
            else
            {
                directionToGetToTarget = -1;
            }

            // Target x limited to horizontal jump reach; with the mantis at 0, a reach of 5 and
            // the target at 12, this gives 5.
            float finalTargetX = Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x, transform.position.x - BossGreen.bossGreenData.mantisPlatformJumpMaxDistances.x, transform.position.x + BossGreen.bossGreenData.mantisPlatformJumpMaxDistances.x);

            targetZone = Vector3.zero;

            for (int i = 0; i < BossGreen.bossGreenData.spawnZones.Length; i++)
            {
                // A zone is a candidate when its height is within vertical reach of aux and the
                // horizontal gap from the mantis to the zone's span is within horizontal reach.
                if (Mathf.Abs(BossGreen.bossGreenData.spawnZones[i].z - aux.position.y) <= BossGreen.bossGreenData.mantisPlatformJumpMaxDistances.y && Mathf.Abs(Mathf.Clamp(transform.position.x, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y) - transform.position.x) <= BossGreen.bossGreenData.mantisPlatformJumpMaxDistances.x)
                {
                    if (targetZone == Vector3.zero)
                    {
                        // The first candidate is compared against the current zone, using the
                        // point on each zone nearest finalTargetX.
                        workVector.Set(Mathf.Clamp(finalTargetX, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y), BossGreen.bossGreenData.spawnZones[i].z, 0f);
                        distance1 = Vector2.Distance(workVector, target);

                        workVector.Set(Mathf.Clamp(finalTargetX, currentMinionZone.x, currentMinionZone.y), currentMinionZone.z, 0f);
                        distance2 = Vector2.Distance(workVector, target);
                        // The || binds loosest. From spawn zone 4, zones 3 and 5 are also accepted
                        // when the target's zone is beyond vertical reach or the target lies
                        // behind the mantis.
                        if (distance1 < distance2 || currentMinionZone == BossGreen.bossGreenData.spawnZones[4] && (i == 3 || i == 5) && (Mathf.Abs(currentMinionZone.z - BossGreen.ReturnClosestZoneFromTarget(target).z) > BossGreen.bossGreenData.mantisPlatformJumpMaxDistances.y || directionToGetToTarget != facingDirection))
                        {
                            targetZone = BossGreen.bossGreenData.spawnZones[i];
                        }
                    }
                    else
                    {
                        // Each later candidate is compared against the best found so far.
                        workVector.Set(Mathf.Clamp(finalTargetX, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y), BossGreen.bossGreenData.spawnZones[i].z, 0f);
                        distance1 = Vector2.Distance(workVector, target);

                        workVector.Set(Mathf.Clamp(finalTargetX, targetZone.x, targetZone.y), targetZone.z, 0f);
                        distance2 = Vector2.Distance(workVector, target);
                        if (distance1 < distance2 || currentMinionZone == BossGreen.bossGreenData.spawnZones[4] && (i == 3 || i == 5) && (Mathf.Abs(currentMinionZone.z - BossGreen.ReturnClosestZoneFromTarget(target).z) > BossGreen.bossGreenData.mantisPlatformJumpMaxDistances.y || directionToGetToTarget != facingDirection))
                        {
                            targetZone = BossGreen.bossGreenData.spawnZones[i];
                        }
                    }
                }
            }
            // The current zone can be picked, since it meets the reach test and the special case
            // can select it, so it is excluded here.
            if (targetZone != Vector3.zero && targetZone != currentMinionZone)
            {
                // Jump x is current x plus a random step toward the target, at least the gap to
                // the zone and at most the spider reach, then clamped inside the zone's margins.
                // With x 0, zone [3,10], reach 4 and margin 0.5, the step is 3 to 4. Jump y puts
                // the hurtbox bottom 0.01 above the surface.
                workVector.Set(Mathf.Clamp(transform.position.x + Random.Range(Mathf.Clamp(BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x, 0f, Mathf.Abs(Mathf.Clamp(transform.position.x, targetZone.x, targetZone.y) - transform.position.x)), BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x) * directionToGetToTarget, targetZone.x + BossGreen.bossGreenData.spiderPlatformAddedMargins, targetZone.y - BossGreen.bossGreenData.spiderPlatformAddedMargins), targetZone.z + hurtbox.bounds.extents.y - hurtbox.offset.y + 0.01f, 0f);
                currentJumpTarget = workVector;

                // The mantis turns to face the jump target before jumping.
                if ((currentJumpTarget.x > transform.position.x && facingDirection == -1) || (currentJumpTarget.x < transform.position.x && facingDirection == 1))
                {
                    Flip();
                }

                PrepareJumpToPlatform();
            }
            else
            {
                // No better zone exists, so the same wall check as on the target's own zone
                // applies.
                if (Physics2D.Raycast(aux.position, transform.right, hurtbox.bounds.extents.x + 0.1f, (int)BossGreen.bossGreenData.whatIsGround))
                {
                    isFollowingTarget = false;
                }
                else
                {
                    ChangeStateTo(MantisState.walk);
                }
            }
        }
    }

    #region Methods

    public void StartReadySound()
    {
        // Created only once; later calls re-attach and restart the same instance.
        if (!readySoundInstance.isValid())
        {
            readySoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Mantis_Activate);
            readySoundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
        }
        RuntimeManager.AttachInstanceToGameObject(readySoundInstance, gameObject, false);
        readySoundInstance.start();
    }
    public void PlayLandSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Mantis_Land, transform.position);
    }
    public void PlayAttackSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Mantis_Attack, transform.position);
    }
    /// <summary>
    /// The active variant plays during an attack run.
    /// </summary>
    public void PlayJumpSound()
    {
        if (attackActive)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Mantis_Jump_Active, transform.position);
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Mantis_Jump_Passive, transform.position);
        }
    }
    public void PlayStepSound()
    {
        if (attackActive)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Mantis_Step_Active, transform.position);
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Mantis_Step_Passive, transform.position);
        }
    }

    /// <summary>
    /// Returns true and starts a turn when the target is behind; returns false when already facing
    /// it or level with it.
    /// </summary>
    private bool FaceTarget(float targetX)
    {
        if ((targetX < transform.position.x && facingDirection == 1) || (targetX > transform.position.x && facingDirection == -1))
        {
            if (currentState != MantisState.turn)
            {
                ChangeStateTo(MantisState.turn);
            }
            return true;
        }
        return false;
    }
    private void Flip()
    {
        facingDirection *= -1;
        transform.Rotate(0f, 180f, 0f);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Hits on an inactive, pooled mantis are ignored entirely.
        if (gameObject.activeSelf)
        {
            isBlinking = true;
            blinkCurveTime = 0f;

            // Instantiate hit effects according to the parameters passed in
            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

            currentHealth -= amount;

            if (currentHealth <= 0)
            {
                float zRotation = 0;

                // The destroyed parts are turned 180 degrees about y for hits coming from the
                // left.
                if (direction == -1)
                {
                    zRotation = 180;
                }

                // Set before activation from the pool, so the parts read the mantis type.
                BossGreenBreakableParts.currentMinionType = BossGreen.GreenMinionType.Mantis;
                BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.destroyedPartsObj, transform.position, Quaternion.Euler(0f, zRotation, 0f));

                MinionDeath();
            }
            else if (!IsBuffed && currentState != MantisState.attack)
            {
                // Compares the hit effect enum by integer value: effects from Flame through
                // P_Grenade inclusive deal damage with no knockback.
                if ((int)hitEffect < (int)HitEffectsScript.HitEffect.Flame || (int)hitEffect > (int)HitEffectsScript.HitEffect.P_Grenade)
                {
                    readySoundInstance.stop(STOP_MODE.IMMEDIATE);

                    KillCurrentTweenIfNotNull();

                    // A random multiplier in ±max varies the strength of each knockback.
                    currentKnockbackMultiplier = Random.Range(-BossGreen.bossGreenData.minionKnockbackMaxRandomMultiplier, BossGreen.bossGreenData.minionKnockbackMaxRandomMultiplier);

                    isSufferingKnockback = true;
                    IsGrounded = false;
                    curveTime = 0f;

                    rb.gravityScale = 1f;

                    // Turns the mantis to face against the hit direction, which FixedUpdate's
                    // knockback sign relies on.
                    if (direction == facingDirection)
                    {
                        Flip();
                    }

                    // A repeat hit while hurt re-fires the animator trigger, because the state
                    // itself does not change.
                    if (currentState == MantisState.hurt)
                    {
                        anim.SetTrigger("trigger");
                    }
                    else
                    {
                        // Priority 1 keeps ordinary transitions out until EndHurt.
                        ChangeStateTo(MantisState.hurt, 1);
                    }
                }
            }
            HasTakenHit = true;
        }
    }

    private void ChangeStateTo(MantisState newState, int priority = 0)
    {
        // Same-state requests are ignored; a successful change replaces the priority, so a
        // priority-0 change also lowers it.
        if (newState != currentState && priority >= currentStatePriority)
        {
            // The new bool is set before the old one is cleared.
            anim.SetBool(newState.ToString(), true);

            if (currentState != MantisState.none)
            {
                anim.SetBool(currentState.ToString(), false);
            }
            currentState = newState;
            isExitingState = true;
            currentStatePriority = priority;
        }
    }
    /// <summary>
    /// Leaves currentStatePriority as it is; OnEnable resets it.
    /// </summary>
    private void SetStateToNull()
    {
        if (currentState != MantisState.none)
        {
            anim.SetBool(currentState.ToString(), false);
        }
        currentState = MantisState.none;
        isExitingState = true;
    }

    public void StartBuffSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Buff_Burst, transform.position);

        if (!buffSoundInstance.isValid())
        {
            buffSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Buff_Loop);
            buffSoundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
        }
        RuntimeManager.AttachInstanceToGameObject(buffSoundInstance, gameObject, false);
        buffSoundInstance.start();
    }

    public void PlayIntroSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Mantis_Spawn, transform.position);
    }

    public void Buff()
    {
        StartBuffSound();

        IsBuffed = true;
        // Adds a share of base health, so 100 base with a 0.5 multiplier gives +50.
        currentHealth += BossGreen.bossGreenData.mantisHealth * BossGreen.bossGreenData.minionBuffAddedHealthMultiplier;
        buffEffectRef = BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.minionBuffEffects, transform.position, Quaternion.Euler(0f, transform.eulerAngles.y, 0f), transform);
        // This scale tween is not kept in currentTween, so it neither counts as airborne nor is
        // killed with the jump tween; z scale goes to 0.
        transform.DOScale(new Vector3(defaultScale.x * BossGreen.bossGreenData.minionBuffSpriteScale, defaultScale.y * BossGreen.bossGreenData.minionBuffSpriteScale, 0f), BossGreen.bossGreenData.minionBuffScaleIncreaseTime).SetEase(Ease.OutCirc).OnComplete(() => { });

        BossGreen.numberOfBuffedMinions++;
    }
    public void Explode()
    {
    }

    /// <summary>
    /// Returns every shared resource before pooling: buff count and effect, the ready flag if this
    /// mantis held an attack run, its queue place and its unique index.
    /// </summary>
    public void MinionDeath()
    {
        readySoundInstance.stop(STOP_MODE.IMMEDIATE);

        if (IsBuffed)
        {
            buffSoundInstance.stop(STOP_MODE.ALLOWFADEOUT);
            BossGreen.ReturnObjectToPool(buffEffectRef);
            BossGreen.LastBuffTime = Time.time;
            BossGreen.numberOfBuffedMinions--;
        }

        if (attackActive)
        {
            staticMantisIsReady = false;
        }

        counterCheckCollider.SetActive(false);

        // SetStateToNull sets isExitingState, which is cleared at once so the next life does not
        // skip its first decision frame.
        SetStateToNull();
        isExitingState = false;
        facingDirection = 1;
        anim.ResetTrigger("trigger");
        BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
        BossGreen.minionUnusedIndexes.Add(uniqueIndex);

        KillCurrentTweenIfNotNull();

        BossGreen.activeMinions.Remove(this);
        BossGreen.gameObjectPoolBossGreen.Add(gameObject);
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        // Deactivating makes the next reuse run OnEnable again.
        gameObject.SetActive(false);
    }

    public float ReturnDistanceFromTarget()
    {
        return Vector2.Distance(transform.position, GameMaster.CurrentTargetForEnemiesList[0].position);
    }
    /// <summary>
    /// Finishes the summon: it removes the summon order offset added in OnEnable and turns on
    /// hurtbox and gravity.
    /// </summary>
    public void UpdateLayer()
    {
        spriteRenderer.sortingOrder -= BossGreen.bossGreenData.minionSummonAddedOrderLayer;
        hurtbox.enabled = true;
        rb.gravityScale = 1f;
    }

    private void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }

    private bool CheckIfOverlappingOtherMinion()
    {
        // Starts the ray 0.01 beyond the front edge of the body so it does not hit the mantis's
        // own collider.
        workVector.Set(transform.position.x + ((onlyBlocksBossCollider.bounds.extents.x + 0.01f) * facingDirection), transform.position.y, 0f);
        // RaycastHit2D converts to true when something on the boss-only layer lies within the
        // check length ahead.
        return Physics2D.Raycast(workVector, transform.right, BossGreen.bossGreenData.spiderOtherSpiderCheckLength, (int)BossGreen.bossGreenData.whatIsOnlyBlocksBoss);
    }
    #endregion

    /// <summary>
    /// Activation runs OnEnable, which starts the intro state.
    /// </summary>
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
        // Ignored before the intro finishes and during a jump, so a jumping mantis keeps the front
        // layer until it lands.
        if (currentState != MantisState.none && currentState != MantisState.intro && currentTween == null)
        {
            spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
        }
    }
    public void SetLayerToPlayer()
    {
        if (currentState != MantisState.none && currentState != MantisState.intro && currentTween == null)
        {
            spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionFrontPlayerName;
        }
    }
}
