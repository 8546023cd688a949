using UnityEngine;

/// <summary>
/// Fight intro: the player walks in, and the player's cinematic calls BossRed.EnterArena, which
/// places the boss in the arena in shadow form and triggers its intro. The intro's action event
/// brings it out of shadow form and lets the player's intro finish; the fight and the boss music
/// start once the intro has ended and the player has its inputs back. A retry of the same kami has
/// no intro (Start already placed the boss), so only the inputs are waited for.
/// </summary>
public class BossRedIntroState : BossRedState
{
    private bool firstConsecutiveFight;
    private bool playerReleased;

    public BossRedIntroState(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (bossRed.ShadowFormActive)
        {
            bossRed.ShadowCloneDisable();
        }
        playerReleased = true;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        playerReleased = false;
        // Read before the player's intro records this kami as the last fight attempt.
        firstConsecutiveFight = DataSingleton.Instance.CurrentKami != DataSingleton.Instance.LastKamiFightAttempt;
        // As for Green (kami text also on the left), the player walks in to the left.
        bossRed.Player.StartPlayerEnterArenaCinematic(-1, 1.5f, true);
    }

    public override void Exit()
    {
        base.Exit();

        if (bossRed.ShadowFormActive)
        {
            bossRed.ShadowCloneDisable();
        }
        // Clones enabled from now on start straight in their attack; the first lost soul waits
        // from here.
        bossRed.EnteredArena = true;
        BossRed.firstBossRed.LastLostSoulSpawnTime = Time.time;

        if (Object.FindObjectOfType<MusicManagerScript>() != null)
        {
            Object.FindObjectOfType<MusicManagerScript>().StartMusic();
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // PlayerIntroState.Enter clears the flag, so it is set again until the fight starts.
        if (playerReleased)
        {
            PlayerIntroState.canTransitionAnimation = true;
        }

        // The fight starts once the intro has played (a retry has none) and the player's intro
        // has given the inputs back.
        if ((isAnimationFinished || !firstConsecutiveFight) && GameMaster.GameplayInputsAreActive)
        {
            isSkillDone = true;
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        bossRed.SetVelocityZero();
    }
}
