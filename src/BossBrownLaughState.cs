using UnityEngine;

/// <summary>
/// Taunt after an attack that hurt the player (ResetFury(true) sets ShouldLaugh); BossBrownState
/// sends the boss here instead of the hub, and the hub follows once the laugh ends.
/// </summary>
public class BossBrownLaughState : BossBrownState
{
    public BossBrownLaughState(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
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

        bossBrown.SetShouldLaughtTo(false);
        bossBrown.SetVelocityZero();
        bossBrown.FacePlayer();
        AudioSingletonScript.Instance.PlayOneShot(bossBrown.fmodEventsData.fmodBossData.brown_Laugh, bossBrown.transform.position);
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

        bossBrown.SetVelocityX(0);
    }
}
