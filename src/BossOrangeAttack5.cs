/*
 * Runs the meteor attack. Enter resets the counter and plays a start sound. The first action event
 * plays the throw sound; every later one plays the pull sound and instantiates a meteor at the aux
 * point, so an animation with n action events spawns n-1 meteors. The finish event raises
 * isSkillDone, and Exit records the meteor cooldown start and shows the shield.
 */
using UnityEngine;

public class BossOrangeAttack5 : BossOrangeState
{
    private int counter;

    public BossOrangeAttack5(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName)
        : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        if(counter == 0)
        {
            counter++;
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeMeteor_Throw, this.bossOrange.transform.position);
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeMeteor_Pull, this.bossOrange.transform.position);

            // Meteors are instantiated fresh rather than taken from the boss pool, with no
            // rotation.
            GameObject.Instantiate(bossOrangeData.meteorProjectile, this.bossOrange.aux.transform.position, Quaternion.Euler(0f, 0f, 0f));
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
        counter = 0;

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeMeteor_Start, this.bossOrange.transform.position);
    }

    public override void Exit()
    {
        base.Exit();

        this.bossOrange.MeteorCooldownStartTime = Time.time;
        this.bossOrange.ShowShield();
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
