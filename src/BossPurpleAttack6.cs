/*
 * Makes the boss bounce across the arena in tweened jumps while firing a fixed number of spin
 * attacks. The first animation action event starts the acrobatics: it removes the cloud platform,
 * switches to foreground, makes the colliders triggers, turns gravity off and starts the first
 * Bounce. Bounce jumps toward the other side of the arena, to a height that is random or tracks
 * the target while a spin attack is following. LogicUpdate fires spin attacks on a per-level
 * cooldown, and ends the skill once all have fired, the last one has ended, a delay has passed and
 * the boss is inside the arena. Later action events alternate between starting and stopping the
 * spin sound.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class BossPurpleAttack6 : BossPurpleState
{

    /// <summary>
    /// Shared by both Bounce overloads and overwritten on every jump.
    /// </summary>
    private Vector2 targetPosition;
    public bool isPerfomingAcrobatics;
    private float lastSpinAttackTime;

    /// <summary>
    /// While true, Bounce aims its landing height at the target. It turns off after the follow
    /// duration.
    /// </summary>
    private bool isFollowingPlayer;
    private float playerFollowStartTime;

    /// <summary>
    /// Set when a spin attack fires and cleared by the action event that stops the spin sound.
    /// While set, the skill cannot end.
    /// </summary>
    private bool isPerfomingSpinAttack;

    /// <summary>
    /// 0 before the acrobatics start. Afterwards it toggles between 1 and 2, so action events
    /// alternate between starting and stopping the spin sound.
    /// </summary>
    private int counter;
    private int numberOfAttacks;

    /// <summary>
    /// A new instance is created for each spin, and SetIsPerfomingSpinAttackToFalse stops and
    /// releases it.
    /// </summary>
    private FMOD.Studio.EventInstance spinAttackSoundInstance;
    public BossPurpleAttack6(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        if (counter == 0)
        {
            bossPurple.DeactivateCloudPlatformIfPossible();
            bossPurple.Anim.SetTrigger("trigger");
            bossPurple.SetBossPlayerColliderShouldBeTriggerTo(true);
            bossPurple.SetBossMainColliderShouldBeTriggerTo(true);
            bossPurple.SetSpriteRendererToForeground();
            isPerfomingAcrobatics = true;
            bossPurple.RB.gravityScale = 0f;
            // Runs only on the first action event; later jumps come from other calls to Bounce.
            Bounce();
            counter++;
        }
        else if (counter == 1)
        {
            StartSpinAttackSoundEffect();
            counter++;
        }
        else
        {
            SetIsPerfomingSpinAttackToFalse();
            counter = 1;

        }

    }

    public void Bounce()
    {
        AudioSingletonScript.Instance.PlayOneShot(bossPurple.fmodEventsData.fmodBossData.purpleAcrobatics_HitGround, bossPurple.transform.position);
        bossPurple.gameMaster.QueueShakeCamera(bossPurple.bossPurpleData.acrobaticsBounceScreenShakeIntensity, bossPurple.bossPurpleData.acrobaticsBounceScreenShakeDuration);
        bossPurple.KillCurrentTweenIfNotNull();
        float jumpHeight = bossPurpleData.acrobaticsBaseHeight;
        float yEnd;
        if (!isFollowingPlayer)
        {
            yEnd = Random.Range(bossPurpleData.acrobaticsMinYTarget, bossPurpleData.acrobaticsMaxYTarget);
        }
        else
        {
            // Following height example: target y 2, offset 3 and jump height 4 give 1, then ± the
            // random variation, then the two clamps below.
            yEnd = GameMaster.CurrentTargetForEnemiesList[0].position.y + bossPurpleData.acrobaticsHeightOffsetFromTarget - jumpHeight + UnityEngine.Random.Range(-bossPurpleData.acrobaticsMaxYTargetRandomVariation, bossPurpleData.acrobaticsMaxYTargetRandomVariation);
        }

        // Limit so that it's not too far away from opponent
        yEnd = Mathf.Clamp(yEnd, bossPurpleData.acrobaticsMinYTarget, bossPurpleData.acrobaticsMaxYTarget);

        // Limit so that it's not far away from it's current position
        yEnd = Mathf.Clamp(yEnd, bossPurple.transform.position.y - bossPurpleData.acrobaticsMaxYTargetCurrentPosVariation, bossPurple.transform.position.y + bossPurpleData.acrobaticsMaxYTargetCurrentPosVariation);

        // The boss always jumps toward the other side. x < 0 goes right, otherwise left, and x = 0
        // goes left. Example: x = -3 with a base distance of 5 gives a target x of 2.
        int sideMultiplier;
        if (bossPurple.transform.position.x < 0)
        {
            sideMultiplier = 1;
        }
        else
        {
            sideMultiplier = -1;
        }
        targetPosition.Set(bossPurple.transform.position.x + (bossPurpleData.acrobaticsBaseDistanceX * sideMultiplier), yEnd);

        // Flip
        if ((bossPurple.FacingDirection == -1 && targetPosition.x > bossPurple.purpleVirtualPosition.position.x) ||
        (bossPurple.FacingDirection == 1 && targetPosition.x < bossPurple.purpleVirtualPosition.position.x))
        {
            bossPurple.Flip();
        }

        // Longer jumps last longer. Example: base 0.5 s, a distance of 4 and a multiplier of 0.1
        // give 0.9 s.
        float jumpDuration = bossPurpleData.acrobaticsBaseDuration + Vector2.Distance(bossPurple.transform.position, targetPosition) * bossPurpleData.acrobaticsDurationIncreaseMultiplier;

        bossPurple.jumpSmokeObj.gameObject.SetActive(true);
        // One DOJump arc; CurrentTween lets the next Bounce or Exit kill it first.
        bossPurple.CurrentTween = bossPurple.transform.DOJump(targetPosition, jumpHeight, 1, jumpDuration).SetEase(Ease.InOutQuad)
        .OnComplete(() =>
        {
            bossPurple.jumpSmokeObj.Stop();
            bossPurple.CurrentTween = null;
        });


    }

    public void Bounce(int direction)
    {
        bossPurple.gameMaster.QueueShakeCamera(bossPurple.bossPurpleData.acrobaticsBounceScreenShakeIntensity, bossPurple.bossPurpleData.acrobaticsBounceScreenShakeDuration);
        bossPurple.KillCurrentTweenIfNotNull();
        float jumpHeight = bossPurpleData.acrobaticsBaseHeight;
        // Caller-chosen direction and a random height only; this overload plays no hit-ground
        // sound and ignores player following.
        float yEnd = Random.Range(bossPurpleData.acrobaticsMinYTarget, bossPurpleData.acrobaticsMaxYTarget);

        // Limit so that it's not too far away from opponent
        yEnd = Mathf.Clamp(yEnd, bossPurpleData.acrobaticsMinYTarget, bossPurpleData.acrobaticsMaxYTarget);

        // Limit so that it's not far away from it's current position
        yEnd = Mathf.Clamp(yEnd, bossPurple.transform.position.y - bossPurpleData.acrobaticsMaxYTargetCurrentPosVariation, bossPurple.transform.position.y + bossPurpleData.acrobaticsMaxYTargetCurrentPosVariation);

        targetPosition.Set(bossPurple.transform.position.x + (bossPurpleData.acrobaticsBaseDistanceX * direction), yEnd);

        // Flip
        if ((bossPurple.FacingDirection == -1 && targetPosition.x > bossPurple.purpleVirtualPosition.position.x) ||
        (bossPurple.FacingDirection == 1 && targetPosition.x < bossPurple.purpleVirtualPosition.position.x))
        {
            bossPurple.Flip();
        }

        float jumpDuration = bossPurpleData.acrobaticsBaseDuration + Vector2.Distance(bossPurple.transform.position, targetPosition) * bossPurpleData.acrobaticsDurationIncreaseMultiplier;

        bossPurple.jumpSmokeObj.gameObject.SetActive(true);
        bossPurple.CurrentTween = bossPurple.transform.DOJump(targetPosition, jumpHeight, 1, jumpDuration).SetEase(Ease.InOutQuad)
        .OnComplete(() =>
        {
            bossPurple.jumpSmokeObj.Stop();
            bossPurple.CurrentTween = null;
        });

    }
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        isFollowingPlayer = false;
        bossPurple.BossCurrentDamage = bossPurpleData.acrobaticsSpinAttackDamage;
        counter = 0;
        numberOfAttacks = 0;
        bossPurple.HitboxCanDealDamage = false;
        bossPurple.NewAttackWithHitbox = false;
        // Backdating by the cooldown makes the first spin fire after the first-attack delay.
        // Example: a cooldown of 3 s and a delay of 1 s put the first spin 1 s after Enter.
        lastSpinAttackTime = Time.time - bossPurpleData.acrobaticsSpinAttackCooldownArray[DataSingleton.BossFightLevel - 1] + bossPurpleData.acrobaticsDelayForFirstSpinAttack;
        AudioSingletonScript.Instance.PlayOneShot(bossPurple.fmodEventsData.fmodBossData.purpleAcrobatics_Start, bossPurple.transform.position);
    }

    public override void Exit()
    {
        base.Exit();

        bossPurple.KillCurrentTweenIfNotNull();

        // Only the non-decoy boss clears the static acrobatics flag.
        if(!bossPurple.isDecoy)
        {
            BossPurpleHubState.shouldUseAcrobatics = false;
        }

        bossPurple.SetBossPlayerColliderShouldBeTriggerTo(false);
        bossPurple.SetBossMainColliderShouldBeTriggerTo(false);

        isPerfomingAcrobatics = false;
        bossPurple.RB.gravityScale = bossPurpleData.baseGravityScale;
        // The boss is marked ungrounded, so it re-checks the ground after the jumps.
        bossPurple.IsGrounded = false;
        bossPurple.Attack6CooldownStartTime = Time.time;
        bossPurple.SetSpriteRendererToEnemyLayer();
        bossPurple.DeactivateCloudPlatformIfPossible();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // isFollowingPlayer = true enquanto estiver perseguindo o player
        if (isFollowingPlayer)
        {
            if (Time.time >= playerFollowStartTime + bossPurpleData.acrobaticsSpinAttackFollowPlayerDuration)
            {
                isFollowingPlayer = false;
            }
        }
        // termina o ataque depois do último spin attack, se estiver dentro da arena
        if (!isPerfomingSpinAttack && numberOfAttacks >= bossPurpleData.acrobaticsNumberOfAttacks && Time.time >= lastSpinAttackTime + bossPurpleData.acrobaticsDelayAfterLastSpinkAttack && bossPurple.CheckIfVectorIsInsidePurpleArenaBounds(bossPurple.transform.position))
        {
            // Reached only when all attacks have fired, no spin is active, the end delay since the
            // last spin has passed and the boss is inside the arena bounds; otherwise it keeps
            // bouncing.
            isSkillDone = true;
        }
        else if (numberOfAttacks < bossPurpleData.acrobaticsNumberOfAttacks)
        {
            if (Time.time >= lastSpinAttackTime + bossPurpleData.acrobaticsSpinAttackCooldownArray[DataSingleton.BossFightLevel - 1])
            {
                // Each spin enables the hitbox and marks a new attack.
                bossPurple.HitboxCanDealDamage = true;
                bossPurple.NewAttackWithHitbox = true;

                StartToFollowPlayer();
                // ativa o spinattack
                bossPurple.ActivateObjectFromPool(bossPurpleData.acrobaticsSpinAttackObj, bossPurple.aux.position, Quaternion.Euler(0f, bossPurple.transform.rotation.eulerAngles.y, 0f), bossPurple.transform);
                lastSpinAttackTime = Time.time;
                isPerfomingSpinAttack = true;
                numberOfAttacks++;
            }
        }

        // Cloud platforms are made only before the acrobatics start.
        if (!isExitingState && counter == 0)
        {
            bossPurple.CreateCloudPlatformIfNotGrounded();
        }
    }

    public void StartSpinAttackSoundEffect()
    {
        spinAttackSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(bossPurple.fmodEventsData.fmodBossData.purpleAcrobatics_SpinAttack);
        spinAttackSoundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(this.bossPurple.gameObject.transform));
        spinAttackSoundInstance.start();
    }

    public void SetIsPerfomingSpinAttackToFalse()
    {
        // The sound is stopped through the same instance that StartSpinAttackSoundEffect created.
        isPerfomingSpinAttack = false;
        AudioSingletonScript.Instance.StopAndReleaseEventInstance(spinAttackSoundInstance);
    }

    public void StartToFollowPlayer()
    {
        // Following lasts acrobaticsSpinAttackFollowPlayerDuration from this time.
        isFollowingPlayer = true;
        playerFollowStartTime = Time.time;
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }


}
