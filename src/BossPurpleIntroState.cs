using UnityEngine;

/// <summary>
/// Fight intro: the player walks in and points the sword, and PlayerIntroState then triggers the
/// boss's yell. The yell's action event lets the player's intro finish; once the yell has ended
/// and gameplay inputs are back the fight starts: the boss music, the automatic platform drops and
/// the mega crusher's first-use delay. A retry of the same kami has no intro, so the fight starts
/// once gameplay inputs are back. A decoy only parks here while it is back in the pool
/// (PurpleDecoyScript.ReturnDecoyToPool).
/// </summary>
public class BossPurpleIntroState : BossPurpleState
{
    private bool firstConsecutiveFight;

    public BossPurpleIntroState(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (!bossPurple.isDecoy)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossPurple.fmodEventsData.fmodBossData.purpleYell_Intro, bossPurple.transform.position);
            PlayerIntroState.canTransitionAnimation = true;
        }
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

        if (!bossPurple.isDecoy)
        {
            // Read before the player's intro records this kami as the last fight attempt.
            firstConsecutiveFight = DataSingleton.Instance.CurrentKami != DataSingleton.Instance.LastKamiFightAttempt;
            bossPurple.Player.StartPlayerEnterArenaCinematic(1, 1.5f, true);
        }
    }

    public override void Exit()
    {
        base.Exit();

        if (!bossPurple.isDecoy)
        {
            if (Object.FindObjectOfType<MusicManagerScript>() != null)
            {
                Object.FindObjectOfType<MusicManagerScript>().StartMusic();
            }

            // The first automatic drop comes a random first delay after the fight starts, and the
            // mega crusher megaCrusherDelayForFirstUse after it.
            BossPurple.autoPlatformDropsAreActive = true;
            PurpleArenaPlatformScript.lastPlatformDropTime = Time.time - bossPurpleData.purplePlatformsDropCooldownArray[DataSingleton.BossFightLevel - 1] + Random.Range(bossPurpleData.arenaFirstPlatformDropDelay.x, bossPurpleData.arenaFirstPlatformDropDelay.y);
            bossPurple.Attack9CooldownStartTime = Time.time - bossPurpleData.bossPurpleAtk9CooldownArray[DataSingleton.BossFightLevel - 1] + bossPurpleData.megaCrusherDelayForFirstUse;
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!bossPurple.isDecoy && (isAnimationFinished || !firstConsecutiveFight) && GameMaster.GameplayInputsAreActive)
        {
            isSkillDone = true;
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        bossPurple.SetVelocityZero();
    }
}
