using UnityEngine;

/// <summary>
/// Base for every BossBrown state. Subclasses get per-frame logic from BossBrown's Update and
/// FixedUpdate, and the animator bool named by animBoolName stays true only while the state is
/// current.
/// </summary>
public class BossBrownState
{
    protected BossBrown bossBrown;
    protected BossBrownSM bossBrownSM;
    protected BossBrownData bossBrownData;

    protected bool isSkillDone;
    protected float startTime;
    private string animBoolName;
    protected bool isAnimationFinished;
    protected bool isExitingState;

    protected bool isGrounded;
    protected bool canBeGrounded;

    public BossBrownState(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName)
    {
        this.bossBrown = bossBrown;
        this.bossBrownSM = bossBrownSM;
        this.bossBrownData = bossBrownData;
        this.animBoolName = animBoolName;
    }

    public virtual void Enter() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN BEFORE ANYTHING ELSE
    {
        DoChecks();
        bossBrown.Anim.ResetTrigger("trigger");
        bossBrown.Anim.SetBool(animBoolName, true);
        startTime = Time.time;
        isAnimationFinished = false;
        isSkillDone = false;
        isExitingState = false;
        bossBrown.NewAttackWithHitbox = true;
    }

    public virtual void Exit() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN AFTER EVERYTHING ELSE
    {
        bossBrown.KillCurrentTweenIfNotNull();
        bossBrown.BossCurrentEffect = HitEffectsScript.HitEffect.None;
        bossBrown.NewAttackWithHitbox = false;
        bossBrown.Anim.SetBool(animBoolName, false);
        isExitingState = true;
    }

    public virtual void LogicUpdate()
    {
        if (GameMaster.IsFightingBoss)
        {
            // Death comes first; BossDeath clears BossCanDie, so this branch fires once.
            if (BossBarScript.BossCurrentHP <= 0 && GameMaster.BossCanDie && bossBrownSM.CurrentState != bossBrown.BossBrownDeathState)
            {
                bossBrown.BossDeath();
                bossBrownSM.ChangeState(bossBrown.BossBrownDeathState);
            }
            else if (isSkillDone)
            {
                // An attack that hit resets fury with ShouldLaugh set, so the boss laughs before
                // going back to the hub.
                if (bossBrown.ShouldLaugh && bossBrownSM.CurrentState != bossBrown.BossBrownLaughState)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownLaughState);
                }
                else
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownHubState);
                }
            }
        }
        else
        {
            bossBrown.KillCurrentTweenIfNotNull();
            bossBrown.gameObject.SetActive(false);
        }

        // The player collider turns solid again only when the boss no longer wants it as a trigger
        // and it is not overlapping the player.
        if (bossBrown.bossPlayerColliderScript.bossPlayerCollider.isTrigger && !bossBrown.BossPlayerColliderShouldBeTrigger && !Physics2D.IsTouchingLayers(bossBrown.bossPlayerColliderScript.bossPlayerCollider, bossBrownData.whatIsPlayer))
        {
            bossBrown.bossPlayerColliderScript.bossPlayerCollider.isTrigger = false;
        }

        if (bossBrown.BossIsBlinking)
        {
            bossBrown.BossBlinkCurveTime += Time.deltaTime;
            float timeElapsedForCurveMultiplier = bossBrownData.hitFlashAnimationCurve.Evaluate(bossBrown.BossBlinkCurveTime);
            if (timeElapsedForCurveMultiplier >= 1)
            {
                timeElapsedForCurveMultiplier = 1;
                bossBrown.BossIsBlinking = false;
            }
            bossBrown.SetBossMaterialAddedColorFadeTo(timeElapsedForCurveMultiplier);
        }
    }

    public virtual void PhysicsUpdate()
    {
        DoChecks();
    }

    public virtual void DoChecks()
    {
        if (canBeGrounded)
        {
            isGrounded = bossBrown.CheckIfGrounded();
        }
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
