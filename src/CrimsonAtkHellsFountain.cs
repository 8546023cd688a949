/*
 * Runs an attack that throws projectiles from the boss's spawn point in mirrored pairs, one at no
 * rotation and one turned 180° about y. Each animation action event throws one set and passes its
 * order, from 0 on the first event, to the projectile script through the shared static curve
 * modifier. In the fourth phase every event adds a second pair flagged with the fourth-phase
 * modifier.
 */
using UnityEngine;

public class CrimsonAtkHellsFountain : BossCrimsonState
{
    private int counter;

    public CrimsonAtkHellsFountain(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeHellsFountain_Throw, bossCrimson.transform.position);

        bossCrimson.GameMaster.QueueShakeCamera(bossCrimsonData.hellsFountainCastScreenShakeIntensity, bossCrimsonData.hellsFountainCastScreenShakeDuration);

        BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.hellsFountain;
        // Zero on the first throw, one on the second and so on, since `counter` resets only in
        // `Enter`.
        BossCrimsonBasicProjectileScript.hellsFountainCurveModifier = counter;
        // Cleared before the normal pair so those shots never carry the fourth-phase flag left
        // over from an earlier cast.
        BossCrimsonBasicProjectileScript.staticFourthPhaseModifier = false;

        bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0f, 0f, 0f));
        bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0f, 180f, 0f));

        if (bossCrimson.FourthPhaseIsActive)
        {
            BossCrimsonBasicProjectileScript.staticFourthPhaseModifier = true;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0f, 0f, 0f));
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0f, 180f, 0f));
        }

        counter++;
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
        counter = 0;

        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeHellsFountain_Start, bossCrimson.transform.position);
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
