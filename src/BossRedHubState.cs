/*
 * Runs the red boss's neutral hub state. Enter stops the boss and opens an idle lock whose length
 * depends on the fight level and on two shared static flags. Each logic tick then faces the
 * player, tracks any walk in progress, and calls the decision routine that levelLogics holds for
 * DataSingleton.BossFightLevel. Once the lock has expired and the boss is standing still, that
 * routine reads the horizontal distance to the enemy target and the percentile roll in
 * randomFactor, checks attack cooldowns, and either hands control to an attack state through
 * bossRedSM.ChangeState or starts a walk toward a random stopping distance. PhysicsUpdate turns
 * isMoving into horizontal velocity, and CheckIfDoneMovingTowardsPlayer ends the walk and rerolls.
 * Higher levels add more attacks, a shadow push that can interrupt the idle, a two-body shadow
 * clone set up by ShadowCloneLogic, and a lost-souls attack.
 */
using UnityEngine;
using DG.Tweening;
using FMOD.Studio;

/// <summary>
/// Enter, LogicUpdate, PhysicsUpdate and the per-level routines share SlashCounter, the idle-lock
/// timing, randomFactor and xDistFromPlayer. The two static flags are shared by every
/// BossRedHubState instance.
/// </summary>
public class BossRedHubState : BossRedState
{
    /// <summary>
    /// Counts consecutive basic Attack0 picks, and the other close, mid and far attack branches set
    /// it back to 0. In the close band a value of 2 or more always leads to a special attack, so
    /// these routines never pick Attack0 more than twice in a row.
    /// </summary>
    public int SlashCounter { get; set; }
    /// <summary>
    /// If this is set before the state is entered, Enter uses an idle lock of zero. Enter clears it
    /// right after reading it, so it affects a single entry.
    /// </summary>
    public static bool skipIdle;
    /// <summary>
    /// Enter reads this to choose the maximum idle time, unless the red mark is showing, and then
    /// clears it.
    /// </summary>
    public static bool playerJustTookDamage;
    /// <summary>
    /// Holds one decision routine per fight level at index BossFightLevel - 1. A level outside 1 to
    /// 10 makes the lookup in LogicUpdate throw IndexOutOfRangeException.
    /// </summary>
    private System.Action[] levelLogics;
    /// <summary>
    /// True from Move until CheckIfDoneMovingTowardsPlayer sees the stop distance reached, or until
    /// Enter or Exit resets it. While it is true, every decision block that needs !isMoving is
    /// skipped and PhysicsUpdate drives the boss.
    /// </summary>
    private bool isMoving;
    /// <summary>
    /// While idleLock is set, the normal attack choice is blocked until Time.time reaches
    /// idleLockStartTime + idleLockDuration. Levels 8 to 10 also use the elapsed fraction of this
    /// window for the shadow push roll.
    /// </summary>
    private bool idleLock;
    private float idleLockStartTime;
    private float idleLockDuration;
    /// <summary>
    /// Holds a percentile roll from Randomize, from 1 to 100 inclusive. It is compared against
    /// fixed bands such as ≤ 30, 36 to 65 and &gt; 70, so each band works as a percentage chance.
    /// The value stays the same until the next reroll.
    /// </summary>
    private int randomFactor;
    /// <summary>
    /// Stop distance for the current walk, chosen right after Move is called. The walk ends once
    /// the distance to the target is at or below this value.
    /// </summary>
    private float xDistFromPlayer;
    /// <summary>
    /// Binds the ten level routines once so that LogicUpdate can dispatch by index.
    /// </summary>
    public BossRedHubState(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName)
    {
        // Entries must stay in level order, because entry i serves level i + 1.
        levelLogics = new System.Action[]
        {
            LogicUpdateLv1,
            LogicUpdateLv2,
            LogicUpdateLv3,
            LogicUpdateLv4,
            LogicUpdateLv5,
            LogicUpdateLv6,
            LogicUpdateLv7,
            LogicUpdateLv8,
            LogicUpdateLv9,
            LogicUpdateLv10
        };
    }
    public override void DoChecks()
    {
        base.DoChecks();
    }
    public override void Enter()
    {
        base.Enter();
        // Clears any velocity left over from the previous state before the idle begins.
        bossRed.SetVelocityZero();
        // While a shadow clone is active the collider is left as it is. Otherwise it goes back to
        // non-trigger, undoing the trigger mode that Move sets.
        if (!BossRed.shadowCloneActive)
        {
            bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
        }
        // A walk never carries over from a previous visit to this state.
        isMoving = false;

        // Opens the idle window now; LogicUpdate releases it once idleLockDuration seconds have
        // passed.
        idleLock = true;
        idleLockStartTime = Time.time;
        bossRed.Anim.SetBool("hub", true);
        // Levels start at 1 while the idle arrays start at 0, so level 3 reads index 2.
        int dataSingletonIndex = DataSingleton.BossFightLevel - 1;
        // An active clone, a skipIdle request or the lost-souls buff each remove the idle
        // entirely, so the first logic tick can already decide.
        if (BossRed.shadowCloneActive || skipIdle || bossRed.LostSoulsBuffActive)
        {
            // With a zero duration, the shadow push threshold in levels 8 to 10 stays at 0 on this
            // entry.
            idleLockDuration = 0;
        }
        else
        {
            // Order of priority: an active red mark on the first boss gives the minimum idle and
            // wins over recent damage. Recent damage to the player gives the maximum. Otherwise
            // the idle is a random value between the two. Example with min 0.5 and max 1.5: the
            // mark gives 0.5, damage alone gives 1.5, and neither gives a value from 0.5 to 1.5.
            if (BossRed.firstBossRed.redMarkObj.activeSelf)
            {
                idleLockDuration = bossRedData.bossRedMinIdleArray[dataSingletonIndex];
            }
            else if (playerJustTookDamage)
            {
                idleLockDuration = bossRedData.bossRedMaxIdleArray[dataSingletonIndex];
            }
            else
            {
                idleLockDuration = Random.Range(bossRedData.bossRedMinIdleArray[dataSingletonIndex], bossRedData.bossRedMaxIdleArray[dataSingletonIndex]);
            }
        }
        // Rolls before the first decision tick. The two static flags are cleared after they are
        // read, so each applies to one entry only.
        Randomize();
        playerJustTookDamage = false;
        skipIdle = false;
    }
    public override void Exit()
    {
        base.Exit();
        // Leaving in the middle of a walk must not carry the running animation or the velocity
        // into the next state.
        isMoving = false;
        bossRed.Anim.SetBool("isMoving", false);
        bossRed.SetVelocityZero();
    }
    public override void LogicUpdate()
    {
        base.LogicUpdate();
        // Runs every tick, whether the boss is walking or not, before the walk and decision
        // checks.
        bossRed.FacePlayer();
        // The animator's isMoving flag follows the field every tick. While walking, arrival is
        // checked here rather than in the level routines.
        if (isMoving)
        {
            bossRed.Anim.SetBool("isMoving", true);
            CheckIfDoneMovingTowardsPlayer();
        }
        else
        {
            bossRed.Anim.SetBool("isMoving", false);
        }
        // Releases the idle lock once its time has passed; a duration of 0 releases it on the
        // first tick.
        if (idleLock && Time.time >= idleLockStartTime + idleLockDuration)
        {
            idleLock = false;
        }
        // Decisions run only during a boss fight and not while the boss is being executed.
        // Otherwise the boss just idles or finishes its walk.
        if (GameMaster.IsFightingBoss && BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted)
        {
            // Dispatches to the routine for the current level; for example, level 8 calls
            // levelLogics[7], which is LogicUpdateLv8.
            levelLogics[DataSingleton.BossFightLevel - 1]();
        }
    }
    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        // Speed is movementSpeed signed by FacingDirection. Standing still forces the X velocity
        // to 0 on every physics tick.
        if (isMoving)
        {
            if (bossRed.LostSoulsBuffActive)
            {
                // The lost-souls buff scales the walk speed, e.g. 6 × -1 × 1.5 = -9.
                bossRed.SetVelocityX(bossRedData.movementSpeed * bossRed.FacingDirection * bossRedData.lostSoulsBuffAnimSpeed);
            }
            else
            {
                bossRed.SetVelocityX(bossRedData.movementSpeed * bossRed.FacingDirection);
            }
        }
        else
        {
            bossRed.SetVelocityX(0);
        }
    }
    /// <summary>
    /// Level 1. In the close band (distance ≤ 3), the boss dashes with Attack1 on a roll ≤ 30 when
    /// the dash is ready, or after two Attack0 picks; otherwise it uses Attack0. In the mid band
    /// (over 3 up to 5.5), it dashes on a roll ≤ 50 when the dash is ready, otherwise it walks in.
    /// In the far band (over 5.5), it always walks in.
    /// </summary>
    private void LogicUpdateLv1()
    {
        // No new decision is made while isExitingState is set.
        if (!isExitingState)
        {
            // Decisions wait for the idle lock to end and for any walk to finish.
            if (!idleLock && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 3)
                {
                    // Precedence is (roll ≤ 30 and dash ready) or SlashCounter ≥ 2, so the counter
                    // forces Attack1 even when the dash is on cooldown.
                    if (randomFactor <= 30 && bossRed.CheckDashCooldown() || SlashCounter >= 2)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else
                    {
                        // The only branch that raises SlashCounter; every other attack branch
                        // resets it.
                        bossRedSM.ChangeState(bossRed.BossRedAttack0);
                        SlashCounter++;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) > 3 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 5.5f)
                {
                    // Example: a roll of 40 with the dash ready gives Attack1; a roll of 60 or a
                    // dash on cooldown starts a walk instead.
                    if (randomFactor <= 50 && bossRed.CheckDashCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else
                    {
                        // The walk stops 2 to 2.9 units away, inside the close band, so the next
                        // decision is a close-band one.
                        Move();
                        xDistFromPlayer = Random.Range(2f, 2.9f);
                    }
                }
                else
                {
                    // The far walk stops 4 to 5.4 units away, inside the mid band, so the next
                    // decision is a mid-band one.
                    Move();
                    xDistFromPlayer = Random.Range(4f, 5.4f);
                }
                // Rerolls only if this tick neither requested a transition nor started a walk; a
                // walk rerolls when it arrives instead.
                if (!isExitingState && !isMoving)
                {
                    Randomize();
                }
            }
        }
    }
    /// <summary>
    /// Level 2 adds the throwing scythe, Attack2. In the close band it is tried first, on a roll of
    /// 36 to 65 or after two Attack0 picks. In the mid band it is used when the dash roll fails. In
    /// the far band it replaces the walk whenever its cooldown is ready.
    /// </summary>
    private void LogicUpdateLv2()
    {
        if (!isExitingState)
        {
            if (!idleLock && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 3)
                {
                    // Example: roll 80, SlashCounter 2, scythe on cooldown. This test fails, the
                    // next one passes on the counter alone, and Attack1 is chosen.
                    if ((randomFactor > 35 && randomFactor <= 65 || SlashCounter >= 2) && bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 30 && bossRed.CheckDashCooldown() || SlashCounter >= 2)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack0);
                        SlashCounter++;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) > 3 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 5.5f)
                {
                    if (randomFactor <= 50 && bossRed.CheckDashCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else if (bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(2f, 2.9f);
                    }
                }
                else if (bossRed.CheckThrowingScytheCooldown())
                {
                    bossRedSM.ChangeState(bossRed.BossRedAttack2);
                    SlashCounter = 0;
                }
                else
                {
                    Move();
                    xDistFromPlayer = Random.Range(4f, 5.4f);
                }
                if (!isExitingState && !isMoving)
                {
                    Randomize();
                }
            }
        }
    }

    /// <summary>
    /// Level 3 adds the death wheel, Attack3. In the close band the wheel is tried first, on a roll
    /// over 70 or after two Attack0 picks, when it is ready. The scythe and dash tests from level 2
    /// follow, then a scythe on any roll over 30, and finally Attack0. In the mid band the wheel is
    /// tried first, on a roll over 30, unless the player's IsShieldBreak is set.
    /// </summary>
    private void LogicUpdateLv3()
    {
        if (!isExitingState)
        {
            if (!idleLock && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 3)
                {
                    // Example: roll 20, SlashCounter 0, every cooldown ready. The wheel fails (20
                    // ≤ 70), the scythe fails (20 is not in 36 to 65), and the dash passes (20 ≤
                    // 30), so the result is Attack1.
                    if (bossRed.CheckDeathWheelCooldown() && (randomFactor > 70 || SlashCounter >= 2))
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack3);
                        SlashCounter = 0;
                    }
                    else if ((randomFactor > 35 && randomFactor <= 65 || SlashCounter >= 2) && bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 30 && bossRed.CheckDashCooldown() || SlashCounter >= 2)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else if (randomFactor > 30 && bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack0);
                        SlashCounter++;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) > 3 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 5.5f)
                {
                    // The mid-band wheel is skipped while the player's IsShieldBreak is true, and
                    // the dash and scythe tests follow.
                    if (randomFactor > 30 && bossRed.CheckDeathWheelCooldown() && !bossRed.Player.IsShieldBreak)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack3);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 50 && bossRed.CheckDashCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else if (bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(2f, 2.9f);
                    }
                }
                else if (bossRed.CheckThrowingScytheCooldown())
                {
                    bossRedSM.ChangeState(bossRed.BossRedAttack2);
                    SlashCounter = 0;
                }
                else
                {
                    Move();
                    xDistFromPlayer = Random.Range(4f, 5.4f);
                }
                if (!isExitingState && !isMoving)
                {
                    Randomize();
                }
            }
        }
    }
    /// <summary>
    /// Level 4 uses the level-3 table without the close-band scythe fallback for rolls over 30. For
    /// example, roll 90 with the wheel on cooldown and SlashCounter 0 ends in Attack0.
    /// </summary>
    private void LogicUpdateLv4()
    {
        if (!isExitingState)
        {
            if (!idleLock && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 3)
                {
                    if (bossRed.CheckDeathWheelCooldown() && (randomFactor > 70 || SlashCounter >= 2))
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack3);
                        SlashCounter = 0;
                    }
                    else if ((randomFactor > 35 && randomFactor <= 65 || SlashCounter >= 2) && bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 30 && bossRed.CheckDashCooldown() || SlashCounter >= 2)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack0);
                        SlashCounter++;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) > 3 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 5.5f)
                {
                    if (randomFactor > 30 && bossRed.CheckDeathWheelCooldown() && !bossRed.Player.IsShieldBreak)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack3);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 50 && bossRed.CheckDashCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else if (bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(2f, 2.9f);
                    }
                }
                else if (bossRed.CheckThrowingScytheCooldown())
                {
                    bossRedSM.ChangeState(bossRed.BossRedAttack2);
                    SlashCounter = 0;
                }
                else
                {
                    Move();
                    xDistFromPlayer = Random.Range(4f, 5.4f);
                }
                if (!isExitingState && !isMoving)
                {
                    Randomize();
                }
            }
        }
    }
    /// <summary>
    /// Level 5 puts rotations, Attack4, first in the close band. It needs a roll ≤ 70, a ready
    /// rotations cooldown and the static BossRedAttack4.rotationsAttackLock to be clear. The other
    /// bands match level 4.
    /// </summary>
    private void LogicUpdateLv5()
    {
        if (!isExitingState)
        {
            if (!idleLock && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 3)
                {
                    // Because this test comes before the counter checks, SlashCounter 2 with a
                    // roll ≤ 70 and rotations ready still gives Attack4. A roll of 80 skips it and
                    // reaches the wheel test, which passes on a roll over 70.
                    if (!BossRedAttack4.rotationsAttackLock && randomFactor <= 70 && bossRed.CheckRotationsCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack4);
                        SlashCounter = 0;
                    }
                    else if (bossRed.CheckDeathWheelCooldown() && (randomFactor > 70 || SlashCounter >= 2))
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack3);
                        SlashCounter = 0;
                    }
                    else if ((randomFactor > 35 && randomFactor <= 65 || SlashCounter >= 2) && bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 30 && bossRed.CheckDashCooldown() || SlashCounter >= 2)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack0);
                        SlashCounter++;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) > 3 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 5.5f)
                {
                    if (randomFactor > 30 && bossRed.CheckDeathWheelCooldown() && !bossRed.Player.IsShieldBreak)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack3);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 50 && bossRed.CheckDashCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else if (bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(2f, 2.9f);
                    }
                }
                else if (bossRed.CheckThrowingScytheCooldown())
                {
                    bossRedSM.ChangeState(bossRed.BossRedAttack2);
                    SlashCounter = 0;
                }
                else
                {
                    Move();
                    xDistFromPlayer = Random.Range(4f, 5.4f);
                }
                if (!isExitingState && !isMoving)
                {
                    Randomize();
                }
            }
        }
    }
    /// <summary>
    /// Uses the same decision table as LogicUpdateLv5.
    /// </summary>
    private void LogicUpdateLv6()
    {
        if (!isExitingState)
        {
            if (!idleLock && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 3)
                {
                    if (!BossRedAttack4.rotationsAttackLock && randomFactor <= 70 && bossRed.CheckRotationsCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack4);
                        SlashCounter = 0;
                    }
                    else if (bossRed.CheckDeathWheelCooldown() && (randomFactor > 70 || SlashCounter >= 2))
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack3);
                        SlashCounter = 0;
                    }
                    else if ((randomFactor > 35 && randomFactor <= 65 || SlashCounter >= 2) && bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 30 && bossRed.CheckDashCooldown() || SlashCounter >= 2)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack0);
                        SlashCounter++;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) > 3 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 5.5f)
                {
                    if (randomFactor > 30 && bossRed.CheckDeathWheelCooldown() && !bossRed.Player.IsShieldBreak)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack3);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 50 && bossRed.CheckDashCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else if (bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(2f, 2.9f);
                    }
                }
                else if (bossRed.CheckThrowingScytheCooldown())
                {
                    bossRedSM.ChangeState(bossRed.BossRedAttack2);
                    SlashCounter = 0;
                }
                else
                {
                    Move();
                    xDistFromPlayer = Random.Range(4f, 5.4f);
                }
                if (!isExitingState && !isMoving)
                {
                    Randomize();
                }
            }
        }
    }
    /// <summary>
    /// Uses the same decision table as LogicUpdateLv5.
    /// </summary>
    private void LogicUpdateLv7()
    {
        if (!isExitingState)
        {
            if (!idleLock && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 3)
                {
                    if (!BossRedAttack4.rotationsAttackLock && randomFactor <= 70 && bossRed.CheckRotationsCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack4);
                        SlashCounter = 0;
                    }
                    else if (bossRed.CheckDeathWheelCooldown() && (randomFactor > 70 || SlashCounter >= 2))
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack3);
                        SlashCounter = 0;
                    }
                    else if ((randomFactor > 35 && randomFactor <= 65 || SlashCounter >= 2) && bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 30 && bossRed.CheckDashCooldown() || SlashCounter >= 2)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack0);
                        SlashCounter++;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) > 3 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 5.5f)
                {
                    if (randomFactor > 30 && bossRed.CheckDeathWheelCooldown() && !bossRed.Player.IsShieldBreak)
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack3);
                        SlashCounter = 0;
                    }
                    else if (randomFactor <= 50 && bossRed.CheckDashCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack1);
                        SlashCounter = 0;
                    }
                    else if (bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(2f, 2.9f);
                    }
                }
                else if (bossRed.CheckThrowingScytheCooldown())
                {
                    bossRedSM.ChangeState(bossRed.BossRedAttack2);
                    SlashCounter = 0;
                }
                else
                {
                    Move();
                    xDistFromPlayer = Random.Range(4f, 5.4f);
                }
                if (!isExitingState && !isMoving)
                {
                    Randomize();
                }
            }
        }
    }
    /// <summary>
    /// Level 8 adds the shadow push, Attack7. It is tested on every tick before the idle and walk
    /// checks, so it can cut an idle or a walk short. The rest of the table matches level 5.
    /// </summary>
    private void LogicUpdateLv8()
    {
        if (!isExitingState)
        {
            // The push needs no active clone, a ready cooldown, active gameplay inputs, and the
            // target at least shadowPushMinDistanceToUse away. The roll must also be below a
            // threshold that rises from 0 to 100 across the idle window. With a 2 s idle and 1 s
            // elapsed, InverseLerp gives 0.5 and the threshold is 50, so rolls 1 to 49 push. Once
            // the window has passed the threshold is clamped at 100. With a zero idle InverseLerp
            // returns 0, so no roll falls below the threshold.
            if (!BossRed.shadowCloneActive && bossRed.CheckShadowPushCooldown() && GameMaster.GameplayInputsAreActive
                && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) >= bossRedData.shadowPushMinDistanceToUse
                && randomFactor < Mathf.Lerp(0, 100, Mathf.InverseLerp(0, idleLockDuration, Time.time - idleLockStartTime)))
            {
                // The push branch leaves SlashCounter unchanged.
                bossRedSM.ChangeState(bossRed.BossRedAttack7);
            }
            else
            {
                // This is the level-5 decision, reached only when the push did not fire.
                if (!idleLock && !isMoving)
                {
                    if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 3)
                    {
                        if (!BossRedAttack4.rotationsAttackLock && randomFactor <= 70 && bossRed.CheckRotationsCooldown())
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack4);
                            SlashCounter = 0;
                        }
                        else if (bossRed.CheckDeathWheelCooldown() && (randomFactor > 70 || SlashCounter >= 2))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack3);
                            SlashCounter = 0;
                        }
                        else if ((randomFactor > 35 && randomFactor <= 65 || SlashCounter >= 2) && bossRed.CheckThrowingScytheCooldown())
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack2);
                            SlashCounter = 0;
                        }
                        else if (randomFactor <= 30 && bossRed.CheckDashCooldown() || SlashCounter >= 2)
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack1);
                            SlashCounter = 0;
                        }
                        else
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack0);
                            SlashCounter++;
                        }
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) > 3 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 5.5f)
                    {
                        if (randomFactor > 30 && bossRed.CheckDeathWheelCooldown() && !bossRed.Player.IsShieldBreak)
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack3);
                            SlashCounter = 0;
                        }
                        else if (randomFactor <= 50 && bossRed.CheckDashCooldown())
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack1);
                            SlashCounter = 0;
                        }
                        else if (bossRed.CheckThrowingScytheCooldown())
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack2);
                            SlashCounter = 0;
                        }
                        else
                        {
                            Move();
                            xDistFromPlayer = Random.Range(2f, 2.9f);
                        }
                    }
                    else if (bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(4f, 5.4f);
                    }
                    if (!isExitingState && !isMoving)
                    {
                        Randomize();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Level 9 adds the shadow clone. While BossRed.shadowCloneActive is set, the random tests are
    /// blocked and this body follows shadowCloneDefinedAttack: DeathWheel gives Attack3 and Dash
    /// gives Attack1. Any other value falls through. In the close band that means Attack0, or
    /// Attack1 after two Attack0 picks; further out it means a walk.
    /// </summary>
    private void LogicUpdateLv9()
    {
        if (!isExitingState)
        {
            if (!BossRed.shadowCloneActive && bossRed.CheckShadowPushCooldown() && GameMaster.GameplayInputsAreActive
            && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) >= bossRedData.shadowPushMinDistanceToUse
            && randomFactor < Mathf.Lerp(0, 100, Mathf.InverseLerp(0, idleLockDuration, Time.time - idleLockStartTime)))
            {
                bossRedSM.ChangeState(bossRed.BossRedAttack7);
            }
            else
            {
                if (!idleLock && !isMoving)
                {
                    if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 3)
                    {
                        // On a roll over 30 with its cooldown ready, creating the clone wins the
                        // close band. This branch does not leave the state; it restarts the idle
                        // lock for shadowCloneFirstBossAddedIdle seconds, so the next decision
                        // waits again.
                        if (!BossRed.shadowCloneActive && randomFactor > 30 && bossRed.CheckShadowCloneCooldown())
                        {
                            idleLock = true;
                            idleLockStartTime = Time.time;
                            idleLockDuration = bossRedData.shadowCloneFirstBossAddedIdle;
                            ShadowCloneLogic();
                        }
                        else if (!BossRed.shadowCloneActive && !BossRedAttack4.rotationsAttackLock && randomFactor <= 70 && bossRed.CheckRotationsCooldown())
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack4);
                            SlashCounter = 0;
                        }
                        else if (BossRed.shadowCloneActive && bossRed.shadowCloneDefinedAttack == BossRed.RedAttacks.DeathWheel ||
                        (!BossRed.shadowCloneActive && bossRed.CheckDeathWheelCooldown() && (randomFactor > 70 || SlashCounter >= 2)))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack3);
                            SlashCounter = 0;
                        }
                        else if ((!BossRed.shadowCloneActive && (randomFactor > 35 && randomFactor <= 65 || SlashCounter >= 2) && bossRed.CheckThrowingScytheCooldown()))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack2);
                            SlashCounter = 0;
                        }
                        else if (BossRed.shadowCloneActive && bossRed.shadowCloneDefinedAttack == BossRed.RedAttacks.Dash ||
                        (!BossRed.shadowCloneActive && randomFactor <= 30 && bossRed.CheckDashCooldown() || SlashCounter >= 2))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack1);
                            SlashCounter = 0;
                        }
                        else
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack0);
                            SlashCounter++;
                        }
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) > 3 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 5.5f)
                    {
                        // With a clone active, only the defined attack or a walk is possible in
                        // this band, because the scythe test needs no clone.
                        if (BossRed.shadowCloneActive && bossRed.shadowCloneDefinedAttack == BossRed.RedAttacks.DeathWheel ||
                         (!BossRed.shadowCloneActive && randomFactor > 30 && bossRed.CheckDeathWheelCooldown() && !bossRed.Player.IsShieldBreak))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack3);
                            SlashCounter = 0;
                        }
                        else if (BossRed.shadowCloneActive && bossRed.shadowCloneDefinedAttack == BossRed.RedAttacks.Dash ||
                        (!BossRed.shadowCloneActive && randomFactor <= 50 && bossRed.CheckDashCooldown()))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack1);
                            SlashCounter = 0;
                        }
                        else if (!BossRed.shadowCloneActive && bossRed.CheckThrowingScytheCooldown())
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack2);
                            SlashCounter = 0;
                        }
                        else
                        {
                            Move();
                            xDistFromPlayer = Random.Range(2f, 2.9f);
                        }
                    }
                    else if (!BossRed.shadowCloneActive && bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(4f, 5.4f);
                    }
                    if (!isExitingState && !isMoving)
                    {
                        Randomize();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Level 10 adds the lost-souls attack, Attack10, as the very first check, ahead of the shadow
    /// push and the idle lock. While the lost-souls buff is active, the push, clone creation and
    /// the mid- and far-band scythe are all blocked.
    /// </summary>
    private void LogicUpdateLv10()
    {
        if (!isExitingState)
        {
            // Attack10 needs no buff, no clone, the first boss's LostSoulsCount at or above
            // LostSoulsCountToActivate, and lostSoulsDelayForHeavyRainEffect seconds since its
            // last lost-soul spawn. Example: threshold 5 reached, last spawn at 10 s, delay 2 s.
            // Attack10 is chosen from 12 s on, whether the idle lock is set or not.
            if (!bossRed.LostSoulsBuffActive && !BossRed.shadowCloneActive && BossRed.firstBossRed.LostSoulsCount >= BossRed.firstBossRed.LostSoulsCountToActivate &&
             Time.time >= BossRed.firstBossRed.LastLostSoulSpawnTime + bossRedData.lostSoulsDelayForHeavyRainEffect)
            {
                bossRedSM.ChangeState(bossRed.BossRedAttack10);
            }
            else if (!bossRed.LostSoulsBuffActive && !BossRed.shadowCloneActive && bossRed.CheckShadowPushCooldown() && GameMaster.GameplayInputsAreActive
            && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) >= bossRedData.shadowPushMinDistanceToUse
            && randomFactor < Mathf.Lerp(0, 100, Mathf.InverseLerp(0, idleLockDuration, Time.time - idleLockStartTime)))
            {
                // Same shadow push test as level 8, with the buff check added.
                bossRedSM.ChangeState(bossRed.BossRedAttack7);
            }
            else
            {
                if (!idleLock && !isMoving)
                {
                    if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 3)
                    {
                        // Clone creation is also blocked by the lost-souls buff at this level, and
                        // otherwise matches level 9.
                        if (!bossRed.LostSoulsBuffActive && !BossRed.shadowCloneActive && randomFactor > 30 && bossRed.CheckShadowCloneCooldown())
                        {
                            idleLock = true;
                            idleLockStartTime = Time.time;
                            idleLockDuration = bossRedData.shadowCloneFirstBossAddedIdle;
                            ShadowCloneLogic();
                        }
                        else if (!BossRed.shadowCloneActive && !BossRedAttack4.rotationsAttackLock && randomFactor <= 70 && bossRed.CheckRotationsCooldown())
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack4);
                            SlashCounter = 0;
                        }
                        else if (BossRed.shadowCloneActive && bossRed.shadowCloneDefinedAttack == BossRed.RedAttacks.DeathWheel ||
                        (!BossRed.shadowCloneActive && bossRed.CheckDeathWheelCooldown() && (randomFactor > 70 || SlashCounter >= 2)))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack3);
                            SlashCounter = 0;
                        }
                        else if ((!BossRed.shadowCloneActive && (randomFactor > 35 && randomFactor <= 65 || SlashCounter >= 2) && bossRed.CheckThrowingScytheCooldown()))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack2);
                            SlashCounter = 0;
                        }
                        else if (BossRed.shadowCloneActive && bossRed.shadowCloneDefinedAttack == BossRed.RedAttacks.Dash ||
                        (!BossRed.shadowCloneActive && randomFactor <= 30 && bossRed.CheckDashCooldown() || SlashCounter >= 2))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack1);
                            SlashCounter = 0;
                        }
                        else
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack0);
                            SlashCounter++;
                        }
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) > 3 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= 5.5f)
                    {
                        if (BossRed.shadowCloneActive && bossRed.shadowCloneDefinedAttack == BossRed.RedAttacks.DeathWheel ||
                         (!BossRed.shadowCloneActive && randomFactor > 30 && bossRed.CheckDeathWheelCooldown() && !bossRed.Player.IsShieldBreak))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack3);
                            SlashCounter = 0;
                        }
                        else if (BossRed.shadowCloneActive && bossRed.shadowCloneDefinedAttack == BossRed.RedAttacks.Dash ||
                        (!BossRed.shadowCloneActive && randomFactor <= 50 && bossRed.CheckDashCooldown()))
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack1);
                            SlashCounter = 0;
                        }
                        else if (!bossRed.LostSoulsBuffActive && !BossRed.shadowCloneActive && bossRed.CheckThrowingScytheCooldown())
                        {
                            bossRedSM.ChangeState(bossRed.BossRedAttack2);
                            SlashCounter = 0;
                        }
                        else
                        {
                            Move();
                            xDistFromPlayer = Random.Range(2f, 2.9f);
                        }
                    }
                    else if (!bossRed.LostSoulsBuffActive && !BossRed.shadowCloneActive && bossRed.CheckThrowingScytheCooldown())
                    {
                        bossRedSM.ChangeState(bossRed.BossRedAttack2);
                        SlashCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(4f, 5.4f);
                    }
                    if (!isExitingState && !isMoving)
                    {
                        Randomize();
                    }
                }
            }
        }
    }
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
    }
    /// <summary>
    /// Sets the shared clone flag, places a second body at a distance from this boss, and gives the
    /// two bodies different attacks.
    /// </summary>
    private void ShadowCloneLogic()
    {
        // The clone sound plays at the boss's aux position.
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.red_PhantomClone, bossRed.aux.position);
        BossRed.shadowCloneActive = true;
        // Each candidate is an x interval stored as (min, max) in a Vector2. An interval is kept
        // only if it is non-empty, meaning it lies at least shadowCloneMinDistanceFromBoss from
        // the boss and inside arenaLimitsX.
        System.Collections.Generic.List<Vector2> availableSpawnAreas = new();
        Vector2 leftSpawnArea = new(bossRedData.arenaLimitsX.x, bossRed.transform.position.x - bossRedData.shadowCloneMinDistanceFromBoss);
        if (leftSpawnArea.x < leftSpawnArea.y)
        {
            availableSpawnAreas.Add(leftSpawnArea);
        }
        Vector2 rightSpawnArea = new(bossRed.transform.position.x + bossRedData.shadowCloneMinDistanceFromBoss, bossRedData.arenaLimitsX.y);
        if (rightSpawnArea.x < rightSpawnArea.y)
        {
            availableSpawnAreas.Add(rightSpawnArea);
        }
        Vector2 selectedSpawnArea;
        // Example: arena limits (-10, 10), boss at x 2, minimum distance 5. This gives left (-10,
        // -3) and right (7, 10). Facing 1 picks the right interval and facing -1 the left. With
        // one interval, Random.Range(0, 1) returns index 0.
        if (availableSpawnAreas.Count == 2)
        {
            if (bossRed.FacingDirection == 1)
            {
                selectedSpawnArea = availableSpawnAreas[1];
            }
            else
            {
                selectedSpawnArea = availableSpawnAreas[0];
            }
        }
        else
        {
            selectedSpawnArea = availableSpawnAreas[Random.Range(0, availableSpawnAreas.Count)];
        }
        int clonesSpawnFacingDir;
        // The side is judged against the first enemy target. Spawning right of it gives direction
        // 1, a Y rotation of 180° and FacingDirection -1. Spawning left gives direction -1, 0° and
        // FacingDirection 1.
        if (selectedSpawnArea.x > GameMaster.CurrentTargetForEnemiesList[0].position.x)
        {
            clonesSpawnFacingDir = 1;
        }
        else
        {
            clonesSpawnFacingDir = -1;
        }

        int cloneArrayIndex = 0;
        // With fewer than two bodies registered, a new one is instantiated and the code below
        // addresses it as index 1. Otherwise an inactive pooled body is moved and reactivated.
        if (BossRed.firstBossRed.bossReds.Count < 2)
        {
            // Clamping the boss's x into the chosen interval puts the clone at the interval edge
            // nearest the boss, on the arena floor; in the example above, Clamp(2, 7, 10) gives 7.
            Object.Instantiate(bossRedData.bossRedObj, new Vector3(Mathf.Clamp(bossRed.transform.position.x, selectedSpawnArea.x, selectedSpawnArea.y), bossRedData.redArenaFloorHeight),
            Quaternion.Euler(0, 90 + (90 * clonesSpawnFacingDir), 0));
            cloneArrayIndex = 1;
        }
        else
        {
            // Every inactive entry is placed and activated. cloneArrayIndex ends on the last
            // inactive entry found, and stays 0 if none is inactive.
            for (int i = 0; i < BossRed.firstBossRed.bossReds.Count; i++)
            {
                if (!BossRed.firstBossRed.bossReds[i].gameObject.activeSelf)
                {
                    cloneArrayIndex = i;
                    BossRed.firstBossRed.bossReds[i].gameObject.transform.SetPositionAndRotation(new Vector3(Mathf.Clamp(bossRed.transform.position.x, selectedSpawnArea.x, selectedSpawnArea.y), bossRedData.redArenaFloorHeight),
                    Quaternion.Euler(0, 90 + (90 * clonesSpawnFacingDir), 0));
                    BossRed.firstBossRed.bossReds[i].gameObject.SetActive(true);
                }
            }
        }
        // FacingDirection is set to the opposite sign of the spawn side.
        BossRed.firstBossRed.bossReds[cloneArrayIndex].FacingDirection = clonesSpawnFacingDir * -1;
        System.Collections.Generic.List<BossRed.RedAttacks> availableCloneAttacks = new()
        {
            BossRed.RedAttacks.Dash,
            BossRed.RedAttacks.DeathWheel,
            BossRed.RedAttacks.DoubleSlash
        };
        // Body 0 draws one of the three attacks; Random.Range(0, 3) yields 0 to 2.
        BossRed.firstBossRed.bossReds[0].shadowCloneDefinedAttack = availableCloneAttacks[Random.Range(0, availableCloneAttacks.Count)];
        // Body 1 draws from the two remaining attacks, so the bodies never share one. For example,
        // if body 0 gets Dash, body 1 gets DeathWheel or DoubleSlash.
        System.Collections.Generic.List<BossRed.RedAttacks> secondCloneAvailableAttacks = new();
        for (int i = 0; i < availableCloneAttacks.Count; i++)
        {
            if (availableCloneAttacks[i] != BossRed.firstBossRed.bossReds[0].shadowCloneDefinedAttack)
            {
                secondCloneAvailableAttacks.Add(availableCloneAttacks[i]);
            }
        }
        BossRed.firstBossRed.bossReds[1].shadowCloneDefinedAttack = secondCloneAvailableAttacks[Random.Range(0, secondCloneAvailableAttacks.Count)];
        // Runs last, after both defined attacks have been set.
        bossRed.ShadowCloneActivate();
    }
    /// <summary>
    /// Starts a walk. PhysicsUpdate applies speed from the next physics tick, the run sound is
    /// attached to this body and started, and the boss-player collider becomes a trigger until the
    /// walk ends.
    /// </summary>
    private void Move()
    {
        isMoving = true;
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(bossRed.redRunEventInstance, bossRed.gameObject, false);
        bossRed.redRunEventInstance.start();
        bossRed.SetBossPlayerColliderShouldBeTriggerTo(true);
    }
    /// <summary>
    /// Ends the walk once the boss is at or inside xDistFromPlayer. The run sound stops at once,
    /// the collider returns to non-trigger unless a clone is active, and a new roll is taken,
    /// because the decision block skipped the reroll when the walk began.
    /// </summary>
    private void CheckIfDoneMovingTowardsPlayer()
    {
        if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossRed.transform.position.x) <= xDistFromPlayer)
        {
            bossRed.redRunEventInstance.stop(STOP_MODE.IMMEDIATE);
            isMoving = false;
            if (!BossRed.shadowCloneActive)
            {
                bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
            }
            Randomize();
        }
    }
    private void Randomize()
    {
        // The int overload of Random.Range excludes its upper bound, so this yields 1 to 100. A
        // roll of 100 therefore never passes the shadow push test, because that test uses a strict
        // less-than against a threshold that tops out at 100.
        randomFactor = Random.Range(1, 101);
    }
}
