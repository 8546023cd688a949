/*
 * Performs the high cut with the same flow as the low cut, but with its own damage, curve and
 * sound. The action event starts a curve-driven dash with the boss-player collider as a trigger.
 * PhysicsUpdate stops the dash when the curve reaches zero. The finish event only raises
 * isSkillDone.
 */
using UnityEngine;

public class BossBlueAttack2 : BossBlueState {
    private bool isMoving;
    private float curveCounter;
    private float currentVelocityX;
    
    public BossBlueAttack2(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData,
        string animBoolName) : base(bossBlue, bossBlueSM, bossBlueData,
        animBoolName) {
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        isMoving = true;
        bossBlue.SetBossPlayerColliderShouldBeTriggerTo(true);
        Vector2 positionToSpawn = new(
                bossBlue.aux.position.x + (bossBlueData.dashWaveParticlesOffsets.x * bossBlue.FacingDirection),
                bossBlue.aux.position.y + bossBlueData.dashWaveParticlesOffsets.y);
        bossBlue.ActivateObjectFromPool(bossBlueData.dashWaveParticles, positionToSpawn, Quaternion.Euler(0f,
            bossBlue.transform.eulerAngles.y, 0f));
    }

    public override void AnimationFinishTrigger() {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void DoChecks() => base.DoChecks();

    public override void Enter() {
        base.Enter();
        isMoving = false;
        bossBlue.RemainingAttacksInCombo -= 1;
        bossBlue.BossCurrentDamage = bossBlueData.highCutDamage;
        // Below the level threshold the phantom-cut flag is left untouched, not reset to false.
        if (DataSingleton.BossFightLevel >= bossBlueData.phantomCutsMinLvToUse) {
            bossBlue.ShouldApplyPhantomCutStack = true;
        }
        curveCounter = 0f;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueHighCut, bossBlue.blueVirtualPosition.position);
    }

    public override void Exit() {
        base.Exit();
        // Covers the case where the state ends mid-dash, before PhysicsUpdate has switched the
        // collider back.
        bossBlue.SetBossPlayerColliderShouldBeTriggerTo(false);
    }


    public override void LogicUpdate() => base.LogicUpdate();

    public override void PhysicsUpdate() {
        base.PhysicsUpdate();
        if (isMoving) {
            curveCounter += Time.deltaTime;
            // Example: a curve value of 8 at the current elapsed time with FacingDirection 1 gives
            // an x velocity of 8; a value of 0 ends the dash.
            currentVelocityX = bossBlueData.highCutCurve.Evaluate(curveCounter);
            bossBlue.SetVelocityX(currentVelocityX * bossBlue.FacingDirection);
            if (currentVelocityX <= 0f) {
                isMoving = false;
                bossBlue.SetBossPlayerColliderShouldBeTriggerTo(false);
            }
        } else {
            bossBlue.SetVelocityZero();
        }
    }
}
