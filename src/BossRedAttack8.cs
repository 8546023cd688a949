/*
 * Defines an attack state whose overrides only forward to the base state. The one exception is
 * AnimationFinishTrigger, which also marks the skill done, so the end of the animation is the only
 * state-specific effect.
 */
using UnityEngine;

public class BossRedAttack8 : BossRedState
{
    public BossRedAttack8(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName)
    {
    }
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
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

    public override void PhantomStepTrigger()
    {
        base.PhantomStepTrigger();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

}
