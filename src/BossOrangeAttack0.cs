/*
 * Runs the boss's shield-bash attack. Enter resets the per-entry counter, sets contact damage to 2
 * and plays a start sound. The first animation action event plays the impact sounds, queues a
 * camera shake and arms the player push with the bash speed and duration. It also marks the hit as
 * a shield hit and spawns a pooled water object in the no-damage wave state. Physics updates hold
 * the boss still, the finish event only raises isSkillDone, and Exit stops the boss and shows the
 * shield again.
 */
using UnityEngine;

public class BossOrangeAttack0 : BossOrangeState
{
    /// <summary>
    /// Counts action events since Enter; only the first one (counter 0) runs the bash effects, so
    /// later action events in the same animation do nothing.
    /// </summary>
    int counter;

    public BossOrangeAttack0(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName)
        : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeShieldBase_Bash, this.bossOrange.transform.position);
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeWaterSplash, this.bossOrange.transform.position);
            bossOrange.gameMaster.QueueShakeCamera(bossOrangeData.orangeBashScreenShakeIntensity, bossOrangeData.orangeBashScreenShakeDuration, 1);
            bossOrange.ShouldPushPlayer = true;
            this.bossOrange.CurrentPushSpeed = bossOrangeData.orangeBashPushSpeed;
            this.bossOrange.CurrentPushDuration = bossOrangeData.orangeBashPushDuration;
            this.bossOrange.HittingWithShield = true;

            // OrangeWaterObjScript.OnEnable copies this static value into its own state, so it is
            // set before the pooled object is activated below.
            OrangeWaterObjScript.staticState = OrangeWaterObjScript.States.NoDamageWave;

            // The x offset is multiplied by FacingDirection to mirror it, while y is not. For
            // example, offset x 1.5 with facing -1 places the water 1.5 units to the boss's left.
            Vector2 position = new Vector2(this.bossOrange.transform.position.x + bossOrangeData.orangeWaterVfxOffsets.x * bossOrange.FacingDirection, this.bossOrange.transform.position.y + bossOrangeData.orangeWaterVfxOffsets.y);
            bossOrange.ActivateObjectFromPool(bossOrangeData.vfxOrangeWaterObj, position, Quaternion.Euler(0f, this.bossOrange.transform.rotation.eulerAngles.y, 0f));

            counter++;
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        // This only marks the skill as finished; unlike the shockwave and whiskers states, no
        // state change is made here.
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
        this.bossOrange.BossCurrentDamage = 2;

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeShieldBash_Start, this.bossOrange.transform.position);
    }

    public override void Exit()
    {
        base.Exit();

        this.bossOrange.SetVelocityZero();
        this.bossOrange.ShowShield();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // Zeroing velocity on every physics step keeps the boss planted for the whole bash, not
        // just on entry.
        this.bossOrange.SetVelocityZero();
    }
}
