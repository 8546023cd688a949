using DG.Tweening;
using UnityEngine;

/// <summary>
/// Blink dash (YellowAtkBlink). On the action event the boss flashes and dashes at the target,
/// stopping dashReducedDistanceFromTarget short of it, with a dash object left at the landing spot.
/// The dash object is triggered with a shake and a short screen freeze once
/// dashDurationMultiplierToTrigger of the dash has passed, and the skill ends when the dash does.
/// The mirror and the jewels are let go for the dash and called back after it (the mirror reflect
/// waits while this state runs). From mandalaBombMinLvToUse the dash leaves mandala bombs for the
/// hub to cast.
/// </summary>
public class BossYellowAttack0 : BossYellowState
{
    private bool isDashing;
    private bool dashObjTriggered;
    private bool mirrorWasResting;
    private float dashTriggerTime;
    private Vector2 targetPosition;

    public BossYellowAttack0(BossYellow bossYellow, BossYellowSM bossYellowSM, BossYellowData bossYellowData, string animBoolName) : base(bossYellow, bossYellowSM, bossYellowData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (isDashing)
        {
            return;
        }
        isDashing = true;

        bossYellow.yellowFlashEventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(bossYellow.transform));
        bossYellow.yellowFlashEventInstance.start();

        // Only the chosen relics follow the boss. The mirror is only called back afterwards if it
        // was resting on the boss; a mirror busy with a skill returns on its own.
        mirrorWasResting = bossYellow.UnlockedMirrorReflect && !bossYellow.yellowMirror.CheckIfMirrorIsUsingSkill();
        bossYellow.MirrorCanReturnToBoss = false;
        if (bossYellow.UnlockedMirrorReflect)
        {
            bossYellow.yellowMirror.DetachMirrorDuringBlink();
        }
        if (bossYellow.UnlockedJewelsOrbit)
        {
            bossYellow.yellowJewels.DetachJewelsFromBossParent();
        }

        Vector2 target = GameMaster.CurrentTargetForEnemiesList[0].position;
        float angle = Mathf.Atan2(target.y - bossYellow.transform.position.y, target.x - bossYellow.transform.position.x);
        // For example, a target 5 units away with a reduced distance of 1 gives a 4 unit dash.
        float distance = Mathf.Clamp(Vector2.Distance(bossYellow.transform.position, target) - bossYellowData.dashReducedDistanceFromTarget, 0f, float.MaxValue);
        targetPosition.Set(Mathf.Clamp(bossYellow.transform.position.x + Mathf.Cos(angle) * distance, bossYellowData.movementBoundsX.x, bossYellowData.movementBoundsX.y),
                           Mathf.Clamp(bossYellow.transform.position.y + Mathf.Sin(angle) * distance, bossYellowData.movementBoundsY.x, bossYellowData.movementBoundsY.y));

        bossYellow.ActivateObjectFromPool(bossYellowData.dashObj, targetPosition, Quaternion.Euler(0f, 0f, 0f));

        // Longer dashes take longer: base 0.5, distance 4 and multiplier 0.1 give 0.9 s.
        float duration = bossYellowData.dashBaseDuration + Vector2.Distance(bossYellow.transform.position, targetPosition) * bossYellowData.dashDurationDistanceMultiplier;
        dashTriggerTime = Time.time + duration * bossYellowData.dashDurationMultiplierToTrigger;

        bossYellow.KillCurrentMovementTweenIfNotNull();
        bossYellow.IsMoving = true;
        bossYellow.CurrentMovementTween = bossYellow.transform.DOMove(targetPosition, duration).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            bossYellow.CurrentMovementTween = null;
            bossYellow.IsMoving = false;
            isSkillDone = true;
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

        isDashing = false;
        dashObjTriggered = false;
        bossYellow.BossCurrentDamage = bossYellowData.blinkDamage;
        bossYellow.KillCurrentMovementTweenIfNotNull();
        bossYellow.FacePlayer();
    }

    public override void Exit()
    {
        base.Exit();

        // A dash cut short still sets its dash object off.
        if (isDashing && !dashObjTriggered)
        {
            TriggerDashObj();
        }
        bossYellow.KillCurrentMovementTweenIfNotNull();
        bossYellow.BlinkCooldownStartTime = Time.time;

        if (isDashing)
        {
            bossYellow.MirrorCanReturnToBoss = true;
            if (mirrorWasResting)
            {
                bossYellow.yellowMirror.SetMirrorShouldReturnToDefaultPos();
            }
            if (bossYellow.UnlockedJewelsOrbit)
            {
                bossYellow.yellowJewels.AttachJewelsToBossParent();
            }

            if (DataSingleton.BossFightLevel >= bossYellowData.mandalaBombMinLvToUse && !bossYellow.IsUsingMandalaFrenzy)
            {
                bossYellow.RemainingMandalaBombsToCast = bossYellowData.mandalaBombsAfterDashCount;
                bossYellow.CurrentMandalaBombCastDelay = bossYellowData.mandalaBombSpawnDelay;
            }
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (isDashing && !dashObjTriggered && Time.time >= dashTriggerTime)
        {
            TriggerDashObj();
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // The dash is a tween on the transform, so the body keeps no velocity of its own.
        bossYellow.SetVelocityZero();
    }

    private void TriggerDashObj()
    {
        dashObjTriggered = true;
        YellowDashObjScript.SetDashObjTrigger();
        bossYellow.gameMaster.QueueShakeCamera(bossYellowData.dashShakeIntensity, bossYellowData.dashShakeDuration, 1);
        bossYellow.gameMaster.SlowGameTimeScaleForDuration(0f, bossYellowData.dashScreenFreezeDuration);
    }
}
