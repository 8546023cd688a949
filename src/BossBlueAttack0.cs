/*
 * Runs the boss's forward spear dash as a state driven by animation events. Each
 * AnimationActionTrigger advances a counter that Enter resets to zero: the first event starts the
 * dash, the second spawns the thrust effects, and any later event picks the follow-up animation.
 * PhysicsUpdate moves the boss along a speed curve while the dash flag is set, and ends the dash
 * once the curve reaches zero. When the animation finishes, control passes to the sword-out state.
 */
using DG.Tweening;
using UnityEngine;

public class BossBlueAttack0 : BossBlueState {
    /// <summary>
    /// Set by the first action event, and cleared by PhysicsUpdate once the dash curve gives zero
    /// or less.
    /// </summary>
    private bool isMoving;
    private float curveCounter;
    private float currentVelocityX;
    private int counter;
    /// <summary>
    /// Player health sampled when the dash begins. The last event compares it with current health
    /// to tell whether the player lost health during the dash.
    /// </summary>
    private int playerPreviousHealth;

    public BossBlueAttack0(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData,
        string animBoolName) : base(bossBlue, bossBlueSM, bossBlueData,
        animBoolName) {
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        if (counter == 0) {
            playerPreviousHealth = bossBlue.Player.PlayerHealth.PlayerCurrentHealth;
            // Teleport stays allowed from Enter until the dash actually starts here, and Exit
            // allows it again.
            bossBlue.CanTeleport = false;
            isMoving = true;
            bossBlue.SetBossPlayerColliderShouldBeTriggerTo(true);
            Vector2 positionToSpawn = new(
                    bossBlue.aux.position.x + (bossBlueData.dashWaveParticlesOffsets.x * bossBlue.FacingDirection),
                    bossBlue.aux.position.y + bossBlueData.dashWaveParticlesOffsets.y);
            bossBlue.ActivateObjectFromPool(bossBlueData.dashWaveParticles, positionToSpawn, Quaternion.Euler(0f,
                bossBlue.transform.eulerAngles.y, 0f));
            
        } else if (counter == 1) {
            Vector2 positionToSpawn = new(
                    bossBlue.aux.position.x + (bossBlueData.spearThrustParticlesOffsets.x * bossBlue.FacingDirection),
                    bossBlue.aux.position.y + bossBlueData.spearThrustParticlesOffsets.y);
            
            bossBlue.ActivateObjectFromPool(bossBlueData.spearThrustParticles, positionToSpawn, Quaternion.Euler(0f,
                0f, 90f * bossBlue.FacingDirection));
            bossBlue.ActivateObjectFromPool(bossBlueData.spearSimpleParticles, bossBlue.blueVirtualPosition.position, Quaternion.Euler(0f,
                bossBlue.transform.rotation.eulerAngles.y, 0f));
        } else {
            // The finisher needs all three conditions: fight level at least the threshold, player
            // health not lower than at dash start, and the target within the finisher distance.
            // Example: health 80 at start and 80 now with distance 2 against a limit of 3 passes;
            // health 70 now fails, and the plain trigger is used.
            if (DataSingleton.BossFightLevel >= bossBlue.bossBlueData.spearFinisherMinLvToUse &&
                playerPreviousHealth <= bossBlue.Player.PlayerHealth.PlayerCurrentHealth && GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossBlue.transform.position.x) <= bossBlue.bossBlueData.spearFinisherMinDistanceTarget) {
                bossBlue.NewAttackWithHitbox = true;
                bossBlue.Anim.SetTrigger("spearPull");
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueSpearThrustStronger, bossBlue.blueVirtualPosition.position);
            } else {
                bossBlue.Anim.SetTrigger("trigger");
            }
        }
            
        counter += 1;
    }

    public override void AnimationFinishTrigger() {
        base.AnimationFinishTrigger();
        // Skips the transition while the state is already being left, so a late finish event
        // cannot start a second state change.
        if (!isExitingState) {
            bossBlueSM.ChangeState(bossBlue.BossBlueSwordOutState);
        }
    }

    public override void DoChecks() => base.DoChecks();

    public override void Enter() {
        base.Enter();
        bossBlue.BossCurrentEffect = HitEffectsScript.HitEffect.GuardBreakOnPlayer;
        bossBlue.RemainingAttacksInCombo -= 1;
        bossBlue.AttackDirection = bossBlue.FacingDirection;
        bossBlue.BossCurrentDamage = bossBlueData.spearSimpleDamage;
        bossBlue.CanTeleport = true;
        isMoving = false;
        curveCounter = 0f;
        counter = 0;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueSpearThrust, bossBlue.blueVirtualPosition.position);
    }

    public override void Exit() {
        base.Exit();
        bossBlue.CanTeleport = true;
    }

    public override void LogicUpdate() =>
        base.LogicUpdate();


    public override void PhysicsUpdate() {
        base.PhysicsUpdate();
        if (isMoving) {
            curveCounter += Time.deltaTime;
            // Elapsed dash time indexes the curve. With a curve value of 12 and FacingDirection
            // -1, the boss moves at -12 on x.
            currentVelocityX = bossBlueData.spearSimpleDashCurve.Evaluate(curveCounter);
            bossBlue.SetVelocityX(currentVelocityX * bossBlue.FacingDirection);
            // A curve value of zero or below ends the dash and turns the boss-player collider back
            // from a trigger.
            if (currentVelocityX <= 0f) {
                isMoving = false;
                bossBlue.SetBossPlayerColliderShouldBeTriggerTo(false);
            }
        } else {
            bossBlue.SetVelocityZero();
        }
    }
}
