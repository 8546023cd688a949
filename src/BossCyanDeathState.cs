/*
 * A death state for the Cyan boss in which every override only calls the base state, so entry,
 * exit, both updates and both animation events behave exactly as BossCyanState defines them.
 */
using UnityEngine;

public class BossCyanDeathState : BossCyanState
{
    public BossCyanDeathState(
        BossCyan bossCyan,
        BossCyanSM bossCyanSM,
        BossCyanData bossCyanData,
        string animBoolName
    )
        : base(bossCyan, bossCyanSM, bossCyanData, animBoolName) { }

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
