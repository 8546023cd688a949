/*
 * Drives one pooled spider minion of the green boss fight as a small state machine: Update picks
 * states from ground contact, zone and distance to the first enemy target, FixedUpdate turns the
 * current state into horizontal velocity from data curves, and DOTween jumps carry it between
 * platforms or back it off before an attack. Each Animator state is a bool named after its
 * SpiderState value, and ChangeStateTo ignores further calls after a change until Update clears
 * isExitingState at the end of its pass. Static timers shared by every spider space out follow
 * starts and platform jumps. The BossGreen object holds the attack order, the global attack
 * cooldown, pooling and the free unique indexes that OnEnable takes and MinionDeath gives back, so
 * the next OnEnable starts the spider over from the intro state.
 */
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class BossGreenSpider : MonoBehaviour, IDamageable, GreenMinionInterface
{
    /// <summary>
    /// Shared by every spider and set only when a jump is prepared, so at most one spider starts a
    /// platform jump per spiderJumpGlobalCooldown.
    /// </summary>
    private static float globalJumpLastTime;
    /// <summary>
    /// Shared by every spider, so at most one spider starts following per
    /// spiderGlobalFollowCooldown.
    /// </summary>
    private static float followLastTime;

    /// <summary>
    /// Each value except none names an Animator bool parameter; none has no parameter, is the
    /// starting value and marks a dead spider.
    /// </summary>
    private enum SpiderState
    {
        none, idle, walk, jump, turn, land, attack, hurt, fall, intro
    }

    public BossGreen BossGreen { get; private set; }

    public BossGreen.GreenMinionType MinionType { get; set; } = BossGreen.GreenMinionType.Spider;

    /// <summary>
    /// Scratch vector reused by most methods; several values are written into it and read back on
    /// the very next lines, so it holds nothing between frames.
    /// </summary>
    private Vector3 workVector = (Vector2)default;
    [SerializeField] private Collider2D hurtbox;
    [SerializeField] private HitEffectsScript hitEffects;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Collider2D groundCollider;
    [SerializeField] private Animator anim;
    [SerializeField] private Transform aux;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Collider2D onlyBlocksBossCollider;
    [SerializeField] private BossGreenMinionCollision minionCollision;

    private SpiderState currentState;
    private Tween currentTween;
    private Material spriteMaterial;
    private EventInstance spiderAttackInstance;
    private EventInstance spiderWalkInstance;

    private Vector3 defaultScale;
    /// <summary>
    /// Zones are packed as left x, right x and surface height in x, y and z; Vector3.zero stands
    /// for no zone chosen in PersecuteLogic.
    /// </summary>
    private Vector3 targetZone;
    private Vector3 currentMinionZone;
    private Vector2 target;
    private Vector2 currentJumpTarget;

    private bool isSufferingKnockback;
    private bool isFollowingTarget;
    private bool isBlinking;
    private bool isExitingState;
    /// <summary>
    /// Length of a knockback, taken in Awake from the knockback curve's last keyframe.
    /// </summary>
    private float currentKnockbackDuration;
    private float curveTime;
    private float currentHealth;
    private float distance1;
    private float distance2;
    private float walkCurveTime;
    private float blinkCurveTime;
    private float currentKnockbackMultiplier;
    /// <summary>
    /// Horizontal range that counts as close enough to attack; starts at zero, is set to
    /// spiderTargetFollowDistance when following begins and narrowed to
    /// spiderMinDistanceFromTargetToAttack once inside it.
    /// </summary>
    private float currentTargetDistanceX;
    private int uniqueIndex;
    /// <summary>
    /// Either 1 or -1, kept in step with the 180 degree y rotation done by Flip.
    /// </summary>
    private int facingDirection;
    private bool isJumpAttacking;
    private GameObject buffEffectRef;
    private EventInstance buffSoundInstance;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }
    public bool IsBuffed { get; private set; }
    public bool IsGrounded { get; private set; }
    public bool NewAttack { get; set; }

    private void Awake()
    {
        // Captured before any buff scaling, so OnEnable can undo a buff's enlargement.
        defaultScale = transform.localScale;

        // Needs a BossGreen in the scene; nearly every method reads its data through this
        // reference.
        BossGreen = FindObjectOfType<BossGreen>();
        facingDirection = 1;

        // The knockback curve must have at least one key, or the index is -1.
        Keyframe finalKeyframe = BossGreen.bossGreenData.spiderKnockbackCurve[BossGreen.bossGreenData.spiderKnockbackCurve.length - 1];
        currentKnockbackDuration = finalKeyframe.time;
    }

    private void Start()
    {
        // A per-spider copy of the material, so the flash and buff fades written in Update change
        // only this spider.
        spriteMaterial = Instantiate(spriteRenderer.material);
        spriteRenderer.material = spriteMaterial;
        spriteMaterial.SetColor("_AddedColor", BossGreen.bossGreenData.minionHitFlashColor);
    }

    private void OnEnable()
    {
        isExitingState = false;
        facingDirection = 1;

        // Half the spawns start facing left.
        if (Random.Range(0, 2) == 0)
        {
            Flip();
        }

        // Runs after isExitingState is cleared, since ChangeStateTo ignores calls while it is set;
        // on the first spawn and after MinionDeath the state is none, so only the intro bool is
        // raised.
        ChangeStateTo(SpiderState.intro);
        IsGrounded = true;
        IsBuffed = false;
        isJumpAttacking = false;
        isFollowingTarget = false;
        isSufferingKnockback = false;
        // The intro runs without hurtbox or gravity; UpdateLayer turns both on.
        hurtbox.enabled = false;
        rb.gravityScale = 0;
        // Takes the first free index, which picks the sprite order and the slot in the attack
        // order; an empty list throws here.
        uniqueIndex = BossGreen.minionUnusedIndexes[0];
        BossGreen.minionUnusedIndexes.RemoveAt(0);

        spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
        // Example: unique layer 20, spider offset 3 and summon offset 10 give 33 during the intro,
        // and UpdateLayer later drops it to 23.
        spriteRenderer.sortingOrder =
            BossGreen.bossGreenData.minionUniqueLayers[uniqueIndex] +
            BossGreen.bossGreenData.spiderSpriteOrderAddedValue +
            BossGreen.bossGreenData.minionSummonAddedOrderLayer;

        // Undoes the enlargement from a previous life's Buff.
        transform.localScale = defaultScale;
        currentHealth = BossGreen.bossGreenData.spiderHealth;
    }

    private void Update()
    {
        // Outside a boss fight the spider just deactivates itself.
        if (GameMaster.IsFightingBoss)
        {
            if (isBlinking)
            {
                // The hit flash runs the flash curve from zero and stops once it reaches 1; while
                // it runs, the buff pulse is paused.
                blinkCurveTime += Time.deltaTime;
                float colorFade = BossGreen.bossGreenData.minionHitFlashCurve.Evaluate(blinkCurveTime);

                if (colorFade >= 1)
                {
                    colorFade = 1;
                    isBlinking = false;
                }

                spriteMaterial.SetFloat("_AddedColorFade", colorFade);
            }
            else if (IsBuffed)
            {
                // With min 0.2, max 0.6 and speed 1, PingPong over a length of 0.4 plus 0.2 swings
                // the fade from 0.2 to 0.6 and back.
                float colorFade = Mathf.PingPong(Time.time * BossGreen.bossGreenData.minionBuffBlinkSpeed,
                    BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.y - BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.x)
                    + BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.x;

                spriteMaterial.SetFloat("_AddedColorFade", colorFade);
            }

            // Falling or moving under a tween clears IsGrounded; it is set again only on ground
            // contact with no tween and no knockback, and otherwise keeps last frame's value.
            if (rb.velocity.y <= -0.1f || currentTween != null)
                IsGrounded = false;
            else if (minionCollision.IsGrounded && currentTween == null && isSufferingKnockback == false)
                IsGrounded = true;

            // Skips all decisions in a frame where a state change already happened.
            if (isExitingState == false)
            {
                if (currentState == SpiderState.fall && IsGrounded == true)
                {
                    PlayLandSound();
                    ChangeStateTo(SpiderState.land);
                }
                else if (currentState == SpiderState.walk || currentState == SpiderState.idle)
                {
                    if (IsGrounded == true)
                    {
                        // The aim point is the first enemy target raised by spiderTargetAddedY;
                        // zones are looked up from aux for the spider and from this point for the
                        // target.
                        target.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x,
                            GameMaster.CurrentTargetForEnemiesList[0].position.y + BossGreen.bossGreenData.spiderTargetAddedY);

                        currentMinionZone = BossGreen.ReturnClosestZoneFromTarget(aux.position);

                        // In range means within currentTargetDistanceX on x and on the same
                        // closest zone as the target.
                        if (Mathf.Abs(transform.position.x - target.x) <= currentTargetDistanceX && currentMinionZone == BossGreen.ReturnClosestZoneFromTarget(target))
                        {
                            currentTargetDistanceX = BossGreen.bossGreenData.spiderMinDistanceFromTargetToAttack;

                            // Joins the attack queue on every in-range frame; the spider attacks
                            // only when its index is next, the shared cooldown has run out and it
                            // already faces the target.
                            BossGreen.AddUniqueIndexToAttackOrder(uniqueIndex);

                            if (BossGreen.CheckIfIndexIsNextInAttackOrder(uniqueIndex) == true &&
                                Time.time >= BossGreen.MinionsGlobalAttackTime + BossGreen.bossGreenData.minionsSharedGlobalAttackCooldown &&
                                (GameMaster.CurrentTargetForEnemiesList[0].position.x > transform.position.x && facingDirection == 1 ||
                                GameMaster.CurrentTargetForEnemiesList[0].position.x < transform.position.x && facingDirection == -1))
                            {
                                BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                                BossGreen.StartGlobalMinionAtkCooldown();
                                isJumpAttacking = false;
                                NewAttack = true;
                                ChangeStateTo(SpiderState.attack);
                                targetZone = BossGreen.ReturnClosestZoneFromTarget(aux.position);

                                // The backstep grows as the spider gets closer: with min distance
                                // 4 and 1 unit to the target InverseLerp gives 0.75, so bounds 1
                                // and 3 yield 2.5, moved against facing and clamped inside the
                                // zone edges minus margins.
                                float xPos = Mathf.Clamp(transform.position.x +
                                    (Mathf.Lerp(BossGreen.bossGreenData.spiderAttackBackstepMinDistance, BossGreen.bossGreenData.spiderAttackBackstepMaxDistance,
                                    Mathf.InverseLerp(BossGreen.bossGreenData.spiderMinDistanceFromTargetToAttack, 0,
                                    Mathf.Abs(transform.position.x - target.x))) * facingDirection) * -1,
                                    targetZone.x + BossGreen.bossGreenData.spiderPlatformAddedMargins, targetZone.y - BossGreen.bossGreenData.spiderPlatformAddedMargins);

                                // Landing height is the zone surface plus the hurtbox half height
                                // minus its offset plus 0.01.
                                workVector.Set(xPos, targetZone.z + hurtbox.bounds.extents.y - hurtbox.offset.y + 0.01f, 0);

                                KillCurrentTweenIfNotNull();
                                PlayJumpSound();

                                // The tween moves the transform directly; while currentTween is
                                // set, IsGrounded stays false and layer swaps are ignored.
                                currentTween = transform.DOJump(workVector, BossGreen.bossGreenData.spiderAttackBackstepJumpHeight,
                                    1, BossGreen.bossGreenData.spiderAttackBackstepDuration)
                                    .SetEase(Ease.OutSine).OnComplete(() =>
                                    {
                                        PlayLandSound();
                                        currentTween = null;
                                    });
                            }
                            else if (FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x) == false)
                            {
                                isFollowingTarget = false;
                                ChangeStateTo(SpiderState.idle);
                            }
                        }
                        else
                        {
                            // Out of range leaves the attack queue before moving.
                            BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                            // A minion ahead in the facing direction makes the spider turn around
                            // and keep following instead of walking into it.
                            if (CheckIfOverlappingOtherMinion() == false)
                            {
                                if (isFollowingTarget == false)
                                {
                                    if (Time.time >= followLastTime + BossGreen.bossGreenData.spiderGlobalFollowCooldown)
                                    {
                                        followLastTime = Time.time;
                                        isFollowingTarget = true;
                                        walkCurveTime = 0;
                                        currentTargetDistanceX = BossGreen.bossGreenData.spiderTargetFollowDistance;
                                        FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x);
                                    }
                                }
                                else
                                {
                                    PersecuteLogic();
                                }
                            }
                            else if (currentState != SpiderState.turn)
                            {
                                isFollowingTarget = true;
                                walkCurveTime = 0;
                                ChangeStateTo(SpiderState.turn);
                            }
                        }
                    }
                    else
                    {
                        // Losing ground while walking or idle goes to fall, which returns through
                        // land once grounded.
                        BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                        ChangeStateTo(SpiderState.fall);
                    }
                }
                else
                {
                    // In any other state, such as attack, jump or hurt, the spider stays out of
                    // the attack queue.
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
    /// Sets only horizontal velocity each physics step and keeps the vertical part, in priority
    /// order knockback, jump attack, walk, otherwise zero.
    /// </summary>
    private void FixedUpdate()
    {
        if (isSufferingKnockback == true)
        {
            curveTime += Time.deltaTime;
            float xPos = BossGreen.bossGreenData.spiderKnockbackCurve.Evaluate(curveTime);
            // The random multiplier scales the curve: with multiplier -0.2 a curve value of 5
            // becomes 4.
            xPos += (xPos * currentKnockbackMultiplier);

            // Pushes against facing; TakeHit turns the spider to face opposite the hit direction,
            // so the push goes the way the hit came from.
            workVector.Set(xPos * -facingDirection, rb.velocity.y, 0);

            if (curveTime >= currentKnockbackDuration)
            {
                isSufferingKnockback = false;
                curveTime = 0;
            }
        }
        else if (currentState == SpiderState.attack && isJumpAttacking == true)
        {
            curveTime += Time.deltaTime;

            float xPos = BossGreen.bossGreenData.spiderAttackJumpCurve.Evaluate(curveTime);
            workVector.Set(xPos * facingDirection, rb.velocity.y, 0);
        }
        else if (currentState == SpiderState.walk)
        {
            walkCurveTime += Time.deltaTime;
            workVector.Set(BossGreen.bossGreenData.spiderWalkCurve.Evaluate(walkCurveTime) * facingDirection, rb.velocity.y, 0);
        }
        else
        {
            // Resetting walkCurveTime makes every new walk start at the curve's beginning.
            walkCurveTime = 0;
            workVector.Set(0, rb.velocity.y, 0);
        }

        rb.velocity = workVector;
    }

    /// <summary>
    /// Raises the new state's bool before clearing the old one and sets isExitingState, so later
    /// calls in the same Update pass are dropped; asking for the current state does nothing.
    /// </summary>
    private void ChangeStateTo(SpiderState newState)
    {
        if (newState != currentState && isExitingState == false)
        {
            anim.SetBool(newState.ToString(), true);

            if (currentState != SpiderState.none)
                anim.SetBool(currentState.ToString(), false);

            currentState = newState;
            isExitingState = true;

            if (newState == SpiderState.walk)
                StartWalkSound();
            else
            {
                // Leaving walk for any state fades the walk loop out.
                spiderWalkInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }
    }

    /// <summary>
    /// Clears the current state's bool without raising another; used on death.
    /// </summary>
    private void SetStateToNull()
    {
        if (currentState != SpiderState.none)
            anim.SetBool(currentState.ToString(), false);

        currentState = SpiderState.none;
        isExitingState = true;
    }

    private void PrepareJumpToPlatform()
    {
        ChangeStateTo(SpiderState.jump);
        // workVector still holds the landing point PersecuteLogic just computed.
        currentJumpTarget = workVector;
        isFollowingTarget = false;
        globalJumpLastTime = Time.time;
    }

    private void JumpOnPlatform()
    {
        // Switches layer before the new tween is stored, since SetLayerToPlayer does nothing while
        // currentTween is set.
        SetLayerToPlayer();
        PlayJumpSound();
        KillCurrentTweenIfNotNull();

        currentTween = transform.DOJump(currentJumpTarget, BossGreen.bossGreenData.spiderJumpTweenHeight,
            1, BossGreen.bossGreenData.spiderJumpBaseDuration)
            .SetEase(Ease.Linear).OnComplete(() =>
            {
                currentTween = null;
            });
    }

    /// <summary>
    /// Starts the jump attack with an upward velocity and sets isJumpAttacking, after which
    /// FixedUpdate takes horizontal speed from spiderAttackJumpCurve from time zero.
    /// </summary>
    private void AttackJump()
    {
        curveTime = 0;

        float x = BossGreen.bossGreenData.spiderKnockbackCurve.Evaluate(curveTime);
        workVector.Set(x * facingDirection, BossGreen.bossGreenData.spiderAttackJumpSpeedY, 0);
        rb.velocity = workVector;

        isJumpAttacking = true;
    }

    /// <summary>
    /// On the target's zone it walks until a ground-layer wall just ahead ends the follow;
    /// otherwise it picks the reachable zone whose nearest point lies closest to the target and
    /// jumps there if the shared jump cooldown allows.
    /// </summary>
    private void PersecuteLogic()
    {
        if (currentMinionZone == BossGreen.ReturnClosestZoneFromTarget(target))
        {
            if (Physics2D.Raycast(aux.position, transform.right, hurtbox.bounds.extents.x + 0.1f, BossGreen.bossGreenData.whatIsGround))
            {
                isFollowingTarget = false;
            }
            else
            {
                ChangeStateTo(SpiderState.walk);
            }
        }
        else
        {
            int desiredFacingDirection;

            if (target.x > transform.position.x)
            {
                desiredFacingDirection = 1;
            }
            else
            {
                desiredFacingDirection = -1;
            }

            // Target x limited to the horizontal jump reach; each zone is scored at this x clamped
            // into its span.
            float x = Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x, transform.position.x - BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x, transform.position.x + BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x);

            targetZone = Vector3.zero;

            for (var i = 0; i < BossGreen.bossGreenData.spawnZones.Length; i++)
            {
                // A zone is reachable when its surface is within vertical reach of aux and the gap
                // from the spider to the zone's span is within horizontal reach; a zone the spider
                // already stands over has a gap of 0.
                if (Mathf.Abs(BossGreen.bossGreenData.spawnZones[i].z - aux.position.y) <= BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.y &&
                    Mathf.Abs(Mathf.Clamp(transform.position.x, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y) - transform.position.x) <= BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x)
                {
                    // The first candidate is compared with the spider's own zone, later ones with
                    // the best found so far.
                    if (targetZone == Vector3.zero)
                    {
                        workVector.Set(Mathf.Clamp(x, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y), BossGreen.bossGreenData.spawnZones[i].z, 0);
                        distance1 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);

                        workVector.Set(Mathf.Clamp(x, currentMinionZone.x, currentMinionZone.y), currentMinionZone.z, 0);
                        distance2 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);

                        bool condition1 = distance1 < distance2;
                        // Standing on zone 4, zones 3 and 5 also win when the target's zone is out
                        // of vertical reach or the target is behind.
                        bool condition2 = currentMinionZone == BossGreen.bossGreenData.spawnZones[4]
                            && i is 3 or 5 && ((Mathf.Abs(currentMinionZone.z - BossGreen.ReturnClosestZoneFromTarget(target).z) > BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.y) ||
                            desiredFacingDirection != facingDirection);

                        if (condition1 || condition2)
                        {
                            targetZone = BossGreen.bossGreenData.spawnZones[i];
                        }
                    }
                    else
                    {
                        workVector.Set(Mathf.Clamp(x, BossGreen.bossGreenData.spawnZones[i].x, BossGreen.bossGreenData.spawnZones[i].y), BossGreen.bossGreenData.spawnZones[i].z, 0);
                        distance1 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);

                        workVector.Set(Mathf.Clamp(x, targetZone.x, targetZone.y), targetZone.z, 0);
                        distance2 = Vector2.Distance(workVector, GameMaster.CurrentTargetForEnemiesList[0].position);

                        bool condition1 = distance1 < distance2;
                        bool condition2 = currentMinionZone == BossGreen.bossGreenData.spawnZones[4]
                            && i is 3 or 5 && ((Mathf.Abs(currentMinionZone.z - BossGreen.ReturnClosestZoneFromTarget(target).z) > BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.y) ||
                            desiredFacingDirection != facingDirection);

                        if (condition1 || condition2)
                        {
                            targetZone = BossGreen.bossGreenData.spawnZones[i];
                        }
                    }
                }
            }

            // Jumps only to a different zone and only after the shared jump cooldown; otherwise it
            // walks as on the same zone.
            if (targetZone != Vector3.zero && targetZone != currentMinionZone && Time.time >= globalJumpLastTime + BossGreen.bossGreenData.spiderJumpGlobalCooldown)
            {
                // Jump length is random between the gap to the zone, capped at max reach, and max
                // reach: with reach 5 and gap 2 it is 2 to 5 units toward the target, then clamped
                // inside the zone margins.
                float xPos = Mathf.Clamp(transform.position.x +
                    (Random.Range(Mathf.Clamp(BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x, 0,
                    Mathf.Abs(Mathf.Clamp(transform.position.x, targetZone.x, targetZone.y) - transform.position.x)),
                    BossGreen.bossGreenData.spiderPlatformJumpMaxDistances.x)) * desiredFacingDirection,
                    targetZone.x + BossGreen.bossGreenData.spiderPlatformAddedMargins, targetZone.y - BossGreen.bossGreenData.spiderPlatformAddedMargins);

                workVector.Set(xPos, targetZone.z + hurtbox.bounds.extents.y - hurtbox.offset.y + 0.01f, 0);
                currentJumpTarget = workVector;

                // Faces the landing point before the jump state starts.
                if (currentJumpTarget.x > transform.position.x && facingDirection == -1 || currentJumpTarget.x < transform.position.x && facingDirection == 1)
                {
                    Flip();
                }

                PrepareJumpToPlatform();
            }
            else
            {
                if (Physics2D.Raycast(aux.position, transform.right, hurtbox.bounds.extents.x + 0.1f, BossGreen.bossGreenData.whatIsGround))
                {
                    isFollowingTarget = false;
                }
                else
                {
                    ChangeStateTo(SpiderState.walk);
                }
            }
        }
    }

    /// <summary>
    /// These End methods all return to idle through ChangeStateTo, so they do nothing in a frame
    /// where the state has already changed.
    /// </summary>
    private void EndAttack()
    {
        ChangeStateTo(SpiderState.idle);
    }

    public void EndTurn()
    {
        ChangeStateTo(SpiderState.idle);
    }

    private void EndJump()
    {
        ChangeStateTo(SpiderState.idle);
    }

    private void EndLand()
    {
        ChangeStateTo(SpiderState.idle);
    }

    public void EndIntro()
    {
        ChangeStateTo(SpiderState.idle);
    }

    private void EndHurt()
    {
        ChangeStateTo(SpiderState.idle);
    }

    /// <summary>
    /// Returns true and starts a turn when the target is behind; equal x counts as already facing.
    /// </summary>
    private bool FaceTarget(float targetX)
    {
        if ((targetX < transform.position.x && facingDirection == 1) || (targetX > transform.position.x && facingDirection == -1))
        {
            if (currentState != SpiderState.turn)
                ChangeStateTo(SpiderState.turn);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Rotating the transform also reverses transform.right, which the wall and minion raycasts
    /// follow.
    /// </summary>
    private void Flip()
    {
        facingDirection *= -1;
        transform.Rotate(0, 180, 0);
    }

    /// <summary>
    /// Only active spiders react; every such hit flashes, plays effects, subtracts amount and sets
    /// HasTakenHit.
    /// </summary>
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (gameObject.activeSelf)
        {
            isBlinking = true;
            blinkCurveTime = 0;

            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            currentHealth -= amount;

            if (currentHealth <= 0)
            {
                float rotationAngle = 0;

                // A direction of -1 turns the broken parts 180 degrees; any other value leaves
                // them unrotated.
                if (direction == -1)
                    rotationAngle = 180;

                BossGreenBreakableParts.currentMinionType = BossGreen.GreenMinionType.Spider;

                BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.destroyedPartsObj,
                transform.position, Quaternion.Euler(0, rotationAngle, 0));

                MinionDeath();
            }
            else if (IsBuffed == false)
            {
                // Buffed spiders take damage but no knockback, and hit effects from antEnemyHitA
                // to noHitReaction inclusive cause none either.
                if (hitEffect < HitEffectsScript.HitEffect.antEnemyHitA || hitEffect > HitEffectsScript.HitEffect.noHitReaction)
                {
                    spiderAttackInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                    // Knockback cancels any tween and the jump attack, so FixedUpdate's knockback
                    // branch drives the movement.
                    KillCurrentTweenIfNotNull();

                    currentKnockbackMultiplier = Random.Range(-BossGreen.bossGreenData.minionKnockbackMaxRandomMultiplier, BossGreen.bossGreenData.minionKnockbackMaxRandomMultiplier);
                    isJumpAttacking = false;
                    isFollowingTarget = false;
                    isSufferingKnockback = true;
                    curveTime = 0;
                    IsGrounded = false;

                    // After this the spider faces opposite to direction.
                    if (direction == facingDirection)
                        Flip();

                    // Already hurt: the trigger restarts the animation, since ChangeStateTo
                    // ignores the same state.
                    if (currentState == SpiderState.hurt)
                    {
                        anim.SetTrigger("trigger");
                    }
                    else
                    {
                        ChangeStateTo(SpiderState.hurt);
                    }
                }
            }

            HasTakenHit = true;
        }
    }

    /// <summary>
    /// Adds spiderHealth times the multiplier on top of current health, so 10 and 0.5 give +5,
    /// enlarges the sprite and counts the spider as buffed until MinionDeath.
    /// </summary>
    public void Buff()
    {
        StartBuffSound();
        IsBuffed = true;
        currentHealth += BossGreen.bossGreenData.spiderHealth * BossGreen.bossGreenData.minionBuffAddedHealthMultiplier;

        // The effect is parented to the spider and handed back to the pool in MinionDeath.
        buffEffectRef = BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.minionBuffEffects,
            transform.position, Quaternion.Euler(0, transform.eulerAngles.y, 0), transform);

        transform.DOScale(new Vector2(defaultScale.x * BossGreen.bossGreenData.minionBuffSpriteScale, defaultScale.y * BossGreen.bossGreenData.minionBuffSpriteScale),
            BossGreen.bossGreenData.minionBuffScaleIncreaseTime).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            
        });

        BossGreen.numberOfBuffedMinions++;
    }

    public void Explode()
    {
    }

    /// <summary>
    /// Tears down sounds, buff, attack slot, index and tween, then returns the object to the pool
    /// inactive; OnEnable rebuilds the rest.
    /// </summary>
    public void MinionDeath()
    {
        spiderAttackInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        spiderWalkInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        if (IsBuffed)
        {
            buffSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            BossGreen.ReturnObjectToPool(buffEffectRef);
            BossGreen.LastBuffTime = Time.time;
            BossGreen.numberOfBuffedMinions--;
        }

        // Leaves state none with isExitingState cleared, so the next OnEnable can enter intro.
        SetStateToNull();

        isExitingState = false;
        // Reset together with the zero rotation below, keeping facing and transform in step.
        facingDirection = 1;

        anim.ResetTrigger("trigger");
        BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
        // Frees the index for the next spawn.
        BossGreen.minionUnusedIndexes.Add(uniqueIndex);

        KillCurrentTweenIfNotNull();
        BossGreen.activeMinions.Remove(this);

        BossGreen.gameObjectPoolBossGreen.Add(gameObject);
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        gameObject.SetActive(false);
    }

    public float ReturnDistanceFromTarget()
    {
        // Measured from the transform, not from aux.
        return Vector2.Distance(transform.position, GameMaster.CurrentTargetForEnemiesList[0].position);
    }

    /// <summary>
    /// Each Start sound method creates its looping event once, reuses it on later calls and
    /// attaches it to this object before starting.
    /// </summary>
    public void StartBuffSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Buff_Burst, transform.position);

        if (buffSoundInstance.isValid() == false)
        {
            buffSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Buff_Loop);
            buffSoundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
        }

        RuntimeManager.AttachInstanceToGameObject(buffSoundInstance, gameObject, false);
        buffSoundInstance.start();
    }

    public void StartAttackSound()
    {
        if (spiderAttackInstance.isValid() == false)
        {
            spiderAttackInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Spider_Attack);
            spiderAttackInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
        }

        RuntimeManager.AttachInstanceToGameObject(spiderAttackInstance, gameObject, false);
        spiderAttackInstance.start();
    }

    public void StartWalkSound()
    {
        if (spiderWalkInstance.isValid() == false)
        {
            spiderWalkInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Spider_Walk);
            spiderWalkInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
        }

        RuntimeManager.AttachInstanceToGameObject(spiderWalkInstance, gameObject, false);
        spiderWalkInstance.start();
    }

    public void PlayLandSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Spider_Land, transform.position);
    }

    public void PlayJumpSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Spider_Jump, transform.position);
    }

    /// <summary>
    /// Subtracts the summon offset added in OnEnable and turns on hurtbox and gravity; each call
    /// subtracts again, so it belongs once per spawn.
    /// </summary>
    public void UpdateLayer()
    {
        spriteRenderer.sortingOrder -= BossGreen.bossGreenData.minionSummonAddedOrderLayer;

        hurtbox.enabled = true;
        rb.gravityScale = 1;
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
        // Starts the ray just past the front edge of the boss-blocking collider and casts along
        // the facing direction on the whatIsOnlyBlocksBoss layers.
        workVector.Set(transform.position.x + ((onlyBlocksBossCollider.bounds.extents.x + 0.01f) * facingDirection), transform.position.y, 0);

        return Physics2D.Raycast(workVector, transform.right, BossGreen.bossGreenData.spiderOtherSpiderCheckLength, BossGreen.bossGreenData.whatIsOnlyBlocksBoss);
    }

    public void Intro()
    {
        gameObject.SetActive(true);
    }

    public Vector2 GetPosition()
    {
        // aux is the point used for this spider's zone lookups.
        return aux.position;
    }

    public void SetLayerToMinions()
    {
        // Layer swaps are ignored while dead, during the intro or during a tween.
        if (currentState != SpiderState.none && currentState != SpiderState.intro && currentTween == null)
            spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
    }

    public void SetLayerToPlayer()
    {
        if (currentState != SpiderState.none && currentState != SpiderState.intro && currentTween == null)
            spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionFrontPlayerName;
    }
}
