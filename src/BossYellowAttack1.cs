using UnityEngine;

/// <summary>
/// Homing shot (YellowAtkHomingShot): the boss faces the target and shows the antecipation, the
/// action event fires one YellowBasicHomingProjectileScript from the pool (the projectile aims and
/// steers itself), and the end of the animation ends the skill. Offsets are mirrored by the facing
/// direction, since only the head sprite turns.
/// </summary>
public class BossYellowAttack1 : BossYellowState
{
    private bool alreadyShot;

    public BossYellowAttack1(BossYellow bossYellow, BossYellowSM bossYellowSM, BossYellowData bossYellowData, string animBoolName) : base(bossYellow, bossYellowSM, bossYellowData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (!alreadyShot)
        {
            alreadyShot = true;
            Vector2 shootPosition = new Vector2(bossYellow.aux.position.x + bossYellowData.homingShotProjectileOffsets.x * bossYellow.FacingDirection, bossYellow.aux.position.y + bossYellowData.homingShotProjectileOffsets.y);
            bossYellow.ActivateObjectFromPool(bossYellowData.homingShotProjectile, shootPosition, Quaternion.Euler(0f, 0f, 0f));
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

        alreadyShot = false;
        bossYellow.FacePlayer();

        Vector2 antecipationPosition = new Vector2(bossYellow.aux.position.x + bossYellowData.homingShotAntecipationOffsets.x * bossYellow.FacingDirection, bossYellow.aux.position.y + bossYellowData.homingShotAntecipationOffsets.y);
        bossYellow.ActivateObjectFromPool(bossYellowData.homingShotAntecipationObj, antecipationPosition, Quaternion.Euler(0f, 0f, 0f));
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowHomingShot_Start, bossYellow.aux.position);
    }

    public override void Exit()
    {
        base.Exit();

        bossYellow.HomingShotCooldownStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        bossYellow.SetVelocityZero();
    }
}
