/*
 * Handles the boss's posture break. Enter stops movement, drops any push on the player, slows game
 * time and shakes the camera. The action event spawns an effect and queues a second shake. When
 * the animation ends, the boss dies only if the game master allows it; otherwise the state is left
 * as it is.
 */
using UnityEngine;

public class BossBluePostureBreakState : BossBlueState {

    public BossBluePostureBreakState(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData,
        string animBoolName) : base(bossBlue, bossBlueSM,
        bossBlueData, animBoolName) {
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        Vector2 positionToSpawn = new(
                bossBlue.aux.position.x + (bossBlueData.sudokuParticlesOffsets.x * bossBlue.FacingDirection),
                bossBlue.aux.position.y + bossBlueData.sudokuParticlesOffsets.y);
        // Created with Instantiate, unlike the pooled effects the attack states use.
        GameObject.Instantiate(bossBlueData.sudokuParticles, positionToSpawn, Quaternion.Euler(0f, bossBlue.transform.eulerAngles.y, 0f));
        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBlueData.postureBreakSudokuShakeIntensity, bossBlueData.postureBreakSudokuShakeDuration, 50);
    }

    public override void AnimationFinishTrigger() {
        base.AnimationFinishTrigger();
        // Checking the current state keeps the death sequence from running twice if the finish
        // event repeats.
        if (GameMaster.BossCanDie && bossBlue.BossBlueSM.CurrentState != bossBlue.BossBlueDeathState) {
            bossBlue.BossDeath();
            bossBlueSM.ChangeState(bossBlue.BossBlueDeathState);
        }
        
    }

    public override void DoChecks() => base.DoChecks();

    public override void Enter() {
        base.Enter();
        PlayerState.borrowedTimeCanBeSkipped = false;
        // Zeroing the push speed ends any pull still acting on the player from the tornado.
        bossBlue.Player.CurrentGlobalPushSpeed = 0f;
        // Moves LastLoyalArmyTime 99 seconds past the current time.
        bossBlue.LastLoyalArmyTime = Time.time + 99f;
        bossBlue.SetVelocityZero();
        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(bossBlueData.postureBreakEnterFreezeMultiplier, bossBlueData.postureBreakEnterFreezeDuration);
        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBlueData.postureBreakEnterShakeIntensity, bossBlueData.postureBreakEnterShakeDuration, 49);
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.bluePostureBreak, bossBlue.blueVirtualPosition.position);
    }

    public override void Exit() {
        base.Exit();
    }

    public override void LogicUpdate() => base.LogicUpdate();


    public override void PhysicsUpdate() {
        base.PhysicsUpdate();
        // Applied every physics step, so the boss stays horizontally still for the whole break,
        // not only at entry.
        bossBlue.SetVelocityX(0f);
    }
}
