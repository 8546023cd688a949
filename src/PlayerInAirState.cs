/*
 * Runs each airborne frame as a priority chain. Landing is tested first, then the air dash, and
 * only if neither changed state does the chain of skills, stomp, jumps, ledge grab, attack and
 * wall slide run, where the first matching branch makes the frame's only state change. The
 * otherChecks flag carries that decision between the two blocks, while PhysicsUpdate applies
 * horizontal steering separately on each physics step.
 */
using UnityEngine;

/// <summary>
/// Airborne after a jump, a fall or a skill: steers with the basic movement, lands into run or soft
/// land, and starts the moves that the air allows, in the order the air attack checks them.
/// </summary>
public class PlayerInAirState : PlayerState
{
    public PlayerInAirState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // This is checked after base.LogicUpdate, so when that call has set isExitingState, this
        // frame makes no further transition.
        if (!isExitingState)
        {
            // Only a downward velocity counts as falling; at the top of a jump, where y is exactly
            // 0, the fall flag stays false.
            player.anim.SetBool("fall", player.rb.velocity.y < 0f);

            // Read once per frame. With gameplay inputs off, only landing, head stomp, ledge grab,
            // wall slide and flipping can still happen.
            bool inputsAreActive = GameMaster.GameplayInputsAreActive;
            // Set to false after a landing or a dash so the chain below cannot request a second
            // state change in the same frame.
            bool otherChecks = true;

            if (player.IsGrounded)
            {
                // The landing sound plays whichever of the two landing states follows.
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerLanding, player.playerPositionVirtual.position);
                // Landing while moving keeps the run going; otherwise the landing plays out.
                if (player.Xinput != 0)
                {
                    stateMachine.ChangeState(player.RunState);
                }
                else
                {
                    stateMachine.ChangeState(player.SoftLandState);
                }
                otherChecks = false;
            }
            else if (inputsAreActive && DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.YELLOW) && player.InputHandler.DodgeRollInput && !player.PetalsBorrowedTimeIsActive)
            {
                if (player.PlayerHasBlinkReady)
                {
                    stateMachine.ChangeState(player.DashState);
                    otherChecks = false;
                }
                else if (player.rb.velocity.y >= 0f || !player.CheckIfNearGround())
                {
                    player.PlaySkillNotAvailableEffect(DataSingleton.Kami.YELLOW);
                }
            }

            if (otherChecks)
            {
                if (inputsAreActive && DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PURPLE) && !player.InputHandler.IsHoldingBasicAttackInput && player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.purple)
                {
                    player.InputHandler.ResetCurrentChargeTime();
                    stateMachine.ChangeState(player.DecoyState);
                }
                else if (inputsAreActive && DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN) && !player.InputHandler.IsHoldingBasicAttackInput && player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.cyan)
                {
                    player.InputHandler.ResetCurrentChargeTime();
                    stateMachine.ChangeState(player.BowState);
                }
                else if (inputsAreActive && DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BROWN) && player.InputHandler.JumpInput && player.InputHandler.DownModifierInput && Time.time >= player.TimeOfLastJump + playerData.playerSlamData.slamMinDelayFromLastJump && !player.PetalsBorrowedTimeIsActive)
                {
                    stateMachine.ChangeState(player.ImpactState);
                }
                else if (player.ShouldHeadStomp)
                {
                    stateMachine.ChangeState(player.HeadStompState);
                }
                // Coyote time: a fall that did not start with a jump or a skill can still jump for
                // a moment.
                else if (inputsAreActive && player.InputHandler.JumpInput && !player.JustJumped && Time.time <= startTime + playerData.coyoteTime)
                {
                    stateMachine.ChangeState(player.JumpState);
                }
                else if (inputsAreActive && player.InputHandler.JumpInput && player.CheckIfCanWallJump())
                {
                    stateMachine.ChangeState(player.WallJumpState);
                }
                else if (player.VerifyIfShouldLedgeGrab())
                {
                    // The detected position and the corner are stored before ChangeState so they
                    // are already in place when the ledge grab state starts.
                    player.LedgeGrabState.SetDetectedPosition(player.transform.position);
                    PlayerLedgeGrabState.cornerPosition = player.DetermineCornerPosition();
                    stateMachine.ChangeState(player.LedgeGrabState);
                }
                else if (inputsAreActive && player.InputHandler.BasicAttackInput)
                {
                    // Both attack states are marked airborne before one is chosen, so neither
                    // keeps a grounded flag left over from an earlier ground attack.
                    player.BasicAttackState.groundedAttack = false;
                    player.ScytheState.groundedAttack = false;
                    if (player.PlayerHasScytheReady)
                    {
                        stateMachine.ChangeState(player.ScytheState);
                    }
                    else
                    {
                        stateMachine.ChangeState(player.BasicAttackState);
                    }
                }
                // Same wall slide entry as the air attack: falling, stopped against the wall being
                // faced, and pressing toward it.
                else if (player.CheckIfCanWallSlide() && player.rb.velocity.y < 0.1f && Mathf.Abs(player.rb.velocity.x) < 0.01f && !player.CheckIfInputWrongSide(player.Xinput)
                    && (player.CheckIfNearWallLeft(false) && player.FacingDirection == -1 || player.CheckIfNearWallRight(false) && player.FacingDirection == 1) && player.Xinput != 0)
                {
                    stateMachine.ChangeState(player.WallSlideState);
                }
                else if (!player.isDecelerating)
                {
                    // Flipping happens only when no branch above matched and the player is not
                    // decelerating.
                    player.CheckIfShouldFlip(player.Xinput);
                }
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // Steering is skipped while a variable knockback or a boss-collider push is active, so the
        // player's input does not act against them.
        if (!player.IsSufferingVariableKnockback && !player.IsBeingPushedFromBossCollider)
        {
            player.BasicMovementPsychicsUpdate(player.Xinput, playerData.runSpeedMultiplier);
        }
    }
}
