using UnityEngine;

/// <summary>
/// Death state with no behaviour of its own: BossBlue.BossDeath, called by the base state or the
/// posture break just before the change, already ran GameMaster.TriggerBossDeath.
/// </summary>
public class BossBlueDeathState : BossBlueState
{
    public BossBlueDeathState(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData, string animBoolName) : base(bossBlue, bossBlueSM, bossBlueData, animBoolName)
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
