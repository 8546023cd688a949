/*
 * Fires a spread of pooled sharp-feather objects as a boss state. Enter plays the shoot sound, the
 * animation action event spawns the feathers, and the finish event marks the skill done. Exit
 * requests a short idle and stamps the sharp-feathers cooldown start with the current time.
 */
using UnityEngine;

public class BossCyanAttack7 : BossCyanState
{
    public BossCyanAttack7(
        BossCyan bossCyan,
        BossCyanSM bossCyanSM,
        BossCyanData bossCyanData,
        string animBoolName
    )
        : base(bossCyan, bossCyanSM, bossCyanData, animBoolName) { }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // One feather for each entry of sharpFeathersStartAngles, each spawned at aux and turned
        // about z by that angle. An empty array fires none, and a second action event repeats the
        // whole spread.
        for (int i = 0; i < bossCyanData.sharpFeathersStartAngles.Length; i++)
        {
            bossCyan.ActivateObjectFromPool(
                bossCyanData.sharpFeathersObj,
                bossCyan.aux.position,
                Quaternion.Euler(0, 0, bossCyanData.sharpFeathersStartAngles[i])
            );
        }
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

        AudioSingletonScript.Instance.PlayOneShot(
            AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_SharpFeathers_Shoot,
            bossCyan.cyanVirtualPosition.position
        );
    }

    public override void Exit()
    {
        base.Exit();

        BossCyanHubState.shortIdleTime = true;
        bossCyan.SharpFeathersCooldownStartTime = Time.time;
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
