/*
 * Casts a dust cloud: every animation action event spawns the dust cloud object at the aux
 * transform with no rotation and plays its sound there. Enter delays other cast attacks. Exit
 * records DustCloudStartTime and sets BossBrownHubState.skipIdleTime for the hub state.
 */
using UnityEngine;
public class BossBrownAttack8 : BossBrownState
{
    public BossBrownAttack8(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        bossBrown.ActivateObjectFromPool(bossBrownData.dustCloudObj, bossBrown.aux.position, Quaternion.Euler(0, 0, 0));
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_DustCloud, bossBrown.aux.position);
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
        bossBrown.AddDelayToCastAttacks();
        
        
    }

    public override void Exit()
    {
        base.Exit();
        // The timestamp is taken on leaving the state rather than on entering it.
        bossBrown.DustCloudStartTime = Time.time;
        BossBrownHubState.skipIdleTime = true;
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
