/*
 * Runs the boss's parry stance. The first animation action event opens the parry window. Each
 * later event is a riposte that plays a sound and effects and stops the stance from timing out.
 * Without a riposte, the stance ends when a randomised hold time runs out or the target moves
 * behind the boss. Either way, control passes to the shield-out state's choice of attack.
 */
using UnityEngine;

public class BossOrangeParry : BossOrangeState
{
    float currentParryDuration;

    /// <summary>
    /// Once set, LogicUpdate no longer ends the stance, so the exit is left to the animation
    /// finish.
    /// </summary>
    bool isRiposting;

    int counter;

    public BossOrangeParry(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
        
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if(counter == 0)
        {
            bossOrange.BossCanParry = true;
        }
        else
        {
            isRiposting = true;
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orange_Parry_Parry, bossOrange.orangeVirtualPosition.position);

            bossOrange.ActivateObjectFromPool(bossOrangeData.parryEffectsObj, bossOrange.aux.position, Quaternion.Euler(0f, bossOrange.transform.rotation.eulerAngles.y, 0));
        }

        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        if (!isExitingState)
        {
            bossOrange.BossOrangeShieldOut.ChangeToAppropriateShieldOutAttack();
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
        isRiposting = false;
        // Hold time varies by plus or minus default times multiplier: default 2 and multiplier
        // 0.25 give 1.5 to 2.5 seconds.
        currentParryDuration = bossOrangeData.parryDefaultHoldDuration + Random.Range(-bossOrangeData.parryDefaultHoldDuration * bossOrangeData.parryHoldRandomMultiplier, bossOrangeData.parryDefaultHoldDuration * bossOrangeData.parryHoldRandomMultiplier);

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orange_Parry_Prepare, bossOrange.orangeVirtualPosition.position);
    }

    public override void Exit()
    {
        base.Exit();
        // Closes the parry window and restores the boss's ability to be hit on any path out of the
        // state.
        bossOrange.BossCanParry = false;
        bossOrange.ParryCooldownStartTime = Time.time;
        bossOrange.CanTakeHit = true;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        
        if(!isRiposting && !isExitingState)
        {
            // Behind means target x greater while facing -1, or smaller while facing 1; equal x
            // never counts.
            if (Time.time >= startTime + currentParryDuration || (GameMaster.CurrentTargetForEnemiesList[0].position.x > bossOrange.transform.position.x && bossOrange.FacingDirection == -1) || (GameMaster.CurrentTargetForEnemiesList[0].position.x < bossOrange.transform.position.x && bossOrange.FacingDirection == 1))
            {
                bossOrange.BossOrangeShieldOut.ChangeToAppropriateShieldOutAttack();
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        bossOrange.SetVelocityZero();
    }
}
