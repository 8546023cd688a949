/*
 * Runs the boss's idle hub state. Each entry zeroes velocity, counts down an active mark, picks
 * how long decisions stay locked, and rolls randomFactor, a number from 0 to 99. Once the lock
 * lifts, LogicUpdate calls one of ten level methods, chosen by DataSingleton.BossFightLevel, but
 * only while a boss fight is flagged and the boss is not being executed. Each level method either
 * starts a tweened JumpAway inside this state or hands control to an attack state through
 * bossCyanSM.ChangeState, and higher levels offer more attacks. The Check helpers supply the
 * conditions, and the trap helper also writes the chosen spot into a static field on
 * CyanPrefabDoveScript.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossCyanHubState : BossCyanState {
    /// <summary>
    /// Candidate x intervals for a new trap, each stored as a (start, end) pair. It is cleared and
    /// rebuilt on every call of CheckIfThereIsValidTrapPositionAndSetIt, so nothing carries over
    /// between calls.
    /// </summary>
    List<Vector2> possibleZones = new List<Vector2>();
    /// <summary>
    /// Holds the spawned traps that lie on the side the boss faces, in the order the trap search
    /// walks them. It is rebuilt on each call, like possibleZones.
    /// </summary>
    List<CyanPrefabDoveScript> previousTrapPositionsToInclude = new List<CyanPrefabDoveScript>();

    /// <summary>
    /// Holds the per-level decision methods. Slot i serves BossFightLevel i + 1, so LogicUpdate
    /// needs the level to be from 1 to 10 to stay inside the array.
    /// </summary>
    System.Action[] levelLogics;
    /// <summary>
    /// JumpAway and SetIsMovingToTrue set this flag, and while it is true no level method makes a
    /// decision. In this file only Exit and SetIsMovingToFalse clear it, so landing from a jump
    /// does not by itself let decisions resume.
    /// </summary>
    bool isMoving;
    /// <summary>
    /// Holds decisions back after Enter until idleLockDuration seconds have passed since
    /// idleLockStartTime, or until shortIdleTime cuts the wait short.
    /// </summary>
    bool idleLock;
    float idleLockStartTime;
    float idleLockDuration;

    /// <summary>
    /// A single roll from 0 to 99 that every branch of one decision reads. It is refreshed in
    /// Enter, inside JumpAway, and after any decision that leaves isExitingState false.
    /// </summary>
    int randomFactor;

    /// <summary>
    /// Counts Attack0 picks in a row, and attack1Counter does the same for Attack1. Picking one
    /// resets the other to zero. The guards refuse a third pick in a row while the other attack is
    /// usable, but the fallback pick can still push attack1Counter past 2.
    /// </summary>
    int attack0Counter;
    int attack1Counter;

    /// <summary>
    /// Counts the jumps made during the current stay in this state and is reset in Enter. The jump
    /// branches need it to be at most 1, so those branches give at most two jumps per stay.
    /// </summary>
    int jumpSequence;

    /// <summary>
    /// Exit resets this to zero; no code in this file adds to it.
    /// </summary>
    public float damageTookInHub;

    /// <summary>
    /// Static, so one value is shared by every instance. When outside code sets it, the next Enter
    /// gets a zero-length lock, or a lock already running ends in LogicUpdate. Both paths clear the
    /// flag again, so one request is used once.
    /// </summary>
    public static bool shortIdleTime;

    /// <summary>
    /// Static flag used by the first Enter after it is set. That entry gets firstIdleDuration
    /// instead of a random idle, and the flag is then cleared.
    /// </summary>
    public static bool firstIdle;

    /// <summary>
    /// Fills levelLogics in level order. The order must match the level numbers, because
    /// LogicUpdate indexes the array directly with BossFightLevel - 1.
    /// </summary>
    public BossCyanHubState(BossCyan bossCyan, BossCyanSM bossCyanSM, BossCyanData bossCyanData, string animBoolName) : base(bossCyan, bossCyanSM, bossCyanData, animBoolName) {
        levelLogics = new System.Action[] {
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

    public override void DoChecks() {
        base.DoChecks();
    }

    public override void Enter() {
        base.Enter();

        // Stops any leftover motion, so the boss idles in place whatever state it came from.
        bossCyan.SetVelocityZero();

        // The boss collides with the player again while idling. JumpAway turns the collider into a
        // trigger for the flight, and the landing callback turns it back.
        bossCyan.SetBossPlayerColliderShouldBeTriggerTo(false);

        // A fresh stay allows jumps again, because the jump branches test jumpSequence <= 1.
        jumpSequence = 0;

        // The lock starts now. Its length is chosen below, before LogicUpdate first compares
        // Time.time against it.
        idleLock = true;
        idleLockStartTime = Time.time;

        bossCyan.Anim.SetBool("hub", true);

        // Each entry into the hub uses one of the attacks allowed under an active mark. When the
        // remaining count reaches zero or below, the mark is asked to fade. Example: with 1
        // remaining, this entry brings it to 0 and calls FadeMark.
        if (bossCyan.CurrentMark != null) {
            bossCyan.MarkedForDeathRemainingAttacks--;
            if (bossCyan.MarkedForDeathRemainingAttacks <= 0) {
                bossCyan.CurrentMark.FadeMark();
            }
        }

        // The first idle of a fight uses its own fixed length and takes priority over a pending
        // shortIdleTime request, which stays set for later.
        if (firstIdle) {
            firstIdle = false;
            idleLockDuration = bossCyanData.firstIdleDuration;
        }
        else {
            // The idle is random only when no short idle was requested and no mark is active. The
            // min and max arrays are read at index level - 1. Example: at level 3 with index 2
            // holding 1.0 and 2.5, Random.Range returns a float in that span.
            if (!shortIdleTime && bossCyan.CurrentMark == null) {
                int a = DataSingleton.BossFightLevel - 1;
                idleLockDuration = Random.Range(bossCyanData.bossCyanMinIdleArray[a], bossCyanData.bossCyanMaxIdleArray[a]);
            }
            else {
                // This branch is also reached when a mark is active and no request is pending; the
                // flag is then already false. A duration of 0 is released on the first
                // LogicUpdate, because Time.time >= start + 0.
                shortIdleTime = false;
                idleLockDuration = 0;
            }

        }

        // Takes a fresh roll, so this stay does not start from the previous stay's value.
        Randomize();
    }

    public override void Exit() {
        base.Exit();

        // Clearing the flag here stops a jump that left mid-flight from blocking the next stay.
        // The tween itself is not killed here.
        isMoving = false;

        // Keeps the animator from showing movement after leaving, since LogicUpdate no longer
        // mirrors the flag.
        bossCyan.Anim.SetBool("isMoving", false);

        bossCyan.SetVelocityZero();

        // Clears the per-stay damage tally so the next stay starts at zero.
        damageTookInHub = 0;
    }

    public override void LogicUpdate() {
        base.LogicUpdate();

        // Copies isMoving into the animator's isMoving bool on every frame.
        if (isMoving) {
            bossCyan.Anim.SetBool("isMoving", true);
        }
        else {
            bossCyan.Anim.SetBool("isMoving", false);
        }

        // The lock is checked before the level logic below, so a lock that expires this frame lets
        // a decision run in the same frame.
        if (idleLock) {

            if (Time.time >= idleLockStartTime + idleLockDuration) {
                idleLock = false;
            }
            else if (shortIdleTime) {
                shortIdleTime = false;
                idleLock = false;
            }
        }

        // Decisions pause when no boss fight is flagged or while the boss is being executed, but
        // the lock timer above keeps running meanwhile.
        if (GameMaster.IsFightingBoss && BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted) {
            // Level 1 calls slot 0. Each level method checks isExitingState, idleLock and isMoving
            // itself before deciding.
            levelLogics[DataSingleton.BossFightLevel - 1]();
        }

    }

    public override void PhysicsUpdate() {
        base.PhysicsUpdate();
    }

    /// <summary>
    /// Level 1 logic. Within 3 units, and with fewer than two jumps, it always jumps away. Within 6
    /// units it may jump away. Otherwise, or beyond 6 units, it chooses between Attack1 and
    /// Attack0.
    /// </summary>
    void LogicUpdateLv1() {
        if (!isExitingState && !idleLock && !isMoving) {
            // The distance check is on x only, through
            // GameMaster.ReturnDistanceBetweenEnemyTargetAnd. This branch leaves no chance of
            // attacking.
            if (jumpSequence <= 1 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                JumpAway();
            }
            else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 6) {

                // A mid-range jump needs no mark, boss and target on the same level, a roll under
                // 70, fewer than two jumps, and room to jump without flipping. The flip check
                // comes last, so it is skipped once an earlier test fails.
                if (bossCyan.CurrentMark == null && CheckIfOnSameLevel() && randomFactor < 70 && jumpSequence <= 1 && CheckIfCanJumpAwayWithoutFlipping()) {
                    JumpAway();
                }
                else {

                    // Picks Attack1 on a roll of 50 or more, or after two Attack0 in a row, unless
                    // Attack1 already ran twice in a row. Example: with randomFactor 72 and
                    // attack1Counter 2, this block is skipped, and the next block sees
                    // attack1Counter >= 2 and tries Attack0.
                    if (randomFactor >= 50 || attack0Counter >= 2) {
                        if (attack1Counter < 2) {
                            attack1Counter++;
                            attack0Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                            // The goto skips the other choices and the fallback, and lands on the
                            // shared roll at exitingState.
                            goto exitingState;
                        }
                    }
                    // Attack0 also needs CheckIfCanUseQuickShot. If that fails, the fallback below
                    // picks Attack1 even when attack1Counter is already 2, which raises that
                    // counter to 3.
                    if (randomFactor < 50 || attack1Counter >= 2) {
                        if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                            attack0Counter++;
                            attack1Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                            goto exitingState;
                        }
                    }

                    // The fallback when both guarded choices were refused; Attack1 is always
                    // available as the last resort.
                    attack1Counter++;
                    attack0Counter = 0;
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                }
            }
            else {
                // The same Attack1 or Attack0 choice, used for targets more than 6 units away.
                if (randomFactor >= 50 || attack0Counter >= 2) {
                    if (attack1Counter < 2) {
                        attack1Counter++;
                        attack0Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                        goto exitingState;
                    }
                }
                if (randomFactor < 50 || attack1Counter >= 2) {
                    if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                        attack0Counter++;
                        attack1Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                        goto exitingState;
                    }
                }

                attack1Counter++;
                attack0Counter = 0;
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

            }

            // Every branch either jumps here through goto or falls through to it. A new roll is
            // taken only if isExitingState is still false, as after JumpAway, which keeps the boss
            // in this state.
            exitingState:
            if (!isExitingState) {
                Randomize();
            }
        }
    }

    /// <summary>
    /// Level 2 adds Attack2 to level 1. In the close band it is tried first, when a trap lies
    /// behind the player or the roll is 80 or more, and only if CheckWindPushCooldown passes.
    /// Otherwise the boss jumps away.
    /// </summary>
    void LogicUpdateLv2() {
        if (!isExitingState && !idleLock && !isMoving) {
            if (jumpSequence <= 1 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                // CheckIfTrapBehindPlayer is evaluated first, so a trap behind the player triggers
                // Attack2 whatever the roll.
                if (CheckIfTrapBehindPlayer() || randomFactor >= 80) {
                    if (bossCyan.CheckWindPushCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                        goto exitingState;
                    }
                }

                // Reached when Attack2 was not chosen or its cooldown was not ready; the close
                // band then always ends in a jump.
                JumpAway();
            }
            else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 6) {

                // Within 3 units this is reached only after jumpSequence has passed 1, because the
                // close band above takes every other case. Here Attack2 needs a roll of only 40 or
                // more. Example: after two jumps, with randomFactor 45 and the cooldown ready,
                // Attack2 starts.
                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                    if (CheckIfTrapBehindPlayer() || randomFactor >= 40) {
                        if (bossCyan.CheckWindPushCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                            goto exitingState;
                        }
                    }
                }

                // A failed Attack2 roll or cooldown falls through to the same jump-or-shoot choice
                // as level 1.
                if (bossCyan.CurrentMark == null && CheckIfOnSameLevel() && randomFactor < 70 && jumpSequence <= 1 && CheckIfCanJumpAwayWithoutFlipping()) {
                    JumpAway();
                }
                else {

                    if (randomFactor >= 50 || attack0Counter >= 2) {
                        if (attack1Counter < 2) {
                            attack1Counter++;
                            attack0Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                            goto exitingState;
                        }
                    }
                    if (randomFactor < 50 || attack1Counter >= 2) {
                        if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                            attack0Counter++;
                            attack1Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                            goto exitingState;
                        }
                    }

                    attack1Counter++;
                    attack0Counter = 0;
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                }
            }
            else {
                if (randomFactor >= 50 || attack0Counter >= 2) {
                    if (attack1Counter < 2) {
                        attack1Counter++;
                        attack0Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                        goto exitingState;
                    }
                }
                if (randomFactor < 50 || attack1Counter >= 2) {
                    if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                        attack0Counter++;
                        attack1Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                        goto exitingState;
                    }
                }

                attack1Counter++;
                attack0Counter = 0;
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

            }

            exitingState:
            if (!isExitingState) {
                Randomize();
            }
        }
    }

    /// <summary>
    /// Level 3 adds Attack3. In the mid band it is tried after the jump option, and in the far band
    /// it is tried first. It needs a roll of 30 or more, or StrongWindsActive, and
    /// CheckCentralShotsCooldown must pass.
    /// </summary>
    void LogicUpdateLv3() {
        if (!isExitingState && !idleLock && !isMoving) {
            if (jumpSequence <= 1 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                if (CheckIfTrapBehindPlayer() || randomFactor >= 80) {
                    if (bossCyan.CheckWindPushCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                        goto exitingState;
                    }
                }

                JumpAway();
            }
            else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 6) {

                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                    if (CheckIfTrapBehindPlayer() || randomFactor >= 40) {
                        if (bossCyan.CheckWindPushCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                            goto exitingState;
                        }
                    }
                }

                if (bossCyan.CurrentMark == null && CheckIfOnSameLevel() && randomFactor < 70 && jumpSequence <= 1 && CheckIfCanJumpAwayWithoutFlipping()) {
                    JumpAway();
                }
                else {

                    // Example: randomFactor 20 with no strong winds skips Attack3 and goes to the
                    // Attack1 or Attack0 choice. With strong winds active, the same roll still
                    // tries Attack3.
                    if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                        if (bossCyan.CheckCentralShotsCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                            goto exitingState;
                        }
                    }

                    if (randomFactor >= 50 || attack0Counter >= 2) {
                        if (attack1Counter < 2) {
                            attack1Counter++;
                            attack0Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                            goto exitingState;
                        }
                    }
                    if (randomFactor < 50 || attack1Counter >= 2) {
                        if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                            attack0Counter++;
                            attack1Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                            goto exitingState;
                        }
                    }

                    attack1Counter++;
                    attack0Counter = 0;
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                }
            }
            else {
                // In the far band Attack3 leads, so at level 3 and above most far-range rolls try
                // central shots before the basic shots.
                if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                    if (bossCyan.CheckCentralShotsCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                        goto exitingState;
                    }
                }

                if (randomFactor >= 50 || attack0Counter >= 2) {
                    if (attack1Counter < 2) {
                        attack1Counter++;
                        attack0Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                        goto exitingState;
                    }
                }
                if (randomFactor < 50 || attack1Counter >= 2) {
                    if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                        attack0Counter++;
                        attack1Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                        goto exitingState;
                    }
                }

                attack1Counter++;
                attack0Counter = 0;
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

            }

            exitingState:
            if (!isExitingState) {
                Randomize();
            }
        }
    }

    /// <summary>
    /// Level 4 adds Attack4, which places a trap. It comes after the jump option in the mid band
    /// and is the first choice beyond 6 units.
    /// </summary>
    void LogicUpdateLv4() {
        if (!isExitingState && !idleLock && !isMoving) {
            if (jumpSequence <= 1 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                if (CheckIfTrapBehindPlayer() || randomFactor >= 80) {
                    if (bossCyan.CheckWindPushCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                        goto exitingState;
                    }
                }

                JumpAway();
            }
            else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 6) {

                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                    if (CheckIfTrapBehindPlayer() || randomFactor >= 40) {
                        if (bossCyan.CheckWindPushCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                            goto exitingState;
                        }
                    }
                }

                if (bossCyan.CurrentMark == null && CheckIfOnSameLevel() && randomFactor < 70 && jumpSequence <= 1 && CheckIfCanJumpAwayWithoutFlipping()) {
                    JumpAway();
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && randomFactor < 100 / bossCyanData.trapMaxSpawned * (bossCyan.CurrentStoredTrapCount - bossCyan.cyanSpawnedTrapList.Count) && CheckIfThereIsValidTrapPositionAndSetIt()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
                }

                else {

                    if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                        if (bossCyan.CheckCentralShotsCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                            goto exitingState;
                        }
                    }

                    if (randomFactor >= 50 || attack0Counter >= 2) {
                        if (attack1Counter < 2) {
                            attack1Counter++;
                            attack0Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                            goto exitingState;
                        }
                    }
                    if (randomFactor < 50 || attack1Counter >= 2) {
                        if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                            attack0Counter++;
                            attack1Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                            goto exitingState;
                        }
                    }

                    attack1Counter++;
                    attack0Counter = 0;
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                }
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && CheckIfThereIsValidTrapPositionAndSetIt()) {
                // Beyond 6 units the trap needs no roll, only no mark, a ready charge and a free
                // spot. CheckIfThereIsValidTrapPositionAndSetIt has already stored the x that
                // Attack4 will use.
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
            }
            else {
                if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                    if (bossCyan.CheckCentralShotsCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                        goto exitingState;
                    }
                }

                if (randomFactor >= 50 || attack0Counter >= 2) {
                    if (attack1Counter < 2) {
                        attack1Counter++;
                        attack0Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                        goto exitingState;
                    }
                }
                if (randomFactor < 50 || attack1Counter >= 2) {
                    if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                        attack0Counter++;
                        attack1Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                        goto exitingState;
                    }
                }

                attack1Counter++;
                attack0Counter = 0;
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);
            }

            exitingState:
            if (!isExitingState) {
                Randomize();
            }
        }
    }

    /// <summary>
    /// Level 5 adds Attack6 after the trap choice in both the mid and far bands. It requires no
    /// active mark and a passing CheckMarkCooldown.
    /// </summary>
    void LogicUpdateLv5() {
        if (!isExitingState && !idleLock && !isMoving) {
            if (jumpSequence <= 1 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                if (CheckIfTrapBehindPlayer() || randomFactor >= 80) {
                    if (bossCyan.CheckWindPushCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                        goto exitingState;
                    }
                }

                JumpAway();
            }
            else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 6) {

                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                    if (CheckIfTrapBehindPlayer() || randomFactor >= 40) {
                        if (bossCyan.CheckWindPushCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                            goto exitingState;
                        }
                    }
                }

                if (bossCyan.CurrentMark == null && CheckIfOnSameLevel() && randomFactor < 70 && jumpSequence <= 1 && CheckIfCanJumpAwayWithoutFlipping()) {
                    JumpAway();
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && randomFactor < 100 / bossCyanData.trapMaxSpawned * (bossCyan.CurrentStoredTrapCount - bossCyan.cyanSpawnedTrapList.Count) && CheckIfThereIsValidTrapPositionAndSetIt()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                    // Attack6 is tried only while CurrentMark is null, so a second mark cannot
                    // start while one is active.
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
                }

                else {

                    if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                        if (bossCyan.CheckCentralShotsCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                            goto exitingState;
                        }
                    }

                    if (randomFactor >= 50 || attack0Counter >= 2) {
                        if (attack1Counter < 2) {
                            attack1Counter++;
                            attack0Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                            goto exitingState;
                        }
                    }
                    if (randomFactor < 50 || attack1Counter >= 2) {
                        if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                            attack0Counter++;
                            attack1Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                            goto exitingState;
                        }
                    }

                    attack1Counter++;
                    attack0Counter = 0;
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                }
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && CheckIfThereIsValidTrapPositionAndSetIt()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                // In the far band Attack6 also comes right after the trap, before any shots.
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
            }
            else {
                if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                    if (bossCyan.CheckCentralShotsCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                        goto exitingState;
                    }
                }

                if (randomFactor >= 50 || attack0Counter >= 2) {
                    if (attack1Counter < 2) {
                        attack1Counter++;
                        attack0Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                        goto exitingState;
                    }
                }
                if (randomFactor < 50 || attack1Counter >= 2) {
                    if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                        attack0Counter++;
                        attack1Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                        goto exitingState;
                    }
                }

                attack1Counter++;
                attack0Counter = 0;
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);
            }

            exitingState:
            if (!isExitingState) {
                Randomize();
            }
        }
    }

    /// <summary>
    /// Level 6 adds Attack5 after Attack6. It needs a roll from 10 to 89, a ready banner cooldown,
    /// and CheckIfCanUseBanner.
    /// </summary>
    void LogicUpdateLv6() {
        if (!isExitingState && !idleLock && !isMoving) {
            if (jumpSequence <= 1 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                if (CheckIfTrapBehindPlayer() || randomFactor >= 80) {
                    if (bossCyan.CheckWindPushCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                        goto exitingState;
                    }
                }

                JumpAway();
            }
            else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 6) {

                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                    if (CheckIfTrapBehindPlayer() || randomFactor >= 40) {
                        if (bossCyan.CheckWindPushCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                            goto exitingState;
                        }
                    }
                }

                if (bossCyan.CurrentMark == null && CheckIfOnSameLevel() && randomFactor < 70 && jumpSequence <= 1 && CheckIfCanJumpAwayWithoutFlipping()) {
                    JumpAway();
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && randomFactor < 100 / bossCyanData.trapMaxSpawned * (bossCyan.CurrentStoredTrapCount - bossCyan.cyanSpawnedTrapList.Count) && CheckIfThereIsValidTrapPositionAndSetIt()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
                }
                else if (randomFactor >= 10 && randomFactor < 90 && bossCyan.CheckBannerCooldown() && CheckIfCanUseBanner()) {
                    // A roll of 0 to 9 or 90 to 99 skips the banner, which leaves the shot choices
                    // for those rolls.
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack5);
                }

                else {

                    if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                        if (bossCyan.CheckCentralShotsCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                            goto exitingState;
                        }
                    }

                    if (randomFactor >= 50 || attack0Counter >= 2) {
                        if (attack1Counter < 2) {
                            attack1Counter++;
                            attack0Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                            goto exitingState;
                        }
                    }
                    if (randomFactor < 50 || attack1Counter >= 2) {
                        if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                            attack0Counter++;
                            attack1Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                            goto exitingState;
                        }
                    }

                    attack1Counter++;
                    attack0Counter = 0;
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                }
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && CheckIfThereIsValidTrapPositionAndSetIt()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
            }
            else if (randomFactor >= 10 && randomFactor < 90 && bossCyan.CheckBannerCooldown() && CheckIfCanUseBanner()) {
                // In the far band the banner is checked the same way, after the trap and mark
                // options.
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack5);
            }
            else {
                if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                    if (bossCyan.CheckCentralShotsCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                        goto exitingState;
                    }
                }

                if (randomFactor >= 50 || attack0Counter >= 2) {
                    if (attack1Counter < 2) {
                        attack1Counter++;
                        attack0Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                        goto exitingState;
                    }
                }
                if (randomFactor < 50 || attack1Counter >= 2) {
                    if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                        attack0Counter++;
                        attack1Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                        goto exitingState;
                    }
                }

                attack1Counter++;
                attack0Counter = 0;
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);
            }

            exitingState:
            if (!isExitingState) {
                Randomize();
            }
        }
    }

    /// <summary>
    /// Level 7 offers the same choices as level 6, but every Attack1 or Attack0 pick also rerolls
    /// the quick-attack count for BossCyanAttack9 through ShotSequenceRandomize.
    /// </summary>
    void LogicUpdateLv7() {
        if (!isExitingState && !idleLock && !isMoving) {
            if (jumpSequence <= 1 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                if (CheckIfTrapBehindPlayer() || randomFactor >= 80) {
                    if (bossCyan.CheckWindPushCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                        goto exitingState;
                    }
                }

                JumpAway();
            }
            else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 6) {

                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                    if (CheckIfTrapBehindPlayer() || randomFactor >= 40) {
                        if (bossCyan.CheckWindPushCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                            goto exitingState;
                        }
                    }
                }

                if (bossCyan.CurrentMark == null && CheckIfOnSameLevel() && randomFactor < 70 && jumpSequence <= 1 && CheckIfCanJumpAwayWithoutFlipping()) {
                    JumpAway();
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && randomFactor < 100 / bossCyanData.trapMaxSpawned * (bossCyan.CurrentStoredTrapCount - bossCyan.cyanSpawnedTrapList.Count) && CheckIfThereIsValidTrapPositionAndSetIt()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
                }
                else if (randomFactor >= 10 && randomFactor < 90 && bossCyan.CheckBannerCooldown() && CheckIfCanUseBanner()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack5);
                }

                else {

                    if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                        if (bossCyan.CheckCentralShotsCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                            goto exitingState;
                        }
                    }

                    if (randomFactor >= 50 || attack0Counter >= 2) {
                        if (attack1Counter < 2) {
                            attack1Counter++;
                            attack0Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                            // The count is rerolled on each shot pick, so each shot state gets a
                            // count drawn from this level's range.
                            ShotSequenceRandomize();

                            goto exitingState;
                        }
                    }
                    if (randomFactor < 50 || attack1Counter >= 2) {
                        if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                            attack0Counter++;
                            attack1Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                            ShotSequenceRandomize();

                            goto exitingState;
                        }
                    }

                    attack1Counter++;
                    attack0Counter = 0;
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                    // The fallback Attack1 pick rerolls the count too, so no shot path keeps an
                    // old value.
                    ShotSequenceRandomize();
                }
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && CheckIfThereIsValidTrapPositionAndSetIt()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
            }
            else if (randomFactor >= 10 && randomFactor < 90 && bossCyan.CheckBannerCooldown() && CheckIfCanUseBanner()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack5);
            }
            else {
                if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                    if (bossCyan.CheckCentralShotsCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                        goto exitingState;
                    }
                }

                if (randomFactor >= 50 || attack0Counter >= 2) {
                    if (attack1Counter < 2) {
                        attack1Counter++;
                        attack0Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                        ShotSequenceRandomize();

                        goto exitingState;
                    }
                }
                if (randomFactor < 50 || attack1Counter >= 2) {
                    if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                        attack0Counter++;
                        attack1Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                        ShotSequenceRandomize();

                        goto exitingState;
                    }
                }

                attack1Counter++;
                attack0Counter = 0;
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                // The far band rerolls the count the same way on every shot pick.
                ShotSequenceRandomize();
            }

            exitingState:
            if (!isExitingState) {
                Randomize();
            }
        }
    }

    /// <summary>
    /// Level 8 adds Attack7 after the banner, in the mid band only. The far band keeps the same
    /// list as level 7.
    /// </summary>
    void LogicUpdateLv8() {
        if (!isExitingState && !idleLock && !isMoving) {
            if (jumpSequence <= 1 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                if (CheckIfTrapBehindPlayer() || randomFactor >= 80) {
                    if (bossCyan.CheckWindPushCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                        goto exitingState;
                    }
                }

                JumpAway();
            }
            else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 6) {

                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                    if (CheckIfTrapBehindPlayer() || randomFactor >= 40) {
                        if (bossCyan.CheckWindPushCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                            goto exitingState;
                        }
                    }
                }

                if (bossCyan.CurrentMark == null && CheckIfOnSameLevel() && randomFactor < 70 && jumpSequence <= 1 && CheckIfCanJumpAwayWithoutFlipping()) {
                    JumpAway();
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && randomFactor < 100 / bossCyanData.trapMaxSpawned * (bossCyan.CurrentStoredTrapCount - bossCyan.cyanSpawnedTrapList.Count) && CheckIfThereIsValidTrapPositionAndSetIt()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
                }
                else if (randomFactor >= 10 && randomFactor < 90 && bossCyan.CheckBannerCooldown() && CheckIfCanUseBanner()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack5);
                }
                else if (bossCyan.CheckSharpFeathersCooldown()) {
                    // Attack7 needs only its cooldown and no roll, so whenever it is ready and the
                    // earlier options fail, it replaces the shot choices in the mid band.
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack7);
                }

                else {

                    if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                        if (bossCyan.CheckCentralShotsCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                            goto exitingState;
                        }
                    }

                    if (randomFactor >= 50 || attack0Counter >= 2) {
                        if (attack1Counter < 2) {
                            attack1Counter++;
                            attack0Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                            ShotSequenceRandomize();

                            goto exitingState;
                        }
                    }
                    if (randomFactor < 50 || attack1Counter >= 2) {
                        if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                            attack0Counter++;
                            attack1Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                            ShotSequenceRandomize();

                            goto exitingState;
                        }
                    }

                    attack1Counter++;
                    attack0Counter = 0;
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                    ShotSequenceRandomize();
                }
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && CheckIfThereIsValidTrapPositionAndSetIt()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
            }
            else if (randomFactor >= 10 && randomFactor < 90 && bossCyan.CheckBannerCooldown() && CheckIfCanUseBanner()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack5);
            }
            else {
                if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                    if (bossCyan.CheckCentralShotsCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                        goto exitingState;
                    }
                }

                if (randomFactor >= 50 || attack0Counter >= 2) {
                    if (attack1Counter < 2) {
                        attack1Counter++;
                        attack0Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                        ShotSequenceRandomize();

                        goto exitingState;
                    }
                }
                if (randomFactor < 50 || attack1Counter >= 2) {
                    if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                        attack0Counter++;
                        attack1Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                        ShotSequenceRandomize();

                        goto exitingState;
                    }
                }

                attack1Counter++;
                attack0Counter = 0;
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                ShotSequenceRandomize();
            }

            exitingState:
            if (!isExitingState) {
                Randomize();
            }
        }
    }

    /// <summary>
    /// Level 9 adds Attack8 in both bands, between the trap and the mark choices. It needs a roll
    /// of 30 or more, no mark, and a ready cooldown.
    /// </summary>
    void LogicUpdateLv9() {
        if (!isExitingState && !idleLock && !isMoving) {
            if (jumpSequence <= 1 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                if (CheckIfTrapBehindPlayer() || randomFactor >= 80) {
                    if (bossCyan.CheckWindPushCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                        goto exitingState;
                    }
                }

                JumpAway();
            }
            else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 6) {

                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                    if (CheckIfTrapBehindPlayer() || randomFactor >= 40) {
                        if (bossCyan.CheckWindPushCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                            goto exitingState;
                        }
                    }
                }

                if (bossCyan.CurrentMark == null && CheckIfOnSameLevel() && randomFactor < 70 && jumpSequence <= 1 && CheckIfCanJumpAwayWithoutFlipping()) {
                    JumpAway();
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && randomFactor < 100 / bossCyanData.trapMaxSpawned * (bossCyan.CurrentStoredTrapCount - bossCyan.cyanSpawnedTrapList.Count) && CheckIfThereIsValidTrapPositionAndSetIt()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
                }
                else if (bossCyan.CurrentMark == null && randomFactor >= 30 && bossCyan.CheckStrongWindsCooldown()) {
                    // Because Attack8 comes before Attack6, a roll of 30 or more with both
                    // cooldowns ready picks Attack8, and the mark waits.
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack8);
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
                }
                else if (randomFactor >= 10 && randomFactor < 90 && bossCyan.CheckBannerCooldown() && CheckIfCanUseBanner()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack5);
                }
                else if (bossCyan.CheckSharpFeathersCooldown()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack7);
                }

                else {

                    if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                        if (bossCyan.CheckCentralShotsCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                            goto exitingState;
                        }
                    }

                    if (randomFactor >= 50 || attack0Counter >= 2) {
                        if (attack1Counter < 2) {
                            attack1Counter++;
                            attack0Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                            ShotSequenceRandomize();

                            goto exitingState;
                        }
                    }
                    if (randomFactor < 50 || attack1Counter >= 2) {
                        if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                            attack0Counter++;
                            attack1Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                            ShotSequenceRandomize();

                            goto exitingState;
                        }
                    }

                    attack1Counter++;
                    attack0Counter = 0;
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                    ShotSequenceRandomize();
                }
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && CheckIfThereIsValidTrapPositionAndSetIt()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
            }
            else if (bossCyan.CurrentMark == null && randomFactor >= 30 && bossCyan.CheckStrongWindsCooldown()) {
                // The far band places Attack8 at the same point in its order as the mid band does.
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack8);
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
            }
            else if (randomFactor >= 10 && randomFactor < 90 && bossCyan.CheckBannerCooldown() && CheckIfCanUseBanner()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack5);
            }
            else {
                if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                    if (bossCyan.CheckCentralShotsCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                        goto exitingState;
                    }
                }

                if (randomFactor >= 50 || attack0Counter >= 2) {
                    if (attack1Counter < 2) {
                        attack1Counter++;
                        attack0Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                        ShotSequenceRandomize();

                        goto exitingState;
                    }
                }
                if (randomFactor < 50 || attack1Counter >= 2) {
                    if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                        attack0Counter++;
                        attack1Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                        ShotSequenceRandomize();

                        goto exitingState;
                    }
                }

                attack1Counter++;
                attack0Counter = 0;
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                ShotSequenceRandomize();
            }

            exitingState:
            if (!isExitingState) {
                Randomize();
            }
        }
    }

    /// <summary>
    /// Level 10 adds Attack10 between Attack6 and the banner in both bands. It is gated only by
    /// CheckSeishaSeichuuCooldown, while Attack7 stays in the mid band only.
    /// </summary>
    void LogicUpdateLv10() {
        if (!isExitingState && !idleLock && !isMoving) {
            if (jumpSequence <= 1 && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                if (CheckIfTrapBehindPlayer() || randomFactor >= 80) {
                    if (bossCyan.CheckWindPushCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                        goto exitingState;
                    }
                }

                JumpAway();
            }
            else if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 6) {

                if (GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossCyan.transform.position.x) <= 3) {
                    if (CheckIfTrapBehindPlayer() || randomFactor >= 40) {
                        if (bossCyan.CheckWindPushCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack2);

                            goto exitingState;
                        }
                    }
                }

                if (bossCyan.CurrentMark == null && CheckIfOnSameLevel() && randomFactor < 70 && jumpSequence <= 1 && CheckIfCanJumpAwayWithoutFlipping()) {
                    JumpAway();
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && randomFactor < 100 / bossCyanData.trapMaxSpawned * (bossCyan.CurrentStoredTrapCount - bossCyan.cyanSpawnedTrapList.Count) && CheckIfThereIsValidTrapPositionAndSetIt()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
                }
                else if (bossCyan.CurrentMark == null && randomFactor >= 30 && bossCyan.CheckStrongWindsCooldown()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack8);
                }
                else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
                }
                else if (bossCyan.CheckSeishaSeichuuCooldown()) {
                    // Attack10 has no roll or mark test, so when its cooldown is ready and the
                    // choices above fail, it always comes before the banner.
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack10);
                }
                else if (randomFactor >= 10 && randomFactor < 90 && bossCyan.CheckBannerCooldown() && CheckIfCanUseBanner()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack5);
                }
                else if (bossCyan.CheckSharpFeathersCooldown()) {
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack7);
                }

                else {

                    if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                        if (bossCyan.CheckCentralShotsCooldown()) {
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                            goto exitingState;
                        }
                    }

                    if (randomFactor >= 50 || attack0Counter >= 2) {
                        if (attack1Counter < 2) {
                            attack1Counter++;
                            attack0Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                            ShotSequenceRandomize();

                            goto exitingState;
                        }
                    }
                    if (randomFactor < 50 || attack1Counter >= 2) {
                        if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                            attack0Counter++;
                            attack1Counter = 0;
                            bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                            ShotSequenceRandomize();

                            goto exitingState;
                        }
                    }

                    attack1Counter++;
                    attack0Counter = 0;
                    bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                    ShotSequenceRandomize();

                }
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckTrapCooldownAndStoredCharges() && CheckIfThereIsValidTrapPositionAndSetIt()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack4);
            }
            else if (bossCyan.CurrentMark == null && randomFactor >= 30 && bossCyan.CheckStrongWindsCooldown()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack8);
            }
            else if (bossCyan.CurrentMark == null && bossCyan.CheckMarkCooldown()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack6);
            }
            else if (bossCyan.CheckSeishaSeichuuCooldown()) {
                // The far band places Attack10 at the same point in its order, ahead of the
                // banner.
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack10);
            }
            else if (randomFactor >= 10 && randomFactor < 90 && bossCyan.CheckBannerCooldown() && CheckIfCanUseBanner()) {
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack5);
            }
            else {
                if (randomFactor >= 30 || bossCyan.StrongWindsActive) {
                    if (bossCyan.CheckCentralShotsCooldown()) {
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack3);

                        goto exitingState;
                    }
                }

                if (randomFactor >= 50 || attack0Counter >= 2) {
                    if (attack1Counter < 2) {
                        attack1Counter++;
                        attack0Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                        ShotSequenceRandomize();

                        goto exitingState;
                    }
                }
                if (randomFactor < 50 || attack1Counter >= 2) {
                    if (attack0Counter < 2 && CheckIfCanUseQuickShot()) {
                        attack0Counter++;
                        attack1Counter = 0;
                        bossCyanSM.ChangeState(bossCyan.BossCyanAttack0);

                        ShotSequenceRandomize();

                        goto exitingState;
                    }
                }

                attack1Counter++;
                attack0Counter = 0;
                bossCyanSM.ChangeState(bossCyan.BossCyanAttack1);

                ShotSequenceRandomize();
            }

            exitingState:
            if (!isExitingState) {
                Randomize();
            }
        }
    }


    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
    }

    /// <summary>
    /// Writes a quick-attack count to the static BossCyanAttack9.remaningQuickAttacks, drawn from
    /// this level's entry in shotSequenceRangePerLv. The x and y values are cast to int, and y gets
    /// +1 because the int Random.Range excludes its top value. Example: a range of (2, 4) yields 2,
    /// 3 or 4.
    /// </summary>
    void ShotSequenceRandomize() {
        BossCyanAttack9.remaningQuickAttacks = Random.Range((int)bossCyanData.shotSequenceRangePerLv[DataSingleton.BossFightLevel - 1].x, (int)bossCyanData.shotSequenceRangePerLv[DataSingleton.BossFightLevel - 1].y + 1);
    }

    /// <summary>
    /// The int Random.Range excludes 100, so randomFactor falls in 0 to 99, and a test like
    /// randomFactor &lt; 70 passes for 70 of the 100 values.
    /// </summary>
    void Randomize() {
        randomFactor = Random.Range(0, 100);

    }

    /// <summary>
    /// Starts a tweened jump away from the target and returns at once. The state does not change,
    /// isMoving blocks further decisions, and the tween's completion callback restores collisions,
    /// gravity and the level flags.
    /// </summary>
    void JumpAway() {

        // The boss turns to face the target first, because the jump below moves against
        // FacingDirection, and so away from the target.
        bossCyan.FacePlayer();

        isMoving = true;

        // Gravity is switched off while DOTween drives the transform; ResetGravity in the
        // completion callback switches it back on.
        bossCyan.RB.gravityScale = 0;
        // Leaving the platforms turns them off at take-off. Landing above arenaFloorHeight turns
        // them on again in the callback.
        if (bossCyan.BossOnUpperLevel) {
            bossCyan.BossOnUpperLevel = false;
            bossCyan.PlatformsAreActive(false);
        }

        float finalHeight = 0;

        // One random modifier, between 1 and cyanJumpMaxDistanceAndTimeMultiplier, scales both
        // distance and duration, so longer jumps also take longer. Example: distance 5, duration
        // 0.6 and modifier 1.4 give 7 units over 0.84 seconds.
        float distanceAndDurationModifier = Random.Range(1f, bossCyanData.cyanJumpMaxDistanceAndTimeMultiplier);

        float distance = bossCyanData.cyanJumpDistance * distanceAndDurationModifier;

        float duration = bossCyanData.cyanJumpDuration * distanceAndDurationModifier;


        float positionRelative = bossCyan.CheckBossRelativeArenaPosition();
        if (bossCyan.FacingDirection == -1) {

            // When facing -1 the jump heads toward +x. If there is room for the dash plus
            // platformRelative, the boss lands on the floor. If there is room only for the dash,
            // it lands at platform height. Otherwise the boss is cornered.
            if (positionRelative < 1 - (bossCyan.ReturnDashRelative(distanceAndDurationModifier) + bossCyan.platformRelative)) {
                finalHeight = bossCyanData.arenaFloorHeight;
            }
            else if (positionRelative < 1 - bossCyan.ReturnDashRelative(distanceAndDurationModifier)) {
                finalHeight = bossCyanData.cyanPlatformsHeight;
            }
            else {
                // When cornered, the boss flips and jumps to the floor, with distance and duration
                // scaled by the cornered multipliers. destinationVector is built after this step,
                // from whatever FacingDirection Flip leaves.
                bossCyan.Flip();

                finalHeight = bossCyanData.arenaFloorHeight;
                distance *= bossCyanData.cyanJumpCorneredDistanceMultiplier;
                duration *= bossCyanData.cyanJumpCorneredDurationMultiplier;
            }
        }
        else {
            // The mirror of the facing -1 tests, for jumps toward -x, measured against the 0 end
            // of the relative scale.
            if (positionRelative > bossCyan.ReturnDashRelative(distanceAndDurationModifier) + bossCyan.platformRelative) {
                finalHeight = bossCyanData.arenaFloorHeight;
            }
            else if (positionRelative > bossCyan.ReturnDashRelative(distanceAndDurationModifier)) {
                finalHeight = bossCyanData.cyanPlatformsHeight;
            }
            else {
                bossCyan.Flip();

                finalHeight = bossCyanData.arenaFloorHeight;
                distance *= bossCyanData.cyanJumpCorneredDistanceMultiplier;
                duration *= bossCyanData.cyanJumpCorneredDurationMultiplier;
            }
        }

        //speed based on V2 (even on weird heights the subject will return and the player will have a good reaction time)
        duration *= (1 + (Mathf.Abs(bossCyan.transform.position.y - finalHeight) / distance) * bossCyanData.cyanJumpHeightDifferenteDurationInfluenceMultiplier);



        // Only a drop from above finalHeight adds height. A boss below finalHeight clamps to 0 and
        // gets only the base cyanJumpHeight. Example: y 5, finalHeight 1, divider 2 and base 3
        // give 4 / 2 + 3 = 5. The duration step above works the same way: a height gap of 4 over
        // distance 8 with multiplier 0.5 stretches the duration by 1.25.
        float jumpHeightFinal = Mathf.Clamp(bossCyan.transform.position.y - finalHeight, 0, 100f) / bossCyanData.cyanJumpPowerVariationsDivider + bossCyanData.cyanJumpHeight;

        // The x value moves against FacingDirection. The y value is the target height itself, so
        // the arc ends exactly at floor or platform height.
        Vector2 destinationVector = new Vector2(bossCyan.transform.position.x + (distance * bossCyan.FacingDirection * -1), finalHeight);

        // The collider becomes a trigger for the flight so the boss passes through the player; the
        // landing callback turns it back.
        bossCyan.SetBossPlayerColliderShouldBeTriggerTo(true);

        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanJump, bossCyan.transform.position);

        // Clears any landing trigger left set earlier, so the animator cannot play a landing
        // before this jump ends.
        bossCyan.Anim.ResetTrigger("landing");

        // Any running tween is killed first so two tweens never move the transform at once. The
        // new tween is stored in CurrentTween so the next jump can kill it in turn.
        bossCyan.KillCurrentTweenIfNotNull();

        // DOJump with one bounce waits cyanJumpAntecipationDuration before moving and eases with
        // OutQuad. On completion it fires landing, restores collisions, gravity and the enemy
        // layer, and then sets the level flags.
        bossCyan.CurrentTween = bossCyan.transform.DOJump(destinationVector, jumpHeightFinal, 1, (duration)).SetDelay(bossCyanData.cyanJumpAntecipationDuration).SetEase(Ease.OutQuad).OnComplete(delegate () {
            bossCyan.Anim.SetTrigger("landing");

            bossCyan.SetBossPlayerColliderShouldBeTriggerTo(false);

            bossCyan.ResetGravity();
            bossCyan.SetBossLayerToEnemy();

            // BossOnUpperLevel becomes true only when finalHeight exceeds arenaFloorHeight, and
            // cornered jumps always land on the floor.
            if (finalHeight > bossCyanData.arenaFloorHeight) {
                bossCyan.PlatformsAreActive(true);
                bossCyan.BossOnUpperLevel = true;
            }
            else {
                bossCyan.BossOnUpperLevel = false;
            }

            // Nulling the reference after completion means CurrentTween no longer points at a
            // finished tween.
            bossCyan.CurrentTween = null;
        });

        // The jump is counted when it starts, not when it lands, so the limit applies even if the
        // state is left mid-flight.
        jumpSequence++;

        // Takes a new roll for the decision made after the jump.
        Randomize();
    }

    /// <summary>
    /// Returns true when the first enemy target is the player on the lower level and a spawned trap
    /// lies within trapBehindPlayerMaxDistance of the player, on the side away from the boss.
    /// Example: boss x 10, player x 4, trap x 2, max 3: the gap is 2 and 2 &lt; 4 &lt; 10, so it
    /// returns true.
    /// </summary>
    bool CheckIfTrapBehindPlayer() {

        // Reads index 0 without checking the count, so the target list must hold at least one
        // entry whenever this runs.
        if (GameMaster.CurrentTargetForEnemiesList[0].gameObject.CompareTag("PlayerTag")) {
            if (bossCyan.cyanSpawnedTrapList.Count > 0) {
                if (!bossCyan.CheckIfTargetOnUpperLevel()) {

                    for (int i = 0; i < bossCyan.cyanSpawnedTrapList.Count; i++) {

                        if (Mathf.Abs(bossCyan.cyanSpawnedTrapList[i].localTargetTrapPositionX - GameMaster.CurrentTargetForEnemiesList[0].position.x) <= bossCyanData.trapBehindPlayerMaxDistance) {

                            // Either ordering counts: trap, player, boss from left to right, or
                            // boss, player, trap. A trap on the boss's side of the player never
                            // counts.
                            if (bossCyan.cyanSpawnedTrapList[i].localTargetTrapPositionX < GameMaster.CurrentTargetForEnemiesList[0].position.x && GameMaster.CurrentTargetForEnemiesList[0].position.x < bossCyan.transform.position.x
                                 || bossCyan.cyanSpawnedTrapList[i].localTargetTrapPositionX > GameMaster.CurrentTargetForEnemiesList[0].position.x && GameMaster.CurrentTargetForEnemiesList[0].position.x > bossCyan.transform.position.x
                                ) {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A scratch interval reused across loop steps. Vector2 is a struct, so each Add stores a copy,
    /// and later Set calls do not change the zones already stored.
    /// </summary>
    Vector2 workVector;
    /// <summary>
    /// The loop index is kept as a field so that after the loop it still points at the last
    /// included trap, which the final zone needs.
    /// </summary>
    int counter;

    /// <summary>
    /// Splits the floor on the side the boss faces into gaps. The first starts trapCreationDistance
    /// in front of the boss, the middle ones lie between traps kept trapDistanceFromTrap apart, and
    /// the last runs out to the placement limit. A gap is kept only when its start is below its
    /// end. One gap is picked with equal odds, whatever its width, and a float x inside it goes to
    /// CyanPrefabDoveScript.staticTargetTrapPositionX.
    /// </summary>
    public bool CheckIfThereIsValidTrapPositionAndSetIt() {
        counter = 0;

        possibleZones.Clear();

        previousTrapPositionsToInclude.Clear();

        // Gaps are taken between neighbours in list order. Example for facing 1: boss x 0,
        // creation 2, spacing 1.5, traps at 6 and 10, and max 14 give the gaps (2, 4.5), (7.5,
        // 8.5) and (11.5, 14).
        if (bossCyan.FacingDirection == 1) {

            for (int i = 0; i < bossCyan.cyanSpawnedTrapList.Count; i++) {
                if (bossCyan.cyanSpawnedTrapList[i].localTargetTrapPositionX > bossCyan.transform.position.x) {
                    previousTrapPositionsToInclude.Add(bossCyan.cyanSpawnedTrapList[i]);
                }
            }

            if (previousTrapPositionsToInclude.Count > 0) {


                // The first gap ends trapDistanceFromTrap before the first included trap. It is
                // dropped when the trap sits too close to the boss for any room.
                workVector.Set(bossCyan.transform.position.x + bossCyanData.trapCreationDistance, previousTrapPositionsToInclude[0].localTargetTrapPositionX - bossCyanData.trapDistanceFromTrap);

                if (workVector.x < workVector.y) {
                    possibleZones.Add(workVector);
                }


                // counter was reset to 0 at the top. With a single included trap the loop body
                // never runs, and counter stays 0.
                for (; counter < previousTrapPositionsToInclude.Count - 1; counter++) {

                    workVector.Set(previousTrapPositionsToInclude[counter].localTargetTrapPositionX + bossCyanData.trapDistanceFromTrap, previousTrapPositionsToInclude[counter + 1].localTargetTrapPositionX - bossCyanData.trapDistanceFromTrap);

                    if (workVector.x < workVector.y) {
                        possibleZones.Add(workVector);
                    }

                }
                // After the loop counter equals Count - 1, so this outer gap starts past the last
                // included trap.
                workVector.Set(previousTrapPositionsToInclude[counter].localTargetTrapPositionX + bossCyanData.trapDistanceFromTrap, bossCyanData.trapMaxPlacementX);

                if (workVector.x < workVector.y) {
                    possibleZones.Add(workVector);
                }
            }
            else {
                // With no trap ahead, there is a single gap from the creation distance out to
                // trapMaxPlacementX.
                workVector.Set(bossCyan.transform.position.x + bossCyanData.trapCreationDistance, bossCyanData.trapMaxPlacementX);

                if (workVector.x < workVector.y) {
                    possibleZones.Add(workVector);
                }
            }

        }
        else {
            for (int i = 0; i < bossCyan.cyanSpawnedTrapList.Count; i++) {
                if (bossCyan.cyanSpawnedTrapList[i].localTargetTrapPositionX < bossCyan.transform.position.x) {
                    // Insert(0, ...) reverses the list order, so the last matching trap in
                    // cyanSpawnedTrapList comes first here.
                    previousTrapPositionsToInclude.Insert(0, bossCyan.cyanSpawnedTrapList[i]);
                }
            }

            if (previousTrapPositionsToInclude.Count > 0) {

                // counter is still 0 here, so this gap runs from just past the first included trap
                // up to trapCreationDistance short of the boss.
                workVector.Set(previousTrapPositionsToInclude[counter].localTargetTrapPositionX + bossCyanData.trapDistanceFromTrap, bossCyan.transform.position.x - bossCyanData.trapCreationDistance);

                if (workVector.x < workVector.y) {
                    possibleZones.Add(workVector);
                }

                for (; counter < previousTrapPositionsToInclude.Count - 1; counter++) {

                    // Going toward -x, each gap runs from entry counter + 1 plus the spacing up to
                    // entry counter minus the spacing.
                    workVector.Set(previousTrapPositionsToInclude[counter + 1].localTargetTrapPositionX + bossCyanData.trapDistanceFromTrap, previousTrapPositionsToInclude[counter].localTargetTrapPositionX - bossCyanData.trapDistanceFromTrap);

                    if (workVector.x < workVector.y) {

                        possibleZones.Add(workVector);
                    }
                }

                // The outermost gap runs from trapMinPlacementX to just short of the last included
                // trap.
                workVector.Set(bossCyanData.trapMinPlacementX, previousTrapPositionsToInclude[counter].localTargetTrapPositionX - bossCyanData.trapDistanceFromTrap);

                if (workVector.x < workVector.y) {

                    possibleZones.Add(workVector);
                }

            }
            else {
                workVector.Set(bossCyanData.trapMinPlacementX, bossCyan.transform.position.x - bossCyanData.trapCreationDistance);

                if (workVector.x < workVector.y) {
                    possibleZones.Add(workVector);
                }
            }
        }

        // With no gap left, the method returns false and leaves the static target x unchanged.
        if (possibleZones.Count > 0) {

            // The int Random.Range excludes the count, so every stored gap can be picked. The
            // float Random.Range then draws x within that gap's two ends.
            Vector2 finalPosition = possibleZones[Random.Range(0, possibleZones.Count)];

            CyanPrefabDoveScript.staticTargetTrapPositionX = Random.Range(finalPosition.x, finalPosition.y);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false whatever the state.
    /// </summary>
    public bool CheckIfCanPlaceTrap() {
        return false;
    }

    /// <summary>
    /// Returns false only when the target is on the lower level and within cyanPlatformsLength +
    /// addedDistanceFromPlatformsToBanner of either x limit of the arena. Example: limits (-20,
    /// 20), length 6 and added 2 mean a grounded target at x 15 is past 12 and is refused, while
    /// the same target on the upper level is allowed.
    /// </summary>
    public bool CheckIfCanUseBanner() {

        if (GameMaster.CurrentTargetForEnemiesList[0].position.x > bossCyanData.arenaLimitsX.y - (bossCyanData.cyanPlatformsLength + bossCyanData.addedDistanceFromPlatformsToBanner) || GameMaster.CurrentTargetForEnemiesList[0].position.x < bossCyanData.arenaLimitsX.x + (bossCyanData.cyanPlatformsLength + bossCyanData.addedDistanceFromPlatformsToBanner)) {
            if (!bossCyan.CheckIfTargetOnUpperLevel()) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when boss and target are both on the upper level or both below it.
    /// </summary>
    public bool CheckIfOnSameLevel() {
        return bossCyan.BossOnUpperLevel == bossCyan.CheckIfTargetOnUpperLevel();
    }

    /// <summary>
    /// Checks JumpAway's cornered boundary with the largest modifier,
    /// cyanJumpMaxDistanceAndTimeMultiplier, instead of a random one. True means that boundary test
    /// passes for the largest modifier.
    /// </summary>
    public bool CheckIfCanJumpAwayWithoutFlipping() {
        float positionRelative = bossCyan.CheckBossRelativeArenaPosition();
        if ((bossCyan.FacingDirection == -1 && positionRelative < 1 - bossCyan.ReturnDashRelative(bossCyanData.cyanJumpMaxDistanceAndTimeMultiplier)) || (bossCyan.FacingDirection == 1 && positionRelative > bossCyan.ReturnDashRelative(bossCyanData.cyanJumpMaxDistanceAndTimeMultiplier))) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a spot quickShotDistanceFromPlayer away from the target, toward -x when
    /// CheckTargetRelativeArenaPosition is 0.5 or more and toward +x otherwise. Its height is
    /// platform or floor height plus quickShotTeleportOffsetFloor. The method returns false when
    /// that spot is closer to the boss than quickShotMaximumDistanceFromLastPosition. Example: a
    /// target at x 8 with relative 0.7 and distance 4 gives x 4.
    /// </summary>
    public bool CheckIfCanUseQuickShot() {

        float targetVectorDirectionMultiplier;

        if (bossCyan.CheckTargetRelativeArenaPosition() >= 0.5f) {
            targetVectorDirectionMultiplier = -1;
        }
        else {
            targetVectorDirectionMultiplier = 1;
        }

        Vector2 currenTargetDestination = new Vector2();

        float raycastHeightFinal;

        // A player in LedgeGrabState gets platform height even when CheckIfTargetOnUpperLevel
        // returns false.
        if (bossCyan.CheckIfTargetOnUpperLevel() || (GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag") && bossCyan.Player.StateMachine.CurrentState == bossCyan.Player.LedgeGrabState)) {
            raycastHeightFinal = bossCyanData.cyanPlatformsHeight + bossCyanData.quickShotTeleportOffsetFloor;
        }
        else {
            raycastHeightFinal = bossCyanData.arenaFloorHeight + bossCyanData.quickShotTeleportOffsetFloor;
        }

        currenTargetDestination.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x + bossCyan.bossCyanData.quickShotDistanceFromPlayer * targetVectorDirectionMultiplier, raycastHeightFinal);


        // transform.position converts to Vector2 and drops z, so both the x and y gaps count
        // toward the distance.
        if (Vector2.Distance(currenTargetDestination, bossCyan.transform.position) < bossCyanData.quickShotMaximumDistanceFromLastPosition) {
            return false;
        }
        else {
            return true;
        }
    }

    /// <summary>
    /// Outside code calls this to end a move. Besides Exit, it is the only way in this file to let
    /// the level logic run again after JumpAway. It also restores solid collision with the player.
    /// </summary>
    public void SetIsMovingToFalse() {
        isMoving = false;
        bossCyan.SetBossPlayerColliderShouldBeTriggerTo(false);
    }

    /// <summary>
    /// The counterpart for moves started elsewhere: it blocks decisions and lets the boss pass
    /// through the player.
    /// </summary>
    public void SetIsMovingToTrue() {
        isMoving = true;
        bossCyan.SetBossPlayerColliderShouldBeTriggerTo(true);
    }
}
