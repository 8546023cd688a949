/*
 * Performs the low cut, a short forward dash. Enter sets damage and resets the dash timer. The
 * animation's action event starts the movement and makes the boss-player collider a trigger.
 * PhysicsUpdate then drives x velocity from the low-cut curve until the curve reaches zero. The
 * finish event only raises isSkillDone and does not change state itself.
 */
using UnityEngine;

public class BossBlueAttack1 : BossBlueState {
    private bool isMoving;
    private float curveCounter;
    private float currentVelocityX;
    
    public BossBlueAttack1(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData,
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
        bossBlue.RemainingAttacksInCombo -= 1;
        bossBlue.BossCurrentDamage = bossBlueData.lowCutDamage;
        // The phantom-cut flag is only set here, never cleared, so below the level threshold it
        // keeps whatever value it already had.
        if (DataSingleton.BossFightLevel >= bossBlueData.phantomCutsMinLvToUse) {
            bossBlue.ShouldApplyPhantomCutStack = true;
        }
        isMoving = false;
        curveCounter = 0f;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueLowCut, bossBlue.blueVirtualPosition.position);
    }

    public override void Exit() {
        base.Exit();
        // Restores the collider even when the animation ends before the curve reaches zero and
        // PhysicsUpdate has not yet done so.
        bossBlue.SetBossPlayerColliderShouldBeTriggerTo(false);
    }

    public override void LogicUpdate() => base.LogicUpdate();

    public override void PhysicsUpdate() {
        base.PhysicsUpdate();
        if (isMoving) {
            curveCounter += Time.deltaTime;
            // The curve is sampled at elapsed dash time. Its sign decides when the dash stops, and
            // FacingDirection turns it into a signed x velocity.
            currentVelocityX = bossBlueData.lowCutCurve.Evaluate(curveCounter);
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
