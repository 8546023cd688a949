/*
 * Handles running on the ground. Enter resets the run animation and uses up a stored movement
 * boost when the input points the way the player faces. LogicUpdate turns the player around once
 * its velocity matches the push speed and the input is reversed; otherwise it picks the run
 * animation from the acceleration multiplier. PhysicsUpdate applies movement unless a boss push or
 * knockback is active. Each AnimationTrigger plays a footstep, and on water spawns a splash. Exit
 * stores a boost when leaving at high speed.
 */
using UnityEngine;

public class PlayerRunState : PlayerGroundedState
{
    /// <summary>
    /// Set to true on Enter and on each turn around; not read in this state.
    /// </summary>
    public bool CanSmoke { get; set; }

    public PlayerRunState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
        AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerStep, player.playerPositionVirtual.position);
        // A surface parameter of exactly 2 adds a water splash to the footstep.
        if (AudioSingletonScript.Instance.CheckGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString) == 2f)
        {
            // The x offset is multiplied by FacingDirection, so the splash stays on the same side
            // relative to the facing.
            Vector2 positionToInstantiate = new Vector2(player.groundCheck.position.x + (playerData.waterSplashRunOffset.x * player.FacingDirection),
                player.groundCheck.position.y + playerData.waterSplashRunOffset.y);
            player.ActivateObjectFromPool(playerData.waterSplashRun, positionToInstantiate, Quaternion.Euler(0f, player.transform.rotation.eulerAngles.y, 0f));
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        player.anim.SetInteger("runModifier", 0);
        player.isDecelerating = false;
        CanSmoke = true;

        // The boost is used up only when the input is not on the wrong side; otherwise it is kept.
        if (player.BasicMovementBoost && !player.CheckIfInputWrongSide(player.Xinput))
            player.ConsumeBasicMovementBoost();
    }

    public override void Exit()
    {
    
        // Example: a base speed of 8 and a high multiplier of 1.5 give a threshold of 12, so
        // leaving at a horizontal speed of 13 stores a boost for the next state.
        if (Mathf.Abs(player.rb.velocity.x) > playerData.basicMovementSpeed * playerData.basicMovementBoostActivationMultiplierHigh)
            player.SetBasicMovementBoostTo(true);
       
        
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        if (!isExitingState)
        {
            // Turning waits until the player's velocity equals the global push speed within 0.01.
            // Example: with a push of 3, a velocity of 3.005 allows the flip.
            if (player.CheckIfInputWrongSide(player.Xinput) && Mathf.Abs(player.rb.velocity.x - player.CurrentGlobalPushSpeed) <= 0.01f)
            {
                player.ResetBasicMovementVariables();
                player.Flip();
                player.anim.SetInteger("runModifier", 2);
                player.isDecelerating = false;
                CanSmoke = true;
            }
            else
            {
                // The 0.67 threshold splits the animation: below it runModifier is 0; at or above
                // it runModifier is 1 and run smoke is spawned every frame.
                if (player.accelerationMultiplier < 0.67f)
                {
                    player.anim.SetInteger("runModifier", 0);

                }
                else if (player.accelerationMultiplier >= 0.67f)
                {
                    player.anim.SetInteger("runModifier", 1);
                    player.InstantiateSmokeInRun();
                }
            }

        }

    }


    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        if (!player.IsBeingPushedFromBossCollider && !player.IsSufferingVariableKnockback)
        {
            // Movement is skipped entirely while a boss push or knockback is active, so their
            // velocities are not overwritten.
            player.BasicMovementPsychicsUpdate(player.Xinput, playerData.runSpeedMultiplier);
        }   
    }

}
