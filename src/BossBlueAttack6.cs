/*
 * Runs the wind draft, a move that sets damage to zero. The first action event spawns the draft
 * object at the boss, turned the way the boss faces. Every later event queues a camera shake. Exit
 * starts the wind-draft cooldown.
 */
using UnityEngine;

public class BossBlueAttack6 : BossBlueState {
    int counter;
    
    public BossBlueAttack6(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData,
        string animBoolName) : base(bossBlue, bossBlueSM, bossBlueData,
        animBoolName) {
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        if (counter == 0) {
            bossBlue.ActivateObjectFromPool(bossBlueData.windDraftObj, 
                    bossBlue.transform.position, 
                    Quaternion.Euler(0f,
                    bossBlue.transform.rotation.eulerAngles.y, 0f));
        } else {
            // Every event after the first takes this branch, so each one queues another shake.
            bossBlue.gameMaster.QueueShakeCamera(bossBlueData.windDraftShakeIntensity, bossBlueData.windDraftShakeDuration, 1);
        }
        counter += 1;
    }

    public override void AnimationFinishTrigger() {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void DoChecks() => base.DoChecks();

    public override void Enter() {
        base.Enter();
        // Damage is set to 0 for this state rather than left at the previous attack's value.
        bossBlue.BossCurrentDamage = 0;
        counter = 0;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueWindDraft, bossBlue.blueVirtualPosition.position);
    }

    public override void Exit() {
        base.Exit();
        bossBlue.WindDraftCooldownStartTime = Time.time;
    }

    public override void LogicUpdate() => base.LogicUpdate();

    public override void PhysicsUpdate() => base.PhysicsUpdate();
}
