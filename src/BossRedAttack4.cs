/*
 * Runs a multi-swing spin attack. Each animation action event plays a swing sound and spawns an
 * effect parented to the boss. If the first target in GameMaster.CurrentTargetForEnemiesList is
 * farther away horizontally than a minimum, it also turns the boss toward the player and starts a
 * dash whose speed follows a curve in PhysicsUpdate. counter counts swings and is copied to
 * RedVfxScript.redVfxState, so the effect stage tracks the swing number. Exit restores the solid
 * collider and stamps the cooldown start time.
 */
using UnityEngine;

public class BossRedAttack4 : BossRedState
{
    private float speedMultiplier;
    private float curveTime;
    private bool isMoving;
    private int counter;
    /// <summary>
    /// Shared static flag; BossRedAttack6 reads it and clears it after moving this attack's
    /// cooldown start.
    /// </summary>
    public static bool rotationsAttackLock = false;

    public BossRedAttack4(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName)
    {
    }

    public override void PhantomStepTrigger()
    {
        base.PhantomStepTrigger();

        if (BossRed.shadowCloneActive)
        {
            bossRed.EndShadowClones();
        }
    }
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // The first swing leaves NewAttackWithHitbox unchanged; each later swing sets it to true.
        if (counter > 0)
        {
            bossRed.NewAttackWithHitbox = true;
        }

        AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redRotations_Swing, bossRed.transform.position);

        if (Mathf.Abs(bossRed.transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) > bossRedData.redRotationMinimumDistanceToMove)
        {
            curveTime = 0;
            speedMultiplier = 0;
            bossRed.FacePlayer();
            isMoving = true;
            bossRed.SetBossPlayerColliderShouldBeTriggerTo(true);
        }
        counter++;

        RedVfxScript.redVfxState = counter;
        Vector3 vec = new Vector3(bossRed.aux.position.x + (bossRedData.redRotationsParticlesOffsets.x * bossRed.FacingDirection), bossRed.aux.position.y + bossRedData.redRotationsParticlesOffsets.y);
        BossRed.firstBossRed.ActivateObjectFromPool(bossRedData.redVfxObj, vec, 
            Quaternion.Euler(0f, bossRed.transform.eulerAngles.y, 0f), bossRed.transform);
    }
    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redRotations_Start, bossRed.transform.position);
        curveTime = 0;
        speedMultiplier = 0;
        counter = 0;
        isMoving = false;
        bossRed.BossCurrentDamage = bossRedData.redRotationDamage;
    }

    public override void Exit()
    {
        base.Exit();
        BossRed.firstBossRed.RotationsCooldownStartTime = Time.time;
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
            // Velocity uses the multiplier from the previous step before it is refreshed. The
            // first step after a dash starts therefore moves at 0, because the multiplier was
            // reset to 0.
            bossRed.SetVelocityX(bossRedData.redRotationImpulseX * speedMultiplier * bossRed.FacingDirection);
            speedMultiplier = bossRedData.redRotationCurve.Evaluate(curveTime);
            // The dash ends once the curve value reaches 0 or below, and the collider becomes
            // solid again.
            if (speedMultiplier <= 0)
            {
                isMoving = false;
                bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
            }
        }
    }

}
