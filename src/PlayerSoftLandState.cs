/// <summary>
/// Landing from the air: the player stops and the landing plays out, then idles. Moving, jumping or
/// attacking leave it at once through the grounded base.
/// </summary>
public class PlayerSoftLandState : PlayerGroundedState
{
    public PlayerSoftLandState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.InstantiateSoftLandSmoke();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!isExitingState && isAnimationFinished)
        {
            stateMachine.ChangeState(player.IdleState);
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (!player.IsBeingPushedFromBossCollider && !player.IsSufferingVariableKnockback)
        {
            player.SetVelocityX(0f);
        }
    }
}
