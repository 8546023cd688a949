using UnityEngine;

/// <summary>
/// Base for every BossRed state (clones included: each BossRed has its own machine). Subclasses
/// get per-frame logic from BossRed's Update and FixedUpdate, and the animator bool named by
/// animBoolName stays true only while the state is current.
/// </summary>
public class BossRedState
{
    protected BossRed bossRed;
    protected BossRedSM bossRedSM;
    protected BossRedData bossRedData;

    protected bool isSkillDone;
    protected float startTime;
    private string animBoolName;
    protected bool isAnimationFinished;
    protected bool isExitingState;

    protected bool isGrounded;
    protected bool canBeGrounded;

    public BossRedState(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName)
    {
        this.bossRed = bossRed;
        this.bossRedSM = bossRedSM;
        this.bossRedData = bossRedData;
        this.animBoolName = animBoolName;
    }

    public virtual void Enter() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN BEFORE ANYTHING ELSE
    {
        DoChecks();
        bossRed.Anim.ResetTrigger("trigger");
        bossRed.Anim.SetBool(animBoolName, true);
        startTime = Time.time;
        isAnimationFinished = false;
        isSkillDone = false;
        isExitingState = false;
        bossRed.NewAttackWithHitbox = true;
    }

    public virtual void Exit() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN AFTER EVERYTHING ELSE
    {
        bossRed.KillCurrentTweenIfNotNull();
        bossRed.NewAttackWithHitbox = false;
        bossRed.Anim.SetBool(animBoolName, false);
        isExitingState = true;
    }

    public virtual void LogicUpdate()
    {
        if (GameMaster.IsFightingBoss)
        {
            // Health is shared by the boss and its clones, so whichever instance sees it empty
            // first dies; BossDeath clears BossCanDie for the others.
            if (BossBarScript.BossCurrentHP <= 0 && GameMaster.BossCanDie && bossRedSM.CurrentState != bossRed.BossRedDeathState)
            {
                bossRed.BossDeath();
                bossRedSM.ChangeState(bossRed.BossRedDeathState);
            }
            else if (isSkillDone)
            {
                bossRedSM.ChangeState(bossRed.BossRedHubState);
            }

            SpawnLostSoulIfReady();
        }
        else
        {
            bossRed.KillCurrentTweenIfNotNull();
            bossRed.gameObject.SetActive(false);
        }

        if (bossRed.bossPlayerColliderScript.bossPlayerCollider.isTrigger && !bossRed.BossPlayerColliderShouldBeTrigger && !Physics2D.IsTouchingLayers(bossRed.bossPlayerColliderScript.bossPlayerCollider, bossRedData.whatIsPlayer))
        {
            bossRed.bossPlayerColliderScript.bossPlayerCollider.isTrigger = false;
        }

        if (bossRed.BossIsBlinking)
        {
            bossRed.BossBlinkCurveTime += Time.deltaTime;
            float timeElapsedForCurveMultiplier = bossRedData.hitFlashAnimationCurve.Evaluate(bossRed.BossBlinkCurveTime);
            if (timeElapsedForCurveMultiplier >= 1)
            {
                timeElapsedForCurveMultiplier = 1;
                bossRed.BossIsBlinking = false;
            }
            bossRed.SetBossMaterialAddedColorFadeTo(timeElapsedForCurveMultiplier);
        }
    }

    /// <summary>
    /// From lostSoulsMinLvToUse, lost souls rise from the arena floor until enough of them have
    /// ascended: the first lostSoulsDelayForFirstSoul after the last spawn time, then one every
    /// lostSoulsSpawnCooldown, each at least lostSoulsSpawnMinDistanceFromPrevious from the last.
    /// The timers live on the first boss, so the boss and its clones share them.
    /// </summary>
    private void SpawnLostSoulIfReady()
    {
        BossRed firstBossRed = BossRed.firstBossRed;
        if (DataSingleton.BossFightLevel < bossRedData.lostSoulsMinLvToUse || bossRedSM.CurrentState == bossRed.BossRedDeathState
            || bossRed.LostSoulsBuffActive || firstBossRed.LostSoulsCount >= firstBossRed.LostSoulsCountToActivate)
        {
            return;
        }

        float delay = firstBossRed.SpawnedFirstLostSoul ? bossRedData.lostSoulsSpawnCooldown : bossRedData.lostSoulsDelayForFirstSoul;
        if (Time.time >= firstBossRed.LastLostSoulSpawnTime + delay)
        {
            float spawnX = Random.Range(bossRedData.arenaLimitsX.x, bossRedData.arenaLimitsX.y);
            for (int i = 0; i < 10 && Mathf.Abs(spawnX - firstBossRed.LastLostSoulSpawnX) < bossRedData.lostSoulsSpawnMinDistanceFromPrevious; i++)
            {
                spawnX = Random.Range(bossRedData.arenaLimitsX.x, bossRedData.arenaLimitsX.y);
            }

            firstBossRed.ActivateObjectFromPool(bossRedData.lostSoulsObj, new Vector2(spawnX, bossRedData.lostSoulsSpawnHeight), Quaternion.Euler(0, 0, 0));
            firstBossRed.LastLostSoulSpawnX = spawnX;
            firstBossRed.LastLostSoulSpawnTime = Time.time;
            firstBossRed.SpawnedFirstLostSoul = true;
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
            isGrounded = bossRed.CheckIfGrounded();
        }
    }

    public virtual void AnimationFinishTrigger()
    {
        isAnimationFinished = true;
    }

    public virtual void AnimationActionTrigger()
    {

    }

    /// <summary>
    /// Animation event of the phantom step, forwarded by BossRed.
    /// </summary>
    public virtual void PhantomStepTrigger()
    {

    }

    public bool ReturnIfExitingState()
    {
        return isExitingState;
    }
}
