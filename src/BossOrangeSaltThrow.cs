/*
 * Runs the boss's salt throw. Entering plays the throw sound. The animation action event resets
 * the salt projectile's shared hit flag and division index, then spawns the salt object at the aux
 * point facing the boss's way, and finishing marks the skill done. The boss stays still, and
 * leaving starts the salt throw cooldown.
 */
using UnityEngine;

public class BossOrangeSaltThrow : BossOrangeState
{
    public BossOrangeSaltThrow(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
        
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        // Static fields shared by all salt projectiles, reset before each throw's object is
        // activated.
        BossOrangeSaltProjectile.saltAlreadyHitPlayer = false;
        BossOrangeSaltProjectile.globalDivisionIndex = 0;
        bossOrange.ActivateObjectFromPool(bossOrange.bossOrangeData.saltObj, bossOrange.aux.position, Quaternion.Euler(0f, bossOrange.transform.rotation.eulerAngles.y, 0));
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

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orange_Salt_Throw, bossOrange.orangeVirtualPosition.position);
    }

    public override void Exit()
    {
        base.Exit();

        bossOrange.SaltThrowCooldownStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        bossOrange.SetVelocityZero();
    }
}
