/*
 * Runs a boss slash attack that dashes forward once and can chain a second dash and slash when the
 * animator's doubleSlash bool is set. Animation events drive the sequence: each
 * AnimationActionTrigger call advances actionCounter, which starts the first dash, ends it and
 * turns the boss, plays the second swing sound, and finally restarts motion for the second dash.
 * PhysicsUpdate turns curveTime into a speed multiplier through one of two data curves and applies
 * it as horizontal velocity while isMoving is set. The static singleSlashCounter carries the run
 * of single slashes across entries, so LogicUpdate can force a double slash after two in a row.
 */
using UnityEngine;

public class BossRedAttack0 : BossRedState {
    /// <summary>
    /// Static, so the count survives between entries. Exit adds one after a single slash, and the
    /// double-slash branch resets it to 0.
    /// </summary>
    public static int singleSlashCounter = 0;
    int actionCounter;
    float speedMultiplier;
    float curveTime;
    bool isMoving;
    bool secondDash;
    int randomValueForDoubleSlash;
    /// <summary>
    /// Reset to false on every Enter. LogicUpdate sets it to true at most once per entry.
    /// </summary>
    public static bool isGoingToUseDoubleSlash;
    bool usedDoubleSlash;
    public BossRedAttack0(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName) {
    }

    public override void AnimationActionTrigger() {
        base.AnimationActionTrigger();
        // First event: plays the swing sound, switches the boss-player collider to trigger mode
        // and starts the dash.
        if(actionCounter == 0) {
            AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redSlash_Swing, bossRed.transform.position);
            bossRed.SetBossPlayerColliderShouldBeTriggerTo(true);
            isMoving = true;
            actionCounter++;
        }
        else if(actionCounter == 1) {
            bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
            bossRed.FacePlayer();
            actionCounter++;
        }
        else if(actionCounter == 2) {
            AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redSecondSlash, bossRed.transform.position);
            actionCounter++;
        }
        else {
            singleSlashCounter = 0;
            if(BossRedAttack4.rotationsAttackLock) {
                BossRed.firstBossRed.RotationsCooldownStartTime = Time.time - bossRedData.bossRedAtk4CooldownArray[DataSingleton.BossFightLevel - 1] + 3.0f;
                BossRedAttack4.rotationsAttackLock = false;
            }
            bossRed.NewAttackWithHitbox = true;
            // Setting secondDash and zeroing curveTime restarts motion on the second curve from
            // its beginning.
            secondDash = true;
            curveTime = 0;
            speedMultiplier = 0;
            bossRed.SetBossPlayerColliderShouldBeTriggerTo(true);
            usedDoubleSlash = true;
        }
    }
    public override void PhantomStepTrigger() {
        base.PhantomStepTrigger();

        //Phantom step for 2 boss fights (boss dies in the middle of move)
        if(BossRed.shadowCloneActive) {
            bossRed.EndShadowClones();
        }
        else {
            if(!bossRed.LostSoulsBuffActive && DataSingleton.BossFightLevel >= bossRedData.phantomStepMinLvToUse && bossRed.CheckShadowStepCooldown()) {
                // The integer Random.Range excludes its upper bound, so this draws 0 to 9, and
                // values 0 to 4 give a 50% chance.
                if(bossRed.Player.PlayerIsCurrentEnemyTarget && Random.Range(0, 10) < 5 && bossRed.Player.IsGrounded && !bossRed.Player.IsShieldBreak) {
                    bossRed.BossRedSM.ChangeState(bossRed.BossRedAttack5);
                }
            }
        }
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
        AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redSlash_Start, bossRed.transform.position);
        isGoingToUseDoubleSlash = false;
        // Clearing the animator bool keeps a double slash from an earlier entry from carrying
        // over.
        bossRed.Anim.SetBool("doubleSlash", isGoingToUseDoubleSlash);
        secondDash = false;
        usedDoubleSlash = false;
        actionCounter = 0;
        bossRed.BossCurrentDamage = bossRedData.redSlashDamage;
        curveTime = 0;
        speedMultiplier = 0;
        isMoving = false;
        // Rolled once per entry. Values 0 to 3 out of 0 to 9 give LogicUpdate a 40% chance.
        randomValueForDoubleSlash = Random.Range(0,10);
    }

    public override void Exit() {
        base.Exit();
        bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
        // A double slash ends the run of single slashes. Otherwise the run grows by one.
        if(usedDoubleSlash) {
            singleSlashCounter = 0;
        }
        else {
            singleSlashCounter++;
        }
    }

    public override void LogicUpdate() {
        base.LogicUpdate();
        // Checked every frame until it is decided. While playerJustTookDamage is set the check is
        // skipped, so the double slash can still be picked later in the same entry. For example,
        // with singleSlashCounter at 2 it is picked whatever the roll.
        if(!isGoingToUseDoubleSlash && DataSingleton.BossFightLevel >= bossRedData.redDoubleSlashMinLvToUse) {
            if(!BossRedHubState.playerJustTookDamage) {
                if(randomValueForDoubleSlash <= 3 || singleSlashCounter >= 2) {
                    isGoingToUseDoubleSlash = true;
                    bossRed.Anim.SetBool("doubleSlash", isGoingToUseDoubleSlash);
                }
            }
        }
    }

    public override void PhysicsUpdate() {
        base.PhysicsUpdate();

        // curveTime only advances while moving, so the curve is held at its current point
        // otherwise.
        if(isMoving) {
            curveTime += Time.deltaTime;
            if(!secondDash) {
                bossRed.SetVelocityX(bossRedData.redDoubleSlashFirstImpulseX * speedMultiplier * bossRed.FacingDirection);
            }
            else {
                bossRed.SetVelocityX(bossRedData.redDoubleSlashSecondImpulseX * speedMultiplier * bossRed.FacingDirection);
            }
        }

        // The multiplier is computed after the velocity is applied, so each step moves with the
        // previous step's value. The first step of the second dash uses the 0 set by the fourth
        // event.
        if(!secondDash) {
            speedMultiplier = bossRedData.redDoubleSlashCurve0.Evaluate(curveTime);
        }
        else {
            speedMultiplier = bossRedData.redDoubleSlashCurve1.Evaluate(curveTime);
        }
    }
}
