/// <summary>
/// Pushed and out of control while a stun (Player.StartPlayerStun) lasts; the knockback that comes
/// with it moves the player. A skill state, so it hands back to idle or in-air when the stun ends.
/// </summary>
public class PlayerStunnedState : PlayerSkillState
{
    public PlayerStunnedState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();
        // The boss push check would clear the "pushed" animation bool this state plays.
        player.SetPlayerDetectBossCollisionTo(false);
    }

    public override void Exit()
    {
        player.EndPlayerStun();
        player.SetPlayerDetectBossCollisionTo(true);
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!isExitingState && player.CurrentStunTime <= 0f)
        {
            isSkillDone = true;
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (!player.IsSufferingVariableKnockback)
        {
            player.SetVelocityX(0f);
        }
    }
}
