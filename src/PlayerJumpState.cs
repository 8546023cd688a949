/*
 * Performs a jump. On Enter it consumes the jump input, marks the skill done at once, spawns a
 * ground effect if taking off from the ground, sets the upward velocity and plays the jump sound.
 * On Exit it records when the jump ended.
 */
using UnityEngine;
using FMODUnity;

public class PlayerJumpState : PlayerSkillState
{
    public PlayerJumpState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {

        base.Enter();
        player.InputHandler.SetJumpInputToFalse();
        // Marked done on entry, with no animation event involved; the jump itself is only the
        // velocity set below.
        isSkillDone = true;
        if (player.IsGrounded)
        {
            float angleAdjust = 0f;
            // Any nonzero horizontal input tilts the effect by the configured angle around z.
            // Standing jumps use 0.
            if (player.Xinput != 0)
            {
                angleAdjust = playerData.vFXsmokeJumpUpAddedAngleIfMoving;
            }
            // A surface parameter of exactly 2 spawns the water splash with its own offset; any
            // other value spawns jump smoke. Both effects use the facing yaw.
            if (AudioSingletonScript.Instance.CheckGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString) != 2f)
            {
                Vector2 jumpPositionToInstantiate = new Vector2(player.groundCheck.position.x + playerData.vFXsmokeJumpUpOffset.x, player.groundCheck.position.y + playerData.vFXsmokeJumpUpOffset.y);
                player.ActivateObjectFromPool(playerData.vFXsmokeJumpUp, jumpPositionToInstantiate, Quaternion.Euler(0f, player.transform.eulerAngles.y, 0f + angleAdjust));
            }
            else
            {
                Vector2 jumpPositionToInstantiate = new Vector2(player.groundCheck.position.x + playerData.waterSplashJumpOffset.x, player.groundCheck.position.y + playerData.waterSplashJumpOffset.y);
                player.ActivateObjectFromPool(playerData.waterSplashJump, jumpPositionToInstantiate, Quaternion.Euler(0f, player.transform.eulerAngles.y, 0f + angleAdjust));
            }

        }
        player.SetVelocityY(playerData.jumpVelocity);
        // Cleared right away rather than waiting for the next ground check. The fall bool is also
        // reset for the animator.
        player.IsGrounded = false;
        player.anim.SetBool("fall", false);
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerJump, player.playerPositionVirtual.position);
    }

    public override void Exit()
    {
        // The time is stored before base.Exit runs.
        player.TimeOfLastJump = Time.time;
        base.Exit();
    }

    public override void LogicUpdate()
    {

        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }



}
