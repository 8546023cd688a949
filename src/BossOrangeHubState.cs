/*
 * Runs the boss's idle hub state: each frame it aims the boss at the current target, updates an
 * idle lock and a walk-toward-target routine, and raises or lowers the shield depending on whether
 * the target stands above the boss. It then picks the next attack state from one of ten per-level
 * decision tables, selected by the current fight level. Every table rolls RandomFactor from 1 to
 * 100 and weighs it against the target's horizontal distance, cooldown checks and the static
 * heavyAttackCounter. When no state change is chosen, a table may call Move, which starts a timed
 * walk that PhysicsUpdate drives and CheckIfDoneMovingTowardsPlayer ends on a later LogicUpdate.
 */
using UnityEngine;

public class BossOrangeHubState : BossOrangeState
{
    /// <summary>
    /// One decision method per fight level, filled in the constructor in order, so level 1 maps to
    /// index 0 and level 10 to index 9; a level outside 1 to 10 makes the lookup in LogicUpdate
    /// throw IndexOutOfRangeException.
    /// </summary>
    System.Action[] levelLogics;

    /// <summary>
    /// Percentile roll used by the level tables, always 1 to 100 inclusive; it is re-rolled on
    /// Enter, after a finished walk and after each table pass that leaves the state.
    /// </summary>
    public int RandomFactor { get; private set; }

    /// <summary>
    /// True while a walk started by Move is running; it blocks every level table's attack choice
    /// and drives the X velocity in PhysicsUpdate.
    /// </summary>
    private bool isMoving;

    /// <summary>
    /// Time.time when the current walk began, compared against bossOrangeData.movementMaxDuration
    /// to cut the walk short.
    /// </summary>
    private float startedMovingTime;

    /// <summary>
    /// Set only when a walk times out before reaching its stop distance, and cleared by Move and
    /// Enter; while it is true, most table branches pick BossOrangeShieldOut instead of walking
    /// again.
    /// </summary>
    private bool tiredFromWalking;

    /// <summary>
    /// While true, the level tables make no attack choice, except the ShouldFrenzy jump on levels 6
    /// to 10 and the lick check on level 10; LogicUpdate clears it once idleLockDuration seconds
    /// have passed since idleLockStartTime.
    /// </summary>
    private bool idleLock;

    /// <summary>
    /// Set from outside before this state is entered; Enter reads it once to shorten the idle lock
    /// and then clears it, so it affects only one entry.
    /// </summary>
    public bool ShortIdleLock { get; set; }

    /// <summary>
    /// Counts missed up bashes as reported from outside this class; on levels at or above
    /// shieldPressMinLvToUse, reaching shieldPressMissedUpBashsToUse makes the shield come down and
    /// lets a shield press replace the raised shield.
    /// </summary>
    public int UpBashMissedCounter { get; set; }

    /// <summary>
    /// Latched flag with hysteresis, set and cleared in LogicUpdate from the target's horizontal
    /// distance and height relative to the boss.
    /// </summary>
    private bool targetAboveBoss;

    private float idleLockStartTime;

    private float idleLockDuration;

    /// <summary>
    /// Set true in Enter and cleared at the end of LogicUpdate, so the shield up/down logic is
    /// skipped on exactly the first logic frame after entering.
    /// </summary>
    private bool justEnteredHubState;

    /// <summary>
    /// Stop distance for the current walk, drawn at random when a table calls Move; a walk ends
    /// once the target is at or within this horizontal distance.
    /// </summary>
    private float xDistFromPlayer;

    /// <summary>
    /// Static, so its value carries over across separate entries into this state. It is incremented
    /// by Attack0 and Attack2 picks and zeroed by most other picks; a positive value forces the
    /// next close-range choice to BossOrangeShieldOut and stops Attack2 from being chosen by the
    /// RandomFactor rolls.
    /// </summary>
    public static int heavyAttackCounter;

    
    public BossOrangeHubState(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
        // The array order must match the level numbering, because LogicUpdate indexes it with
        // BossFightLevel - 1.
        levelLogics = new System.Action[] { LogicUpdateLv1, LogicUpdateLv2, LogicUpdateLv3, LogicUpdateLv4, LogicUpdateLv5, LogicUpdateLv6, LogicUpdateLv7,  LogicUpdateLv8, LogicUpdateLv9, LogicUpdateLv10 };
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    /// <summary>
    /// Stops the boss, makes its player collider solid, clears push and shield-hit flags, and
    /// starts a fresh idle lock whose length is drawn from the per-level min and max arrays.
    /// </summary>
    public override void Enter()
    {
        base.Enter();

        // Makes the first LogicUpdate after entering skip the shield-raise and shield-lower block.
        justEnteredHubState = true;

        bossOrange.SetVelocityZero();
        // The boss collider is solid while idling; Move switches it to a trigger for the walk, and
        // CheckIfDoneMovingTowardsPlayer switches it back.
        bossOrange.SetBossPlayerColliderShouldBeTriggerTo(false);
        bossOrange.ShouldPushPlayer = false;
        bossOrange.HittingWithShield = false;

        isMoving = false;
        tiredFromWalking = false;
        // Every entry starts locked, so the boss waits at least idleLockDuration before the level
        // tables may pick an attack or walk.
        idleLock = true;

        idleLockStartTime = Time.time;

        bossOrange.Anim.SetBool("isMoving", false);
        bossOrange.Anim.SetBool("hub", true);

        // BossFightLevel is 1-based; level 3 reads index 2 from both idle arrays, and a level of 0
        // would read index -1 and throw.
        int index = DataSingleton.BossFightLevel - 1;
        float min = bossOrangeData.bossOrangeMinIdleArray[index];
        float max = bossOrangeData.bossOrangeMaxIdleArray[index];
        // For example, with min 1 and max 2 a roll of 1.5 seconds becomes 0.75 seconds when
        // bossOrangeIdleAfterBreakMultiplier is 0.5.
        if (ShortIdleLock)
        {
            idleLockDuration = Random.Range(min,max) * bossOrangeData.bossOrangeIdleAfterBreakMultiplier;
        }
        else
        {
            idleLockDuration = Random.Range(min, max);
        }

        // Consumes the one-shot request so the next entry uses the normal idle range unless it is
        // set again.
        ShortIdleLock = false;

        // Gives the first table pass after the idle lock a fresh roll instead of one left over
        // from an earlier visit.
        Randomize();
    }

    /// <summary>
    /// Ends any walk in progress so the next state does not inherit the walk animation flag or
    /// leftover velocity.
    /// </summary>
    public override void Exit()
    {
        base.Exit();

        isMoving = false;

        bossOrange.Anim.SetBool("isMoving", false);
        bossOrange.SetVelocityZero();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // The boss keeps turning toward the target unless it is both spawning collapse projectiles
        // and holding the shield facing up; in that combined case it keeps its current facing.
        if (!bossOrange.IsSpawningCollapseProjectiles || !bossOrange.ShieldIsFacingUp) { bossOrange.FacePlayer(); }

        // Unlocks once the current time reaches the start time plus the rolled duration; for
        // example, a start at 10.0 and a duration of 1.5 unlocks on the first frame at or after
        // 11.5.
        if(idleLock)
        {
            if (Time.time >= idleLockStartTime + idleLockDuration)
            {
                idleLock = false;
            }
        }

        // Runs before the level table on the same frame, so a walk that ends here lets the table
        // choose again in this same LogicUpdate.
        if (isMoving)
        {
            CheckIfDoneMovingTowardsPlayer();
        }

        // Mirrors isMoving into the animator every frame, which keeps the animation in step even
        // when a table starts or stops a walk mid-frame.
        bossOrange.Anim.SetBool("isMoving", isMoving);

        //up bash
        if (!targetAboveBoss && (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= bossOrangeData.playerIsAboveBossMaxDistance && GameMaster.CurrentTargetForEnemiesList[0].position.y >= bossOrange.transform.position.y + bossOrangeData.playerAboveBossHeightDifference))
        {
            // The target counts as above only when it is within playerIsAboveBossMaxDistance
            // horizontally and at least playerAboveBossHeightDifference higher than the boss; only
            // the first entry of CurrentTargetForEnemiesList is checked.
            targetAboveBoss = true;
        }
        else if(targetAboveBoss && (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) > bossOrangeData.playerIsAboveBossMaxDistance || GameMaster.CurrentTargetForEnemiesList[0].position.y < bossOrange.transform.position.y + bossOrangeData.playerBelowBossHeightDifference))
        {
            // Clearing uses playerBelowBossHeightDifference rather than the height that set the
            // flag, so with data such as 2 to set and 1 to clear, a target that drops from 2.5 to
            // 1.5 above stays flagged until it falls below 1 or moves out of horizontal range.
            targetAboveBoss = false;
        }

        // The shield block waits until no state change is pending, no walk is running and the
        // entry frame has passed.
        if(!isExitingState && !isMoving && !justEnteredHubState)
        {
            // Operator precedence reads this as: spawning collapse projectiles, OR (target above
            // AND (level below shieldPressMinLvToUse OR fewer missed up bashes than needed) AND
            // (the target is not tagged PlayerTag OR the player is not in its wall-jump state)).
            if (bossOrange.IsSpawningCollapseProjectiles || targetAboveBoss && (DataSingleton.BossFightLevel < bossOrangeData.shieldPressMinLvToUse || UpBashMissedCounter < bossOrangeData.shieldPressMissedUpBashsToUse) && (!GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag") || bossOrange.Player.StateMachine.CurrentState != bossOrange.Player.WallJumpState))
            {
                // Raising the shield here is what later lets CanUseUpBash or ShieldIsFacingUp
                // steer the tables away from the normal ground attacks.
                bossOrange.Anim.SetBool("shieldUp", true);
                bossOrange.SetShieldUpTrue();
            }
            else if (DataSingleton.BossFightLevel >= bossOrangeData.shieldPressMinLvToUse && UpBashMissedCounter >= bossOrangeData.shieldPressMissedUpBashsToUse && !idleLock || !targetAboveBoss)
            {
                // Reached when the shield-press requirements hold with the idle lock over, or
                // whenever the target is not above; even then the shield is lowered and up bash
                // disabled only if the boss is not spawning collapse projectiles.
                if (!bossOrange.IsSpawningCollapseProjectiles)
                {
                    bossOrange.Anim.SetBool("shieldUp", false);
                    bossOrange.SetCanUseUpBashFalse();
                }
            }
        }

        // Level decisions run only during an active boss fight and not while the boss is being
        // executed, so the boss stays idle in those periods.
        if (GameMaster.IsFightingBoss && BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted)
        {
            // Calls the decision method for the current level, for example LogicUpdateLv4 when
            // BossFightLevel is 4.
            levelLogics[DataSingleton.BossFightLevel - 1]();
        }

        // Cleared after the first full frame, so the shield block runs from the second LogicUpdate
        // onward.
        justEnteredHubState = false;
    }

    /// <summary>
    /// Turns the walk flag into horizontal velocity on each physics step; any other time, including
    /// when a state change is pending, the X velocity is pinned to zero.
    /// </summary>
    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (isMoving && !isExitingState)
        {
            // The sign of FacingDirection sets the walk direction, and FacePlayer in LogicUpdate
            // keeps that pointed at the target.
            bossOrange.SetVelocityX(bossOrangeData.movementSpeed * bossOrange.FacingDirection);
        }
        else
        {
            bossOrange.SetVelocityX(0f);
        }
    }


    /// <summary>
    /// Level 1 table: with the shield active, the lock over and no walk running, an available up
    /// bash wins first; otherwise the choice is made by distance band (2.5 or less or near a wall,
    /// 2.5 to 4.5, beyond 4.5) between Attack0, BossOrangeShieldOut and walking closer.
    /// </summary>
    private void LogicUpdateLv1()
    {
        if (!isExitingState && !isMoving && bossOrange.ShieldIsActive && !idleLock)
        {
            // The early return skips the re-roll at the end of the table; heavyAttackCounter is
            // still zeroed for the up bash.
            if (bossOrange.CanUseUpBash && !bossOrange.IsSpawningCollapseProjectiles)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttackExtra);
                heavyAttackCounter = 0;
                return;
            }

            // Ground choices are made only while the shield is not facing up; with the shield up
            // this table does nothing this frame.
            if (!bossOrange.ShieldIsFacingUp)
            {
                // The 0.01 margin makes a wall distance exactly equal to
                // shieldPressMinDistanceFromWall count as close range despite float rounding, so a
                // boss backed against a wall attacks rather than walking.
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f)
                {
                    // For example, a roll of 85 with the shockwave ready picks ShieldOut, while a
                    // roll of 50 picks Attack0 and raises the counter to 1, which forces ShieldOut
                    // on the next close-range choice; a tired boss always picks ShieldOut here.
                    if (RandomFactor > 80 && bossOrange.CheckShockwaveCooldown() || heavyAttackCounter > 0 || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack0);
                        heavyAttackCounter += 1;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 4.5f)
                {
                    // At mid range, a roll above 20 with the shockwave ready, or being tired,
                    // gives ShieldOut; otherwise the boss walks in.
                    if (RandomFactor > 20 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        Move();
                        // The stop distance of 2.2 to 2.4 lies inside the 2.5 close band, so a
                        // completed walk hands the next choice to the close-range branch; the
                        // value is read only from the next LogicUpdate on, so setting it after
                        // Move is enough.
                        xDistFromPlayer = Random.Range(2.2f, 2.4f);
                    }
                }
                else if (RandomFactor > 10 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                {
                    // Beyond 4.5, a roll above 10 with the shockwave ready, or being tired, gives
                    // ShieldOut; a roll of 10 or less, or a shockwave on cooldown, makes the boss
                    // walk.
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                    heavyAttackCounter = 0;
                }
                else
                {
                    Move();
                    // The far stop distance of 4 to 4.4 is inside the 4.5 mid band, so a long walk
                    // ends with a mid-range choice rather than a close one.
                    xDistFromPlayer = Random.Range(4f, 4.4f);
                }

                // After a pick that changed state, isExitingState is set and the missed up bash
                // count restarts from zero; after a walk or no change, a new roll is drawn for the
                // next decision.
                if (!isExitingState) { Randomize(); } else { UpBashMissedCounter = 0; }
            }
        }
    }

    /// <summary>
    /// Level 2 table: the same as level 1, with a whiskers-cooldown branch checked first at close
    /// and mid range, which also leads to ShieldOut.
    /// </summary>
    private void LogicUpdateLv2()
    {
        if (!isExitingState && !isMoving && bossOrange.ShieldIsActive && !idleLock)
        {
            if (bossOrange.CanUseUpBash && !bossOrange.IsSpawningCollapseProjectiles)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttackExtra);
                heavyAttackCounter = 0;
                return;
            }

            if (!bossOrange.ShieldIsFacingUp)
            {
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f)
                {
                    // At close range, a roll of 50 or less with whiskers ready goes to ShieldOut
                    // before the shockwave and Attack0 rules are checked, so Attack0 now needs a
                    // roll of 51 to 80 or a shockwave on cooldown.
                    if (RandomFactor <= 50 && bossOrange.CheckWhiskersCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor > 80 && bossOrange.CheckShockwaveCooldown() || heavyAttackCounter > 0 || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack0);
                        heavyAttackCounter += 1;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 4.5f)
                {

                    // At mid range, the whiskers branch uses the opposite half of the roll from
                    // the close-range one: above 50 here, 50 or less there.
                    if (RandomFactor > 50 && bossOrange.CheckWhiskersCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor > 20 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        // Walking from mid range happens only when neither whiskers nor shockwave
                        // qualify and the boss is not tired; for example, a roll of 15 with both
                        // on cooldown.
                        Move();
                        xDistFromPlayer = Random.Range(2.2f, 2.4f);
                    }
                }
                else if (RandomFactor > 10 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                    heavyAttackCounter = 0;
                }
                else
                {
                    Move();
                    xDistFromPlayer = Random.Range(4f, 4.4f);
                }

                if (!isExitingState) { Randomize(); } else { UpBashMissedCounter = 0; }
            }
        }
    }
    
    /// <summary>
    /// Level 3 table: adds Attack2, the shield press, both as an answer to a target standing above
    /// the boss and as a close or mid-range pick gated by its cooldown and by heavyAttackCounter
    /// being zero or less.
    /// </summary>
    private void LogicUpdateLv3()
    {
        if (!isExitingState && !isMoving && bossOrange.ShieldIsActive && !idleLock)
        {
            if (bossOrange.CanUseUpBash && !bossOrange.IsSpawningCollapseProjectiles)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttackExtra);
                heavyAttackCounter = 0;
                return;
            }

            if (!bossOrange.ShieldIsFacingUp)
            {
                // A target above the boss triggers the press if its cooldown is ready, or even
                // when it is not once enough up bashes have missed; that path also clears the
                // missed count.
                if (targetAboveBoss && (bossOrange.CheckShieldPressCooldown() || UpBashMissedCounter >= bossOrangeData.shieldPressMissedUpBashsToUse))
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                    heavyAttackCounter += 1;
                    UpBashMissedCounter = 0;
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f)
                {
                    // Checked before whiskers, so at close range a roll of 61 to 100 with the
                    // press ready and no pending heavy attack takes Attack2; a roll of 70 then
                    // raises the counter and steers the next close choice to ShieldOut.
                    if (RandomFactor > 60 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                        heavyAttackCounter += 1;
                    }
                    else if (RandomFactor <= 50 && bossOrange.CheckWhiskersCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor > 80 && bossOrange.CheckShockwaveCooldown() || heavyAttackCounter > 0 || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack0);
                        heavyAttackCounter += 1;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 4.5f)
                {
                    // At mid range, whiskers wins for rolls above 50 and the press takes rolls up
                    // to 70, so for example a roll of 60 with whiskers on cooldown can still reach
                    // Attack2.
                    if (RandomFactor > 50 && bossOrange.CheckWhiskersCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor <= 70 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                        heavyAttackCounter += 1;
                    }
                    else if (RandomFactor > 20 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(2.2f, 2.4f);
                    }
                }
                else if (RandomFactor > 10 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                    heavyAttackCounter = 0;
                }
                else
                {
                    Move();
                    xDistFromPlayer = Random.Range(4f, 4.4f);
                }

                if (!isExitingState) { Randomize(); } else { UpBashMissedCounter = 0; }
            }
        }
    }

    /// <summary>
    /// Level 4 table: the level 3 rules plus a collapse pick that fires when boss health is low and
    /// the collapse cooldown is ready, regardless of distance.
    /// </summary>
    private void LogicUpdateLv4()
    {
        if (!isExitingState && !isMoving && bossOrange.ShieldIsActive && !idleLock)
        {
            if (bossOrange.CanUseUpBash && !bossOrange.IsSpawningCollapseProjectiles)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttackExtra);
                heavyAttackCounter = 0;
                return;
            }

            if (!bossOrange.ShieldIsFacingUp)
            {
                if (targetAboveBoss && (bossOrange.CheckShieldPressCooldown() || UpBashMissedCounter >= bossOrangeData.shieldPressMissedUpBashsToUse))
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                    heavyAttackCounter += 1;
                    UpBashMissedCounter = 0;
                }
                else if (BossBarScript.BossCurrentHP <= BossBarScript.BossMaxHealth * bossOrangeData.collapseBossHealthMultiplierToUse && bossOrange.CheckCollapseCooldown())
                {
                    // The health test is a fraction of the maximum; with a max of 1000 and
                    // collapseBossHealthMultiplierToUse of 0.5, it qualifies at 500 HP or less,
                    // and it outranks every distance-based choice except the above-target press.
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                    heavyAttackCounter = 0;
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f)
                {
                    if (RandomFactor > 60 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                        heavyAttackCounter += 1;
                    }
                    else if (RandomFactor <= 50 && bossOrange.CheckWhiskersCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor > 80 && bossOrange.CheckShockwaveCooldown() || heavyAttackCounter > 0 || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack0);
                        heavyAttackCounter += 1;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 4.5f)
                {
                    if (RandomFactor > 50 && bossOrange.CheckWhiskersCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor <= 70 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                        heavyAttackCounter += 1;
                    }
                    else if (RandomFactor > 20 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(2.2f, 2.4f);
                    }
                }
                else if (RandomFactor > 10 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                    heavyAttackCounter = 0;
                }
                else
                {
                    Move();
                    xDistFromPlayer = Random.Range(4f, 4.4f);
                }

                if (!isExitingState) { Randomize(); } else { UpBashMissedCounter = 0; }
            }
        }
    }

    /// <summary>
    /// Level 5 table: the level 4 rules with Attack5 placed first in the close and mid bands, gated
    /// by the meteor cooldown and by the wall being farther than meteorMinDistanceFromWall.
    /// </summary>
    private void LogicUpdateLv5()
    {
        if (!isExitingState && !isMoving && bossOrange.ShieldIsActive && !idleLock)
        {
            if (bossOrange.CanUseUpBash && !bossOrange.IsSpawningCollapseProjectiles)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttackExtra);
                heavyAttackCounter = 0;
                return;
            }

            if (!bossOrange.ShieldIsFacingUp)
            {
                if (targetAboveBoss && (bossOrange.CheckShieldPressCooldown() || UpBashMissedCounter >= bossOrangeData.shieldPressMissedUpBashsToUse))
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                    heavyAttackCounter += 1;
                    UpBashMissedCounter = 0;
                }
                else if (BossBarScript.BossCurrentHP <= BossBarScript.BossMaxHealth * bossOrangeData.collapseBossHealthMultiplierToUse && bossOrange.CheckCollapseCooldown())
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                    heavyAttackCounter = 0;
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f)
                {
                    // At close range the meteor takes any roll above 20 when allowed, so a roll of
                    // 30 with the meteor ready and room from the wall never reaches the press,
                    // whiskers or Attack0 branches.
                    if (RandomFactor > 20 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor > 60 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                        heavyAttackCounter += 1;
                    }
                    else if (RandomFactor <= 50 && bossOrange.CheckWhiskersCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor > 80 && bossOrange.CheckShockwaveCooldown() || heavyAttackCounter > 0 || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack0);
                        heavyAttackCounter += 1;
                    }
                }
                else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 4.5f)
                {
                    // At mid range the meteor needs a roll above 70, leaving rolls of 70 or less
                    // to the whiskers, press, shockwave and walk rules below.
                    if (RandomFactor > 70 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor > 50 && bossOrange.CheckWhiskersCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor <= 70 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                        heavyAttackCounter += 1;
                    }
                    else if (RandomFactor > 20 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(2.2f, 2.4f);
                    }
                }
                else if (RandomFactor > 10 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                    heavyAttackCounter = 0;
                }
                else
                {
                    Move();
                    xDistFromPlayer = Random.Range(4f, 4.4f);
                }

                if (!isExitingState) { Randomize(); } else { UpBashMissedCounter = 0; }
            }
        }
    }

    /// <summary>
    /// Level 6 table: a pending frenzy on BossOrangeAttack6 jumps straight to that attack, ahead of
    /// the idle lock, the shield test and any walk; otherwise the level 5 rules apply unchanged.
    /// </summary>
    private void LogicUpdateLv6()
    {
        if(!isExitingState)
        {
            // This check does not wait for the idle lock or an ongoing walk, so a frenzy can start
            // on the first frame the state is active.
            if(bossOrange.BossOrangeAttack6.ShouldFrenzy)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack6);
            }
            else if (!isMoving && bossOrange.ShieldIsActive && !idleLock)
            {
                if (bossOrange.CanUseUpBash && !bossOrange.IsSpawningCollapseProjectiles)
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeAttackExtra);
                    heavyAttackCounter = 0;
                    return;
                }

                if (!bossOrange.ShieldIsFacingUp)
                {
                    if (targetAboveBoss && (bossOrange.CheckShieldPressCooldown() || UpBashMissedCounter >= bossOrangeData.shieldPressMissedUpBashsToUse))
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                        heavyAttackCounter += 1;
                        UpBashMissedCounter = 0;
                    }
                    else if (BossBarScript.BossCurrentHP <= BossBarScript.BossMaxHealth * bossOrangeData.collapseBossHealthMultiplierToUse && bossOrange.CheckCollapseCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f)
                    {
                        if (RandomFactor > 20 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 60 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                            heavyAttackCounter += 1;
                        }
                        else if (RandomFactor <= 50 && bossOrange.CheckWhiskersCooldown())
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 80 && bossOrange.CheckShockwaveCooldown() || heavyAttackCounter > 0 || tiredFromWalking)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack0);
                            heavyAttackCounter += 1;
                        }
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 4.5f)
                    {
                        if (RandomFactor > 70 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 50 && bossOrange.CheckWhiskersCooldown())
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor <= 70 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                            heavyAttackCounter += 1;
                        }
                        else if (RandomFactor > 20 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else
                        {
                            Move();
                            xDistFromPlayer = Random.Range(2.2f, 2.4f);
                        }
                    }
                    else if (RandomFactor > 10 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(4f, 4.4f);
                    }

                    if (!isExitingState) { Randomize(); } else { UpBashMissedCounter = 0; }
                }
            }
        }
    }

    /// <summary>
    /// Level 7 table: identical decision rules to level 6, including the frenzy jump that overrides
    /// the idle lock.
    /// </summary>
    private void LogicUpdateLv7()
    {
        if (!isExitingState)
        {
            if (bossOrange.BossOrangeAttack6.ShouldFrenzy)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack6);
            }
            else if (!isMoving && bossOrange.ShieldIsActive && !idleLock)
            {
                if (bossOrange.CanUseUpBash && !bossOrange.IsSpawningCollapseProjectiles)
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeAttackExtra);
                    heavyAttackCounter = 0;
                    return;
                }

                if (!bossOrange.ShieldIsFacingUp)
                {
                    if (targetAboveBoss && (bossOrange.CheckShieldPressCooldown() || UpBashMissedCounter >= bossOrangeData.shieldPressMissedUpBashsToUse))
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                        heavyAttackCounter += 1;
                        UpBashMissedCounter = 0;
                    }
                    else if (BossBarScript.BossCurrentHP <= BossBarScript.BossMaxHealth * bossOrangeData.collapseBossHealthMultiplierToUse && bossOrange.CheckCollapseCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f)
                    {
                        if (RandomFactor > 20 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 60 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                            heavyAttackCounter += 1;
                        }
                        else if (RandomFactor <= 50 && bossOrange.CheckWhiskersCooldown())
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 80 && bossOrange.CheckShockwaveCooldown() || heavyAttackCounter > 0 || tiredFromWalking)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack0);
                            heavyAttackCounter += 1;
                        }
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 4.5f)
                    {
                        if (RandomFactor > 70 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 50 && bossOrange.CheckWhiskersCooldown())
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor <= 70 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                            heavyAttackCounter += 1;
                        }
                        else if (RandomFactor > 20 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else
                        {
                            Move();
                            xDistFromPlayer = Random.Range(2.2f, 2.4f);
                        }
                    }
                    else if (RandomFactor > 10 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(4f, 4.4f);
                    }

                    if (!isExitingState) { Randomize(); } else { UpBashMissedCounter = 0; }
                }
            }
        }
    }
   
    /// <summary>
    /// Level 8 table: the level 7 rules with Attack7 available while the animator integer
    /// shieldModifier equals 2; Attack7 picks leave heavyAttackCounter unchanged in the close and
    /// mid bands but zero it in the far band.
    /// </summary>
    private void LogicUpdateLv8()
    {
        if (!isExitingState)
        {
            if (bossOrange.BossOrangeAttack6.ShouldFrenzy)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack6);
            }
            else if (!isMoving && bossOrange.ShieldIsActive && !idleLock)
            {
                if (bossOrange.CanUseUpBash && !bossOrange.IsSpawningCollapseProjectiles)
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeAttackExtra);
                    heavyAttackCounter = 0;
                    return;
                }

                if (!bossOrange.ShieldIsFacingUp)
                {
                    if (targetAboveBoss && (bossOrange.CheckShieldPressCooldown() || UpBashMissedCounter >= bossOrangeData.shieldPressMissedUpBashsToUse))
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                        heavyAttackCounter += 1;
                        UpBashMissedCounter = 0;
                    }
                    else if (BossBarScript.BossCurrentHP <= BossBarScript.BossMaxHealth * bossOrangeData.collapseBossHealthMultiplierToUse && bossOrange.CheckCollapseCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f)
                    {
                        // At close range Attack7 takes rolls of 60 or less when shieldModifier is
                        // 2, ahead of the meteor, so a roll of 45 picks Attack7 and a roll of 75
                        // falls through to the meteor test.
                        if (bossOrange.Anim.GetInteger("shieldModifier") == 2 && RandomFactor <= 60)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack7);
                        }
                        else if (RandomFactor > 20 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 60 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                            heavyAttackCounter += 1;
                        }
                        else if (RandomFactor <= 50 && bossOrange.CheckWhiskersCooldown())
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 80 && bossOrange.CheckShockwaveCooldown() || heavyAttackCounter > 0 || tiredFromWalking)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack0);
                            heavyAttackCounter += 1;
                        }
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 4.5f)
                    {

                        // At mid range the Attack7 window widens to rolls of 80 or less when
                        // shieldModifier is 2.
                        if (bossOrange.Anim.GetInteger("shieldModifier") == 2 && RandomFactor <= 80)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack7);
                        }
                        else if (RandomFactor > 70 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 50 && bossOrange.CheckWhiskersCooldown())
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor <= 70 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                            heavyAttackCounter += 1;
                        }
                        else if (RandomFactor > 20 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else
                        {
                            Move();
                            xDistFromPlayer = Random.Range(2.2f, 2.4f);
                        }
                    }
                    else if (bossOrange.Anim.GetInteger("shieldModifier") == 2)
                    {
                        // Beyond mid range, shieldModifier 2 picks Attack7 without any roll, so a
                        // boss in that mode never walks in from far away.
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack7);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor > 10 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(4f, 4.4f);
                    }

                    if (!isExitingState) { Randomize(); } else { UpBashMissedCounter = 0; }
                }
            }
        }
    }

    /// <summary>
    /// Level 9 table: identical decision rules to level 8.
    /// </summary>
    private void LogicUpdateLv9()
    {
        if (!isExitingState)
        {
            if (bossOrange.BossOrangeAttack6.ShouldFrenzy)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack6);
            }
            else if (!isMoving && bossOrange.ShieldIsActive && !idleLock)
            {
                if (bossOrange.CanUseUpBash && !bossOrange.IsSpawningCollapseProjectiles)
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeAttackExtra);
                    heavyAttackCounter = 0;
                    return;
                }

                if (!bossOrange.ShieldIsFacingUp)
                {
                    if (targetAboveBoss && (bossOrange.CheckShieldPressCooldown() || UpBashMissedCounter >= bossOrangeData.shieldPressMissedUpBashsToUse))
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                        heavyAttackCounter += 1;
                        UpBashMissedCounter = 0;
                    }
                    else if (BossBarScript.BossCurrentHP <= BossBarScript.BossMaxHealth * bossOrangeData.collapseBossHealthMultiplierToUse && bossOrange.CheckCollapseCooldown())
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f)
                    {
                        if (bossOrange.Anim.GetInteger("shieldModifier") == 2 && RandomFactor <= 60)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack7);
                        }
                        else if (RandomFactor > 20 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 60 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                            heavyAttackCounter += 1;
                        }
                        else if (RandomFactor <= 50 && bossOrange.CheckWhiskersCooldown())
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 80 && bossOrange.CheckShockwaveCooldown() || heavyAttackCounter > 0 || tiredFromWalking)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack0);
                            heavyAttackCounter += 1;
                        }
                    }
                    else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 4.5f)
                    {

                        if (bossOrange.Anim.GetInteger("shieldModifier") == 2 && RandomFactor <= 80)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack7);
                        }
                        else if (RandomFactor > 70 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 50 && bossOrange.CheckWhiskersCooldown())
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor <= 70 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                            heavyAttackCounter += 1;
                        }
                        else if (RandomFactor > 20 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else
                        {
                            Move();
                            xDistFromPlayer = Random.Range(2.2f, 2.4f);
                        }
                    }
                    else if (bossOrange.Anim.GetInteger("shieldModifier") == 2)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack7);
                        heavyAttackCounter = 0;
                    }
                    else if (RandomFactor > 10 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                        heavyAttackCounter = 0;
                    }
                    else
                    {
                        Move();
                        xDistFromPlayer = Random.Range(4f, 4.4f);
                    }

                    if (!isExitingState) { Randomize(); } else { UpBashMissedCounter = 0; }
                }
            }
        }
    }

    /// <summary>
    /// Level 10 table: the level 9 rules extended with a lick state that can preempt the idle lock,
    /// a devour follow-up through ShieldOut, and a salt throw for when the player's devour stacks
    /// are below the ready threshold.
    /// </summary>
    private void LogicUpdateLv10()
    {
        if (!isExitingState)
        {
            if (bossOrange.BossOrangeAttack6.ShouldFrenzy)
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack6);
            }
            else if (!isMoving && bossOrange.ShieldIsActive)
            {
                // The lick pick needs only the shield active and not facing up, no walk running,
                // enough PlayerDevourStacks and the static alreadyLicked flag still false; the
                // idle lock does not block it.
                if (!bossOrange.ShieldIsFacingUp && !BossOrangeLickState.alreadyLicked && bossOrange.PlayerDevourStacks >= bossOrangeData.devourStacksToReady)
                {
                    bossOrangeSM.ChangeState(bossOrange.BossOrangeLickState);
                }
                else if(!idleLock)
                {
                    // From here on the level 10 rules wait for the idle lock, just like the lower
                    // levels.
                    if (bossOrange.CanUseUpBash && !bossOrange.IsSpawningCollapseProjectiles)
                    {
                        bossOrangeSM.ChangeState(bossOrange.BossOrangeAttackExtra);
                        heavyAttackCounter = 0;
                        return;
                    }
                    if (!bossOrange.ShieldIsFacingUp)
                    {
                        if (targetAboveBoss && (bossOrange.CheckShieldPressCooldown() || UpBashMissedCounter >= bossOrangeData.shieldPressMissedUpBashsToUse))
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                            heavyAttackCounter += 1;
                            UpBashMissedCounter = 0;
                        }
                        else if (BossBarScript.BossCurrentHP <= BossBarScript.BossMaxHealth * bossOrangeData.collapseBossHealthMultiplierToUse && bossOrange.CheckCollapseCooldown())
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f)
                        {
                            // Once the lick has happened, reaching the devour stack threshold with
                            // the devour cooldown ready takes ShieldOut before any other
                            // close-range choice.
                            if(BossOrangeLickState.alreadyLicked && bossOrange.PlayerDevourStacks >= bossOrangeData.devourStacksToReady && bossOrange.CheckDevourCooldown())
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                                heavyAttackCounter = 0;
                            }
                            else if (bossOrange.PlayerDevourStacks < bossOrangeData.devourStacksToReady && bossOrange.CheckSaltThrowCooldown() && RandomFactor > 40)
                            {
                                // Below the stack threshold, a roll above 40 with the salt throw
                                // ready picks it; for example, a roll of 55 throws salt, while a
                                // roll of 30 falls through to the Attack7, meteor and later rules.
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeSaltThrow);
                                heavyAttackCounter = 0;
                            }
                            else if (bossOrange.Anim.GetInteger("shieldModifier") == 2 && RandomFactor <= 60)
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack7);
                            }
                            else if (RandomFactor > 20 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                                heavyAttackCounter = 0;
                            }
                            else if (RandomFactor > 60 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                                heavyAttackCounter += 1;
                            }
                            else if (RandomFactor <= 50 && bossOrange.CheckWhiskersCooldown())
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                                heavyAttackCounter = 0;
                            }
                            else if (RandomFactor > 80 && bossOrange.CheckShockwaveCooldown() || heavyAttackCounter > 0 || tiredFromWalking)
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                                heavyAttackCounter = 0;
                            }
                            else
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack0);
                                heavyAttackCounter += 1;
                            }
                        }
                        else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= 4.5f)
                        {
                            if (BossOrangeLickState.alreadyLicked && bossOrange.PlayerDevourStacks >= bossOrangeData.devourStacksToReady && bossOrange.CheckDevourCooldown())
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                                heavyAttackCounter = 0;
                            }
                            else if (bossOrange.PlayerDevourStacks < bossOrangeData.devourStacksToReady && bossOrange.CheckSaltThrowCooldown() && RandomFactor > 40)
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeSaltThrow);
                                heavyAttackCounter = 0;
                            }
                            else if (bossOrange.Anim.GetInteger("shieldModifier") == 2 && RandomFactor <= 80)
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack7);
                            }
                            else if (RandomFactor > 70 && bossOrange.CheckMeteorCooldown() && bossOrange.CheckDistanceToWall() > bossOrangeData.meteorMinDistanceFromWall)
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack5);
                                heavyAttackCounter = 0;
                            }
                            else if (RandomFactor > 50 && bossOrange.CheckWhiskersCooldown())
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                                heavyAttackCounter = 0;
                            }
                            else if (RandomFactor <= 70 && bossOrange.CheckShieldPressCooldown() && heavyAttackCounter <= 0)
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack2);
                                heavyAttackCounter += 1;
                            }
                            else if (RandomFactor > 20 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                            {
                                bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                                heavyAttackCounter = 0;
                            }
                            else
                            {
                                Move();
                                xDistFromPlayer = Random.Range(2.2f, 2.4f);
                            }
                        }
                        else if (bossOrange.PlayerDevourStacks < bossOrangeData.devourStacksToReady && bossOrange.CheckSaltThrowCooldown() && RandomFactor > 40)
                        {
                            // In the far band the salt throw is tried before the Attack7 and
                            // shockwave picks, using the same above-40 roll.
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeSaltThrow);
                            heavyAttackCounter = 0;
                        }
                        else if (bossOrange.Anim.GetInteger("shieldModifier") == 2)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack7);
                            heavyAttackCounter = 0;
                        }
                        else if (RandomFactor > 10 && bossOrange.CheckShockwaveCooldown() || tiredFromWalking)
                        {
                            bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldOut);
                            heavyAttackCounter = 0;
                        }
                        else
                        {
                            Move();
                            xDistFromPlayer = Random.Range(4f, 4.4f);
                        }
                        // Same end-of-pass rule as the lower levels: a fresh roll after a walk or
                        // no change, and a zeroed missed up bash count after a state change.
                        if (!isExitingState) { Randomize(); } else { UpBashMissedCounter = 0; }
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
    /// Starts a walk toward the target; the caller sets xDistFromPlayer right after, and
    /// PhysicsUpdate supplies the velocity until CheckIfDoneMovingTowardsPlayer stops it.
    /// </summary>
    private void Move()
    {
        bossOrange.Anim.SetBool("isMoving", true);
        tiredFromWalking = false;
        startedMovingTime = Time.time;
        isMoving = true;
        // The collider becomes a trigger during the walk and is made solid again when the walk
        // ends in CheckIfDoneMovingTowardsPlayer, or on the next Enter.
        bossOrange.SetBossPlayerColliderShouldBeTriggerTo(true);
    }

    /// <summary>
    /// Ends a walk in one of two ways, tested in order: a timeout after movementMaxDuration, which
    /// also marks the boss tired, or arrival within xDistFromPlayer of the target.
    /// </summary>
    private void CheckIfDoneMovingTowardsPlayer()
    {
        // For example, a walk started at 20.0 with a max duration of 3 stops at the first frame at
        // or after 23.0 even if the target is still out of reach, and the tired flag then biases
        // the next choice toward ShieldOut.
        if (Time.time >= startedMovingTime + bossOrangeData.movementMaxDuration)
        {
            bossOrange.Anim.SetBool("isMoving", false);
            isMoving = false;
            bossOrange.SetVelocityZero();
            bossOrange.SetBossPlayerColliderShouldBeTriggerTo(false);
            tiredFromWalking = true;
            Randomize();
        }
        else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x) <= xDistFromPlayer)
        {
            // Arrival stops the boss the same way as a timeout but leaves tiredFromWalking false,
            // so the next table pass can pick Attack0 or another walk.
            bossOrange.Anim.SetBool("isMoving", false);
            isMoving = false;
            bossOrange.SetVelocityZero();
            bossOrange.SetBossPlayerColliderShouldBeTriggerTo(false);
            Randomize();
        }
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so 1 to 101 yields 1 through 100,
    /// matching the percentile thresholds such as above 80 or 50 or less used in the tables.
    /// </summary>
    private void Randomize()
    {
        RandomFactor = Random.Range(1, 101);
    }

    /// <summary>
    /// Restarts the idle lock from now while keeping the idleLockDuration rolled on the last Enter;
    /// for example, a 1.5 second duration called at 30.0 blocks table choices until 31.5.
    /// </summary>
    public void ResetHubIdleTime()
    {
        idleLockStartTime = Time.time;
        idleLock = true;
    }
}
