/*
 * Runs one Cyan boss attack as a state: on entry the boss turns to the player, the first animation
 * action event spawns a pooled mark above the player, and the finish event marks the skill done.
 * On exit it delays utility attacks, moves the mark cooldown start time and asks the hub state for
 * a short idle.
 */
using UnityEngine;

public class BossCyanAttack6 : BossCyanState
{
    /// <summary>
    /// Allows at most one mark per entry; cleared in Enter.
    /// </summary>
    private bool markDealt;

    public BossCyanAttack6(
        BossCyan bossCyan,
        BossCyanSM bossCyanSM,
        BossCyanData bossCyanData,
        string animBoolName
    )
        : base(bossCyan, bossCyanSM, bossCyanData, animBoolName) { }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (!markDealt)
        {
            // Set before spawning, so any later action event in the same entry skips the spawn.
            markDealt = true;
            InstantiateMark();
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

        markDealt = false;
        bossCyan.FacePlayer();
    }

    public override void Exit()
    {
        base.Exit();
        bossCyan.AddDelayToUtilityAttacks();
        bossCyan.MarkCooldownStartTime = Time.time + 99999;

        BossCyanHubState.shortIdleTime = true;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    public void InstantiateMark()
    {
        // The mark sits cyanMarkHeightFromPlayer above the player's virtual position on the same
        // x, while the sound plays at the player's position.
        Vector2 markPosition =
            new Vector2(
                bossCyan.Player.playerPositionVirtual.position.x,
                bossCyan.Player.playerPositionVirtual.position.y
                    + bossCyanData.cyanMarkHeightFromPlayer
            );

        bossCyan.ActivateObjectFromPool(
            bossCyanData.cyanMarkObject,
            markPosition,
            Quaternion.Euler(0, 0, 0)
        );

        AudioSingletonScript.Instance.PlayOneShot(
            bossCyan.fmodEventsData.fmodBossData.cyanMark,
            bossCyan.Player.playerPositionVirtual.position
        );
    }
}
