using UnityEngine;

/// <summary>
/// Base for every BossCyan state. Subclasses get per-frame logic from BossCyan's Update and
/// FixedUpdate, and the animator bool named by animBoolName stays true only while the state is
/// current.
/// </summary>
public class BossCyanState
{
    protected BossCyan bossCyan;
    protected BossCyanSM bossCyanSM;
    protected BossCyanData bossCyanData;

    protected bool isSkillDone;
    protected float startTime;
    private string animBoolName;
    protected bool isAnimationFinished;
    protected bool isExitingState;

    public BossCyanState(BossCyan bossCyan, BossCyanSM bossCyanSM, BossCyanData bossCyanData, string animBoolName)
    {
        this.bossCyan = bossCyan;
        this.bossCyanSM = bossCyanSM;
        this.bossCyanData = bossCyanData;
        this.animBoolName = animBoolName;
    }

    public virtual void Enter() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN BEFORE ANYTHING ELSE
    {
        DoChecks();
        bossCyan.Anim.ResetTrigger("trigger");
        bossCyan.Anim.SetBool(animBoolName, true);
        startTime = Time.time;
        isAnimationFinished = false;
        isSkillDone = false;
        isExitingState = false;
    }

    public virtual void Exit() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN AFTER EVERYTHING ELSE
    {
        bossCyan.KillCurrentTweenIfNotNull();
        bossCyan.Anim.SetBool(animBoolName, false);
        isExitingState = true;
    }

    public virtual void LogicUpdate()
    {
        if (GameMaster.IsFightingBoss)
        {
            if (BossBarScript.BossCurrentHP <= 0 && GameMaster.BossCanDie && bossCyanSM.CurrentState != bossCyan.BossCyanDeathState)
            {
                bossCyan.BossDeath();
                bossCyanSM.ChangeState(bossCyan.BossCyanDeathState);
            }
            else if (isSkillDone)
            {
                bossCyanSM.ChangeState(bossCyan.BossCyanHubState);
            }

            // Strong winds stop on their own after strongWindsDuration, and the push on the player
            // ends with them.
            if (bossCyan.StrongWindsActive && Time.time >= bossCyan.StrongWindsStartTime + bossCyanData.strongWindsDuration)
            {
                bossCyan.StopStrongWindParticles();
                bossCyan.Player.CurrentGlobalPushSpeed = 0f;
            }

            // One stored trap comes back every trapRegenerationTimePerLv seconds, up to trapMaxSpawned.
            if (bossCyan.CurrentStoredTrapCount < bossCyanData.trapMaxSpawned)
            {
                bossCyan.TrapRegenerationCounter += Time.deltaTime;
                if (bossCyan.TrapRegenerationCounter >= bossCyanData.trapRegenerationTimePerLv[DataSingleton.BossFightLevel - 1])
                {
                    bossCyan.TrapRegenerationCounter = 0f;
                    bossCyan.CurrentStoredTrapCount++;
                }
            }
            else
            {
                bossCyan.TrapRegenerationCounter = 0f;
            }
        }
        else
        {
            bossCyan.KillCurrentTweenIfNotNull();
            bossCyan.gameObject.SetActive(false);
        }

        if (bossCyan.bossPlayerColliderScript.bossPlayerCollider.isTrigger && !bossCyan.BossPlayerColliderShouldBeTrigger && !Physics2D.IsTouchingLayers(bossCyan.bossPlayerColliderScript.bossPlayerCollider, bossCyanData.whatIsPlayer))
        {
            bossCyan.bossPlayerColliderScript.bossPlayerCollider.isTrigger = false;
        }

        if (bossCyan.BossIsBlinking)
        {
            bossCyan.BossBlinkCurveTime += Time.deltaTime;
            float timeElapsedForCurveMultiplier = bossCyanData.hitFlashAnimationCurve.Evaluate(bossCyan.BossBlinkCurveTime);
            if (timeElapsedForCurveMultiplier >= 1)
            {
                timeElapsedForCurveMultiplier = 1;
                bossCyan.BossIsBlinking = false;
            }
            bossCyan.SetBossMaterialAddedColorFadeTo(timeElapsedForCurveMultiplier);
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
