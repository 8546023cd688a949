/*
 * Wind push attack in two parts. Enter sets the contact damage and effect, and spawns the
 * anticipation VFX in state 1. The action trigger then spawns the pushing wind, queues a camera
 * shake, and spawns the explosion VFX in state 2. Exit starts the wind push cooldown and sets the
 * effect back to zero.
 */
using UnityEngine;

public class BossCyanAttack2 : BossCyanState
{
    public BossCyanAttack2(BossCyan bossCyan, BossCyanSM bossCyanSM, BossCyanData bossCyanData, string animBoolName) : base(bossCyan, bossCyanSM, bossCyanData, animBoolName)
    {

    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        //Push no vento

        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanWindPush, bossCyan.transform.position);
        bossCyan.gameMaster.QueueShakeCamera(bossCyan.bossCyanData.windPushShakeIntensity, bossCyan.bossCyanData.windPushShakeDuration, 1);

        // False here means push, unlike the teleport wind in BossCyanAttack1; the static flag is
        // set before activation so the wind object can read it.
        CyanWindPrefabsScript.teleport = false;

        bossCyan.ActivateObjectFromPool(bossCyanData.windPrefabs, bossCyan.cyanVirtualPosition.transform.position, Quaternion.Euler(0, bossCyan.transform.rotation.eulerAngles.y, 0));

        //Instanciar VFX

        CyanVfxObjScript.cyanVfxState = 2;

        // The x offset is mirrored by FacingDirection so the VFX appears on the side the boss
        // faces.
        Vector3 vfxOffset = new Vector3(bossCyan.transform.position.x + bossCyanData.windPushExplosionVfxOffsets.x * bossCyan.FacingDirection, bossCyan.transform.position.y + bossCyanData.windPushExplosionVfxOffsets.y, 0);
        bossCyan.ActivateObjectFromPool(bossCyanData.cyanVfxObj, vfxOffset, Quaternion.Euler(0, bossCyan.transform.rotation.eulerAngles.y, 0));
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

        bossCyan.BossCurrentDamage = 1;
        // The push duration is stored as the boss's current effect for the length of the state;
        // Exit sets it back to 0.
        bossCyan.BossCurrentEffect = bossCyanData.windPushDuration;

        // The static VFX state is set before the pooled VFX object is activated.
        CyanVfxObjScript.cyanVfxState = 1;

        Vector3 vfxOffset = new Vector3(bossCyan.transform.position.x + bossCyanData.windPushAntecipationVfxOffsets.x * bossCyan.FacingDirection, bossCyan.transform.position.y + bossCyanData.windPushAntecipationVfxOffsets.y, 0);
        bossCyan.ActivateObjectFromPool(bossCyanData.cyanVfxObj, vfxOffset, Quaternion.Euler(0, 0, 0));

        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanWindPush_Antecipation, bossCyan.transform.position);
    }

    public override void Exit()
    {
        base.Exit();

        bossCyan.WindPushCooldownStartTime = Time.time;

        bossCyan.BossCurrentEffect = 0;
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
