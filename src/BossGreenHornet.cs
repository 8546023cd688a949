/*
 * Controls one pooled hornet minion of the green boss: it flies toward a randomized point beside
 * the current enemy target, waits for its turn in the boss's shared attack order, then dashes at
 * the target with a tween. Update drives the hit-flash and buff tint and makes the idle, chase and
 * attack decisions. FixedUpdate turns the chosen point into rigidbody velocity through
 * acceleration, deceleration and knockback curves. State changes go through ChangeStateTo, which
 * mirrors each state onto an Animator bool and sets isExitingState so the rest of that frame's
 * decisions are skipped. Indexes, pools and tuning all come from the single BossGreen found in
 * Awake, and MinionDeath hands them back.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using FMODUnity;
using FMOD.Studio;

public class BossGreenHornet : MonoBehaviour, IDamageable, GreenMinionInterface
{
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private HitEffectsScript hitEffects;
    [SerializeField] private Collider2D hurtbox;
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Transform aux;
    public BossGreen.GreenMinionType MinionType { set; get; } = BossGreen.GreenMinionType.Hornet;

    /// <summary>
    /// Every value except none is used by name as an Animator bool parameter through ToString, so
    /// renaming a value means renaming the parameter too.
    /// </summary>
    private enum HornetState { none, idle, attack, turn, intro };
    private HornetState currentState;
    /// <summary>
    /// Holds the dash tween while a dash is running. SetLayerToMinions and SetLayerToPlayer do
    /// nothing while it is non-null.
    /// </summary>
    private Tween currentTween;
    /// <summary>
    /// Per-instance copy made in Start, so the flash and buff fades on one hornet do not change
    /// others that share the material.
    /// </summary>
    private Material spriteMaterial;

    private FMOD.Studio.EventInstance flySoundInstance;
    private FMOD.Studio.EventInstance flyAttackInstance;

    private Vector3 currentMovementTarget;
    private Vector3 defaultScale;

    /// <summary>
    /// In FixedUpdate this is a unit heading scaled by currentVelocity. DashAttack reuses it to
    /// hold the world position where the dash ends.
    /// </summary>
    private Vector2 directionVector;
    /// <summary>
    /// Each axis lies within plus or minus hornetMaxRandomOffsets and is added to the hover point
    /// in UpdateTarget.
    /// </summary>
    private Vector2 randomOffsets;

    private bool isDecelerating;
    private bool isFollowingTarget;
    private bool isBlinking;
    /// <summary>
    /// True from a state change until the end of that frame's Update. It skips the decision logic
    /// in Update and the end-of-knockback check in FixedUpdate.
    /// </summary>
    private bool isExitingState;
    private bool isHurting;
    /// <summary>
    /// Latch: it is set once the hornet is within attack distance and facing the target. It clears
    /// only after the distance grows past the attack distance plus the random offset range.
    /// </summary>
    private bool inRangeForAttack;
    /// <summary>
    /// False from the start of an attack until DashAttack runs. Meanwhile Update snaps the hornet
    /// to face the target.
    /// </summary>
    private bool startedDash;

    /// <summary>
    /// Taken from BossGreen.minionUnusedIndexes on enable and given back in MinionDeath. It picks
    /// the sorting order slot and identifies this hornet in the boss's attack order.
    /// </summary>
    private int uniqueIndex;
    /// <summary>
    /// Either 1 or -1, kept in step with the 180 degree Y rotation by Flip.
    /// </summary>
    private int facingDirection;

    private float uniqueAttackTime;
    private float lastRandomOffsetTime;
    private float currentVelocity;
    private float curveTime;
    private float moveAngle;
    private float speedBeforeDeceleration;
    /// <summary>
    /// Time of the knockback curve's last key. Knockback ends once curveTime reaches it.
    /// </summary>
    private float knockbackCurveDuration;
    private float currentHealth;
    private float blinkCurveTime;
    private float currentKnockbackMultiplier;
    private int positioningDirection;
    public bool IsBuffed { get; private set; }
    private FMOD.Studio.EventInstance buffSoundInstance;
    private GameObject buffEffectRef;

    /// <summary>
    /// ChangeStateTo needs a priority at least this high. A hit sets 1, which blocks the usual
    /// priority-0 transitions until EndHurt resets it to 0.
    /// </summary>
    private int currentStatePriority;
    /// <summary>
    /// Set on every hit taken while active, including a killing hit. The hitbox script reads this
    /// on the player to decide whether an attack connected.
    /// </summary>
    public bool HasTakenHit { set; get; }
    public bool CanTakeHit { set; get; }
    public BossGreen BossGreen { get; private set; }

    /// <summary>
    /// Needs a BossGreen in the scene and a knockback curve with at least one key, because the
    /// duration is read from the curve's last key.
    /// </summary>
    void Awake()
    {
        facingDirection = 1;
        defaultScale = transform.localScale;

        BossGreen = FindObjectOfType<BossGreen>();
        Keyframe knockbackKeyFrame = BossGreen.bossGreenData.hornetKnockbackCurve[BossGreen.bossGreenData.hornetKnockbackCurve.length - 1];
        knockbackCurveDuration = knockbackKeyFrame.time;
    }

    void Start()
    {
        spriteMaterial = Instantiate(spriteRenderer.material);
        spriteRenderer.material = spriteMaterial;
        spriteMaterial.SetColor("_AddedColor", BossGreen.bossGreenData.minionHitFlashColor);
    }

    /// <summary>
    /// Resets every per-life field so a pooled hornet starts fresh each time it is re-enabled.
    /// </summary>
    private void OnEnable()
    {
        // Placing the last attack 99 seconds in the past lets the hornet join the attack order at
        // once, as long as the unique cooldown is shorter than that.
        uniqueAttackTime = Time.time - 99f;        
        inRangeForAttack = false;
        isExitingState = false;
        facingDirection = 1;
        currentStatePriority = 0;   
        // Half the time the hornet starts facing left.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            Flip();
        }        
        // currentStatePriority was reset to 0 just above, so this priority-0 change is not blocked
        // by a priority left over from the previous life.
        ChangeStateTo(HornetState.intro, 0);
        IsBuffed = false;
        isFollowingTarget = false;
        isDecelerating = false;
        // The hornet cannot be hit until UpdateLayer turns the hurtbox back on.
        hurtbox.enabled = false;
        isHurting = false;
        currentVelocity = 0f;        
        // Claims the first free index. This throws if every index is already taken by other active
        // minions.
        uniqueIndex = BossGreen.minionUnusedIndexes[0];
        BossGreen.minionUnusedIndexes.RemoveAt(0);
        spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
        // The summon value raises the sprite above the others during the intro, and UpdateLayer
        // later subtracts it.
        spriteRenderer.sortingOrder = BossGreen.bossGreenData.minionUniqueLayers[uniqueIndex] + BossGreen.bossGreenData.hornetSpriteOrderAddedValue + BossGreen.bossGreenData.minionSummonAddedOrderLayer;
        transform.localScale = defaultScale;
        currentHealth = BossGreen.bossGreenData.hornetHealth;
    }

    void Update()
    {
        // Outside a boss fight the hornet turns itself off at once.
        if (!GameMaster.IsFightingBoss)
        {
            gameObject.SetActive(false);
            return;
        }

        if (isBlinking)
        {
            // The flash fade follows the hit curve from the moment of the hit. It stops once the
            // curve reaches 1, with the value held at 1.
            blinkCurveTime += Time.deltaTime;
            float currentBlinkFade = BossGreen.bossGreenData.minionHitFlashCurve.Evaluate(blinkCurveTime);
            if (currentBlinkFade >= 1f)
            {
                currentBlinkFade = 1f;
                isBlinking = false;
            }
            spriteMaterial.SetFloat("_AddedColorFade", currentBlinkFade);
        }
        else if (IsBuffed)
        {
            // PingPong runs from 0 to (max minus min) and back, so adding min keeps the fade
            // between min and max. Example: min 0.2, max 0.6, speed 2, time 0.5 gives PingPong(1,
            // 0.4) = 0.2, so the fade is 0.4.
            float currentBlinkFade = Mathf.PingPong(Time.time * BossGreen.bossGreenData.minionBuffBlinkSpeed, BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.y - BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.x) + BossGreen.bossGreenData.minionBuffBlinkMinAndMaxValues.x;
            spriteMaterial.SetFloat("_AddedColorFade", currentBlinkFade);
        }

        // Skipped in any frame where a state change already happened, including the first frame
        // after OnEnable.
        if (!isExitingState)
        {
            if (currentState == HornetState.attack && !startedDash) // Pre-attacking
            {
                InstantFace(GameMaster.CurrentTargetForEnemiesList[0].position.x);
            }
            else if (currentState == HornetState.idle && !isHurting)
            {
                // Attack
                if ((inRangeForAttack || Vector2.Distance(transform.position, GameMaster.CurrentTargetForEnemiesList[0].position) <= BossGreen.bossGreenData.hornetAttackMinDistance)
                    && ((GameMaster.CurrentTargetForEnemiesList[0].position.x > transform.position.x && facingDirection == 1) || (GameMaster.CurrentTargetForEnemiesList[0].position.x < transform.position.x && facingDirection == -1)))
                {
                    inRangeForAttack = true;

                    // Example: attack distance 3 and random offset range 1 keep the latch until
                    // the target is more than 4 units away.
                    if (Vector2.Distance(transform.position, GameMaster.CurrentTargetForEnemiesList[0].position) > BossGreen.bossGreenData.hornetAttackMinDistance + BossGreen.bossGreenData.hornetMaxRandomOffsets)
                    {
                        inRangeForAttack = false;
                        BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                    }
                    else if (BossGreen.CheckIfIndexIsNextInAttackOrder(uniqueIndex) && Time.time >= BossGreen.MinionsGlobalAttackTime + BossGreen.bossGreenData.minionsSharedGlobalAttackCooldown)
                    {
                        uniqueAttackTime = Time.time;
                        BossGreen.StartGlobalMinionAtkCooldown();
                        startedDash = false;
                        ChangeStateTo(HornetState.attack, 0);
                        StartAttackSound();
                        BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                    }
                    else
                    {
                        // Hornet Unique Cooldown
                        if (Time.time >= uniqueAttackTime + BossGreen.bossGreenData.hornetAttackUniqueCooldown)
                        {
                            BossGreen.AddUniqueIndexToAttackOrder(uniqueIndex);
                        }

                        // While hovering in range, a new random offset is chosen every
                        // hornetRandomOffsetDelay, unless the hornet is already flying to the
                        // current point.
                        if (!isFollowingTarget && Time.time >= lastRandomOffsetTime + BossGreen.bossGreenData.hornetRandomOffsetDelay)
                        {
                            SetRandomPositionOffsets();
                        }
                    }
                }
                else
                {
                    // Chase
                    BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
                    if (!isExitingState)
                    {
                        FaceTarget(GameMaster.CurrentTargetForEnemiesList[0].position.x);
                    }

                    if (!isFollowingTarget && Time.time >= lastRandomOffsetTime + BossGreen.bossGreenData.hornetRandomOffsetDelay)
                    {
                        SetRandomPositionOffsets();
                    }
                }
            }
            else
            {
                // While turning, attacking, in the intro or being knocked back, the hornet stays
                // out of the attack order.
                BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
            }
        }

        isExitingState = false;
    }

    private void SetRandomPositionOffsets()
    {
        lastRandomOffsetTime = Time.time;
        randomOffsets.Set(UnityEngine.Random.Range(-BossGreen.bossGreenData.hornetMaxRandomOffsets, BossGreen.bossGreenData.hornetMaxRandomOffsets), UnityEngine.Random.Range(-BossGreen.bossGreenData.hornetMaxRandomOffsets, BossGreen.bossGreenData.hornetMaxRandomOffsets));
    }

    /// <summary>
    /// Plays only while the player is alive or borrowed time is active. The FMOD instance is made
    /// on first use, then reused and reattached to this object.
    /// </summary>
    public void StartFlySound()
    {
        if (GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth > 0 || GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive)
        {
            if (!flySoundInstance.isValid())
            {
                flySoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Hornet_Fly);
                flySoundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
            }
            RuntimeManager.AttachInstanceToGameObject(flySoundInstance, gameObject, false);
            flySoundInstance.start();
        }
    }

    public void StartAttackSound()
    {
        if (GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth > 0 || GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive)
        {
            if (!flyAttackInstance.isValid())
            {
                flyAttackInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.green_Hornet_Attack);
                flyAttackInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
            }
            RuntimeManager.AttachInstanceToGameObject(flyAttackInstance, gameObject, false);
            flyAttackInstance.start();
        }
    }


    /// <summary>
    /// Unlike InstantFace, this does not flip the hornet itself. It switches to the turn state and
    /// returns whether the target is behind.
    /// </summary>
    private bool FaceTarget(float targetX)
    {
        if ((targetX < transform.position.x && facingDirection == 1) || (targetX > transform.position.x && facingDirection == -1))
        {
            if (currentState != HornetState.turn)
            {
                ChangeStateTo(HornetState.turn, 0);
            }

            return true;
        }

        return false;
    }

    private bool InstantFace(float targetX)
    {
        if ((targetX < transform.position.x && facingDirection == 1) || (targetX > transform.position.x && facingDirection == -1))
        {
            Flip();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rotating 180 degrees about Y mirrors the sprite and its children. facingDirection records
    /// which way the hornet now faces.
    /// </summary>
    public void Flip()
    {
        facingDirection *= -1;
        transform.Rotate(0, 180, 0);
    }

    void FixedUpdate()
    {
        // The hover point is recomputed before movement so this step steers toward the target's
        // current position.
        UpdateTarget();

        if (isHurting)
        {
            // Knockback speed comes from the curve, scaled by (1 + a random multiplier). Example:
            // curve value 5 and multiplier 0.2 give 6. The heading is the angle away from the
            // attacker set in TakeHit.
            curveTime += Time.deltaTime;
            currentVelocity = BossGreen.bossGreenData.hornetKnockbackCurve.Evaluate(curveTime);
            currentVelocity += currentVelocity * currentKnockbackMultiplier;
            directionVector.Set(Mathf.Cos(moveAngle), Mathf.Sin(moveAngle));
            if (!isExitingState && curveTime >= knockbackCurveDuration)
            {
                EndHurt();
            }
        }
        else if (isFollowingTarget)
        {
            curveTime += Time.deltaTime;

            // When the hornet comes within stop distance, it saves its current speed and restarts
            // the curve clock so deceleration starts from that speed.
            if (!isDecelerating && Vector2.Distance(transform.position, currentMovementTarget) <= BossGreen.bossGreenData.hornetMinDistanceFromTargetToStop)
            {
                speedBeforeDeceleration = currentVelocity;
                isDecelerating = true;
                curveTime = 0f;
            }

            // This angle is recomputed every step, but while decelerating directionVector is not
            // updated, so the hornet slows along its last heading.
            moveAngle = Mathf.Atan2(currentMovementTarget.y - transform.position.y, currentMovementTarget.x - transform.position.x);

            if (isDecelerating)
            {
                currentVelocity = BossGreen.bossGreenData.hornetDecelerationCurve.Evaluate(curveTime) * speedBeforeDeceleration;
                // Below 0.05 the hornet counts as stopped and waits for the target point to drift
                // away again.
                if (currentVelocity <= 0.05f)
                {
                    isDecelerating = false;
                    isFollowingTarget = false;
                }
            }
            else
            {
                directionVector.Set(Mathf.Cos(moveAngle), Mathf.Sin(moveAngle));
                currentVelocity = BossGreen.bossGreenData.hornetAccelerationCurve.Evaluate(curveTime) * BossGreen.bossGreenData.hornetSpeed;
            }
        }
        else
        {
            currentVelocity = 0f;

            // Movement restarts only once the point is at least the start distance away. It never
            // restarts during the intro.
            if (currentState != HornetState.intro && Vector2.Distance(transform.position, currentMovementTarget) >= BossGreen.bossGreenData.hornetMinDistanceFromTargetToStart)
            {
                isFollowingTarget = true;
                curveTime = 0f;
            }
        }

        rb.velocity = currentVelocity * directionVector;
    }

    /// <summary>
    /// The hornet hovers on the side of the target it is already on. Example: target x 10, hornet x
    /// 5, offset x 3, random 0 gives positioningDirection -1 and a point at x 7. The point is then
    /// clamped to the flight bounds.
    /// </summary>
    private void UpdateTarget()
    {
        if (GameMaster.CurrentTargetForEnemiesList[0].position.x > transform.position.x)
        {
            positioningDirection = -1;
        }
        else
        {
            positioningDirection = 1;
        }

        currentMovementTarget.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x + randomOffsets.x + BossGreen.bossGreenData.hornetOffsetsFromTarget.x * positioningDirection, GameMaster.CurrentTargetForEnemiesList[0].position.y + randomOffsets.y + BossGreen.bossGreenData.hornetOffsetsFromTarget.y, 0f);
        currentMovementTarget.Set(Mathf.Clamp(currentMovementTarget.x, BossGreen.bossGreenData.hornetFlightMinX, BossGreen.bossGreenData.hornetFlightMaxX), Mathf.Clamp(currentMovementTarget.y, BossGreen.bossGreenData.hornetFlightMinY, BossGreen.bossGreenData.hornetFlightMaxY), 0f);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (gameObject.activeSelf)
        {
            isBlinking = true;
            blinkCurveTime = 0f;

            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            currentHealth -= amount;

            // A killing hit spawns broken parts facing the hit direction and returns the hornet to
            // the pool.
            if (currentHealth <= 0)
            {
                float rotationAngle = 0f; // Facing Right
                if (direction == -1)
                {
                    rotationAngle = 180f;
                }
                // The static minion type is set before the parts object is taken from the pool.
                BossGreenBreakableParts.currentMinionType = BossGreen.GreenMinionType.Hornet;
                BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.destroyedPartsObj, transform.position, Quaternion.Euler(0f, rotationAngle, 0f));
                MinionDeath();
            }
            else if (!IsBuffed && (hitEffect < HitEffectsScript.HitEffect.HomingShockBullet || hitEffect > HitEffectsScript.HitEffect.LightRedPlayerBullet))
            {
                flyAttackInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                // The angle runs from the attacker's center to the hurtbox center, so knockback
                // pushes away from the attacker.
                moveAngle = Mathf.Atan2(hurtbox.bounds.center.y - attackerCollider.bounds.center.y, hurtbox.bounds.center.x - attackerCollider.bounds.center.x);
                currentKnockbackMultiplier = UnityEngine.Random.Range(-BossGreen.bossGreenData.minionKnockbackMaxRandomMultiplier, BossGreen.bossGreenData.minionKnockbackMaxRandomMultiplier);
                curveTime = 0f;
                isHurting = true;                
                // An active dash is cancelled and its tilt cleared, so the tween and the knockback
                // velocity do not fight over the position.
                KillCurrentTweenIfNotNull();
                ResetSpriteRotation();

                if (currentState != HornetState.idle)
                {
                    // Priority 1 overrides an attack or turn and holds off priority-0 changes
                    // until EndHurt.
                    ChangeStateTo(HornetState.idle, 1);
                }

                // direction points from the attacker toward the hornet. If the hornet faces the
                // same way, its back is to the attacker, so it flips to face it.
                if (direction == facingDirection)
                {                    
                    Flip();
                }
            }
            HasTakenHit = true;
        }
    }
    /// <summary>
    /// Clearing the reference lets the layer methods work again.
    /// </summary>
    private void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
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

    /// <summary>
    /// Adds health on top of the current value. Example: hornetHealth 10 and multiplier 0.5 add 5.
    /// The buff effect is parented to the hornet, and MinionDeath undoes the buffed-minion count.
    /// </summary>
    public void Buff()
    {
        StartBuffSound();
        IsBuffed = true;
        currentHealth += BossGreen.bossGreenData.hornetHealth * BossGreen.bossGreenData.minionBuffAddedHealthMultiplier;
        buffEffectRef = BossGreen.ActivateObjectFromPool(BossGreen.bossGreenData.minionBuffEffects, transform.position, Quaternion.Euler(0f, transform.eulerAngles.y, 0f), transform);
        transform.DOScale(new Vector3(defaultScale.x * BossGreen.bossGreenData.minionBuffSpriteScale, defaultScale.y * BossGreen.bossGreenData.minionBuffSpriteScale, 0f), BossGreen.bossGreenData.minionBuffScaleIncreaseTime).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            
        });
        BossGreen.numberOfBuffedMinions++;
    }

    public void Explode()
    {
    }

    /// <summary>
    /// Gives back everything the hornet took from the boss (attack order slot, index, active-list
    /// entry, pool slot) before deactivating, so OnEnable can claim them again.
    /// </summary>
    public void MinionDeath()
    {
        flySoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        flyAttackInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        if (IsBuffed)
        {
            buffSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            BossGreen.ReturnObjectToPool(buffEffectRef);
            BossGreen.LastBuffTime = Time.time;
            BossGreen.numberOfBuffedMinions--;
        }
        // Clears the animator state directly, bypassing priority, so a later ChangeStateTo starts
        // from none.
        SetStateToNull();
        isHurting = false;
        isExitingState = false;
        facingDirection = 1;
        ResetSpriteRotation();
        BossGreen.RemoveUniqueIndexFromAttackOrder(uniqueIndex);
        BossGreen.minionUnusedIndexes.Add(uniqueIndex);
        BossGreen.activeMinions.Remove(this);
        KillCurrentTweenIfNotNull();
        BossGreen.gameObjectPoolBossGreen.Add(gameObject);

        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Drops the summon sorting boost added in OnEnable and makes the hornet hittable.
    /// </summary>
    public void UpdateLayer()
    {
        spriteRenderer.sortingOrder -= BossGreen.bossGreenData.minionSummonAddedOrderLayer;
        hurtbox.enabled = true;
    }

    private void EndTurn()
    {
        ChangeStateTo(HornetState.idle, 0);
    }

    private void EndAttack()
    {
        flyAttackInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        StartFlySound();
        ChangeStateTo(HornetState.idle, 0);
    }

    /// <summary>
    /// A random time in [now, now + delay] makes the first offset refresh come between one and two
    /// delays after the intro, so hornets do not move in lockstep.
    /// </summary>
    private void EndIntro()
    {
        lastRandomOffsetTime = UnityEngine.Random.Range(Time.time, Time.time + BossGreen.bossGreenData.hornetRandomOffsetDelay);
        ChangeStateTo(HornetState.idle, 0);
    }

    /// <summary>
    /// Resetting the priority to 0 lets normal state transitions happen again.
    /// </summary>
    private void EndHurt()
    {
        curveTime = 0f;
        currentStatePriority = 0;
        isHurting = false;
    }

    public float ReturnDistanceFromTarget()
    {
        return Vector2.Distance(transform.position, GameMaster.CurrentTargetForEnemiesList[0].position);
    }

    /// <summary>
    /// A change to the same state, or one below the current priority, is ignored. Leaving attack
    /// restores the default layer and an order without the dash boost.
    /// </summary>
    private void ChangeStateTo(HornetState newState, int priority)
    {
        if (newState != currentState && priority >= currentStatePriority)
        {
            anim.SetBool(newState.ToString(), true);
            if (currentState != HornetState.none)
            {
                anim.SetBool(currentState.ToString(), false);
            }

            if (currentState == HornetState.attack)
            {
                spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
                spriteRenderer.sortingOrder = BossGreen.bossGreenData.minionUniqueLayers[uniqueIndex] + BossGreen.bossGreenData.hornetSpriteOrderAddedValue;
            }
            currentState = newState;
            isExitingState = true;
            currentStatePriority = priority;
        }
    }

    private void SetStateToNull()
    {
        if (currentState != HornetState.none)
        {
            anim.SetBool(currentState.ToString(), false);
        }
        currentState = HornetState.none;
        isExitingState = true;
    }

    public void Intro() // Called by Animator
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The tween is killed first because SetLayerToPlayer only works while no tween is stored.
    /// </summary>
    public void DashAttack()
    {
        KillCurrentTweenIfNotNull();
        SetLayerToPlayer();
        spriteRenderer.sortingOrder += BossGreen.bossGreenData.hornetAttackAddedLayerOrder;

        flySoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        float angleInRadians = Mathf.Atan2(GameMaster.CurrentTargetForEnemiesList[0].position.y - transform.position.y, GameMaster.CurrentTargetForEnemiesList[0].position.x - transform.position.x);
        angleInRadians = ClampShootAngle(angleInRadians); // From -180 to 180 Angles
        float distanceFromWall = 0f;
        // The ray length is fixed at 30. The first ground-tagged hit within the maximum dash
        // distance caps the dash, less half the hurtbox width. If no hit qualifies, the last loop
        // step sets the full maximum.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, new Vector2(Mathf.Cos(angleInRadians), Mathf.Sin(angleInRadians)), 30f, BossGreen.bossGreenData.whatIsGround);
        for (int i = 0; i < hits.Length; i++)
        {
            Collider2D hitCollider = hits[i].collider;
            if (hitCollider.CompareTag("GroundTag") && hits[i].distance <= BossGreen.bossGreenData.hornetAttackDashMaxDistance)
            {
                distanceFromWall = hits[i].distance - hurtbox.bounds.extents.x; // Half of BoxCollider2D X Size
                break;
            }
            else if (i == hits.Length - 1)
            {
                distanceFromWall = BossGreen.bossGreenData.hornetAttackDashMaxDistance; // No close walls
            }
        }

        // The lower bound is kept no larger than the wall distance, so the clamp below keeps the
        // dash from reaching the wall.
        float currentDashMinDistance = BossGreen.bossGreenData.hornetAttackDashMinDistance;
        if (currentDashMinDistance > distanceFromWall)
        {
            currentDashMinDistance = distanceFromWall;
        }

        // Example: target 8 away and final distance 2 give 6. With minimum 3 and wall at 5, the
        // dash is 5.
        float dashDistance = Mathf.Clamp(Vector2.Distance(transform.position, GameMaster.CurrentTargetForEnemiesList[0].position) - BossGreen.bossGreenData.hornetAttackFinalDistanceFromTarget, currentDashMinDistance, distanceFromWall);
        // Shorter dashes take less time. Example: maximum distance 10 and duration 0.5 with a 5.05
        // dash give t 0.5 and a duration of about 0.3.
        float dashDuration = Mathf.Lerp(0.1f, BossGreen.bossGreenData.hornetAttackDashDuration, Mathf.InverseLerp(0.1f, BossGreen.bossGreenData.hornetAttackDashMaxDistance, dashDistance));

        float rotationInDegrees = angleInRadians * Mathf.Rad2Deg;
        // The tilt is folded into -90 to 90 degrees because facing left is already handled by the
        // Y rotation. Example: 150 becomes 30, and -120 becomes -60.
        if (rotationInDegrees > 90f)
        {          
            rotationInDegrees = 180f - rotationInDegrees;
        }
        else if(rotationInDegrees < -90f)
        {            
            rotationInDegrees = -180f - rotationInDegrees;
        }
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, rotationInDegrees + BossGreen.bossGreenData.hornetAttackRotationAddedAngle);
        directionVector.Set(transform.position.x + dashDistance * Mathf.Cos(angleInRadians), transform.position.y + dashDistance * Mathf.Sin(angleInRadians));        

        startedDash = true;
        currentTween = transform.DOMove(directionVector, dashDuration).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            // Clearing the tween lets the layer methods work again. Resetting the offset timer
            // delays the next random offset by a full delay.
            currentTween = null;
            lastRandomOffsetTime = Time.time;
        });
    }

    public void ResetSpriteRotation()
    {
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0f);
    }

    /// <summary>
    /// When facing right, the degree value is clamped straight to the configured pair. When facing
    /// left, the bounds are mirrored as -(180 + bound), and the order is chosen by the angle's
    /// sign.
    /// </summary>
    private float ClampShootAngle(float angle)
    {
        float degrees = angle;
        degrees *= Mathf.Rad2Deg;
        if (facingDirection == -1)
        {
            if (degrees >= 0)
            {
                degrees = Mathf.Clamp(degrees, (180f + BossGreen.bossGreenData.hornetAttackMinAndMaxDashAnglesRadians.x) * -1f, (180f + BossGreen.bossGreenData.hornetAttackMinAndMaxDashAnglesRadians.y) * -1f);
            }
            else
            {
                degrees = Mathf.Clamp(degrees, (180f + BossGreen.bossGreenData.hornetAttackMinAndMaxDashAnglesRadians.y) * -1f, (180f + BossGreen.bossGreenData.hornetAttackMinAndMaxDashAnglesRadians.x) * -1f);
            }
        }
        else
        {
            degrees = Mathf.Clamp(degrees, BossGreen.bossGreenData.hornetAttackMinAndMaxDashAnglesRadians.x, BossGreen.bossGreenData.hornetAttackMinAndMaxDashAnglesRadians.y);
        }
        return degrees * Mathf.Deg2Rad;
    }


    public Vector2 GetPosition()
    {
        return aux.position;
    }

    /// <summary>
    /// Ignored with no state, during the intro, or while a dash tween is running.
    /// </summary>
    public void SetLayerToMinions()
    {
        if (currentState != HornetState.none && currentState != HornetState.intro && currentTween == null)
        {
            spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionDefaultLayerName;
        }
    }

    public void SetLayerToPlayer()
    {
        if (currentState != HornetState.none && currentState != HornetState.intro && currentTween == null)
        {
            spriteRenderer.sortingLayerName = BossGreen.bossGreenData.minionFrontPlayerName;
        }
    }
}
