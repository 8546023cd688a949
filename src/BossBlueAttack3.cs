/*
 * Runs the spear tornado, which pulls the player in before a final slash, as four animation action
 * events counted from zero after Enter. Event 0 shows the pull particles, event 1 computes the
 * pull time and starts the pull, event 2 ends it and spawns the slash, and event 3 clears the spin
 * knockback flag and opens a new hitbox. LogicUpdate feeds the pull into the player's global push
 * speed, and fires the animation "trigger" when time runs out or the player gets behind the boss.
 * Exit undoes every shared change, including the static hitbox flag and the looping sound, however
 * the state is left.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class BossBlueAttack3 : BossBlueState {
    private int counter;
    /// <summary>
    /// True only from event 1 until event 2 or until LogicUpdate ends the pull.
    /// </summary>
    private bool startedToSuck;
    private float curveTime;
    private float succDuration;


    public BossBlueAttack3(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData,
        string animBoolName) : base(bossBlue, bossBlueSM,
        bossBlueData, animBoolName) {
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        if (counter == 0) {
            for (int i = 0; i < bossBlue.tornadoSuccParticles.Length; i++) {
                bossBlue.tornadoSuccParticles[i].gameObject.SetActive(true);
            }
        } else if (counter == 1) {
            // Pull time grows with horizontal distance to the first enemy target, so that list
            // must have at least one entry. Example: base 1, distance 4 and 0.25 per unit give 2,
            // which a maximum of 1.5 clamps to 1.5.
            succDuration = bossBlueData.spearTornadoBaseDuration + (Mathf.Abs(GameMaster.CurrentTargetForEnemiesList[0].position.x - bossBlue.transform.position.x) * bossBlueData.spearTornadoDurationByDistance);
            succDuration = Mathf.Clamp(succDuration, 0f, bossBlueData.spearTornadoMaxDuration);
            startedToSuck = true;
            // A static flag on the hitbox class, shared by every instance. Event 3 and Exit both
            // clear it again.
            BossBlueHitboxScript.spinKnockbackHit = true;
            Vector2 positionToSpawn = new(
                    bossBlue.aux.position.x + (bossBlueData.tornadoWaveParticlesOffsets.x * bossBlue.FacingDirection),
                    bossBlue.aux.position.y + bossBlueData.tornadoWaveParticlesOffsets.y);
            bossBlue.ActivateObjectFromPool(bossBlueData.tornadoWaveParticles, positionToSpawn, Quaternion.Euler(0f,
                bossBlue.transform.eulerAngles.y, 0f));
            // Floor particles move opposite to FacingDirection until event 2 or Exit resets them.
            bossBlue.blueFloorParticlesScript.SetFloorParticlesSpeedX(bossBlueData.spearTornadoFloorParticlesSpeedX * bossBlue.FacingDirection * -1f);
        } else if (counter == 2) {
            // keyOff releases the event's sustain point so the sound can wind down. Exit still
            // stops it immediately.
            bossBlue.blueSpearTornadoEventInstance.keyOff();
            bossBlue.Player.CurrentGlobalPushSpeed = 0f;
            startedToSuck = false;
            bossBlue.blueFloorParticlesScript.ResetFloorParticlesSpeedX();
            for (int i = 0; i < bossBlue.tornadoSuccParticles.Length; i++) {
                bossBlue.tornadoSuccParticles[i].Stop();
            }
            bossBlue.ActivateObjectFromPool(bossBlueData.spearTornadoSlashParticles, bossBlue.blueVirtualPosition.position, Quaternion.Euler(0f,
                bossBlue.transform.rotation.eulerAngles.y, bossBlue.transform.rotation.eulerAngles.y));
        } else if (counter == 3) {
            BossBlueHitboxScript.spinKnockbackHit = false;
            bossBlue.NewAttackWithHitbox = true;
        }

        counter += 1;
    }

    public override void AnimationFinishTrigger() {
        base.AnimationFinishTrigger();
        if (!isExitingState) {
            bossBlueSM.ChangeState(bossBlue.BossBlueSwordOutState);
        }
    }

    public override void DoChecks() => base.DoChecks();

    public override void Enter() {
        base.Enter();
        // Pull particles start hidden on every entry and only appear at event 0.
        for (int i = 0; i < bossBlue.tornadoSuccParticles.Length; i++) {
            bossBlue.tornadoSuccParticles[i].gameObject.SetActive(false);
        }
        curveTime = 0f;
        bossBlue.BossCurrentEffect = HitEffectsScript.HitEffect.GuardBreakOnPlayer;
        bossBlue.CanTeleport = false;
        startedToSuck = false;
        bossBlue.BossCurrentDamage = bossBlueData.spearTornadoDamage;
        bossBlue.RemainingAttacksInCombo -= 1;
        counter = 0;
        RuntimeManager.AttachInstanceToGameObject(bossBlue.blueSpearTornadoEventInstance, bossBlue.gameObject, false);
        bossBlue.blueSpearTornadoEventInstance.start();
    }

    public override void Exit() {
        base.Exit();
        BossBlueHitboxScript.spinKnockbackHit = false;
        bossBlue.CanTeleport = true;
        bossBlue.blueSpearTornadoEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        bossBlue.Player.CurrentGlobalPushSpeed = 0f;
        bossBlue.SetBossPlayerColliderShouldBeTriggerTo(false);
        bossBlue.ResetGravity();
        bossBlue.blueFloorParticlesScript.ResetFloorParticlesSpeedX();
        for (int i = 0; i < bossBlue.tornadoSuccParticles.Length; i++) {
            bossBlue.tornadoSuccParticles[i].Stop();
        }
        // The tornado cooldown is stamped on exit, whichever way the state ends.
        bossBlue.TornadoCooldownStartTime = Time.time;
    }

    public override void LogicUpdate() {
        base.LogicUpdate();
        if (startedToSuck) {
            curveTime += Time.deltaTime;
            // The timeout is measured against startTime plus succDuration, not against a time
            // recorded at event 1.
            if (Time.time >= startTime + succDuration) {
                startedToSuck = false;
                bossBlue.Anim.SetTrigger("trigger");
                return;
            }

            // Pull applies only while the player is on the side the boss faces. Example: facing 1
            // and a curve value of 3 set push speed to -3, moving the player back toward the boss.
            if ((bossBlue.FacingDirection == 1 && bossBlue.Player.transform.position.x > bossBlue.transform.position.x)
                    || (bossBlue.FacingDirection == -1 && bossBlue.Player.transform.position.x < bossBlue.transform.position.x)) {
                bossBlue.Player.CurrentGlobalPushSpeed = -bossBlueData.spearTornadoPullCurve.Evaluate(curveTime) * bossBlue.FacingDirection;
                return;
            }

            // The player has crossed behind the boss, so the pull stops early and the same trigger
            // as the timeout ends the animation.
            bossBlue.Player.CurrentGlobalPushSpeed = 0f;
            startedToSuck = false;
            bossBlue.Anim.SetTrigger("trigger");
        }
    }

    public override void PhysicsUpdate() {
        base.PhysicsUpdate();
        bossBlue.SetVelocityZero();
    }
}
