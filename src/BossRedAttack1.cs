/*
 * Runs a boss dash attack. The first animation event launches the boss along a speed curve with a
 * dash sound, and the second event, or a wall hit, stops it. PhysicsUpdate applies velocity from
 * redCutThroughCurve while moving and raycasts ahead for ground, firing the animator trigger to
 * end the dash early. counter is 1 while the dash sound has started but has not been keyed off, so
 * Exit can release the sound if the state is left mid-dash. Exit also stamps the dash cooldown
 * start on the first boss instance.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class BossRedAttack1 : BossRedState {
    float speedMultiplier;
    float curveTime;
    bool isMoving;
    int counter;
    /// <summary>
    /// Kept across entries. A new instance is created only when the stored one is not valid,
    /// otherwise it is reused.
    /// </summary>
    EventInstance dashInstance;

    public BossRedAttack1(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName) {
    }

    public override void AnimationFinishTrigger() {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void PhantomStepTrigger() {
        base.PhantomStepTrigger();

        //Phantom step for 2 boss fights (boss dies in the middle of move)
        if(BossRed.shadowCloneActive) {
            bossRed.EndShadowClones();
        }
        else {
            if(!bossRed.LostSoulsBuffActive && DataSingleton.BossFightLevel >= bossRedData.phantomStepMinLvToUse) {
                if(bossRed.Player.PlayerIsCurrentEnemyTarget) {
                    if(bossRed.CheckShadowStepCooldown()) {
                        // Phantom step triggers only when the player is starting a dodge roll or
                        // rising faster than 1 unit per second.
                        if(bossRed.Player.DodgeRollState.dodgeStart || bossRed.Player.rb.velocity.y > 1.0f) {
                            if(!bossRed.Player.IsShieldBreak) {
                                bossRed.BossRedSM.ChangeState(bossRed.BossRedAttack5);
                            }
                        }
                    }
                }
            }
        }
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        if(counter == 0) {
            bossRed.SetBossPlayerColliderShouldBeTriggerTo(true);
            isMoving = true;
            bossRed.gameMaster.QueueShakeCamera(bossRedData.redCutThroughShakeIntensity, bossRedData.redCutThroughShakeDuration);
            if(!dashInstance.isValid()) {
                dashInstance = AudioSingletonScript.Instance.CreateEventInstance(bossRed.fmodEventsData.fmodBossData.redDash_Swing);
            }
            // Attaching the sound to the boss makes it follow the dash.
            RuntimeManager.AttachInstanceToGameObject(dashInstance, bossRed.gameObject);
            dashInstance.start();
            counter++;
        }
        else {
            // Jumps the sound to its ending section and releases its sustain point, so it plays
            // out instead of looping.
            dashInstance.setTimelinePosition(bossRedData.redDashKeyOffTimelinePosition);
            dashInstance.keyOff();
            counter++;
            isMoving = false;
            bossRed.SetVelocityZero();
            // The IsInvoking guard stops repeated scheduling. Wall hits, this event and Exit all
            // try to disable the particles 0.5 s later.
            if(!bossRed.IsInvoking("DisableDashParticles")) {
                bossRed.Invoke("DisableDashParticles", 0.5f);
            }
        }
    }
    public override void DoChecks() {
        base.DoChecks();
    }

    public override void Enter() {
        base.Enter();
        AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redDash_Start, bossRed.transform.position);
        curveTime = 0;
        counter = 0;
        speedMultiplier = 0;
        // Direction is fixed at entry, so later turns don't change it for this attack.
        bossRed.AttackDirection = bossRed.FacingDirection;
        bossRed.BossCurrentDamage = bossRedData.redDashDamage;
        isMoving = false;
    }

    public override void Exit() {
        base.Exit();
        bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
        BossRed.firstBossRed.DashCooldownStartTime = Time.time;
        // counter == 1 means the second event never fired, so the sound would otherwise keep
        // sustaining.
        if(counter == 1 && dashInstance.isValid()) {
            dashInstance.setTimelinePosition(bossRedData.redDashKeyOffTimelinePosition);
            dashInstance.keyOff();
        }
        isMoving = false;
        if(!bossRed.IsInvoking("DisableDashParticles")) {
            bossRed.Invoke("DisableDashParticles", 0.5f);
        }
    }

    public override void LogicUpdate() {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate() {
        base.PhysicsUpdate();
        if(isMoving) {
            curveTime += Time.deltaTime;
            bossRed.SetVelocityX(bossRedData.redCutThroughImpulseX * speedMultiplier * bossRed.FacingDirection);
            // Casts from the boss along transform.right for redDashWallCheckLength against ground
            // layers. A hit fires the animator trigger and stops the motion, while counter stays
            // at 1 until the next event or Exit keys the sound off.
            if(Physics2D.Raycast(bossRed.transform.position, bossRed.transform.right, bossRedData.redDashWallCheckLength, bossRedData.whatIsGround)) {
                bossRed.Anim.SetTrigger("trigger");
                isMoving = false;
                if(!bossRed.IsInvoking("DisableDashParticles")) {
                    bossRed.Invoke("DisableDashParticles", 0.5f);
                }
            }
        }
        else {
            bossRed.SetVelocityZero();
        }
        // Evaluated every step, but curveTime only advances while moving.
        speedMultiplier = bossRedData.redCutThroughCurve.Evaluate(curveTime);
    }
}
