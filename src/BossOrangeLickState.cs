using UnityEngine;

/// <summary>
/// Licks once the player's devour stacks are ready, which unlocks the devour: the hub takes this
/// state at most once per fight, while alreadyLicked is false.
/// </summary>
public class BossOrangeLickState : BossOrangeState
{
    /// <summary>
    /// Static, reset by BossOrange.Awake for every fight.
    /// </summary>
    public static bool alreadyLicked;

    public BossOrangeLickState(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        bossOrange.PlayLickSound();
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

        alreadyLicked = true;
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
