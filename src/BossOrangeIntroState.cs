using UnityEngine;

/// <summary>
/// Fight intro: the player walks in, and the player's cinematic calls BossOrange.IntroSurgeShield,
/// which triggers the intro. Its first action event surges the shield; introLickDelayAfterShieldSurge
/// later the boss licks, and that action event lets the player's intro finish. The fight and the
/// boss music start once the intro has ended and the player has its inputs back. A retry of the same
/// kami has no intro, so only the inputs are waited for and the shield is simply raised.
/// </summary>
public class BossOrangeIntroState : BossOrangeState
{
    private int counter;
    private float shieldSurgeTime;
    private bool lickTriggered;
    private bool playerReleased;

    public BossOrangeIntroState(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            RaiseShield();
            shieldSurgeTime = Time.time;
        }
        else if (counter == 1)
        {
            bossOrange.PlayLickSound();
            playerReleased = true;
        }
        counter++;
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

        counter = 0;
        lickTriggered = false;
        playerReleased = false;
        // As for Green (kami text also on the left), the player walks in to the left.
        bossOrange.Player.StartPlayerEnterArenaCinematic(-1, 1.5f, true);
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

        if (bossOrange.FirstConsecutiveFight && counter >= 1 && !lickTriggered && Time.time >= shieldSurgeTime + bossOrangeData.introLickDelayAfterShieldSurge)
        {
            lickTriggered = true;
            bossOrange.Anim.SetTrigger("trigger");
        }

        // PlayerIntroState.Enter clears the flag, so it is set again until the fight starts.
        if (playerReleased)
        {
            PlayerIntroState.canTransitionAnimation = true;
        }

        // The fight starts once the intro has played (a retry has none, and only raises the
        // shield) and the player's intro has given the inputs back.
        if ((isAnimationFinished || !bossOrange.FirstConsecutiveFight) && GameMaster.GameplayInputsAreActive && !isSkillDone)
        {
            if (!bossOrange.FirstConsecutiveFight)
            {
                RaiseShield();
            }
            isSkillDone = true;
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        bossOrange.SetVelocityZero();
    }

    private void RaiseShield()
    {
        bossOrange.ShowShield();
        bossOrange.ActivateShield();
        bossOrange.PlayShieldSurgeSound();
    }
}
