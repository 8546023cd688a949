using UnityEngine;

/// <summary>
/// Raises the shield again after an attack made without it: the shield is shown on Enter, blocks
/// again once the animation ends, and the hub takes over.
/// </summary>
public class BossOrangeShieldIn : BossOrangeState
{
    public BossOrangeShieldIn(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        bossOrange.ActivateShield();
        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        bossOrange.ShowShield();
        bossOrange.PlayShieldSurgeSound();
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

        bossOrange.SetVelocityZero();
    }
}
