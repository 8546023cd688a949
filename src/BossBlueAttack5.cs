/*
 * Runs the super dash in three action-event steps: a wind-up effect, then the dash itself, then a
 * break effect facing back. The dash step starts curve-driven movement and spawns a world effect
 * parented to the boss. While moving, LogicUpdate lets the boss teleport when it leaves the
 * screen. Each teleport opens a new hitbox and spawns another world effect. PhysicsUpdate ends the
 * movement when the dash curve reaches zero, and Exit stops movement and starts the cooldown.
 */
using DG.Tweening;
using UnityEngine;

public class BossBlueAttack5 : BossBlueState {
    private bool isMoving;
    private float curveCounter;
    private float currentVelocityX;
    private int counter;
    /// <summary>
    /// Holds only the world effect from the second event; effects spawned on teleport are not kept.
    /// </summary>
    private GameObject dashParticlesRef;
    
    public BossBlueAttack5(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData,
        string animBoolName) : base(bossBlue, bossBlueSM, bossBlueData,
        animBoolName) {
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        if (counter == 0) {
            Vector2 activationPosition = new
                (
                bossBlue.blueVirtualPosition.position.x + (bossBlueData.superDashDashParticlesOffsets.x * bossBlue.FacingDirection),
                bossBlue.blueVirtualPosition.position.y + bossBlueData.superDashDashParticlesOffsets.y
                );
            
            bossBlue.ActivateObjectFromPool(bossBlueData.superDashDashParticles, activationPosition, Quaternion.Euler(0f,
                                             bossBlue.transform.eulerAngles.y, 0f));
            counter += 1;
        } else if (counter == 1) {
            isMoving = true;
            bossBlue.SetBossPlayerColliderShouldBeTriggerTo(true);
            Vector2 spawnPosition = new(bossBlue.blueVirtualPosition.position.x,
                                            bossBlue.aux.position.y);
            // Parented to the boss transform so the effect follows the dash. The returned object
            // is stored for StopDashWorldParticles.
            dashParticlesRef = bossBlue.ActivateObjectFromPool(bossBlueData.dashCutWorldParticles, spawnPosition, Quaternion.Euler(0f,
                bossBlue.transform.rotation.eulerAngles.y, 0f), bossBlue.transform);
            counter += 1;
        } else {
            // The counter stops at 2, so every event after the second spawns the break effect.
            Vector2 activationPosition = new
                (
                bossBlue.blueVirtualPosition.position.x + (bossBlueData.superDashBreakParticlesOffsets.x * bossBlue.FacingDirection),
                bossBlue.blueVirtualPosition.position.y + bossBlueData.superDashBreakParticlesOffsets.y
                );
            
            // Rotated 180 degrees on y from the boss's facing, so the break effect points back
            // along the dash.
            bossBlue.ActivateObjectFromPool(bossBlueData.superDashBreakParticles, activationPosition, Quaternion.Euler(0f,
                                                bossBlue.transform.eulerAngles.y - 180f, 0f));
        }
    }

    public override void AnimationFinishTrigger() {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void DoChecks() => base.DoChecks();

    public override void Enter() {
        base.Enter();
        bossBlue.CanTeleport = false;
        bossBlue.RemainingAttacksInCombo -= 1;
        bossBlue.BossCurrentDamage = bossBlueData.dashCutDamage;
        if (DataSingleton.BossFightLevel >= bossBlueData.phantomCutsMinLvToUse) {
            bossBlue.ShouldApplyPhantomCutStack = true;
        }
        isMoving = false;
        curveCounter = 0f;
        counter = 0;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueSuperdash, bossBlue.blueVirtualPosition.position);
    }

    public override void Exit() {
        base.Exit();
        bossBlue.CanTeleport = true;
        // Clearing isMoving here stops LogicUpdate from teleporting once the state is gone.
        isMoving = false;
        bossBlue.DashCutCooldownStartTime = Time.time;
    }


    public override void LogicUpdate() {
        base.LogicUpdate();
        // TeleportIfOutOfScreen is only called while moving. Each true result counts as a fresh
        // hit and gets its own world effect.
        if (isMoving && bossBlue.TeleportIfOutOfScreen()) {
            bossBlue.NewAttackWithHitbox = true;
            Vector2 spawnPosition = new(bossBlue.blueVirtualPosition.position.x,
                                            bossBlue.aux.position.y);
            bossBlue.ActivateObjectFromPool(bossBlueData.dashCutWorldParticles, spawnPosition, Quaternion.Euler(0f,
                bossBlue.transform.rotation.eulerAngles.y, 0f), bossBlue.transform);
        }
    }

    /// <summary>
    /// Stops every ParticleSystem under the stored effect. dashParticlesRef is only set by the
    /// second action event, so a call before that finds no object.
    /// </summary>
    public void StopDashWorldParticles() {
        ParticleSystem[] systems = dashParticlesRef.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem system in systems) {
            system.Stop();
        }
    }

    public override void PhysicsUpdate() {
        base.PhysicsUpdate();
        if (isMoving) {
            curveCounter += Time.deltaTime;
            // Example: a curve value of 20 with FacingDirection -1 gives an x velocity of -20, and
            // the dash ends once the curve returns zero or less.
            currentVelocityX = bossBlueData.dashCutCurve.Evaluate(curveCounter);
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
