/*
 * Runs the boss's vengeful-flame throw as one state of its state machine. Enter plays the start
 * sound and turns the boss toward the player. The animation action event throws one flame
 * projectile, whose variant comes from the boss's current health state. In the fourth phase it
 * throws two more fixed variants. The animation finish event marks the skill as done.
 */
using UnityEngine;

public class CrimsonAtkVengefulFlame : BossCrimsonState
{
    public CrimsonAtkVengefulFlame(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName)
        : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // The integer health state is cast straight to the projectile enum. This picks the flame
        // variant that matches that health state.
        BossCrimsonBasicProjectileScript.staticProjectileModifier = (BossCrimsonBasicProjectileScript.JadeProjectileState)bossCrimson.CrimsonCurrentHealthState;

        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeVengefulFlame_Throw, bossCrimson.transform.position);
        bossCrimson.GameMaster.QueueShakeCamera(bossCrimsonData.vengefulFlameCastScreenShakeIntensity, bossCrimsonData.vengefulFlameCastScreenShakeDuration, 0);
        // Spawned at the aux transform with only the boss's y rotation, so the flame points the
        // way the boss faces, which was set toward the player in Enter.
        bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0, bossCrimson.transform.eulerAngles.y, 0));

        // In the fourth phase, two extra flames spawn at the same point and rotation. The static
        // modifier is left as vengefulFlame1 afterwards.
        if (bossCrimson.FourthPhaseIsActive)
        {
            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.vengefulFlame0;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0, bossCrimson.transform.eulerAngles.y, 0));

            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.vengefulFlame1;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0, bossCrimson.transform.eulerAngles.y, 0));
        }

        // From health state 2 upward, a static flag tells the hub state to skip the pillar attack.
        if (bossCrimson.CrimsonCurrentHealthState >= 2)
            BossCrimsonHubState.skipPillars = true;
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

        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeVengefulFlame_Start, bossCrimson.transform.position);
        bossCrimson.FacePlayer();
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
