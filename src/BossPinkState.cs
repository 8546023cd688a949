using UnityEngine;

/// <summary>
/// Base for every BossPink state. Subclasses get per-frame logic from BossPink's Update and
/// FixedUpdate, and the animator bool named by animBoolName stays true only while the state is
/// current. Pink has no hub: when a state is done, ChangeToNextAttack picks the next attack.
/// </summary>
public class BossPinkState
{
    protected BossPink bossPink;
    protected BossPinkSM bossPinkSM;
    protected BossPinkData bossPinkData;

    protected bool isSkillDone;
    protected float startTime;
    private string animBoolName;
    protected bool isAnimationFinished;
    protected bool isExitingState;

    public BossPinkState(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName)
    {
        this.bossPink = bossPink;
        this.bossPinkSM = bossPinkSM;
        this.bossPinkData = bossPinkData;
        this.animBoolName = animBoolName;
    }

    public virtual void Enter() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN BEFORE ANYTHING ELSE
    {
        DoChecks();
        bossPink.Anim.ResetTrigger("trigger");
        bossPink.Anim.SetBool(animBoolName, true);
        startTime = Time.time;
        isAnimationFinished = false;
        isSkillDone = false;
        isExitingState = false;
        bossPink.NewAttackWithHitbox = true;
    }

    public virtual void Exit() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN AFTER EVERYTHING ELSE
    {
        bossPink.KillCurrentTweenIfNotNull();
        bossPink.NewAttackWithHitbox = false;
        bossPink.Anim.SetBool(animBoolName, false);
        isExitingState = true;
    }

    public virtual void LogicUpdate()
    {
        if (GameMaster.IsFightingBoss)
        {
            if (BossBarScript.BossCurrentHP <= 0 && GameMaster.BossCanDie && bossPinkSM.CurrentState != bossPink.BossPinkDeathState)
            {
                // The first death is fake: the death state revives the boss, so BossDeath (which
                // ends the fight) only runs once PinkDiedOnceAlready is set.
                if (bossPink.PinkDiedOnceAlready)
                {
                    bossPink.BossDeath();
                }
                else
                {
                    bossPink.gameMaster.SlowGameTimeScaleForDuration(bossPinkData.firstDeathFreezeIntensity, bossPinkData.firstDeathFreezeDuration);
                }
                bossPinkSM.ChangeState(bossPink.BossPinkDeathState);
            }
            else if (isSkillDone)
            {
                ChangeToNextAttack();
            }

            if (bossPink.PinkDiedOnceAlready && !bossPink.SecondDeathRage && bossPinkSM.CurrentState != bossPink.BossPinkDeathState)
            {
                // The bullet hell (Attack0) never ends by itself; the boss's health drains while it
                // lasts, as a fraction of max health per second.
                if (bossPinkSM.CurrentState == bossPink.BossPinkAttack0)
                {
                    bossPink.ChangeHealth(-Time.deltaTime * bossPinkData.bossHealthDrainRateByLevel[DataSingleton.BossFightLevel - 1] * BossBarScript.BossMaxHealth, true);
                }

                // The walking cat is summoned on its own cooldown, on the side away from the
                // target, and walks across the arena (the tiger needs it).
                if (DataSingleton.BossFightLevel >= bossPinkData.catAttackMinBossLv && bossPink.CatReference == null && bossPink.CheckWalkingCatCooldown())
                {
                    bossPink.Attack1CooldownStartTime = Time.time;
                    float side = GameMaster.CurrentTargetForEnemiesList[0].position.x > 0f ? -1f : 1f;
                    BossPinkBasicBulletScript.currentStaticBulletType = BossPinkBasicBulletScript.pinkBulletType.WalkingCat;
                    bossPink.ActivateObjectFromPool(bossPinkData.basicBulletObj, new Vector2(Mathf.Abs(bossPinkData.catSpawnPosition.x) * side, bossPinkData.catSpawnPosition.y), Quaternion.Euler(0, 0, 0));
                }
            }
        }
        else
        {
            bossPink.KillCurrentTweenIfNotNull();
            bossPink.gameObject.SetActive(false);
        }

        if (bossPink.bossPlayerColliderScript.bossPlayerCollider.isTrigger && !bossPink.BossPlayerColliderShouldBeTrigger && !Physics2D.IsTouchingLayers(bossPink.bossPlayerColliderScript.bossPlayerCollider, bossPinkData.whatIsPlayer))
        {
            bossPink.bossPlayerColliderScript.bossPlayerCollider.isTrigger = false;
        }

        if (bossPink.BossIsBlinking)
        {
            bossPink.BossBlinkCurveTime += Time.deltaTime;
            float timeElapsedForCurveMultiplier = bossPinkData.hitFlashAnimationCurve.Evaluate(bossPink.BossBlinkCurveTime);
            if (timeElapsedForCurveMultiplier >= 1)
            {
                timeElapsedForCurveMultiplier = 1;
                bossPink.BossIsBlinking = false;
            }
            bossPink.SetBossMaterialAddedColorFadeTo(timeElapsedForCurveMultiplier);
        }
    }

    /// <summary>
    /// Rage stomps follow each other after the second death; below bulletHellHealthThreshold the
    /// bullet hell takes over; otherwise the first ready attack in this order, each from the level
    /// of its data header (Attack N from level N): tiger, rasengan, giant bullet, shuriken, stomp,
    /// tail whip, and the basic bullets when none is ready. The teleport checks pick the spot the
    /// chosen attack then uses.
    /// </summary>
    protected void ChangeToNextAttack()
    {
        int level = DataSingleton.BossFightLevel;

        if (bossPink.SecondDeathRage)
        {
            bossPinkSM.ChangeState(bossPink.BossPinkAttack3);
        }
        else if (BossBarScript.BossCurrentHP <= BossBarScript.BossMaxHealth * bossPinkData.bulletHellHealthThreshold)
        {
            bossPinkSM.ChangeState(bossPink.BossPinkAttack0);
        }
        else if (level >= bossPinkData.tigerMinLvToUse && bossPink.CatReference != null && bossPink.CheckTigerCooldown())
        {
            bossPinkSM.ChangeState(bossPink.BossPinkAttackTiger);
        }
        else if (level >= 5 && bossPink.CheckRasenganCooldown() && bossPink.BossPinkAttack5.CheckIfValidTeleportPosition())
        {
            bossPinkSM.ChangeState(bossPink.BossPinkAttack5);
        }
        else if (level >= 6 && bossPink.CheckGiantBulletCooldown())
        {
            bossPinkSM.ChangeState(bossPink.BossPinkAttack6);
        }
        else if (level >= 4 && bossPink.CheckDoubleShurikenCooldown() && bossPink.BossPinkAttack4.CheckIfValidTeleportPosition())
        {
            bossPinkSM.ChangeState(bossPink.BossPinkAttack4);
        }
        else if (level >= 3 && bossPink.CheckStompCooldown() && bossPink.BossPinkAttack3.CheckIfValidTeleportPosition())
        {
            bossPinkSM.ChangeState(bossPink.BossPinkAttack3);
        }
        else if (bossPink.CheckTailWhipCooldown() && bossPink.BossPinkAttack2.CheckIfValidTeleportPosition())
        {
            bossPinkSM.ChangeState(bossPink.BossPinkAttack2);
        }
        else
        {
            bossPinkSM.ChangeState(bossPink.BossPinkAttack1);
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
