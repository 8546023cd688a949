/*
 * Shared ground behaviour for player states: each frame LogicUpdate picks the next state by a
 * fixed priority, and Enter resets per-landing flags. Leaving the ground sends the player to the
 * in-air state. Otherwise dodge and shield are checked first, then released charged skills, jump
 * or drop-through, attacks, crouch, run and idle. The ground, hurt and exit checks come before any
 * input is read. The method ends by running the base after-update step.
 */
using UnityEngine;
using static Player;

public class PlayerGroundedState : PlayerState
{
    public PlayerGroundedState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        // Each return to a grounded state lets the input handler begin a new charge and clears the
        // jumped flag.
        player.InputHandler.SetCanStartToChargeToBoolean(true);
        player.JustJumped = false;

        //if te current attack combo is on-goign, then reset it back to the first attack combo state
        if ((int)player.CurrentBasicCombo > 3)
        {
            // Any combo value above 3 is reset to the first combo step here, so a landing breaks
            // an ongoing combo.
            player.CurrentBasicCombo = Player.PlayerBasicAttackModifier.neutral_1;
        }
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        // Nothing is chosen while the player is in the hurt state or this state is already
        // exiting, so a change made elsewhere this frame is not overridden.
        if (stateMachine.CurrentState != player.HurtState && !isExitingState)
        {
            if (player.IsGrounded)
            {
                // This flag starts true and is cleared only when a dodge or shield state is
                // entered. A shield press with no energy leaves it true, so jump, attack and the
                // other inputs can still act in the same frame.
                bool otherInputIsActuatedThisFrame = true;
                if (GameMaster.GameplayInputsAreActive && player.InputHandler.DodgeRollInput)
                {
                    // Dodging from a crouch sets the dodge state's static quick-dodge flag before
                    // the change.
                    if(PlayerCrouchState.isCrouched)
                    {
                        PlayerDodgeRollState.quickDodge = true;
                    }
                    stateMachine.ChangeState(player.DodgeRollState);
                    otherInputIsActuatedThisFrame = false;
                }
                else if (GameMaster.GameplayInputsAreActive && player.InputHandler.ShieldInput && player.PetalsBorrowedTimeIsActive == false)
                {
                    // With no shield energy, the shield input is cleared so it does not retrigger
                    // every frame, and the orange not-available effect plays.
                    if (player.CurrentShieldEnergy > 0)
                    {
                        stateMachine.ChangeState(player.ShieldState);
                        otherInputIsActuatedThisFrame = false;
                    }
                    else
                    {
                        player.InputHandler.SetShieldInputToFalse();
                        player.PlaySkillNotAvailableEffect(DataSingleton.Kami.ORANGE);
                    }
                }

                if (otherInputIsActuatedThisFrame)
                {
                    // A charged skill starts only once the basic attack button is released and the
                    // stored charged skill matches. The charge time is reset before the change so
                    // the next charge starts from zero.
                    if (GameMaster.GameplayInputsAreActive && DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PURPLE) && player.InputHandler.IsHoldingBasicAttackInput == false && player.PlayerCurrentChargedSkill == PlayerChargedSkills.purple)
                    {
                        player.InputHandler.ResetCurrentChargeTime();
                        stateMachine.ChangeState(player.DecoyState);
                    }
                    else if (GameMaster.GameplayInputsAreActive && DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN) && player.InputHandler.IsHoldingBasicAttackInput == false && player.PlayerCurrentChargedSkill == PlayerChargedSkills.cyan)
                    {
                        player.InputHandler.ResetCurrentChargeTime();
                        stateMachine.ChangeState(player.BowState);
                    }
                    else if (GameMaster.GameplayInputsAreActive && player.InputHandler.JumpInput)
                    {
                        // Dropping through needs the drop-down input, the platform trigger and a
                        // platform collider that is not already a trigger. The jump input is
                        // cleared, and the state changes to in-air rather than jump.
                        if (player.InputHandler.DropDownPlatformInput && player.IsOnDropDownPlatformTrigger && !DropDownPlatformScript.CheckIfPlatformColliderIsTrigger())
                        {
                            player.DropDownOnPlatform();
                            player.InputHandler.SetJumpInputToFalse();
                            player.StateMachine.ChangeState(player.InAirState);
                        }
                        else
                        {

                            stateMachine.ChangeState(player.JumpState);
                        }
                    }
                    else if (GameMaster.GameplayInputsAreActive && player.InputHandler.BasicAttackInput)
                    {
                        // Both attack states are marked as grounded before either may be entered.
                        player.BasicAttackState.groundedAttack = true;
                        player.ScytheState.groundedAttack = true;
                        if (player.PlayerHasScytheReady)
                        {
                            // With the scythe ready, the spear needs down held, blue unlocked and
                            // full charges. While borrowed time is active a basic attack is done
                            // instead, and any other case uses the scythe.
                            if (player.InputHandler.DownModifierInput && DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BLUE) && player.SpearCurrentCharges >= playerData.playerSpearData.spearMaxChargesAmount)
                            {
                                if (player.PetalsBorrowedTimeIsActive == false)
                                {
                                    stateMachine.ChangeState(player.SpearState);
                                }
                                else
                                {
                                    stateMachine.ChangeState(player.BasicAttackState);
                                }
                            }
                            else
                            {
                                stateMachine.ChangeState(player.ScytheState);
                            }
                        } else
                        {
                            if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BLUE) && player.InputHandler.DownModifierInput && player.PetalsBorrowedTimeIsActive == false)
                            {
                                // For example, with a maximum of 3 and 2 current charges, the blue
                                // not-available effect plays and a basic attack is done instead.
                                if (player.SpearCurrentCharges >= playerData.playerSpearData.spearMaxChargesAmount)
                                {
                                    stateMachine.ChangeState(player.SpearState);
                                }
                                else
                                {
                                    player.PlaySkillNotAvailableEffect(DataSingleton.Kami.BLUE);
                                    stateMachine.ChangeState(player.BasicAttackState);
                                }
                            }
                            else
                            {
                                stateMachine.ChangeState(player.BasicAttackState);
                            }
                        }
                    }
                    else if (GameMaster.GameplayInputsAreActive && DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.GREEN) && player.InputHandler.DownModifierInput && Mathf.Abs(player.CurrentGlobalPushSpeed) < playerData.globalPushMinSpeedForAnimation)
                    {
                        if (stateMachine.CurrentState != player.CrouchState)
                        {
                            stateMachine.ChangeState(player.CrouchState);
                        }
                    }
                    else if (player.Xinput != 0 && stateMachine.CurrentState != player.RunState && !player.IsBeingPushedFromBossCollider)
                    {
                        player.CheckIfShouldFlip(player.Xinput);
                        player.ResetBasicMovementVariables();
                        stateMachine.ChangeState(player.RunState);
                    }
                    else if (stateMachine.CurrentState != player.IdleState && stateMachine.CurrentState != player.SoftLandState && player.Xinput == 0)
                    {
                        player.SetBasicMovementBoostTo(false);
                        // The run modifier parameter is set to 3 and the movement boost is turned
                        // off before entering idle. The soft land state is excluded so it can
                        // finish.
                        player.anim.SetInteger("runModifier", 3);
                        stateMachine.ChangeState(player.IdleState);
                    }
                }
            }
            else
            {
                stateMachine.ChangeState(player.InAirState);
            }
        }

        // This calls PlayerState's version directly, so a subclass override of AfterUpdate is not
        // run from here.
        base.AfterUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
