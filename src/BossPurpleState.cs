using UnityEngine;

/// <summary>
/// Base for every BossPurple state, for the boss and for each decoy (a decoy is a BossPurple with
/// its own machine and health). Subclasses get per-frame logic from BossPurple's Update and
/// FixedUpdate, and the animator bool named by animBoolName stays true only while the state is
/// current.
/// </summary>
public class BossPurpleState
{
    protected BossPurple bossPurple;
    protected BossPurpleSM bossPurpleSM;
    protected BossPurpleData bossPurpleData;

    protected bool isSkillDone;
    protected float startTime;
    private string animBoolName;
    protected bool isAnimationFinished;
    protected bool isExitingState;

    public BossPurpleState(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName)
    {
        this.bossPurple = bossPurple;
        this.bossPurpleSM = bossPurpleSM;
        this.bossPurpleData = bossPurpleData;
        this.animBoolName = animBoolName;
    }

    public virtual void Enter() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN BEFORE ANYTHING ELSE
    {
        DoChecks();
        bossPurple.Anim.ResetTrigger("trigger");
        bossPurple.Anim.SetBool(animBoolName, true);
        startTime = Time.time;
        isAnimationFinished = false;
        isSkillDone = false;
        isExitingState = false;
        bossPurple.NewAttackWithHitbox = true;
    }

    public virtual void Exit() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN AFTER EVERYTHING ELSE
    {
        bossPurple.KillCurrentTweenIfNotNull();
        bossPurple.NewAttackWithHitbox = false;
        bossPurple.Anim.SetBool(animBoolName, false);
        isExitingState = true;
    }

    public virtual void LogicUpdate()
    {
        if (GameMaster.IsFightingBoss)
        {
            // A decoy dies on its own health without ending the fight; only the boss calls
            // BossDeath, which clears BossCanDie.
            if (bossPurple.BossOrDecoyCurrentHealth <= 0 && (bossPurple.isDecoy || GameMaster.BossCanDie) && bossPurpleSM.CurrentState != bossPurple.BossPurpleDeathState)
            {
                if (!bossPurple.isDecoy)
                {
                    bossPurple.BossDeath();
                }
                bossPurpleSM.ChangeState(bossPurple.BossPurpleDeathState);
            }
            else if (isSkillDone)
            {
                bossPurpleSM.ChangeState(bossPurple.BossPurpleHubState);
            }
        }
        else
        {
            bossPurple.KillCurrentTweenIfNotNull();
            bossPurple.gameObject.SetActive(false);
        }

        if (bossPurple.BossIsBlinking)
        {
            bossPurple.BossBlinkCurveTime += Time.deltaTime;
            float timeElapsedForCurveMultiplier = bossPurpleData.hitFlashAnimationCurve.Evaluate(bossPurple.BossBlinkCurveTime);
            if (timeElapsedForCurveMultiplier >= 1)
            {
                timeElapsedForCurveMultiplier = 1;
                bossPurple.BossIsBlinking = false;
            }
            bossPurple.SetBossMaterialAddedColorFadeTo(timeElapsedForCurveMultiplier);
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
