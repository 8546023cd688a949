/*
 * Runs the boss's upward shield bash, playing a start sound on the first animation action event
 * and a bash sound on each later one. The bash counts as missed when the player's health did not
 * drop while the state was active.
 */
using UnityEngine;

public class BossOrangeAttackExtra : BossOrangeState
{
    private int playerHealthBeforeAttack;

    private int counter;

    public BossOrangeAttackExtra(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeUpAttack_Start, bossOrange.transform.position);
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeUpAttack_Bash, bossOrange.transform.position);
        }

        counter++;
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

        // Snapshot compared on exit to tell whether the bash landed.
        playerHealthBeforeAttack = bossOrange.Player.PlayerHealth.PlayerCurrentHealth;

        bossOrange.BossCurrentDamage = bossOrangeData.upBashDamage;
        bossOrange.HittingWithShield = true;
    }

    public override void Exit()
    {
        base.Exit();

        // Health 5 before and 5 after counts as a miss, but 4 after does not; a rise from healing
        // also counts as a miss.
        if(bossOrange.Player.PlayerHealth.PlayerCurrentHealth >= playerHealthBeforeAttack)
        {
            bossOrange.BossOrangeHubState.UpBashMissedCounter++;
        }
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
