/*
 * Chooses Boss Purple's next attack while the boss or one of its decoys idles. Enter arms an idle
 * timer from per-level data, shortening or replacing it for decoys, and sends an expired decoy out
 * of the hub. LogicUpdate keeps sprite layering, collider trigger mode and facing in step with
 * whether the boss is grounded, then, once grounded and unlocked, calls the routine for the fight
 * level. Each of the ten routines walks an ordered list of cooldown, health or position checks and
 * hands the first match to the state machine. A 1–100 roll and two pending-attack flags kept
 * across visits shape the picks.
 */
using UnityEngine;
using static CollisionCasterNameSpace;
using static ColliderDistance2DNameSpace;
using static AudioSingletonNameSpace;

public class BossPurpleHubState : BossPurpleState
{
    // This class is a hub for state machine transitions and logic checks for Boss Purple.
    public static bool shouldUseAcrobatics;

    /// <summary>
    /// Indexed by fight level minus one, so entry 0 is LogicUpdateLv1 and entry 9 is
    /// LogicUpdateLv10. LogicUpdate reads DataSingleton.BossFightLevel again every frame, so a
    /// level change while idling switches routines on the next frame.
    /// </summary>
    private System.Action[] levelLogics;
    /// <summary>
    /// Mirrors !IsGrounded and is refreshed in Enter and at the top of each LogicUpdate. While it
    /// is true, every level routine returns at once, so no attack is picked in mid-air.
    /// </summary>
    private bool isFalling;
    /// <summary>
    /// Set in Enter and cleared in LogicUpdate once Time.time reaches idleLockStartTime +
    /// idleLockDuration. Example: entering at 10 s with a 1.5 s duration unlocks on the first frame
    /// at or after 11.5 s; until then the level routines do nothing.
    /// </summary>
    private bool idleLock;
    private float idleLockStartTime;
    /// <summary>
    /// Seconds the boss must idle before it may pick an attack. Enter sets it from the per-level
    /// min and max arrays, and a decoy's first idle or its multiplier then replaces or scales that
    /// value.
    /// </summary>
    private float idleLockDuration;

    /// <summary>
    /// Integer from 1 to 100 drawn by Randomize. The routines compare it with fixed thresholds:
    /// "&lt;= 70" passes for 70 of the 100 values, "&lt;= 80" for 80, and "&gt; 50" for the 50
    /// values from 51 to 100.
    /// </summary>
    private int randomFactor;
    public float damageTookInHub;

    /// <summary>
    /// Two-step plans for the main boss: when Attack6 or Attack5 is ready but another decoy can
    /// still be added, a routine sets the matching flag and goes to Attack0 first. On the next hub
    /// visit the flag sends the boss straight to the saved attack and is cleared there. Neither
    /// Enter nor Exit resets these, which is what lets a plan survive the detour through Attack0.
    /// </summary>
    private bool isGoingToUseAcrobatics;
    private bool isGoingToUseLittleBombs;

    /// <summary>
    /// The ten level routines are bound into levelLogics once here, so LogicUpdate can dispatch by
    /// index without a switch on the level.
    /// </summary>
    public BossPurpleHubState(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
        // This class is a hub for state machine transitions and logic checks for Boss Purple.

        levelLogics = new System.Action[]                                                           { LogicUpdateLv1, LogicUpdateLv2, LogicUpdateLv3, LogicUpdateLv4, LogicUpdateLv5, LogicUpdateLv6, LogicUpdateLv7, LogicUpdateLv8, LogicUpdateLv9, LogicUpdateLv10 };
    }

    public override void DoChecks()
    {
        // This method takes care of any checks that need to be done before the derived states are executed.
        base.DoChecks();
    }

    public override void Enter()
    {
        // This method is called when Boss Purple enters this state.
        base.Enter();
        // Idling starts locked on every entry; the lock is lifted only by the timer check in
        // LogicUpdate.
        idleLock = true;
        idleLockStartTime = Time.time;
        // Allowed only while in the hub; Exit sets it back to false.
        bossPurple.BossCanBeGrounded = true;
        // Computed on entry as well as per frame so the animator shows the falling pose from the
        // first frame if the boss arrives airborne.
        isFalling = !bossPurple.IsGrounded;
        bossPurple.Anim.SetBool("isFalling", isFalling);
        bossPurple.Anim.SetBool("hub", true);
        // Entering always starts with a solid boss–player collider; LogicUpdate turns it into a
        // trigger on its first frame if the boss is still falling.
        bossPurple.SetBossPlayerColliderShouldBeTriggerTo(false);
        // BossFightLevel is 1-based, so level 1 reads index 0. Unity's float Random.Range can
        // return either bound, e.g. min 1 and max 3 give any duration from 1 to 3 seconds, and the
        // idle arrays need an entry for each level in use.
        var i = DataSingleton.BossFightLevel - 1;
        this.idleLockDuration = Random.Range(bossPurpleData.bossPurpleMinIdleArray[i], bossPurpleData.bossPurpleMaxIdleArray[i]);
        // Decoys get extra handling: an expired decoy leaves the hub at once, and a live one has
        // its idle duration replaced or scaled.
        if (bossPurple.isDecoy)
        {
            // A decoy's lifetime is over once Time.time is at or past SpawnTime +
            // DecoyMaxDuration. Example: spawned at 20 s with a 6 s limit, any hub entry from 26 s
            // on takes this branch instead of idling.
            if (!isExitingState && (Time.time >= bossPurple.SpawnTime + bossPurple.DecoyMaxDuration && bossPurpleSM.CurrentState != bossPurple.BossPurpleDeathState))
            {
                // From fight level 3 an expired decoy is sent to Attack3; at levels 1 and 2 it
                // goes to the death state.
                if (DataSingleton.BossFightLevel >= 3)
                {
                    bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack3);
                }
                else
                {
                    bossPurpleSM.ChangeState(bossPurple.BossPurpleDeathState);
                }
            }
            else
            {
                // A decoy's first idle uses the fixed decoyFirstIdleDuration instead of the random
                // roll, and the flag is cleared so every later idle takes the else branch.
                if (bossPurple.DecoyFirstIdle)
                {
                    bossPurple.DecoyFirstIdle = false;
                    this.idleLockDuration = bossPurpleData.decoyFirstIdleDuration;
                }
                else
                {
                    // Later decoy idles scale the rolled duration. Example: a rolled 2 s with a
                    // multiplier of 0.5 gives 1 s.
                    this.idleLockDuration *= bossPurpleData.decoyIdleLockTimeMultiplier;
                }
            }
        }
        // Runs unconditionally at the end of Enter, including after an early ChangeState above, so
        // randomFactor is freshly rolled on every entry.
        Randomize();
    }

    public override void Exit()
    {
        // This method is called when Boss Purple exits this state.
        base.Exit();
        // Undoes the grounding permission granted in Enter.
        bossPurple.BossCanBeGrounded = false;
        bossPurple.Anim.SetBool("isFalling", false);
        // Clears the animator's falling flag and stops the body, so the next state starts from
        // rest rather than carrying hub motion.
        bossPurple.SetVelocityZero();
    }

    public override void LogicUpdate()
    {
        // Any logic updates that don't require physics calculations should be placed here.
        base.LogicUpdate();
        isFalling = !bossPurple.IsGrounded;
        bossPurple.Anim.SetBool("isFalling", isFalling);
        // While airborne, the boss–player collider becomes a trigger and the sprite moves to the
        // Foreground layer, so the boss does not physically block the player as it drops. The
        // isTrigger test makes each switch happen once per change rather than every frame.
        if (isFalling && !bossPurple.bossPlayerColliderScript.bossPlayerCollider.isTrigger)
        {
            bossPurple.SpriteRenderer.sortingLayerName = "Foreground";
            bossPurple.SetBossPlayerColliderShouldBeTriggerTo(true);
        }
        else if (!isFalling && bossPurple.bossPlayerColliderScript.bossPlayerCollider.isTrigger)
        {
            // On landing only the collider goes back to solid; the sorting layer and order are
            // restored in the grounded block below.
            bossPurple.SetBossPlayerColliderShouldBeTriggerTo(false);
        }
        // While grounded and not being executed, the boss turns toward the player and its sprite
        // returns to the default order and the "Enemy And Platforms" layer. The != checks skip
        // writes when the values already match.
        if (!isFalling && BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted)
        {
            bossPurple.FacePlayer();
            if (bossPurple.SpriteRenderer.sortingOrder != bossPurple.DefaultOrderInLayer)
            {
                bossPurple.SpriteRenderer.sortingOrder = bossPurple.DefaultOrderInLayer;
            }
            if (bossPurple.SpriteRenderer.sortingLayerName != "Enemy And Platforms")
            {
                bossPurple.SpriteRenderer.sortingLayerName = "Enemy And Platforms";
            }
            
        }
        // Releases the lock once the idle time has elapsed; after that the level routine may pick
        // an attack on this same frame.
        if (idleLock && (Time.time >= idleLockStartTime + idleLockDuration))
        {
            idleLock = false;
        }
        // The level routine runs only during a boss fight and not while the boss is being
        // executed. A BossFightLevel outside 1 to 10 would index past the ten-entry array and
        // throw IndexOutOfRangeException.
        if (GameMaster.IsFightingBoss && BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted)
        {
            levelLogics[DataSingleton.BossFightLevel - 1]();
        }
    }

    public override void PhysicsUpdate()
    {
        // Any logic updates that *do* require physics calculations should be placed here.
        base.PhysicsUpdate();
    }

    /// <summary>
    /// Every level routine shares this shape: do nothing while falling, idle-locked or exiting, run
    /// one if/else chain that makes at most one ChangeState, then reroll. At level 1 the main boss
    /// prefers Attack0 when its cooldown check passes and active decoys are below the maximum,
    /// otherwise Attack1; a decoy only ever uses Attack1. If nothing is ready the boss keeps idling
    /// and the chain runs again next frame.
    /// </summary>
    private void LogicUpdateLv1()
    {
        if (!isFalling)
        {
            if (!idleLock)
            {
                if (!isExitingState)
                {
                    // Switch state logic.
                    if (!bossPurple.isDecoy)
                    {
                        // The decoy-count test caps Attack0 at bossPurpleDecoyMaxNumber active
                        // decoys; at the cap the chain falls through to Attack1.
                        if (bossPurple.CheckAttack0Cooldown() && bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    else // Decoy.
                    {
                        if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    // If no branch fired, a new 1–100 roll is drawn, so while the boss waits the
                    // random thresholds are tested against a fresh value every frame rather than
                    // once per visit.
                    if (!isExitingState)
                    {
                        Randomize();
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Level 2 keeps level 1's main-boss choices and gives decoys Attack2 ahead of Attack1.
    /// </summary>
    private void LogicUpdateLv2()
    {
        if (!isFalling)
        {
            if (!idleLock)
            {
                if (!isExitingState)
                {
                    // Switch state logic.
                    if (!bossPurple.isDecoy)
                    {
                        if (bossPurple.CheckAttack0Cooldown() && bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    else // Decoy.
                    {
                        // Example: a roll of 65 with Attack2 ready gives Attack2; a roll of 85, or
                        // Attack2 still on cooldown, falls through to Attack1 if that is ready. If
                        // neither is ready, the next frame's new roll may pass.
                        if (this.randomFactor <= 70 && bossPurple.CheckIfAttack2IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack2);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    if (!isExitingState)
                    {
                        Randomize();
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Level 3 adds the barrel, Attack3, as the decoy's first choice; the main boss still chooses
    /// only between Attack0 and Attack1.
    /// </summary>
    private void LogicUpdateLv3()
    {
        if (!isFalling)
        {
            if (!idleLock)
            {
                if (!isExitingState)
                {
                    // Switch state logic.
                    if (!bossPurple.isDecoy)
                    {
                        if (bossPurple.CheckAttack0Cooldown() && bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    else // Decoy.
                    {
                        // Both the cooldown check and the timestamps written below belong to the
                        // main boss rather than this decoy, so a barrel thrown by one decoy
                        // changes the gate that every decoy reads.
                        if (BossPurple.mainBossPurple.CheckIfAttack3IsOffAddedCooldown() && CheckConditionsToUseBarrel())
                        {
                            // Sets Attack0 off cooldown and starts the short Attack3 cooldown.
                            BossPurple.mainBossPurple.Attack0CooldownStartTime = Time.time - 99;
                            // Both main-boss timestamps are written before ChangeState, so they
                            // already hold the new values when Attack3 starts.
                            BossPurple.mainBossPurple.Attack3ShortCooldownStartTime = Time.time;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack3);
                        }
                        else if (this.randomFactor <= 70 && bossPurple.CheckIfAttack2IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack2);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    if (!isExitingState)
                    {
                        Randomize();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false as soon as one blocking reason is found and true only when none applies; the
    /// level-based reasons read the main boss's cooldowns, not the decoy's.
    /// </summary>
    private bool CheckConditionsToUseBarrel()
    {
        // Checks if the decoy conditions to use Attack3 barrel are met.
        var canUseBarrel = true;
        // The decoy must be at least barrelMinHeightFromTarget above the player's virtual
        // position. Example: player y 2 and minimum 3 need the decoy at y 5 or higher, so a decoy
        // at 4.5 is refused. From level 4, a main-boss CheckAttack5Cooldown that returns true also
        // refuses the barrel, and from level 6 so does CheckAttack6Cooldown.
        if (bossPurple.transform.position.y < bossPurple.Player.playerPositionVirtual.position.y + bossPurpleData.barrelMinHeightFromTarget)
        {
            canUseBarrel = false;
        }
        else if (DataSingleton.BossFightLevel >= 4 && BossPurple.mainBossPurple.CheckAttack5Cooldown())
        {
            canUseBarrel = false;
        }
        else if (DataSingleton.BossFightLevel >= 6 && BossPurple.mainBossPurple.CheckAttack6Cooldown())
        {
            canUseBarrel = false;
        }
        return canUseBarrel;    
    }

    /// <summary>
    /// Level 4 adds Attack5 for the main boss. Priority: a pending Attack5 plan, then Attack0, then
    /// Attack5 itself, then Attack1. The decoy chain is the same as level 3.
    /// </summary>
    private void LogicUpdateLv4()
    {
        if (!isFalling)
        {
            if (!idleLock)
            {
                if (!isExitingState)
                {
                    // Switch state logic.
                    if (!bossPurple.isDecoy)
                    {
                        // A plan set on an earlier visit takes precedence over every cooldown
                        // check below.
                        if (isGoingToUseLittleBombs)
                        {
                            isGoingToUseLittleBombs = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                        }
                        else if (bossPurple.CheckAttack0Cooldown() && bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                        }
                        else if (bossPurple.CheckAttack5Cooldown())
                        {
                            // With Attack5 ready and room for a decoy, the boss goes to Attack0
                            // now and Attack5 on its next hub visit; with decoys at the cap it
                            // goes to Attack5 at once. This path enters Attack0 even though
                            // CheckAttack0Cooldown did not pass in the branch above.
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseLittleBombs = true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                            }
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    else // Decoy.
                    {
                        if (BossPurple.mainBossPurple.CheckIfAttack3IsOffAddedCooldown() && CheckConditionsToUseBarrel())
                        {
                            // Sets Attack0 off cooldown and starts the short Attack3 cooldown.
                            BossPurple.mainBossPurple.Attack0CooldownStartTime = Time.time - 99;
                            BossPurple.mainBossPurple.Attack3ShortCooldownStartTime = Time.time;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack3);
                        }
                        else if (this.randomFactor <= 70 && bossPurple.CheckIfAttack2IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack2);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    if (!isExitingState)
                    {
                        Randomize();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Level 5 puts Attack4 at the top of the main boss's list, ahead even of a pending Attack5
    /// plan; the rest matches level 4.
    /// </summary>
    private void LogicUpdateLv5()
    {
        if (!isFalling)
        {
            if (!idleLock)
            {
                if (!isExitingState)
                {
                    // Switch state logic.
                    if (!bossPurple.isDecoy)
                    {
                        // Attack4 needs its cooldown check to pass and health at or below a share
                        // of the bar maximum. Example: BossMaxHealth 1000 with
                        // arenaTrapStakesHealthMultiplierToUse 0.5 allows it only at 500 health or
                        // less.
                        if (bossPurple.CheckAttack4Cooldown() && bossPurple.BossOrDecoyCurrentHealth <= BossBarScript.BossMaxHealth * bossPurpleData.arenaTrapStakesHealthMultiplierToUse)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack4);
                        }
                        else if (isGoingToUseLittleBombs)
                        {
                            isGoingToUseLittleBombs = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                        }
                        else if (bossPurple.CheckAttack0Cooldown() && bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                        }
                        else if (bossPurple.CheckAttack5Cooldown())
                        {
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber) 
                            {
                                isGoingToUseLittleBombs = true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                            }
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    else // Decoy.
                    {
                        if (BossPurple.mainBossPurple.CheckIfAttack3IsOffAddedCooldown() && CheckConditionsToUseBarrel())
                        {
                            // Sets Attack0 off cooldown and starts the short Attack3 cooldown.
                            BossPurple.mainBossPurple.Attack0CooldownStartTime = Time.time - 99;
                            BossPurple.mainBossPurple.Attack3ShortCooldownStartTime = Time.time;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack3);
                        }
                        else if (this.randomFactor <= 70 && bossPurple.CheckIfAttack2IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack2);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    if (!isExitingState)
                    {
                        Randomize();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Level 6 adds Attack6 for the main boss. Its pending flag is served before the Attack5 flag,
    /// and its readiness check comes before Attack5's, so when both are ready Attack6 is planned
    /// first.
    /// </summary>
    private void LogicUpdateLv6()
    {
        if (!isFalling)
        {
            if (!idleLock)
            {
                if (!isExitingState)
                {
                    // Switch state logic.
                    if (!bossPurple.isDecoy)
                    {
                        if (bossPurple.CheckAttack4Cooldown() && bossPurple.BossOrDecoyCurrentHealth <= BossBarScript.BossMaxHealth * bossPurpleData.arenaTrapStakesHealthMultiplierToUse)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack4);
                        }
                        else if (isGoingToUseAcrobatics)
                        {
                            // The flag is cleared as it is used, so each plan fires once; the
                            // else-if chain also means at most one plan is set per pass.
                            isGoingToUseAcrobatics = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack6);
                        }
                        else if (isGoingToUseLittleBombs)
                        {
                            isGoingToUseLittleBombs = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                        }
                        else if (bossPurple.CheckAttack0Cooldown() && bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                        }
                        else if (bossPurple.CheckAttack6Cooldown())
                        {
                            // Same detour as Attack5: with room for another decoy the boss goes to
                            // Attack0 and keeps Attack6 for its next visit; at the cap it goes to
                            // Attack6 directly.
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseAcrobatics= true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack6);
                            }
                        }
                        else if (bossPurple.CheckAttack5Cooldown())
                        {
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseLittleBombs = true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                            }
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    else // Decoy.
                    {
                        if (BossPurple.mainBossPurple.CheckIfAttack3IsOffAddedCooldown() && CheckConditionsToUseBarrel())
                        {
                            // Sets Attack0 off cooldown and starts the short Attack3 cooldown.
                            BossPurple.mainBossPurple.Attack0CooldownStartTime = Time.time - 99;
                            BossPurple.mainBossPurple.Attack3ShortCooldownStartTime = Time.time;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack3);
                        }
                        else if (this.randomFactor <= 70 && bossPurple.CheckIfAttack2IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack2);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    if (!isExitingState)
                    {
                        Randomize();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Level 7 leaves the main boss as at level 6 and adds Attack7 to the decoy chain, between the
    /// barrel and Attack2.
    /// </summary>
    private void LogicUpdateLv7()
    {
        if (!isFalling)
        {
            if (!idleLock)
            {
                if (!isExitingState)
                {
                    // Switch state logic.
                    if (!bossPurple.isDecoy)
                    {
                        if (bossPurple.CheckAttack4Cooldown() && bossPurple.BossOrDecoyCurrentHealth <= BossBarScript.BossMaxHealth * bossPurpleData.arenaTrapStakesHealthMultiplierToUse)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack4);
                        }
                        else if (isGoingToUseAcrobatics)
                        {
                            isGoingToUseAcrobatics = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack6);
                        }
                        else if (isGoingToUseLittleBombs)
                        {
                            isGoingToUseLittleBombs = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                        }
                        else if (bossPurple.CheckAttack0Cooldown() && bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                        }
                        else if (bossPurple.CheckAttack6Cooldown())
                        {
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseAcrobatics= true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack6);
                            }
                        }
                        else if (bossPurple.CheckAttack5Cooldown())
                        {
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseLittleBombs = true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                            }
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    else // Decoy.
                    {
                        if (BossPurple.mainBossPurple.CheckIfAttack3IsOffAddedCooldown() && CheckConditionsToUseBarrel())
                        {
                            // Sets Attack0 off cooldown and starts the short Attack3 cooldown.
                            BossPurple.mainBossPurple.Attack0CooldownStartTime = Time.time - 99;
                            BossPurple.mainBossPurple.Attack3ShortCooldownStartTime = Time.time;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack3);
                        }
                        else if (bossPurple.CheckIfAttack7IsOffAddedCooldown() && this.randomFactor > 50)
                        {
                            // Example traces: roll 60 with Attack7 ready gives Attack7; roll 40
                            // skips Attack7 and can take Attack2, since 40 <= 70; roll 80 with
                            // Attack7 on cooldown fails both checks and falls to Attack1. Only
                            // rolls from 51 to 70 can reach either Attack7 or Attack2, depending
                            // on Attack7's cooldown.
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack7);
                        }
                        else if (this.randomFactor <= 70 && bossPurple.CheckIfAttack2IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack2);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    if (!isExitingState)
                    {
                        Randomize();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Level 8 adds Attack9 for the main boss, placed after the pending plans and Attack4 but
    /// before Attack0.
    /// </summary>
    private void LogicUpdateLv8()
    {
        if (!isFalling)
        {
            if (!idleLock)
            {
                if (!isExitingState)
                {
                    // Switch state logic.
                    if (!bossPurple.isDecoy)
                    {
                        if (bossPurple.CheckAttack4Cooldown() && bossPurple.BossOrDecoyCurrentHealth <= BossBarScript.BossMaxHealth * bossPurpleData.arenaTrapStakesHealthMultiplierToUse)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack4);
                        }
                        else if (isGoingToUseAcrobatics)
                        {
                            isGoingToUseAcrobatics = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack6);
                        }
                        else if (isGoingToUseLittleBombs)
                        {
                            isGoingToUseLittleBombs = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                        }
                        else if (bossPurple.CheckMegaCrusherCooldown() && bossPurple.BossPurpleAttack9.ReturnTargetMegaCrusherZone(bossPurple.transform) != bossPurple.BossPurpleAttack9.ReturnTargetMegaCrusherZone(GameMaster.CurrentTargetForEnemiesList[0]))
                        {
                            // Attack9 is chosen only when CheckMegaCrusherCooldown passes and
                            // ReturnTargetMegaCrusherZone gives different values for the boss's
                            // transform and the first enemy target. It reads
                            // CurrentTargetForEnemiesList[0], so that list needs at least one
                            // entry whenever this check runs.
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack9);
                        }
                        else if (bossPurple.CheckAttack0Cooldown() && bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                        }
                        else if (bossPurple.CheckAttack6Cooldown())
                        {
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseAcrobatics= true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack6);
                            }
                        }
                        else if (bossPurple.CheckAttack5Cooldown())
                        {
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseLittleBombs = true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                            }
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    else // Decoy.
                    {
                        if (BossPurple.mainBossPurple.CheckIfAttack3IsOffAddedCooldown() && CheckConditionsToUseBarrel())
                        {
                            // Sets Attack0 off cooldown and starts the short Attack3 cooldown.
                            BossPurple.mainBossPurple.Attack0CooldownStartTime = Time.time - 99;
                            BossPurple.mainBossPurple.Attack3ShortCooldownStartTime = Time.time;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack3);
                        }
                        else if (bossPurple.CheckIfAttack7IsOffAddedCooldown() && this.randomFactor > 50)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack7);
                        }
                        else if (this.randomFactor <= 70 && bossPurple.CheckIfAttack2IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack2);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    if (!isExitingState)
                    {
                        Randomize();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Level 9 keeps level 8's main-boss list and gives decoys Attack8, checked after the barrel
    /// and before Attack7.
    /// </summary>
    private void LogicUpdateLv9()
    {
        if (!isFalling)
        {
            if (!idleLock)
            {
                if (!isExitingState)
                {
                    // Switch state logic.
                    if (!bossPurple.isDecoy)
                    {
                        if (bossPurple.CheckAttack4Cooldown() && bossPurple.BossOrDecoyCurrentHealth <= BossBarScript.BossMaxHealth * bossPurpleData.arenaTrapStakesHealthMultiplierToUse)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack4);
                        }
                        else if (isGoingToUseAcrobatics)
                        {
                            isGoingToUseAcrobatics = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack6);
                        }
                        else if (isGoingToUseLittleBombs)
                        {
                            isGoingToUseLittleBombs = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                        }
                        else if (bossPurple.CheckMegaCrusherCooldown() && bossPurple.BossPurpleAttack9.ReturnTargetMegaCrusherZone(bossPurple.transform) != bossPurple.BossPurpleAttack9.ReturnTargetMegaCrusherZone(GameMaster.CurrentTargetForEnemiesList[0]))
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack9);
                        }
                        else if (bossPurple.CheckAttack0Cooldown() && bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                        }
                        else if (bossPurple.CheckAttack6Cooldown())
                        {
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseAcrobatics= true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack6);
                            }
                        }
                        else if (bossPurple.CheckAttack5Cooldown())
                        {
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseLittleBombs = true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                            }
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    else // Decoy.
                    {
                        if (BossPurple.mainBossPurple.CheckIfAttack3IsOffAddedCooldown() && CheckConditionsToUseBarrel())
                        {
                            // Sets Attack0 off cooldown and starts the short Attack3 cooldown.
                            BossPurple.mainBossPurple.Attack0CooldownStartTime = Time.time - 99;
                            BossPurple.mainBossPurple.Attack3ShortCooldownStartTime = Time.time;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack3);
                        }
                        else if (this.randomFactor <= 80 && bossPurple.CheckIfAttack8IsOffAddedCooldown() && System.Math.Abs(bossPurple.transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) <= bossPurpleData.elephantGunOffsetsFromTargetToUse.x && System.Math.Abs(bossPurple.transform.position.y - GameMaster.CurrentTargetForEnemiesList[0].position.y) <= bossPurpleData.elephantGunOffsetsFromTargetToUse.y && (GameMaster.playerStaticRef.IsGrounded || (GameMaster.playerStaticRef.transform.position.y > bossPurple.transform.position.y && GameMaster.playerStaticRef.rb.velocity.y < -0.1f) || (GameMaster.playerStaticRef.transform.position.y < bossPurple.transform.position.y && (GameMaster.playerStaticRef.rb.velocity.y > 0.1f || (GameMaster.playerStaticRef.LedgeGrabState.isLedgeGrabbing && System.Math.Abs(bossPurple.transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) >= 1.7f)))))
                        {
                            // Attack8 needs a roll of 80 or less, its cooldown check, and the
                            // first target within elephantGunOffsetsFromTargetToUse on each axis.
                            // The player must also be grounded, above the decoy and falling faster
                            // than 0.1, or below it and either rising faster than 0.1 or ledge
                            // grabbing at least 1.7 units away horizontally. Example: offsets (5,
                            // 3), decoy at (2, 4), target at (4, 3) give gaps 2 and 1, both
                            // within; an airborne player above with y velocity -2 then qualifies.
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack8);
                        }
                        else if (bossPurple.CheckIfAttack7IsOffAddedCooldown() && this.randomFactor > 50)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack7);
                        }
                        else if (this.randomFactor <= 70 && bossPurple.CheckIfAttack2IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack2);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    if (!isExitingState)
                    {
                        Randomize();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Level 10's main-boss list drops the Attack4 health check and starts with the pending Attack6
    /// and Attack5 plans; the decoy chain matches level 9.
    /// </summary>
    private void LogicUpdateLv10()
    {
        if (!isFalling)
        {
            if (!idleLock)
            {
                if (!isExitingState)
                {
                    // Switch state logic.
                    if (!bossPurple.isDecoy)
                    {
                        if (isGoingToUseAcrobatics)
                        {
                            isGoingToUseAcrobatics = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack6);
                        }
                        else if (isGoingToUseLittleBombs)
                        {
                            isGoingToUseLittleBombs = false;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                        }
                        else if (bossPurple.CheckMegaCrusherCooldown() && bossPurple.BossPurpleAttack9.ReturnTargetMegaCrusherZone(bossPurple.transform) != bossPurple.BossPurpleAttack9.ReturnTargetMegaCrusherZone(GameMaster.CurrentTargetForEnemiesList[0]))
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack9);
                        }
                        else if (bossPurple.CheckAttack0Cooldown() && bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                        }
                        else if (bossPurple.CheckAttack6Cooldown())
                        {
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseAcrobatics= true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack6);
                            }
                        }
                        else if (bossPurple.CheckAttack5Cooldown())
                        {
                            if (bossPurple.NumberOfActiveDecoys < bossPurpleData.bossPurpleDecoyMaxNumber)
                            {
                                isGoingToUseLittleBombs = true;
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack0);
                            }
                            else
                            {
                                bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack5);
                            }
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    else // Decoy.
                    {
                        if (BossPurple.mainBossPurple.CheckIfAttack3IsOffAddedCooldown() && CheckConditionsToUseBarrel())
                        {
                            // Sets Attack0 off cooldown and starts the short Attack3 cooldown.
                            BossPurple.mainBossPurple.Attack0CooldownStartTime = Time.time - 99;
                            BossPurple.mainBossPurple.Attack3ShortCooldownStartTime = Time.time;
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack3);
                        }
                        else if (this.randomFactor <= 80 && bossPurple.CheckIfAttack8IsOffAddedCooldown() && System.Math.Abs(bossPurple.transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) <= bossPurpleData.elephantGunOffsetsFromTargetToUse.x && System.Math.Abs(bossPurple.transform.position.y - GameMaster.CurrentTargetForEnemiesList[0].position.y) <= bossPurpleData.elephantGunOffsetsFromTargetToUse.y && (GameMaster.playerStaticRef.IsGrounded || (GameMaster.playerStaticRef.transform.position.y > bossPurple.transform.position.y && GameMaster.playerStaticRef.rb.velocity.y < -0.1f) || (GameMaster.playerStaticRef.transform.position.y < bossPurple.transform.position.y && (GameMaster.playerStaticRef.rb.velocity.y > 0.1f || (GameMaster.playerStaticRef.LedgeGrabState.isLedgeGrabbing && System.Math.Abs(bossPurple.transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) >= 1.7f)))))
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack8);
                        }
                        else if (bossPurple.CheckIfAttack7IsOffAddedCooldown() && this.randomFactor > 50)
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack7);
                        }
                        else if (this.randomFactor <= 70 && bossPurple.CheckIfAttack2IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack2);
                        }
                        else if (bossPurple.CheckIfAttack1IsOffAddedCooldown())
                        {
                            bossPurpleSM.ChangeState(bossPurple.BossPurpleAttack1);
                        }
                    }
                    if (!isExitingState)
                    {
                        // Same reroll as the other levels: no transition this frame means a new
                        // roll for the next check.
                        Randomize();
                    }
                }
            }
        }
    }

    public override void AnimationActionTrigger()
    {
        // This method is called after the animation is finished.
        base.AnimationActionTrigger();
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so this yields 1 to 100 inclusive
    /// with equal chance; every threshold in the level routines is written against that range.
    /// </summary>
    private void Randomize()
    {
        this.randomFactor = Random.Range(1, 101);
    }
}
