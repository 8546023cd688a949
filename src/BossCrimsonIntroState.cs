using UnityEngine;

/// <summary>
/// Fight intro: the player walks in, and the player's cinematic calls BossCrimson.EnterArena, which
/// triggers the intro. The intro's action event teleports the boss to its starting position and
/// lets the player's intro finish; the fight and the boss music start, with gravity back on (Start
/// turned it off), once the intro has ended and the player has its inputs back. A retry of the same
/// kami has no intro (Start already placed the boss), so only the inputs are waited for.
/// </summary>
public class BossCrimsonIntroState : BossCrimsonState
{
    private bool firstConsecutiveFight;
    private bool playerReleased;

    public BossCrimsonIntroState(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (!bossCrimson.UsedEnterArenaTeleport)
        {
            bossCrimson.TeleportToIntroPosition();
            bossCrimson.UsedEnterArenaTeleport = true;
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
        bossCrimson.Player.StartPlayerEnterArenaCinematic(-1, 1.5f, true);
    }

    public override void Exit()
    {
        base.Exit();

        bossCrimson.ResetGravity();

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

        bossCrimson.SetVelocityZero();
    }
}
