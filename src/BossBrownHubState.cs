/*
 * Runs the boss's idle-and-decide state. On entry it stops the boss, starts an idle lock whose
 * length shrinks as fury stacks grow, and rolls a 0 to 99 random factor. Each logic frame it turns
 * the boss toward the player and ends any walk that has reached its stand-off distance. Then,
 * while the fight is on and no execution is running, it calls the current fight level's decision
 * routine from a ten-entry delegate table. Each routine first tries reactive options (fury blast,
 * slam counter, wall kick, monolith follow-ups), then, if the boss is standing, picks an attack by
 * distance band and roll or starts a walk. PhysicsUpdate turns the walking flag into horizontal
 * velocity, and two static fields carry a fury-blast countdown and a skip-idle request between
 * visits.
 */
using UnityEngine;

public class BossBrownHubState : BossBrownState
{
    public int SlashCounter { get; set; }

    /// <summary>
    /// One decision routine per fight level, filled in the constructor so that index 0 is level 1
    /// and index 9 is level 10. LogicUpdate calls the entry at BossFightLevel - 1 each frame, so
    /// only levels 1 through 10 have a routine.
    /// </summary>
    private System.Action[] levelLogics;

    /// <summary>
    /// True while the boss walks toward the target. Move is the only place that sets it;
    /// CheckIfDoneMovingTowardsPlayer, Enter and Exit clear it. PhysicsUpdate turns it into
    /// horizontal speed, and while it is true the distance-band choice in the level routines is
    /// skipped.
    /// </summary>
    private bool isMoving;

    /// <summary>
    /// Holds back every level routine until the idle wait has passed. Enter sets it, LogicUpdate
    /// releases it once Time.time reaches idleLockStartTime + idleLockDuration, and a pending
    /// skipIdleTime releases it in Enter.
    /// </summary>
    private bool idleLock;
    /// <summary>
    /// Start of the current idle wait, taken from Time.time in Enter; the end is this value plus
    /// idleLockDuration, which can change while the wait runs.
    /// </summary>
    private float idleLockStartTime;
    /// <summary>
    /// Idle wait in seconds: the level's bossBrownMaxIdleArray entry reduced by
    /// furyStackIdleReduceMultiplier per fury stack. With a max of 2, a multiplier of 0.1 and 3
    /// stacks it is 2 - 2 × 0.3 = 1.4. Once multiplier × stacks reaches 1 it is zero or below, and
    /// the lock ends on the next update.
    /// </summary>
    private float idleLockDuration;

    /// <summary>
    /// Roll from Random.Range(0, 100), so 0 to 99. The level routines compare it with 25, 30, 50,
    /// 66 and 70; for example randomFactor &gt;= 70 holds for 30 of the 100 values. It is rerolled
    /// in Enter, after each band decision and when a walk ends.
    /// </summary>
    private int randomFactor;

    /// <summary>
    /// Target distance at which a walk stops, drawn right after the walk starts. The 1.7 to 1.9
    /// range used from the medium band lands the boss in the melee band at 2 or less. The 4 to 4.9
    /// range used from the long band lands it in the band at 5 or less.
    /// </summary>
    private float xDistFromPlayer;

    /// <summary>
    /// Zero-based level index cached in Enter and used only to read bossBrownMaxIdleArray; the
    /// level routine itself is picked from DataSingleton.BossFightLevel on every frame.
    /// </summary>
    private int currentLevelIndex;

    /// <summary>
    /// Shared by all instances. When it is set before the boss enters this state, Enter clears it
    /// and starts with no idle wait, so one request affects one entry only.
    /// </summary>
    public static bool skipIdleTime;

    /// <summary>
    /// Shared countdown to the fury blast. Enter lowers it by one each time the boss comes back
    /// here with fury at furyMaxStacks. When it drops below zero, every level routine resets fury
    /// and switches to BossBrownAttack10 before anything else. Starting from 1, the second
    /// full-stack entry brings it to -1 and triggers the blast.
    /// </summary>
    public static int remainingFullStackAttacksToFuryBlast;

    /// <summary>
    /// Passes the boss, state machine, data and animator bool name to the base state and builds the
    /// per-level delegate table. The table is bound to this instance, so each routine reads this
    /// state's own fields.
    /// </summary>
    public BossBrownHubState(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
        // Initialize the level logics array within the constructor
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
            LogicUpdateLv10,
        };
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    /// <summary>
    /// Sets up each visit in this order: stop, start the idle lock, update the fury-blast
    /// countdown, size or skip the wait, and roll the first random factor.
    /// </summary>
    public override void Enter()
    {
        base.Enter();

        // Each visit starts standing still with the boss-player collider set back to non-trigger;
        // Move sets it to trigger for walks.
        bossBrown.SetVelocityZero();
        bossBrown.SetBossPlayerColliderShouldBeTriggerTo(false);
        isMoving = false;
        idleLock = true;
        idleLockStartTime = Time.time;

        // Raises the hub animator flag on every entry; the isMoving flag next to it is kept in
        // step by LogicUpdate each frame.
        bossBrown.Anim.SetBool("hub", true);

        // BossFightLevel is 1-based, so level 1 reads element 0 of bossBrownMaxIdleArray.
        currentLevelIndex = DataSingleton.BossFightLevel - 1;

        // Counts down only on entries made while fury is at or above furyMaxStacks; entries with
        // fewer stacks leave the countdown alone.
        if (bossBrown.CurrentFuryStacks >= bossBrownData.furyMaxStacks)
        {
            // Lowered before the skip-idle check, so a skipped idle still counts. The blast itself
            // is chosen later by the level routine, once the idle lock is off.
            BossBrownHubState.remainingFullStackAttacksToFuryBlast--;
        }

        // A skip request wins over the normal wait. The flag is consumed here so the next entry
        // waits as usual, and the lock is released at once, letting the level routine act on the
        // first update.
        if (BossBrownHubState.skipIdleTime)
        {
            BossBrownHubState.skipIdleTime = false;
            idleLockDuration = 0;
            idleLock = false;
        }
        else
        {
            // Same formula as in LogicUpdate: max × (1 − multiplier × stacks). With a max of 3, a
            // multiplier of 0.05 and 4 stacks this gives 3 − 3 × 0.2 = 2.4 seconds.
            idleLockDuration = bossBrownData.bossBrownMaxIdleArray[currentLevelIndex] - (bossBrownData.bossBrownMaxIdleArray[currentLevelIndex] * (bossBrownData.furyStackIdleReduceMultiplier * bossBrown.CurrentFuryStacks));
        }

        // A fresh roll for the first decision made after the lock ends.
        Randomize();
    }

    public override void Exit()
    {
        base.Exit();

        // Clears walking, its animator flag and velocity so the next state does not inherit a
        // walk; LogicUpdate no longer drives the flag once this state is left.
        isMoving = false;
        bossBrown.Anim.SetBool("isMoving", false);
        bossBrown.SetVelocityZero();
    }

    /// <summary>
    /// Per-frame order: face the player, update walking, refresh and test the idle lock, then run
    /// the level routine. The routine therefore always sees this frame's walking state and lock.
    /// </summary>
    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Turning every frame keeps FacingDirection pointed at the player. PhysicsUpdate uses it
        // for walk direction, and the monolith distance helpers use it to tell ahead from behind.
        bossBrown.FacePlayer();

        if (isMoving)
        {
            // The animator flag is written every frame from isMoving, so it follows walks started
            // and ended in the level routines and in CheckIfDoneMovingTowardsPlayer.
            bossBrown.Anim.SetBool("isMoving", true);

            // Runs before the level routine, so a walk that reaches its stand-off distance is
            // stopped and rerolled in the same frame in which the routine may choose the next
            // action.
            CheckIfDoneMovingTowardsPlayer();
        }
        else
        {
            bossBrown.Anim.SetBool("isMoving", false);
        }

        // Recomputed every frame, so fury gained during the wait shortens the lock that is already
        // running. This also overwrites the zero set by skipIdleTime, but Enter has already
        // released the lock in that case. Because the start time stays fixed, a shorter duration can
        // end the lock at once.
        idleLockDuration = bossBrownData.bossBrownMaxIdleArray[currentLevelIndex] - (bossBrownData.bossBrownMaxIdleArray[currentLevelIndex] * (bossBrownData.furyStackIdleReduceMultiplier * bossBrown.CurrentFuryStacks));

        // Uses >=, so a duration of zero or less ends the lock on the first update after Enter.
        if (idleLock && (Time.time >= idleLockStartTime + idleLockDuration))
        {
            idleLock = false;
        }

        // The level routines run only while a boss fight is active and the boss is not in the
        // bossIsBeingExecuted state. The facing, walk checks and idle timer above keep running
        // either way.
        if (GameMaster.IsFightingBoss && BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted)
        {
            // Indexes the table by the current fight level minus one, read fresh every frame
            // rather than taken from currentLevelIndex.
            levelLogics[DataSingleton.BossFightLevel - 1]();
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (isMoving)
        {
            // Walks at movementSpeedNormal in the facing direction; with FacingDirection -1 and a
            // speed of 4 the horizontal velocity is -4.
            bossBrown.SetVelocityX(bossBrownData.movementSpeedNormal * bossBrown.FacingDirection);
        }
        else
        {
            // Holds the boss in place horizontally whenever it is not walking, including during
            // the idle lock.
            bossBrown.SetVelocityX(0);
        }
    }

    /// <summary>
    /// Level 1 routine and the base pattern for all ten: a reactive block that can fire even
    /// mid-walk, then a distance-band block that runs only while standing. Level 1 has no
    /// cooldown-gated attacks; it uses only BossBrownAttack10, BossBrownAttack0 and walking.
    /// </summary>
    private void LogicUpdateLv1()
    {
        // Nothing is decided until the idle lock has ended, and nothing once a state change is
        // already under way.
        if (!isExitingState && !idleLock)
        {
            if (!isExitingState)
            {
                // The fury blast check comes first, so once the countdown is negative it takes
                // priority over every other option at any range.
                if (BossBrownHubState.remainingFullStackAttacksToFuryBlast < 0)
                {
                    bossBrown.ResetFury(decrease: false);

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack10);
                }
                else if (GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossBrownData.slamCounterMinTargetHeight)
                {
                    // Slam counter: when the target is at or above slamCounterMinTargetHeight and
                    // closer than the front wall minus 0.5, the boss uses BossBrownAttack0. With
                    // the wall 6 ahead, a target 5 away passes (5 < 5.5) and one 5.8 away does
                    // not.
                    if ((GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) < bossBrown.CheckDistanceToWallFront() - 0.5f))
                    {
                        // If the boss itself is within minDistanceFromWall + 0.1 of the front
                        // wall, the static retreatJump flag is raised before the change, so it is
                        // already set when BossBrownAttack0 starts.
                        if (bossBrown.CheckDistanceToWallFront() <= bossBrownData.minDistanceFromWall + 0.1f)
                        {
                            BossBrownAttack0.retreatJump = true;
                        }

                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                }
            }

            // Rechecks isExitingState, so if the block above has started a change and the flag is
            // set, no second state is picked in the same frame. The band choice also waits while a
            // walk is in progress.
            if (!isExitingState && !isMoving)
            {
                // Melee band, target 2 or less away: level 1 always uses BossBrownAttack0.
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 2)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 5)
                {
                    // Medium band, more than 2 and at most 5. Rolls of 50 to 99 attack; rolls of 0
                    // to 49 start a walk that stops 1.7 to 1.9 away, inside the melee band.
                    if (randomFactor >= 50)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                    else
                    {
                        Move();

                        // The float overload of Random.Range includes both ends, so the stop
                        // distance can be anywhere from 1.7 to 1.9 inclusive.
                        xDistFromPlayer = Random.Range(1.7f, 1.9f);
                    }
                }
                else
                {
                    // Long band, over 5: always walks, stopping 4 to 4.9 away, so the next choice
                    // falls in the medium band.
                    Move();

                    xDistFromPlayer = Random.Range(4f, 4.9f);
                }

                if (!isExitingState)
                {
                    // Rerolled after each choice, so the next decision does not reuse this roll; a
                    // walk is rerolled again when it ends.
                    Randomize();
                }
            }
        }
    }

    /// <summary>
    /// Adds BossBrownAttack4 to level 1, both as a reaction when the boss is near a wall and as a
    /// melee option.
    /// </summary>
    private void LogicUpdateLv2()
    {
        if (!isExitingState && !idleLock)
        {
            if (!isExitingState)
            {
                if (BossBrownHubState.remainingFullStackAttacksToFuryBlast < 0)
                {
                    bossBrown.ResetFury(decrease: false);

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack10);
                }
                else if (GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossBrownData.slamCounterMinTargetHeight && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) < bossBrown.CheckDistanceToWallFront() - 0.5f)
                {
                    // The height and distance tests are joined in one condition here, so when
                    // either fails, control falls through to the wall-kick check below.
                    if (bossBrown.CheckDistanceToWallFront() <= bossBrownData.minDistanceFromWall + 0.1f)
                    {
                        BossBrownAttack0.retreatJump = true;
                    }

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                }
                else if (bossBrown.CheckQuickKickCooldown() && bossBrown.BossBrownAttack4.CheckIfNearWall() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 3)
                {
                    // Wall kick: with its cooldown ready, BossBrownAttack4.CheckIfNearWall true
                    // and the target 3 or less away, the kick is used even while walking, since
                    // this block does not check isMoving.
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                }
            }

            if (!isExitingState && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 2)
                {
                    // Melee: rolls of 0 to 49 use the kick when its cooldown is ready. Every other
                    // case, including a low roll with the kick on cooldown, uses BossBrownAttack0.
                    if (randomFactor < 50 && bossBrown.CheckQuickKickCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                    }
                    else
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 5)
                {
                    if (randomFactor >= 50)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                    else
                    {
                        Move();

                        xDistFromPlayer = Random.Range(1.7f, 1.9f);
                    }
                }
                else
                {
                    Move();

                    xDistFromPlayer = Random.Range(4f, 4.9f);
                }

                if (!isExitingState)
                {
                    Randomize();
                }
            }
        }
    }

    /// <summary>
    /// Adds BossBrownAttack1, gated by CheckCrushingClawCooldown, to the melee band; the reactive
    /// block and the medium and long bands match level 2.
    /// </summary>
    private void LogicUpdateLv3()
    {
        if (!isExitingState && !idleLock)
        {
            if (!isExitingState)
            {
                if (BossBrownHubState.remainingFullStackAttacksToFuryBlast < 0)
                {
                    bossBrown.ResetFury(decrease: false);

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack10);
                }
                else if (GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossBrownData.slamCounterMinTargetHeight && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) < bossBrown.CheckDistanceToWallFront() - 0.5f)
                {
                    if (bossBrown.CheckDistanceToWallFront() <= bossBrownData.minDistanceFromWall + 0.1f)
                    {
                        BossBrownAttack0.retreatJump = true;
                    }

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                }
                else if (bossBrown.CheckQuickKickCooldown() && bossBrown.BossBrownAttack4.CheckIfNearWall() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 3)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                }
            }

            if (!isExitingState && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 2)
                {
                    // The claw is tried before the kick, and rolls of 30 to 99 take it when it is
                    // ready. Otherwise rolls of 0 to 49 fall to the kick check below, and rolls of
                    // 50 to 99 go straight to BossBrownAttack0.
                    if (randomFactor >= 30 && bossBrown.CheckCrushingClawCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);
                    }
                    else if (randomFactor < 50 && bossBrown.CheckQuickKickCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                    }
                    else
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 5)
                {
                    if (randomFactor >= 50)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                    else
                    {
                        Move();

                        xDistFromPlayer = Random.Range(1.7f, 1.9f);
                    }
                }
                else
                {
                    Move();

                    xDistFromPlayer = Random.Range(4f, 4.9f);
                }

                if (!isExitingState)
                {
                    Randomize();
                }
            }
        }
    }

    /// <summary>
    /// Adds BossBrownAttack3 ahead of the other melee and medium-band options, gated only by its
    /// cooldown and BossBrownAttack3.CheckIfValidPushingStonePos, with no roll.
    /// </summary>
    private void LogicUpdateLv4()
    {
        if (!isExitingState && !idleLock)
        {
            if (!isExitingState)
            {
                if (BossBrownHubState.remainingFullStackAttacksToFuryBlast < 0)
                {
                    bossBrown.ResetFury(decrease: false);

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack10);
                }
                else if (GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossBrownData.slamCounterMinTargetHeight && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) < bossBrown.CheckDistanceToWallFront() - 0.5f)
                {
                    if (bossBrown.CheckDistanceToWallFront() <= bossBrownData.minDistanceFromWall + 0.1f)
                    {
                        BossBrownAttack0.retreatJump = true;
                    }

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                }
                else if (bossBrown.CheckQuickKickCooldown() && bossBrown.BossBrownAttack4.CheckIfNearWall() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 3)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                }
            }

            if (!isExitingState && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 2)
                {
                    // With no random gate, the stone wins over the claw, kick and basic attack
                    // whenever its cooldown is ready and the position is valid.
                    if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (randomFactor >= 30 && bossBrown.CheckCrushingClawCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);
                    }
                    else if (randomFactor < 50 && bossBrown.CheckQuickKickCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                    }
                    else
                    {
                        // Reached only when the stone, claw and kick are all unavailable for this
                        // roll, so the melee band always attacks and never walks.
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 5)
                {
                    // In the medium band the stone also comes before the 50/50 split between
                    // BossBrownAttack0 and walking.
                    if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (randomFactor >= 50)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                    else
                    {
                        Move();

                        xDistFromPlayer = Random.Range(1.7f, 1.9f);
                    }
                }
                else
                {
                    Move();

                    xDistFromPlayer = Random.Range(4f, 4.9f);
                }

                if (!isExitingState)
                {
                    Randomize();
                }
            }
        }
    }

    /// <summary>
    /// Adds BossBrownAttack2 in the medium and long bands, gated by its cooldown and by the target
    /// being at or below seismicImpactMaxTargetHeight.
    /// </summary>
    private void LogicUpdateLv5()
    {
        if (!isExitingState && !idleLock)
        {
            if (!isExitingState)
            {
                if (BossBrownHubState.remainingFullStackAttacksToFuryBlast < 0)
                {
                    bossBrown.ResetFury(decrease: false);

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack10);
                }
                else if (GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossBrownData.slamCounterMinTargetHeight && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) < bossBrown.CheckDistanceToWallFront() - 0.5f)
                {
                    if (bossBrown.CheckDistanceToWallFront() <= bossBrownData.minDistanceFromWall + 0.1f)
                    {
                        BossBrownAttack0.retreatJump = true;
                    }

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                }
                else if (bossBrown.CheckQuickKickCooldown() && bossBrown.BossBrownAttack4.CheckIfNearWall() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 3)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                }
            }

            if (!isExitingState && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 2)
                {
                    if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (randomFactor >= 30 && bossBrown.CheckCrushingClawCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);
                    }
                    else if (randomFactor < 50 && bossBrown.CheckQuickKickCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                    }
                    else
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 5)
                {
                    if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (randomFactor < 66 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                    {
                        // Medium band after the stone: rolls of 0 to 65 take the seismic attack
                        // when it is allowed, and rolls of 66 to 99 fall to BossBrownAttack0. With
                        // the seismic attack unavailable, rolls of 0 to 49 still start a walk and
                        // rolls of 50 to 65 attack directly.
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                    }
                    else if (randomFactor >= 50)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                    else
                    {
                        Move();

                        xDistFromPlayer = Random.Range(1.7f, 1.9f);
                    }
                }
                else if (randomFactor >= 25 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                {
                    // The long band no longer always walks. Rolls of 25 to 99 (75 of 100 values)
                    // use the seismic attack when it is allowed, and the rest walk to 4 to 4.9.
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                }
                else
                {
                    Move();

                    xDistFromPlayer = Random.Range(4f, 4.9f);
                }

                if (!isExitingState)
                {
                    Randomize();
                }
            }
        }
    }

    /// <summary>
    /// Adds monolith placement with BossBrownAttack5 in all three bands, and a reactive follow-up
    /// that switches to BossBrownAttack1 when a placed monolith is just ahead.
    /// </summary>
    private void LogicUpdateLv6()
    {
        if (!isExitingState && !idleLock)
        {
            if (!isExitingState)
            {
                if (BossBrownHubState.remainingFullStackAttacksToFuryBlast < 0)
                {
                    bossBrown.ResetFury(decrease: false);

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack10);
                }
                else if (GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossBrownData.slamCounterMinTargetHeight && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) < bossBrown.CheckDistanceToWallFront() - 0.5f)
                {
                    if (bossBrown.CheckDistanceToWallFront() <= bossBrownData.minDistanceFromWall + 0.1f)
                    {
                        BossBrownAttack0.retreatJump = true;
                    }

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                }
                else if (bossBrown.CheckQuickKickCooldown() && bossBrown.BossBrownAttack4.CheckIfNearWall() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 3)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                }
                else if (bossBrown.ActiveMonoliths.Count > 0)
                {
                    // Walks the active monoliths in list order and stops at the first one ahead (d
                    // >= 0) within monolithMaxDistanceForBossFocus. With the boss facing -1 at x
                    // 10 and a monolith at x 8, d = (8 − 10) × −1 = 2, so it counts if the focus
                    // range is 2 or more. This branch checks no cooldown.
                    for (int i = 0; i < bossBrown.ActiveMonoliths.Count; i++)
                    {
                        float d = CheckDistanceToMonolith(i);

                        if (d >= 0 && Mathf.Abs(d) <= bossBrownData.monolithMaxDistanceForBossFocus)
                        {
                            bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);

                            // The break keeps it to one change per frame even when several
                            // monoliths qualify.
                            break;
                        }
                    }
                }
            }

            if (!isExitingState && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 2)
                {
                    // Placement needs the monolith cooldown, fewer active monoliths than
                    // monolithMaxNumber and BossBrownAttack5.CheckIfCanPlaceMonolith. In melee it
                    // also needs a roll of 70 or more, 30 values out of 100, and it is tried
                    // before the stone.
                    if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor >= 70)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                    }
                    else if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (randomFactor >= 30 && bossBrown.CheckCrushingClawCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);
                    }
                    else if (randomFactor < 50 && bossBrown.CheckQuickKickCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                    }
                    else
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 5)
                {
                    // In the medium band the roll gate drops to 30 or more, 70 values out of 100,
                    // so placement is more likely here than in melee.
                    if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor >= 30)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                    }
                    else if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (randomFactor < 66 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                    }
                    else if (randomFactor >= 50)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                    else
                    {
                        Move();

                        xDistFromPlayer = Random.Range(1.7f, 1.9f);
                    }
                }
                else if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor < 70)
                {
                    // In the long band placement uses rolls below 70 and comes before the seismic
                    // check, so a roll of 25 to 69 with placement possible places a monolith
                    // instead of using the seismic attack.
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                }
                else if (randomFactor >= 25 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                }
                else
                {
                    Move();

                    xDistFromPlayer = Random.Range(4f, 4.9f);
                }

                if (!isExitingState)
                {
                    Randomize();
                }
            }
        }
    }

    /// <summary>
    /// Adds BossBrownAttack8 to the melee band, right after the stone and before the claw; the rest
    /// matches level 6.
    /// </summary>
    private void LogicUpdateLv7()
    {
        if (!isExitingState && !idleLock)
        {
            if (!isExitingState)
            {
                if (BossBrownHubState.remainingFullStackAttacksToFuryBlast < 0)
                {
                    bossBrown.ResetFury(decrease: false);

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack10);
                }
                else if (GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossBrownData.slamCounterMinTargetHeight && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) < bossBrown.CheckDistanceToWallFront() - 0.5f)
                {
                    if (bossBrown.CheckDistanceToWallFront() <= bossBrownData.minDistanceFromWall + 0.1f)
                    {
                        BossBrownAttack0.retreatJump = true;
                    }

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                }
                else if (bossBrown.CheckQuickKickCooldown() && bossBrown.BossBrownAttack4.CheckIfNearWall() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 3)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                }
                else if (bossBrown.ActiveMonoliths.Count > 0)
                {
                    for (int i = 0; i < bossBrown.ActiveMonoliths.Count; i++)
                    {
                        float d = CheckDistanceToMonolith(i);

                        if (d >= 0 && Mathf.Abs(d) <= bossBrownData.monolithMaxDistanceForBossFocus)
                        {
                            bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);

                            break;
                        }
                    }
                }
            }

            if (!isExitingState && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 2)
                {
                    if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor >= 70)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                    }
                    else if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (bossBrown.CheckDustCloudCooldown())
                    {
                        // The dust cloud has no roll gate. Whenever its cooldown is ready and
                        // neither placement nor the stone was chosen, it comes before the claw,
                        // kick and basic attack.
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack8);
                    }
                    else if (randomFactor >= 30 && bossBrown.CheckCrushingClawCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);
                    }
                    else if (randomFactor < 50 && bossBrown.CheckQuickKickCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                    }
                    else
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 5)
                {
                    if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor >= 30)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                    }
                    else if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (randomFactor < 66 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                    }
                    else if (randomFactor >= 50)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                    else
                    {
                        Move();

                        xDistFromPlayer = Random.Range(1.7f, 1.9f);
                    }
                }
                else if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor < 70)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                }
                else if (randomFactor >= 25 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                }
                else
                {
                    Move();

                    xDistFromPlayer = Random.Range(4f, 4.9f);
                }

                if (!isExitingState)
                {
                    Randomize();
                }
            }
        }
    }

    /// <summary>
    /// Adds BossBrownAttack7 in all three bands, gated by its cooldown and by
    /// CheckIfMonolithBlocksExcavation returning false.
    /// </summary>
    private void LogicUpdateLv8()
    {
        if (!isExitingState && !idleLock)
        {
            if (!isExitingState)
            {
                if (BossBrownHubState.remainingFullStackAttacksToFuryBlast < 0)
                {
                    bossBrown.ResetFury(decrease: false);

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack10);
                }
                else if (GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossBrownData.slamCounterMinTargetHeight && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) < bossBrown.CheckDistanceToWallFront() - 0.5f)
                {
                    if (bossBrown.CheckDistanceToWallFront() <= bossBrownData.minDistanceFromWall + 0.1f)
                    {
                        BossBrownAttack0.retreatJump = true;
                    }

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                }
                else if (bossBrown.CheckQuickKickCooldown() && bossBrown.BossBrownAttack4.CheckIfNearWall() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 3)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                }
                else if (bossBrown.ActiveMonoliths.Count > 0)
                {
                    for (int i = 0; i < bossBrown.ActiveMonoliths.Count; i++)
                    {
                        float d = CheckDistanceToMonolith(i);

                        if (d >= 0 && Mathf.Abs(d) <= bossBrownData.monolithMaxDistanceForBossFocus)
                        {
                            bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);

                            break;
                        }
                    }
                }
            }

            if (!isExitingState && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 2)
                {
                    if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor >= 70)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                    }
                    else if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if(bossBrown.CheckDustCloudCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack8);
                    }
                    else if (randomFactor >= 30 && bossBrown.CheckCrushingClawCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);
                    }
                    else if (bossBrown.CheckDiveCooldown() && !CheckIfMonolithBlocksExcavation())
                    {
                        // In melee the dive follows the claw, so it is reached with the claw on
                        // cooldown or with rolls below 30. It goes ahead of the kick.
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack7);
                    }
                    else if (randomFactor < 50 && bossBrown.CheckQuickKickCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                    }
                    else
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 5)
                {
                    if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor >= 30)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                    }
                    else if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (randomFactor < 66 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                    }
                    else if (bossBrown.CheckDiveCooldown() && !CheckIfMonolithBlocksExcavation())
                    {
                        // In the medium band the dive sits after the seismic check and before the
                        // 50/50 split, so while it is ready the boss does not walk from this band.
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack7);
                    }
                    else if (randomFactor >= 50)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                    else
                    {
                        Move();

                        xDistFromPlayer = Random.Range(1.7f, 1.9f);
                    }
                }
                else if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor < 70)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                }
                else if (bossBrown.CheckDiveCooldown() && !CheckIfMonolithBlocksExcavation())
                {
                    // In the long band the dive comes before the seismic attack and has no roll
                    // gate, so it wins whenever it is ready and no monolith is placed.
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack7);
                }
                else if (randomFactor >= 25 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                }
                else
                {
                    Move();

                    xDistFromPlayer = Random.Range(4f, 4.9f);
                }

                if (!isExitingState)
                {
                    Randomize();
                }
            }
        }
    }

    /// <summary>
    /// Adds BossBrownAttack9 as the first medium-band option; everything else matches level 8.
    /// </summary>
    private void LogicUpdateLv9()
    {
        if (!isExitingState && !idleLock)
        {
            if (!isExitingState)
            {
                if (BossBrownHubState.remainingFullStackAttacksToFuryBlast < 0)
                {
                    bossBrown.ResetFury(decrease: false);

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack10);
                }
                else if (GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossBrownData.slamCounterMinTargetHeight && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) < bossBrown.CheckDistanceToWallFront() - 0.5f)
                {
                    if (bossBrown.CheckDistanceToWallFront() <= bossBrownData.minDistanceFromWall + 0.1f)
                    {
                        BossBrownAttack0.retreatJump = true;
                    }

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                }
                else if (bossBrown.CheckQuickKickCooldown() && bossBrown.BossBrownAttack4.CheckIfNearWall() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 3)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                }
                else if (bossBrown.ActiveMonoliths.Count > 0)
                {
                    for (int i = 0; i < bossBrown.ActiveMonoliths.Count; i++)
                    {
                        float d = CheckDistanceToMonolith(i);

                        if (d >= 0 && Mathf.Abs(d) <= bossBrownData.monolithMaxDistanceForBossFocus)
                        {
                            bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);

                            break;
                        }
                    }
                }
            }

            if (!isExitingState && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 2)
                {
                    if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor >= 70)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                    }
                    else if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if(bossBrown.CheckDustCloudCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack8);
                    } 
                    else if (randomFactor >= 30 && bossBrown.CheckCrushingClawCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);
                    }
                    else if (bossBrown.CheckDiveCooldown() && !CheckIfMonolithBlocksExcavation())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack7);
                    }
                    else if (randomFactor < 50 && bossBrown.CheckQuickKickCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                    }
                    else
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 5)
                {
                    // The pillar wave needs a roll of 50 or more, its cooldown, the target at
                    // least pillarWaveMinDistanceFromTarget away and at least
                    // pillarWaveMinDistanceFromWall to the front wall. It is considered only in
                    // the band at 5 or less, so a target minimum above 5 would never be met.
                    if (randomFactor >= 50 && bossBrown.CheckPillarWaveCooldown() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) >= bossBrownData.pillarWaveMinDistanceFromTarget && bossBrown.CheckDistanceToWallFront() >= bossBrownData.pillarWaveMinDistanceFromWall)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack9);
                    }
                    else if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor >= 30)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                    }
                    else if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (randomFactor < 66 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                    }
                    else if (bossBrown.CheckDiveCooldown() && !CheckIfMonolithBlocksExcavation())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack7);
                    }
                    else if (randomFactor >= 50)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                    else
                    {
                        Move();

                        xDistFromPlayer = Random.Range(1.7f, 1.9f);
                    }
                }                
                else if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor < 70)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                }
                else if (bossBrown.CheckDiveCooldown() && !CheckIfMonolithBlocksExcavation())
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack7);
                }
                else if (randomFactor >= 25 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                }
                else
                {
                    Move();

                    xDistFromPlayer = Random.Range(4f, 4.9f);
                }

                if (!isExitingState)
                {
                    Randomize();
                }
            }
        }
    }

    /// <summary>
    /// Matches level 9, except that the monolith loop in the reactive block can also choose
    /// BossBrownAttack6.
    /// </summary>
    private void LogicUpdateLv10()
    {
        if (!isExitingState && !idleLock)
        {
            if (!isExitingState)
            {
                if (BossBrownHubState.remainingFullStackAttacksToFuryBlast < 0)
                {
                    bossBrown.ResetFury(decrease: false);

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack10);
                }
                else if (GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossBrownData.slamCounterMinTargetHeight && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) < bossBrown.CheckDistanceToWallFront() - 0.5f)
                {
                    if (bossBrown.CheckDistanceToWallFront() <= bossBrownData.minDistanceFromWall + 0.1f)
                    {
                        BossBrownAttack0.retreatJump = true;
                    }

                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                }
                else if (bossBrown.CheckQuickKickCooldown() && bossBrown.BossBrownAttack4.CheckIfNearWall() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 3)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                }
                else if (bossBrown.ActiveMonoliths.Count > 0)
                {
                    for (int i = 0; i < bossBrown.ActiveMonoliths.Count; i++)
                    {
                        float d = CheckDistanceToMonolith(i);

                        // The super slam is tested first for each monolith and uses Mathf.Abs(d),
                        // so a monolith behind the boss within monolithMaxDistanceForSuperSlam
                        // qualifies as well, while the focus test below still needs it ahead. Both
                        // tests run per monolith, so an earlier monolith that meets only the focus
                        // test wins over a later one that meets the super slam test.
                        if (bossBrown.CheckSuperSlamCooldown() && Mathf.Abs(d) <= bossBrownData.monolithMaxDistanceForSuperSlam)
                        {
                            // The chosen monolith is stored on the attack before ChangeState, so
                            // it is already in place when BossBrownAttack6 is entered.
                            bossBrown.BossBrownAttack6.bossChosenMonolith = bossBrown.ActiveMonoliths[i];

                            bossBrownSM.ChangeState(bossBrown.BossBrownAttack6);

                            break;
                        }

                        if (d >= 0 && Mathf.Abs(d) <= bossBrownData.monolithMaxDistanceForBossFocus)
                        {
                            bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);

                            break;
                        }
                    }
                }
            }

            if (!isExitingState && !isMoving)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 2)
                {
                    if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor >= 70)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                    }
                    else if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (bossBrown.CheckDustCloudCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack8);
                    }
                    else if (randomFactor >= 30 && bossBrown.CheckCrushingClawCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack1);
                    }
                    else if (bossBrown.CheckDiveCooldown() && !CheckIfMonolithBlocksExcavation())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack7);
                    }
                    else if (randomFactor < 50 && bossBrown.CheckQuickKickCooldown())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack4);
                    }
                    else
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= 5)
                {
                    // The pillar wave gate here is the same as at level 9 and again comes before
                    // monolith placement in this band.
                    if (randomFactor >= 50 && bossBrown.CheckPillarWaveCooldown() && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) >= bossBrownData.pillarWaveMinDistanceFromTarget && bossBrown.CheckDistanceToWallFront() >= bossBrownData.pillarWaveMinDistanceFromWall)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack9);
                    }
                    else if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor >= 30)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                    }
                    else if (bossBrown.CheckPushingStoneCooldown() && bossBrown.BossBrownAttack3.CheckIfValidPushingStonePos())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack3);
                    }
                    else if (randomFactor < 66 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                    }
                    else if (bossBrown.CheckDiveCooldown() && !CheckIfMonolithBlocksExcavation())
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack7);
                    }
                    else if (randomFactor >= 50)
                    {
                        bossBrownSM.ChangeState(bossBrown.BossBrownAttack0);
                    }
                    else
                    {
                        Move();

                        xDistFromPlayer = Random.Range(1.7f, 1.9f);
                    }
                }
                else if (bossBrown.CheckMonolithCooldown() && bossBrown.ActiveMonoliths.Count < bossBrownData.monolithMaxNumber && bossBrown.BossBrownAttack5.CheckIfCanPlaceMonolith() && randomFactor < 70)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack5);
                }
                else if (bossBrown.CheckDiveCooldown() && !CheckIfMonolithBlocksExcavation())
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack7);
                }
                else if (randomFactor >= 25 && bossBrown.CheckSeismicImpactCooldown() && GameMaster.CurrentTargetForEnemiesList[0].position.y <= bossBrownData.seismicImpactMaxTargetHeight)
                {
                    bossBrownSM.ChangeState(bossBrown.BossBrownAttack2);
                }
                else
                {
                    Move();

                    xDistFromPlayer = Random.Range(4f, 4.9f);
                }

                if (!isExitingState)
                {
                    Randomize();
                }
            }
        }
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
    }

    /// <summary>
    /// Signed horizontal distance to the monolith at monolithIndex, measured along the facing
    /// direction: positive means ahead, negative behind, zero at the same x. Facing 1 with the boss
    /// at 4 and the monolith at 7 gives 3; facing -1 gives -3. The index must be within
    /// ActiveMonoliths.
    /// </summary>
    public float CheckDistanceToMonolith(int monolithIndex)
    {
        return (bossBrown.ActiveMonoliths[monolithIndex].transform.position.x - bossBrown.transform.position.x) * bossBrown.FacingDirection;
    }

    //The bool return checks both whether we are near a monolith and if we are facing towards it.
    public bool CheckIfNearMonolithFacing(int i)
    {
        // Facing -1 (left), the monolith must be strictly left of the boss and no more than
        // monolithMaxDistanceForBossFocus away. With the boss at 10, the monolith at 8 and a range
        // of 3, 8 < 10 and 10 <= 11, so it returns true.
        if (bossBrown.FacingDirection == -1 && bossBrown.ActiveMonoliths[i].transform.position.x < bossBrown.transform.position.x && bossBrown.transform.position.x <= bossBrown.ActiveMonoliths[i].transform.position.x + bossBrownData.monolithMaxDistanceForBossFocus)
        {
            return true;
        }
        else if (bossBrown.FacingDirection == 1 && bossBrown.ActiveMonoliths[i].transform.position.x > bossBrown.transform.position.x && bossBrown.transform.position.x >= bossBrown.ActiveMonoliths[i].transform.position.x - bossBrownData.monolithMaxDistanceForBossFocus)
        {
            return true;
        }

        // Any other FacingDirection, a monolith at the same x or one beyond the range returns
        // false; the result matches 0 < CheckDistanceToMonolith(i) <= range.
        return false;
    }

    //The bool return checks both whether we are near a monolith and if we are facing away from it.
    public bool CheckIfNearMonolithBack(int i)
    {
        // Mirror of the facing test: facing 1 the monolith must be strictly left, facing -1
        // strictly right, within the same focus range, which matches −range <=
        // CheckDistanceToMonolith(i) < 0.
        if (bossBrown.FacingDirection == 1 && bossBrown.ActiveMonoliths[i].transform.position.x < bossBrown.transform.position.x && bossBrown.transform.position.x <= bossBrown.ActiveMonoliths[i].transform.position.x + bossBrownData.monolithMaxDistanceForBossFocus)
        {
            return true;
        }
        else if (bossBrown.FacingDirection == -1 && bossBrown.ActiveMonoliths[i].transform.position.x > bossBrown.transform.position.x && bossBrown.transform.position.x >= bossBrown.ActiveMonoliths[i].transform.position.x - bossBrownData.monolithMaxDistanceForBossFocus)
        {
            return true;
        }

        return false;
    }

    //The bool return checks whether we are within distance to a monolith regardless of the direction
    public bool CheckIfNearMonolithAnyDirection(int i)
    {
        // Direction is ignored and the range is inclusive, so a monolith at exactly
        // monolithMaxDistanceForBossFocus on either side, or at the same x, returns true.
        if(Mathf.Abs(bossBrown.ActiveMonoliths[i].transform.position.x - bossBrown.transform.position.x) <= bossBrownData.monolithMaxDistanceForBossFocus)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts a walk: PhysicsUpdate then applies movementSpeedNormal each physics step, and the
    /// collider stays in trigger mode for the walk. The caller sets xDistFromPlayer right after; it
    /// is first read on the next LogicUpdate.
    /// </summary>
    private void Move()
    {
        isMoving = true;
        bossBrown.SetBossPlayerColliderShouldBeTriggerTo(true);
    }

    private void CheckIfDoneMovingTowardsPlayer()
    {
        // Stops once the target is within the stand-off distance. Walking toward a target 6 away
        // with xDistFromPlayer at 4.5, the walk ends once the distance is 4.5 or less; the
        // collider is then restored and a new roll is drawn for the next decision.
        if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x) <= xDistFromPlayer)
        {
            isMoving = false;
            bossBrown.SetBossPlayerColliderShouldBeTriggerTo(false);
            Randomize();
        }
    }

    /// <summary>
    /// True when any monolith lies ahead of the boss (d &gt;= 0) and nearer than the target.
    /// Because the boss faces the player each frame, ahead means toward the target. With the target
    /// 6 away, a monolith 3 ahead blocks the dive and one 3 behind does not; with no monoliths it
    /// returns false.
    /// </summary>
    private bool CheckIfMonolithBlocksExcavation()
    {
        bool monolithBlocksExcavation = false;

        for(int i = 0; i < bossBrown.ActiveMonoliths.Count; i++)
        {
            float d = CheckDistanceToMonolith(i);

            // The comparison is strict, so a monolith at exactly the target's distance does not
            // block.
            if (d >= 0 && d < GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBrown.transform.position.x))
            {
                monolithBlocksExcavation = true;
                
                break;
            }
        }

        return monolithBlocksExcavation;
    }

    private void Randomize()
    {
        // The integer overload of Random.Range excludes the upper bound and gives 0 to 99, so for
        // a threshold T, >= T passes for 100 − T values and < T for T values.
        randomFactor = Random.Range(0, 100);
    }
}
