/*
 * Runs a pose that switches the arena to red rain. Entry plays a pose sound. The animation event
 * starts the red rain, ends the anticipation effect, sets a global audio parameter, slows game
 * time and shakes the camera. Exit starts the boss buff state only if the first boss still has
 * health. The boss is held still on every physics step.
 */
using UnityEngine;

public class BossRedAttack10 : BossRedState {

    public BossRedAttack10(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName) {
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        //Play rain
        AudioSingletonScript.Instance.SetGlobalParameterByName("red_arena_red", 9f);
        BossRed.firstBossRed.rainHandler.StartRedRain();
        BossRed.firstBossRed.rainHandler.StopRedRainAntecipation();

        //Slowdown time
        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(BossRed.firstBossRed.bossRedData.lostSoulsStartSlowdown.x, BossRed.firstBossRed.bossRedData.lostSoulsStartSlowdown.y);
        GameMaster.gameMasterStaticRef.QueueShakeCamera(BossRed.firstBossRed.bossRedData.lostSoulsStartCameraShake.x, BossRed.firstBossRed.bossRedData.lostSoulsStartCameraShake.y, 2);
    }
    public override void AnimationFinishTrigger() {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void DoChecks() {
        base.DoChecks();
    }

    public override void Enter() {
        base.Enter();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.red_LostSouls_Pose, bossRed.aux.position);
    }

    public override void Exit() {
        base.Exit();
        // A boss killed during the pose does not enter the buff state.
        if(BossRed.firstBossRed.BossHealth > 0.0f) {
            bossRed.ActivateBuffState();
        }
    }

    public override void LogicUpdate() {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate() {
        base.PhysicsUpdate();
        bossRed.SetVelocityZero();
    }
}
