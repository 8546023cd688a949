using UnityEngine;

/// <summary>
/// Idle "hub" state of the boss. Blue fights in combos: drawing the sword (SwordIn) starts a combo
/// of numberOfAttackInComboPerLevel attacks, every attack comes back here with no idle, and the
/// last one is a finisher (spear thrust or tornado) that sheathes the sword (SwordOut). After the
/// sheathe she idles for the level's idle time, and walks closer first when the target is far.
/// Attacks unlock by level in the order of the data headers (Attack N from level N); the tornado,
/// dive, wind draft and dash cut also wait for their cooldowns.
/// </summary>
public class BossBlueHubState : BossBlueState
{
    /// <summary>
    /// Static, set again by BossBlue.Awake on every spawn. The first hub entry of a fight uses the
    /// first idle duration and starts the loyal army's first-use delay, then clears it.
    /// </summary>
    public static bool firstIdle;

    /// <summary>
    /// True from the sword draw until the finisher or sheathe is chosen.
    /// </summary>
    private bool comboStarted;

    private bool isMoving;

    private bool idleLock;
    private float idleLockStartTime;
    private float idleLockDuration;

    /// <summary>
    /// Rolled in 0..99 on Enter and after each frame that ends without a state change.
    /// </summary>
    private int randomFactor;

    private float xDistFromPlayer;

    public BossBlueHubState(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData, string animBoolName) : base(bossBlue, bossBlueSM, bossBlueData, animBoolName)
    {
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        bossBlue.SetVelocityZero();
        bossBlue.SetBossPlayerColliderShouldBeTriggerTo(false);
        isMoving = false;
        idleLock = true;
        idleLockStartTime = Time.time;

        if (firstIdle)
        {
            firstIdle = false;
            comboStarted = false;
            if (DataSingleton.BossFightLevel >= bossBlueData.loyalArmyMinLvToUse)
            {
                idleLockDuration = bossBlueData.loyalArmyBossFirstIdleDuration;
                // The army's cooldown is backdated so its first attack comes loyalArmyDelayForFirstUse
                // after the fight starts.
                bossBlue.LastLoyalArmyTime = Time.time - bossBlueData.loyalArmyCooldown + bossBlueData.loyalArmyDelayForFirstUse;
            }
            else
            {
                idleLockDuration = bossBlueData.firstIdleDuration;
            }
        }
        else if (comboStarted)
        {
            idleLockDuration = 0;
        }
        else
        {
            idleLockDuration = bossBlueData.bossBlueIdleArray[DataSingleton.BossFightLevel - 1];
        }

        Randomize();
    }

    public override void Exit()
    {
        base.Exit();

        StopMoving();
        bossBlue.SetVelocityZero();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        bossBlue.FacePlayer();

        if (isMoving)
        {
            CheckIfDoneMovingTowardsPlayer();
        }

        if (idleLock && Time.time >= idleLockStartTime + idleLockDuration)
        {
            idleLock = false;
        }

        if (GameMaster.IsFightingBoss && BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted && !isExitingState && !idleLock && !isMoving)
        {
            ChooseNextAction();

            if (!isExitingState)
            {
                Randomize();
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (isMoving)
        {
            bossBlue.SetVelocityX(bossBlueData.movementSpeed * bossBlue.FacingDirection);
        }
        else
        {
            bossBlue.SetVelocityX(0);
        }
    }

    private void ChooseNextAction()
    {
        int level = DataSingleton.BossFightLevel;
        float distance = GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBlue.transform.position.x);

        if (!comboStarted)
        {
            // The sword draw reaches about three units ahead, so a far target is approached first.
            if (distance > 3.5f)
            {
                Move();
                xDistFromPlayer = Random.Range(2f, 3f);
            }
            else
            {
                comboStarted = true;
                bossBlue.RemainingAttacksInCombo = bossBlueData.numberOfAttackInComboPerLevel[level - 1];
                BossBlueStepbackState.alreadyStepbacked = false;
                // The draw is the combo's first attack; SwordIn takes one charge on entry.
                bossBlueSM.ChangeState(bossBlue.BossBlueSwordInState);
            }
        }
        else if (bossBlue.RemainingAttacksInCombo <= 0)
        {
            comboStarted = false;
            bossBlueSM.ChangeState(bossBlue.BossBlueSwordOutState);
        }
        else if (bossBlue.RemainingAttacksInCombo == 1 || level < 2)
        {
            // Finishers go to SwordOut by themselves. The spear thrust needs room, so a target
            // closer than its stepback distance gets one stepback per combo first.
            if (level >= 5 && bossBlue.CheckTornadoCooldown() && randomFactor >= 50)
            {
                comboStarted = false;
                bossBlueSM.ChangeState(bossBlue.BossBlueAttack3);
            }
            else if (distance < bossBlueData.spearSimpleStepbackDistance && !BossBlueStepbackState.alreadyStepbacked)
            {
                BossBlueStepbackState.stepBackDistance = Mathf.Min(bossBlueData.spearSimpleStepbackDistance, bossBlueData.stepBackMaxDistance);
                bossBlueSM.ChangeState(bossBlue.BossBlueStepbackState);
            }
            else
            {
                comboStarted = false;
                bossBlueSM.ChangeState(bossBlue.BossBlueAttack0);
            }
        }
        else
        {
            // The dive falls one unit short of the target, between its min and max fall distance.
            if (level >= 4 && bossBlue.CheckDiveCooldown() && distance >= bossBlueData.diveMinFallDistance && distance <= bossBlueData.diveMaxFallDistance + 1f)
            {
                bossBlueSM.ChangeState(bossBlue.BossBlueAttack4);
            }
            else if (level >= 7 && bossBlue.CheckDashCutCooldown() && randomFactor >= 50)
            {
                bossBlueSM.ChangeState(bossBlue.BossBlueAttack5);
            }
            else if (level >= 6 && bossBlue.CheckWindDraftCooldown() && distance <= 2f && randomFactor < 30)
            {
                bossBlueSM.ChangeState(bossBlue.BossBlueAttack6);
            }
            else if (level >= 3 && randomFactor >= 50)
            {
                bossBlueSM.ChangeState(bossBlue.BossBlueAttack2);
            }
            else
            {
                bossBlueSM.ChangeState(bossBlue.BossBlueAttack1);
            }
        }
    }

    private void Move()
    {
        isMoving = true;
        bossBlue.Anim.SetBool("isMoving", true);
        bossBlue.SetBossPlayerColliderShouldBeTriggerTo(true);
        bossBlue.blueRunEventInstance.start();
    }

    private void StopMoving()
    {
        isMoving = false;
        bossBlue.Anim.SetBool("isMoving", false);
        bossBlue.SetBossPlayerColliderShouldBeTriggerTo(false);
        bossBlue.blueRunEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }

    private void CheckIfDoneMovingTowardsPlayer()
    {
        if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBlue.transform.position.x) <= xDistFromPlayer)
        {
            StopMoving();
            Randomize();
        }
    }

    private void Randomize()
    {
        randomFactor = Random.Range(0, 100);
    }
}
