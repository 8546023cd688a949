/*
 * Plays the player's hurt reaction. A "protected" hurt, meaning no variable knockback or a
 * drop-down knockback, makes the player unhittable and holds them still. On exit, vulnerability is
 * then restored after a delay; any other hurt restores hittability at once. Gravity is zero
 * throughout and is reset on exit. When the animation finishes, unless the state is exiting or the
 * boss devour flag is set, the player goes to a head stomp bounce if hurt by purple stakes, and
 * otherwise to idle or in-air depending on ground contact.
 */
using UnityEngine;

public class PlayerHurtState : PlayerState
{
    public PlayerHurtState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        if (!PlayerState.isExitingState && !player.BossOrangeDevour)
        {
            if (PlayerHeadStompState.purpleStakesHurt)
            {
                // The flag is set before the change so that the head stomp state uses the
                // after-hurt bounce.
                player.HeadStompState.AfterHurtVFX = true;
                player.StateMachine.ChangeState(player.HeadStompState);
            }
            else
            {
                if (player.IsGrounded)
                {
                    player.StateMachine.ChangeState(player.IdleState);
                }
                else
                {
                    player.StateMachine.ChangeState(player.InAirState);
                }
            }
        }
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    private bool CheckIfProtectedHurt()
    {
        // True when no variable knockback is running, or when the drop-down knockback flag is set
        // even though knockback is running.
        return (!player.IsSufferingVariableKnockback || Player.dropDownKnockback);
    }

    public override void Enter()
    {
        base.Enter();

        if (Player.dropDownKnockback)
        {
            // Knockback is ended first, and the protected check stays true through the static
            // flag.
            player.EndPlayerVariableKnockback();
        }
        player.rb.gravityScale = 0f;
        player.SetBasicMovementBoostTo(false);

        player.InputHandler.ResetCurrentChargeTime();

        if (CheckIfProtectedHurt())
        {
            player.SetCanTakeHitTo(false);
        }
    }

    public override void Exit()
    {
        if (CheckIfProtectedHurt() )
        {
            // Calls `ResetVulnerability` by name after `afterHurtAddedInvulnerability` seconds, so
            // the player stays unhittable for that extra time after leaving.
            player.Invoke("ResetVulnerability", playerData.afterHurtAddedInvulnerability);
        }
        else
        {
            player.SetCanTakeHitTo(true);
        }

        player.GravityReset();
        // Clears the slam modifier that the impact state may have left on the animator.
        player.anim.SetInteger("slamModifier", 0);
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (CheckIfProtectedHurt())
        {
            player.SetVelocityZero();
        }
    }
}
