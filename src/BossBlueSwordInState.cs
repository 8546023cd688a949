/*
 * Runs the sword-draw strike of a combo. Enter spends one remaining combo attack, sets the current
 * damage, may flag a phantom cut stack, opens a teleport window and plays a sound. The animation's
 * action event spawns a pooled wave particle in front of the boss. The finish event marks the
 * skill done, and Exit closes the teleport window.
 */
using UnityEngine;

public class BossBlueSwordInState : BossBlueState
{

    public BossBlueSwordInState(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData, string animBoolName)
        : base(bossBlue, bossBlueSM, bossBlueData, animBoolName)
    {

    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // The x offset is mirrored by facing: aux (2, 0), offsets (1, 0.5) and facing -1 give (1,
        // 0.5).
        Vector2 swordDrawWavePosition = new Vector2(bossBlue.aux.position.x + bossBlueData.swordDrawWaveParticleOffsets.x * bossBlue.FacingDirection, bossBlue.aux.position.y + bossBlueData.swordDrawWaveParticleOffsets.y);

        bossBlue.ActivateObjectFromPool(bossBlueData.dashWaveParticles,
            swordDrawWavePosition,
            Quaternion.Euler(0, bossBlue.transform.eulerAngles.y - 180, 0));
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

        bossBlue.RemainingAttacksInCombo--;
        bossBlue.BossCurrentDamage = bossBlueData.swordDrawDamage;

        // Only boss fight levels at or above the data threshold set the flag; this state never
        // clears it.
        if (DataSingleton.BossFightLevel >= bossBlueData.phantomCutsMinLvToUse)
            bossBlue.ShouldApplyPhantomCutStack = true;
        // Teleporting is allowed only between this Enter and the matching Exit.
        bossBlue.CanTeleport = true;

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueSwordDraw, bossBlue.blueVirtualPosition.position);
    }

    public override void Exit()
    {
        base.Exit();

        bossBlue.CanTeleport = false;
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
