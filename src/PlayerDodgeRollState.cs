/*
 * Performs a dodge roll whose phases are keyed to animation trigger events counted by
 * `triggerCount`. Trigger 0 makes the player unhittable. Trigger 1 starts movement, sets the roll
 * gravity and spawns smoke or water. Trigger 2 spawns a ring effect, trigger 3 restores
 * hittability, and trigger 4 may leave landing smoke. `PhysicsUpdate` drives horizontal speed from
 * a curve until the animation finishes. `LogicUpdate` allows cancelling into air, shield or jump
 * before movement starts, and after the last trigger it switches to the in-air state if the ground
 * is gone. The static flags are shared with other code; `quickDodge` must be set before `Enter`,
 * and `Exit` clears every flag.
 */
using UnityEngine;

public class PlayerDodgeRollState : PlayerSkillState
{
    /// <summary>
    /// Read in `Enter` to choose the animation variant and to skip the start sound; `Exit` clears
    /// it, so each quick dodge must set it again.
    /// </summary>
    public static bool quickDodge;
    /// <summary>
    /// True from the movement trigger (1) until trigger 3, and also cleared in `Exit`.
    /// </summary>
    public static bool canReadyScythe;
    public static bool playerIsMoving;

    /// <summary>
    /// Counts the animation triggers handled since `Enter`; it is not advanced while the state is
    /// exiting.
    /// </summary>
    private int triggerCount;
    /// <summary>
    /// Elapsed roll time scaled by the global speed multiplier; it is used as the input to the
    /// speed curve.
    /// </summary>
    private float curveTime;
    private float speedMultiplier;

    /// <summary>
    /// True from `Enter` until the movement trigger fires.
    /// </summary>
    public bool dodgeStart;
    public PlayerDodgeRollState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
        // Ignores triggers that arrive while the state is exiting, so no effects or hit flags
        // change after a transition has begun.
        if (!PlayerState.isExitingState)
        {
            if (triggerCount == 0)
            {
                player.SetCanTakeHitTo(false);
            }
            else if (triggerCount == 1)
            {
                dodgeStart = false;
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerDodgeMove, player.playerPositionVirtual.transform.position);
                playerIsMoving = true;
                canReadyScythe = true;
                player.rb.gravityScale = playerData.dodgeRollGravity;

                Vector2 spawnPos = new Vector2(player.rb.transform.position.x + playerData.vFXdodgeSmokeOffset.x * player.FacingDirection,
                    player.rb.transform.position.y + playerData.vFXdodgeSmokeOffset.y);
                // When the global surface parameter equals 2, the water effect is spawned instead
                // of smoke.
                if (AudioSingletonScript.Instance.CheckGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString) != 2)
                {
                    player.ActivateObjectFromPool(playerData.vFXdodgeSmoke, spawnPos,
                        Quaternion.Euler(0, player.transform.rotation.eulerAngles.y, 0));
                }
                else
                {
                    player.ActivateObjectFromPool(playerData.vFXdodgeWater, spawnPos,
                        Quaternion.Euler(0, player.transform.rotation.eulerAngles.y, 0));
                }
            }
            else if (triggerCount == 2)
            {
                Vector2 spawnPos = new Vector2(player.playerPositionVirtual.position.x + playerData.vFXdodgeRingOffset.x * player.FacingDirection,
                    player.playerPositionVirtual.position.y + playerData.vFXdodgeRingOffset.y);
                player.ActivateObjectFromPool(playerData.vFXdodgeRing, spawnPos,
                    Quaternion.Euler(0, player.transform.rotation.eulerAngles.y, 0));
            }
            else if (triggerCount == 3)
            {
                player.SetCanTakeHitTo(true);
                canReadyScythe = false;
            }
            else if (triggerCount == 4)
            {
                // Landing smoke needs ground under the player and a surface parameter other than
                // 2, the same test that chose smoke over water at trigger 1.
                if (player.IsGrounded && AudioSingletonScript.Instance.CheckGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString) != 2)
                {
                    player.InstantiateSmokeAfterDodge();
                }
            }
            // The increment happens after the branch, so the value tested here is the trigger's
            // index starting from 0.
            triggerCount++;
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        //This goes into the state's animator and tells it if the dodge is quick or not
        player.anim.SetBool("quickDodge", quickDodge);
        base.Enter();

        player.InputHandler.ResetCurrentChargeTime();
        player.InterruptScytheReady(false);
        if (!quickDodge)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerDodgeStart, player.playerPositionVirtual.transform.position);
        }

        // Boss collision detection stays off for the whole roll; `Exit` turns it back on.
        player.SetPlayerDetectBossCollisionTo(false);

        curveTime = 0;
        speedMultiplier = 0;
        dodgeStart = true;
        triggerCount = 0;
    }

    public override void Exit()
    {
        // These flags are cleared before `base.Exit` so they hold for any exit path, including a
        // cancel before the roll finished.
        canReadyScythe = false;
        playerIsMoving = false;
        dodgeStart = false;
        player.SetPlayerDetectBossCollisionTo(true);
        player.GravityReset();
        quickDodge = false;
        player.SetCanTakeHitTo(true);
        // A movement boost is granted only when the roll ends in the air.
        player.SetBasicMovementBoostTo(!player.IsGrounded);
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!PlayerState.isExitingState)
        {
            // The cancel window lasts from entry until the movement trigger (index 1) has been
            // handled and the count becomes 2.
            if (triggerCount <= 1)
            {
                // Set to false whenever a state change was already requested this frame, so the
                // jump and flip branch below cannot request a second one.
                bool shouldChangeState = true;

                if (!player.IsGrounded)
                {
                    stateMachine.ChangeState(player.InAirState);
                    shouldChangeState = false;
                }
                else
                {
                    // Shielding needs energy above 0. With no energy, the shield input is consumed
                    // and the unavailable effect plays, and the roll then goes on to the jump
                    // check.
                    if (player.InputHandler.ShieldInput && !player.PetalsBorrowedTimeIsActive)
                    {
                        if (player.CurrentShieldEnergy > 0)
                        {
                            // The dodge input is cleared before switching, so it cannot start
                            // another roll from the shield state.
                            player.InputHandler.SetDodgeRollInputToFalse();
                            stateMachine.ChangeState(player.ShieldState);
                            shouldChangeState = false;
                        }
                        else
                        {
                            player.InputHandler.SetShieldInputToFalse();
                            player.PlaySkillNotAvailableEffect(DataSingleton.Kami.ORANGE);
                        }
                    }
                }

                if (shouldChangeState)
                {
                    if (player.InputHandler.JumpInput)
                    {
                        // Dropping through happens only if the platform collider is not already a
                        // trigger; otherwise the jump input leads to a normal jump.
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
                    else
                    {
                        player.CheckIfShouldFlip(player.Xinput);
                    }
                }
            }
            else if (triggerCount >= 5)
            {
                if (!player.IsGrounded)
                {
                    player.SetBasicMovementBoostTo(true);
                    stateMachine.ChangeState(player.InAirState);
                }
            }
        }

    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (!isAnimationFinished)
        {
            curveTime += Time.deltaTime * player.PlayerCurrentGlobalSpeedMultiplier;
            // The global multiplier is applied twice: once to how fast the curve is read and once
            // to the speed. For example, curve value 0.5, multiplier 1, dodgeRollSpeed 10 and
            // facing -1 give an X velocity of -5.
            speedMultiplier = playerData.NEWdodgeRollCurve.Evaluate(curveTime) * player.PlayerCurrentGlobalSpeedMultiplier;
            player.SetVelocityX(playerData.dodgeRollSpeed * speedMultiplier * player.FacingDirection);
        }
    }
}
