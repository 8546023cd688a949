/*
 * Runs a slash attack driven by a counter of animation action events. The first event starts a
 * dash with a trigger collider, and the second restores the collider and turns to the player. The
 * third plays the second-slash sound, and later events start a second dash with its own impulse
 * and curve. PhysicsUpdate picks the speed curve by secondDash. The phantom step event either ends
 * active shadow clones or can switch to BossRedAttack5.
 */
using UnityEngine;

public class BossRedAttack6 : BossRedState
{
    private int actionCounter;
    private float speedMultiplier;
    private float curveTime;
    private bool isMoving;
    private bool secondDash;
    private int randomValueForDoubleSlash;
    private bool isGoingToUseDoubleSlash;

    public BossRedAttack6(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName)
    {
    }
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        if (actionCounter == 0)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redSlash_Swing, bossRed.transform.position);
            bossRed.SetBossPlayerColliderShouldBeTriggerTo(true);
            isMoving = true;
            actionCounter++;
        }
        else if (actionCounter == 1)
        {
            bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
            bossRed.FacePlayer();
            actionCounter++;
            
        }
        else if (actionCounter == 2)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redSecondSlash, bossRed.transform.position);
            actionCounter++;
        }
        else
        {
            // While the rotations lock is set, the rotations cooldown start is moved back so the
            // elapsed time equals the level's cooldown minus 3. For example, a cooldown of 10
            // gives 7 seconds already elapsed. The array is indexed by BossFightLevel - 1, so
            // level 1 reads entry 0.
            if (BossRedAttack4.rotationsAttackLock)
            {
                BossRed.firstBossRed.RotationsCooldownStartTime = Time.time - bossRedData.bossRedAtk4CooldownArray[DataSingleton.BossFightLevel - 1] + 3;
                BossRedAttack4.rotationsAttackLock = false;
            }
            bossRed.NewAttackWithHitbox = true;
            // isMoving stays true from the first dash, so resetting curveTime and the multiplier
            // here restarts motion on the second curve.
            secondDash = true;
            curveTime = 0;
            speedMultiplier = 0;
            bossRed.SetBossPlayerColliderShouldBeTriggerTo(true);
        }
    }
    public override void PhantomStepTrigger()
    {
        base.PhantomStepTrigger();

        if (BossRed.shadowCloneActive)
        {
            bossRed.EndShadowClones();
        }
        else if (!bossRed.LostSoulsBuffActive && DataSingleton.BossFightLevel >= bossRedData.phantomStepMinLvToUse &&
            bossRed.CheckShadowStepCooldown() && bossRed.Player.PlayerIsCurrentEnemyTarget && Random.Range(0, 10) < 5 &&
           bossRed.Player.IsGrounded && !bossRed.Player.IsShieldBreak)
        {
            bossRed.BossRedSM.ChangeState(bossRed.BossRedAttack5);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redSlash_Start, bossRed.transform.position);

        isGoingToUseDoubleSlash = false;
        // The doubleSlash animator bool is set to false on every entry.
        bossRed.Anim.SetBool("doubleSlash", isGoingToUseDoubleSlash);
        secondDash = false;
        actionCounter = 0;
        bossRed.BossCurrentDamage = bossRedData.redSlashDamage;

        curveTime = 0;
        speedMultiplier = 0;
        isMoving = false;
        randomValueForDoubleSlash = Random.Range(0, 10);
    }

    public override void Exit()
    {
        base.Exit();
        bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }
    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        if (isMoving)
        {
            curveTime += Time.deltaTime;
            if (!secondDash)
            {
                bossRed.SetVelocityX(bossRedData.redDoubleSlashFirstImpulseX * speedMultiplier * bossRed.FacingDirection);
            }
            else
            {
                bossRed.SetVelocityX(bossRedData.redDoubleSlashSecondImpulseX * speedMultiplier * bossRed.FacingDirection);
            }
        }

        // The multiplier is refreshed every physics step, even before isMoving is set, while
        // curveTime is still 0. It takes effect on the following step.
        if (!secondDash)
        {
            speedMultiplier = bossRedData.redDoubleSlashCurve0.Evaluate(curveTime);
        }
        else
        {
            speedMultiplier = bossRedData.redDoubleSlashCurve1.Evaluate(curveTime);
        }
    }

}
