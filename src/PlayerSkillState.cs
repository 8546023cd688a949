/// <summary>
/// Serves as the base for skill states. Enter blocks charging and marks a skill as in use. Once a
/// derived state sets isSkillDone, LogicUpdate hands control back: to idle on the ground, or to the
/// in-air state otherwise.
/// </summary>
public class PlayerSkillState : PlayerState
{
	protected bool isSkillDone;

	public PlayerSkillState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName)
		: base(player, stateMachine, playerData, animBoolName)
	{
	}

	public override void AfterUpdate()
	{
		base.AfterUpdate();
	}

	public override void AnimationFinishTrigger()
	{
		base.AnimationFinishTrigger();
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
		player.InputHandler.SetCanStartToChargeToBoolean(targetValue: false);
		isSkillDone = false;
		usingSkill = true;
	}

	public override void Exit()
	{
		player.JustJumped = true;
		usingSkill = false;
		base.Exit();
	}

	public override void LogicUpdate()
	{
		base.LogicUpdate();
		// The isExitingState check stops a second state change during the same exit.
		if (!isExitingState && isSkillDone)
		{
			if (player.IsGrounded)
			{
				stateMachine.ChangeState(player.IdleState);
			}
			else if (player.StateMachine.CurrentState == player.BasicAttackState)
			{
				player.ResetBasicMovementVariables();
				player.accelerationTime = playerData.basicAttackAirAfterAccelerationTime;
				stateMachine.ChangeState(player.InAirState);
			}
			else
			{
				stateMachine.ChangeState(player.InAirState);
			}
		}
	}

	public override void PhysicsUpdate()
	{
		base.PhysicsUpdate();
	}
}
