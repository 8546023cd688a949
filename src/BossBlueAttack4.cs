/*
 * Runs the dive as two chained DOTween moves. The first action event records ground height, zeroes
 * gravity and tweens the boss up and forward. That tween's completion starts a linear fall back to
 * the recorded height, whose length depends on where the enemy target stands when the rise ends.
 * Later action events only spawn a pair of side wave effects. Exit restores gravity and the
 * collider and starts the dive cooldown.
 */
using DG.Tweening;
using UnityEngine;

public class BossBlueAttack4 : BossBlueState {
    /// <summary>
    /// The boss's y when the dive begins, used as the landing height so the fall ends on the level
    /// it started from.
    /// </summary>
    private float groundHeight;
    /// <summary>
    /// Reused for both tween destinations and set just before each DOMove.
    /// </summary>
    private Vector3 targetPos;
    private int counter;

    public BossBlueAttack4(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData,
        string animBoolName) : base(bossBlue,
        bossBlueSM, bossBlueData, animBoolName) {
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        if (counter == 0) {
            groundHeight = bossBlue.transform.position.y;
            bossBlue.SetBossPlayerColliderShouldBeTriggerTo(true);
            // Kills any tween still running on the boss before the new one is stored in
            // CurrentTween.
            bossBlue.KillCurrentTweenIfNotNull();
            // Gravity stays zero through both tweens, and only ResetGravity in Exit restores it.
            bossBlue.RB.gravityScale = 0f;
            targetPos.Set(bossBlue.transform.position.x + (bossBlueData.diveRiseForwardDistance * bossBlue.FacingDirection),
                groundHeight + bossBlueData.diveRiseHeight, bossBlue.transform.position.z);
            bossBlue.CurrentTween = bossBlue.transform.DOMove(targetPos, bossBlueData.diveRiseDuration, false)
                                .SetEase(Ease.OutSine)
                                .OnComplete(() => StartSecondTween());
            // The counter advances only in this branch, so every later event takes the else
            // branch.
            counter += 1;
        } else {
            // The x offset is not scaled by FacingDirection. One effect goes on each side, one
            // rotated 0 and the other 180 on y.
            Vector2 sidesParticlesPositionToSpawn = new(
                bossBlue.aux.position.x - (bossBlueData.diveWaveParticlesOffsets.x),
                bossBlue.aux.position.y + bossBlueData.diveWaveParticlesOffsets.y);
            bossBlue.ActivateObjectFromPool(bossBlueData.dashWaveParticles, sidesParticlesPositionToSpawn, Quaternion.Euler(0f,
                0f, 0f));
            sidesParticlesPositionToSpawn.Set(
                    bossBlue.aux.position.x + (bossBlueData.diveWaveParticlesOffsets.x),
                    bossBlue.aux.position.y + bossBlueData.diveWaveParticlesOffsets.y);
            bossBlue.ActivateObjectFromPool(bossBlueData.dashWaveParticles, sidesParticlesPositionToSpawn, Quaternion.Euler(0f,
                180f, 0f));
        }
    }

    private void StartSecondTween() {
        // Stops the rise tween before replacing CurrentTween with the fall.
        bossBlue.KillCurrentTweenIfNotNull();
        float targetFallDistance = bossBlueData.diveMinFallDistance;
        // The clamped distance applies only when the target is in front. Example: distance 6 minus
        // 1 gives 5, which a maximum of 4 clamps to 4; a target behind gets the minimum fall
        // distance.
        if ((GameMaster.CurrentTargetForEnemiesList[0].position.x > bossBlue.transform.position.x && bossBlue.FacingDirection == 1)
            || (GameMaster.CurrentTargetForEnemiesList[0].position.x < bossBlue.transform.position.x && bossBlue.FacingDirection == -1)) {
            targetFallDistance = Mathf.Clamp(GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBlue.transform.position.x) - 1f, bossBlueData.diveMinFallDistance, bossBlueData.diveMaxFallDistance);
        }
        targetPos.Set(
                bossBlue.transform.position.x + (targetFallDistance * bossBlue.FacingDirection),
                groundHeight,
                bossBlue.transform.position.z);
        bossBlue.CurrentTween = bossBlue.transform.DOMove(targetPos, bossBlueData.diveFallDuration, false)
                                .SetEase(Ease.Linear)
                                .OnComplete(() => {
                                    // A null CurrentTween marks that no tween is running once the
                                    // boss has landed.
                                    bossBlue.CurrentTween = null;
                                    bossBlue.SetBossPlayerColliderShouldBeTriggerTo(false);
                                });
    }

    public override void AnimationFinishTrigger() {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void DoChecks() => base.DoChecks();

    public override void Enter() {
        base.Enter();
        bossBlue.RemainingAttacksInCombo -= 1;
        bossBlue.BossCurrentDamage = bossBlueData.diveDamage;
        if (DataSingleton.BossFightLevel >= bossBlueData.phantomCutsMinLvToUse) {
            bossBlue.ShouldApplyPhantomCutStack = true;
        }
        counter = 0;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueDive, bossBlue.blueVirtualPosition.position);
    }

    public override void Exit() {
        base.Exit();
        bossBlue.ResetGravity();
        bossBlue.SetBossPlayerColliderShouldBeTriggerTo(false);
        bossBlue.DiveCooldownStartTime = Time.time;
    }

    public override void LogicUpdate() => base.LogicUpdate();

    public override void PhysicsUpdate() => base.PhysicsUpdate();
}
