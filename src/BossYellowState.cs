using UnityEngine;

/// <summary>
/// Base for every BossYellow state. Subclasses get per-frame logic from BossYellow's Update and
/// FixedUpdate, and the bool named by animBoolName stays true on the body and head animators only
/// while the state is current.
/// </summary>
public class BossYellowState
{
    protected BossYellow bossYellow;
    protected BossYellowSM bossYellowSM;
    protected BossYellowData bossYellowData;

    protected bool isSkillDone;
    protected float startTime;
    private string animBoolName;
    protected bool isAnimationFinished;
    protected bool isExitingState;

    public BossYellowState(BossYellow bossYellow, BossYellowSM bossYellowSM, BossYellowData bossYellowData, string animBoolName)
    {
        this.bossYellow = bossYellow;
        this.bossYellowSM = bossYellowSM;
        this.bossYellowData = bossYellowData;
        this.animBoolName = animBoolName;
    }

    public virtual void Enter() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN BEFORE ANYTHING ELSE
    {
        DoChecks();
        bossYellow.SetAnimsBooleansTo(animBoolName, true);
        startTime = Time.time;
        isAnimationFinished = false;
        isSkillDone = false;
        isExitingState = false;
        bossYellow.NewAttackWithHitbox = true;
    }

    public virtual void Exit() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN AFTER EVERYTHING ELSE
    {
        bossYellow.BossCurrentEffect = HitEffectsScript.HitEffect.None;
        bossYellow.NewAttackWithHitbox = false;
        bossYellow.SetAnimsBooleansTo(animBoolName, false);
        isExitingState = true;
    }

    public virtual void LogicUpdate()
    {
        if (GameMaster.IsFightingBoss)
        {
            if (BossBarScript.BossCurrentHP <= 0 && GameMaster.BossCanDie && bossYellowSM.CurrentState != bossYellow.BossYellowDeathState)
            {
                bossYellow.BossDeath();
                bossYellowSM.ChangeState(bossYellow.BossYellowDeathState);
            }
            else if (isSkillDone)
            {
                bossYellowSM.ChangeState(bossYellow.BossYellowHubState);
            }
        }
        else
        {
            bossYellow.KillCurrentMovementTweenIfNotNull();
            bossYellow.gameObject.SetActive(false);
        }

        if (bossYellow.BossIsBlinking)
        {
            bossYellow.BossBlinkCurveTime += Time.deltaTime;
            float timeElapsedForCurveMultiplier = bossYellowData.hitFlashAnimationCurve.Evaluate(bossYellow.BossBlinkCurveTime);
            if (timeElapsedForCurveMultiplier >= 1)
            {
                timeElapsedForCurveMultiplier = 1;
                bossYellow.BossIsBlinking = false;
            }
            bossYellow.SetBossMaterialAddedColorFadeTo(timeElapsedForCurveMultiplier);
        }
    }

    public virtual void PhysicsUpdate()
    {
        DoChecks();
    }

    public virtual void DoChecks()
    {

    }

    public virtual void AnimationFinishTrigger()
    {
        isAnimationFinished = true;
    }

    public virtual void AnimationActionTrigger()
    {

    }

    public bool ReturnIfExitingState()
    {
        return isExitingState;
    }
}
