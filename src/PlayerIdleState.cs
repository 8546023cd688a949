/// <summary>
/// Standing still on the ground. The grounded base picks every move out of it.
/// </summary>
public class PlayerIdleState : PlayerGroundedState
{
    public static bool purpleIdleComment;

    public PlayerIdleState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        // A finished ledge climb puts the player on top of the ledge, where no landing was seen.
        if (PlayerLedgeGrabState.shouldGroundAfterLedgeGrab)
        {
            PlayerLedgeGrabState.shouldGroundAfterLedgeGrab = false;
            player.IsGrounded = true;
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
