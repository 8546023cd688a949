using UnityEngine;

/// <summary>
/// Death state: BossYellow.BossDeath, called by the base state just before the change, already ran
/// GameMaster.TriggerBossDeath. The boss stops moving where it died and casts no more mandala
/// bombs.
/// </summary>
public class BossYellowDeathState : BossYellowState
{
    public BossYellowDeathState(BossYellow bossYellow, BossYellowSM bossYellowSM, BossYellowData bossYellowData, string animBoolName) : base(bossYellow, bossYellowSM, bossYellowData, animBoolName)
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

        bossYellow.KillCurrentMovementTweenIfNotNull();
        bossYellow.KillCurrentLevitateTweenIfNotNull();
        bossYellow.RemainingMandalaBombsToCast = 0;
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
