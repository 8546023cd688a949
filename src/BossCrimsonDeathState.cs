using UnityEngine;

/// <summary>
/// Death state with no behaviour of its own: BossCrimson.BossDeath, called by the base state just
/// before the change, already ran GameMaster.TriggerBossDeath.
/// </summary>
public class BossCrimsonDeathState : BossCrimsonState
{
    public BossCrimsonDeathState(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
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
    }
}
