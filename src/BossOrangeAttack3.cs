/*
 * Runs the whiskers attack. Enter plays a start sound and sets contact damage to 1, and each
 * action event plays the attack sound. The finish event hands control to BossOrangeShieldIn unless
 * the state is already exiting, and Exit records the whiskers cooldown start time.
 */
using UnityEngine;

public class BossOrangeAttack3 : BossOrangeState
{
    public BossOrangeAttack3(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName)
        : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeWhiskers_Attack, this.bossOrange.transform.position);
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        // This check keeps a late finish event from starting a second state change after the state
        // has been left.
        if (!this.isExitingState)
        {
            this.bossOrange.BossOrangeSM.ChangeState(bossOrange.BossOrangeShieldIn);
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeWhiskers_Start, this.bossOrange.transform.position);

        this.bossOrange.BossCurrentDamage = 1;
    }

    public override void Exit()
    {
        base.Exit();
        this.bossOrange.WhiskersCooldownStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
