using UnityEngine;

/// <summary>
/// First state of the fight scene: the boss holds still while the player picks the relics.
/// YellowFightManagerScript calls BossYellow.StartYellowFight once enough relics are chosen, which
/// moves on to the intro; nothing here ends the state. It shares the "intro" pose with the intro,
/// and the boss cannot be hit until the fight starts.
/// </summary>
public class BossYellowBeforeFightState : BossYellowState
{
    public BossYellowBeforeFightState(BossYellow bossYellow, BossYellowSM bossYellowSM, BossYellowData bossYellowData, string animBoolName) : base(bossYellow, bossYellowSM, bossYellowData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        bossYellow.CanTakeHit = false;
        bossYellow.SetVelocityZero();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        bossYellow.SetVelocityZero();
    }
}
