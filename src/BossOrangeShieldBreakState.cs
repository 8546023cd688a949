using UnityEngine;

/// <summary>
/// Guard break after the rush: the worn shield shatters and, while this state lasts, the boss takes
/// orangeGuardBreakDamageOnBossMultiplier times the damage (BossOrange.TakeHit reads
/// OrangeIsVulnerable). The shield comes back at full health. From frenzyMinLvToUse the break
/// enrages the boss, and the hub starts the frenzy (which ends in ShieldIn); below it the shield is
/// raised again at once. Either way the next hub idle is the short one.
/// </summary>
public class BossOrangeShieldBreakState : BossOrangeState
{
    public bool OrangeIsVulnerable { get; private set; }

    private int counter;

    public BossOrangeShieldBreakState(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeGuardBreakPain, bossOrange.orangeVirtualPosition.position);
        }
        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        if (!isExitingState)
        {
            bossOrange.BossOrangeHubState.ShortIdleLock = true;
            if (DataSingleton.BossFightLevel >= bossOrangeData.frenzyMinLvToUse)
            {
                bossOrange.BossOrangeAttack6.ShouldFrenzy = true;
                bossOrangeSM.ChangeState(bossOrange.BossOrangeHubState);
            }
            else
            {
                bossOrangeSM.ChangeState(bossOrange.BossOrangeShieldIn);
            }
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        counter = 0;
        OrangeIsVulnerable = true;
        bossOrange.SetVelocityZero();
        bossOrange.DeactivateShield();
        bossOrange.HideShield();

        bossOrange.ActivateObjectFromPool(bossOrangeData.bossShieldBreakParticles, bossOrange.aux.position, Quaternion.Euler(0f, bossOrange.transform.rotation.eulerAngles.y, 0f));
        bossOrange.gameMaster.QueueShakeCamera(bossOrangeData.shieldBreakShakeIntensity, bossOrangeData.shieldBreakShakeDuration, 1);
        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeGuardBreakExplosion, bossOrange.orangeVirtualPosition.position);
    }

    public override void Exit()
    {
        base.Exit();

        OrangeIsVulnerable = false;
        bossOrange.shieldScript.ResetShieldHealth();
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
