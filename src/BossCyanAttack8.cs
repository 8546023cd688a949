/*
 * Summons strong winds as a boss state. Enter faces the player and plays the summon sound, the
 * animation action event starts the wind particles and spawns a pooled wind object, and the finish
 * event marks the skill done. Exit requests a short idle, delays utility attacks and stamps the
 * strong-winds cooldown with the current time.
 */
using UnityEngine;

public class BossCyanAttack8 : BossCyanState
{
    public BossCyanAttack8(
        BossCyan bossCyan,
        BossCyanSM bossCyanSM,
        BossCyanData bossCyanData,
        string animBoolName
    )
        : base(bossCyan, bossCyanSM, bossCyanData, animBoolName) { }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        bossCyan.StartStrongWindParticles();

        // Spawned at the boss's own position with only its y rotation copied, so the wind object
        // shares the boss's turn about y.
        bossCyan.ActivateObjectFromPool(
            bossCyanData.strongWindsObj,
            bossCyan.transform.position,
            Quaternion.Euler(0, bossCyan.transform.eulerAngles.y, 0)
        );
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

        bossCyan.FacePlayer();

        AudioSingletonScript.Instance.PlayOneShot(
            AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_StrongWinds_Summon,
            bossCyan.cyanVirtualPosition.position
        );
    }

    public override void Exit()
    {
        base.Exit();

        BossCyanHubState.shortIdleTime = true;
        bossCyan.AddDelayToUtilityAttacks();

        bossCyan.StrongWindsCooldownStartTime = Time.time;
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
