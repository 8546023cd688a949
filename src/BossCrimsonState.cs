using UnityEngine;

/// <summary>
/// Base for every BossCrimson state. Subclasses get per-frame logic from BossCrimson's Update and
/// FixedUpdate, and the animator bool named by animBoolName stays true only while the state is
/// current. Tweens are not killed on Exit: the hub waits for a running tween to end.
/// </summary>
public class BossCrimsonState
{
    protected BossCrimson bossCrimson;
    protected BossCrimsonSM bossCrimsonSM;
    protected BossCrimsonData bossCrimsonData;

    protected bool isSkillDone;
    protected float startTime;
    private string animBoolName;
    protected bool isAnimationFinished;
    protected bool isExitingState;

    protected bool isGrounded;

    public BossCrimsonState(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName)
    {
        this.bossCrimson = bossCrimson;
        this.bossCrimsonSM = bossCrimsonSM;
        this.bossCrimsonData = bossCrimsonData;
        this.animBoolName = animBoolName;
    }

    public virtual void Enter() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN BEFORE ANYTHING ELSE
    {
        DoChecks();
        bossCrimson.Anim.ResetTrigger("trigger");
        bossCrimson.Anim.SetBool(animBoolName, true);
        startTime = Time.time;
        isAnimationFinished = false;
        isSkillDone = false;
        isExitingState = false;
        bossCrimson.NewAttackWithHitbox = true;
    }

    public virtual void Exit() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN AFTER EVERYTHING ELSE
    {
        bossCrimson.NewAttackWithHitbox = false;
        bossCrimson.Anim.SetBool(animBoolName, false);
        isExitingState = true;
    }

    public virtual void LogicUpdate()
    {
        if (GameMaster.IsFightingBoss)
        {
            if (BossBarScript.BossCurrentHP <= 0 && GameMaster.BossCanDie && bossCrimsonSM.CurrentState != bossCrimson.BossCrimsonDeathState)
            {
                bossCrimson.BossDeath();
                bossCrimsonSM.ChangeState(bossCrimson.BossCrimsonDeathState);
            }
            else if (isSkillDone)
            {
                bossCrimsonSM.ChangeState(bossCrimson.BossCrimsonHubState);
            }

            // The hallucinate debuff lasts hallucinateDebuffDuration, then the player's speed is
            // restored.
            if (bossCrimson.HallucinateIsActive && Time.time >= bossCrimson.HallucinateDebuffStartTime + bossCrimsonData.hallucinateDebuffDuration)
            {
                bossCrimson.HallucinateIsActive = false;
                bossCrimson.Player.ChangePlayerGlobalSpeedTo(1f);
            }
        }
        else
        {
            bossCrimson.KillCurrentTweenIfNotNull();
            bossCrimson.gameObject.SetActive(false);
        }

        if (bossCrimson.bossPlayerColliderScript.bossPlayerCollider.isTrigger && !bossCrimson.BossPlayerColliderShouldBeTrigger && !Physics2D.IsTouchingLayers(bossCrimson.bossPlayerColliderScript.bossPlayerCollider, bossCrimsonData.whatIsPlayer))
        {
            bossCrimson.bossPlayerColliderScript.bossPlayerCollider.isTrigger = false;
        }

        if (bossCrimson.BossIsBlinking)
        {
            bossCrimson.BossBlinkCurveTime += Time.deltaTime;
            float timeElapsedForCurveMultiplier = bossCrimsonData.hitFlashAnimationCurve.Evaluate(bossCrimson.BossBlinkCurveTime);
            if (timeElapsedForCurveMultiplier >= 1)
            {
                timeElapsedForCurveMultiplier = 1;
                bossCrimson.BossIsBlinking = false;
            }
            bossCrimson.SetBossMaterialAddedColorFadeTo(timeElapsedForCurveMultiplier);
        }
    }

    public virtual void PhysicsUpdate()
    {
        DoChecks();
    }

    /// <summary>
    /// The hub and attacks read isGrounded without opting in, so the ground check always runs.
    /// </summary>
    public virtual void DoChecks()
    {
        isGrounded = bossCrimson.CheckIfGrounded();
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
