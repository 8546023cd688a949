/*
 * Banner attack. The boss faces the player on entry, and the action trigger spawns a banner under
 * the target's x. Exit starts the banner cooldown.
 */
using UnityEngine;

public class BossCyanAttack5 : BossCyanState
{
    public BossCyanAttack5(BossCyan bossCyan, BossCyanSM bossCyanSM, BossCyanData bossCyanData, string animBoolName) : base(bossCyan, bossCyanSM, bossCyanData, animBoolName)
    {

    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanWarBanner_Surge, bossCyan.transform.position);

        // The height ignores the target's own y: it is the arena floor plus a fixed distance from
        // the data, so the banner rises from the floor even under a target in the air.
        Vector2 bannerPosition = new Vector2(GameMaster.CurrentTargetForEnemiesList[0].position.x, bossCyan.bossCyanData.arenaFloorHeight + bossCyan.bossCyanData.bannerDistanceAboveGround);
        bossCyan.ActivateObjectFromPool(bossCyanData.cyanBannerObject, bannerPosition, Quaternion.Euler(0, 0, 0));
        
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
    }

    public override void Exit()
    {
        base.Exit();
        // The cooldown is measured from the moment the state is left.
        bossCyan.BannerCooldownStartTime = Time.time;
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
