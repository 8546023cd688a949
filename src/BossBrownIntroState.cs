using UnityEngine;

/// <summary>
/// Fight intro: the player walks in and points the sword while the boss plays its intro. The
/// intro's action event lets the player's intro finish; the fight and the boss music start once the
/// intro has ended and the player has its inputs back. A retry of the same kami has no intro, so
/// only the inputs are waited for.
/// </summary>
public class BossBrownIntroState : BossBrownState
{
    private bool firstConsecutiveFight;
    private bool playerReleased;

    public BossBrownIntroState(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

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
        // As in BossPinkIntroState (Pink also has its kami text on the right), the player walks
        // in to the right.
        bossBrown.Player.StartPlayerEnterArenaCinematic(1, 1.5f, true);
    }

    public override void Exit()
    {
        base.Exit();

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

        bossBrown.SetVelocityZero();
    }
}
