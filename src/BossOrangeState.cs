using UnityEngine;

/// <summary>
/// Base for every BossOrange state. Subclasses get per-frame logic from BossOrange's Update and
/// FixedUpdate, and the animator bool named by animBoolName stays true only while the state is
/// current.
/// </summary>
public class BossOrangeState
{
    protected BossOrange bossOrange;
    protected BossOrangeSM bossOrangeSM;
    protected BossOrangeData bossOrangeData;

    protected bool isSkillDone;
    protected float startTime;
    private string animBoolName;
    protected bool isAnimationFinished;
    /// <summary>
    /// Public because BossOrangeHitboxScript reads it through CurrentState.
    /// </summary>
    public bool isExitingState;

    public BossOrangeState(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName)
    {
        this.bossOrange = bossOrange;
        this.bossOrangeSM = bossOrangeSM;
        this.bossOrangeData = bossOrangeData;
        this.animBoolName = animBoolName;
    }

    public virtual void Enter() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN BEFORE ANYTHING ELSE
    {
        DoChecks();
        bossOrange.Anim.ResetTrigger("trigger");
        bossOrange.Anim.SetBool(animBoolName, true);
        startTime = Time.time;
        isAnimationFinished = false;
        isSkillDone = false;
        isExitingState = false;
        bossOrange.NewAttackWithHitbox = true;
    }

    public virtual void Exit() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN AFTER EVERYTHING ELSE
    {
        bossOrange.KillCurrentTweenIfNotNull();
        bossOrange.NewAttackWithHitbox = false;
        bossOrange.Anim.SetBool(animBoolName, false);
        isExitingState = true;
    }

    public virtual void LogicUpdate()
    {
        if (GameMaster.IsFightingBoss)
        {
            if (BossBarScript.BossCurrentHP <= 0 && GameMaster.BossCanDie && bossOrangeSM.CurrentState != bossOrange.BossOrangeDeathState)
            {
                bossOrange.BossDeath();
                bossOrangeSM.ChangeState(bossOrange.BossOrangeDeathState);
            }
            else if (isSkillDone)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeHubState);
            }

            // Collapse (Attack4) starts the rock rain; a rock falls every TimeBetweenCollapseCurrentLv
            // until collapseDuration has passed since it began.
            if (bossOrange.IsSpawningCollapseProjectiles && bossOrangeSM.CurrentState != bossOrange.BossOrangeDeathState)
            {
                if (Time.time >= bossOrange.CollapseStartTime + bossOrangeData.collapseDuration)
                {
                    bossOrange.IsSpawningCollapseProjectiles = false;
                }
                else if (Time.time >= bossOrange.LastBasicRainTime + bossOrange.TimeBetweenCollapseCurrentLv)
                {
                    bossOrange.SpawnCollapseRock();
                }
            }
        }
        else
        {
            bossOrange.KillCurrentTweenIfNotNull();
            bossOrange.gameObject.SetActive(false);
        }

        if (bossOrange.bossPlayerColliderScript.bossPlayerCollider.isTrigger && !bossOrange.BossPlayerColliderShouldBeTrigger && !Physics2D.IsTouchingLayers(bossOrange.bossPlayerColliderScript.bossPlayerCollider, bossOrangeData.whatIsPlayer))
        {
            bossOrange.bossPlayerColliderScript.bossPlayerCollider.isTrigger = false;
        }

        if (bossOrange.BossIsBlinking)
        {
            bossOrange.BossBlinkCurveTime += Time.deltaTime;
            float timeElapsedForCurveMultiplier = bossOrangeData.hitFlashAnimationCurve.Evaluate(bossOrange.BossBlinkCurveTime);
            if (timeElapsedForCurveMultiplier >= 1)
            {
                timeElapsedForCurveMultiplier = 1;
                bossOrange.BossIsBlinking = false;
            }
            bossOrange.SetBossMaterialAddedColorFadeTo(timeElapsedForCurveMultiplier);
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
