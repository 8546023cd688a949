/*
 * Crouching stops horizontal movement and, with the Green skill, charges a regeneration heal.
 * After a start delay and while the heal is ready, progress builds each frame. When it reaches the
 * set duration, either the player is healed or the drunkard flag redirects the heal. Progress
 * resets on entering and leaving, so standing up loses it.
 */
using UnityEngine;

public class PlayerCrouchState : PlayerGroundedState
{
    /// <summary>
    /// Static flags shared outside the state: isCrouched is set by the animation event and cleared
    /// on Exit.
    /// </summary>
    public static bool isCrouched;
    public static bool cameFromSlamState;

    public PlayerCrouchState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
        isCrouched = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerCrouch, player.transform.position);

        // Starts each crouch with no heal progress.
        player.RegenerationHealProgress = 0f;
    }

    public override void Exit()
    {
        base.Exit();

        player.RegenerationHealProgress = 0f;
        isCrouched = false;
        // Clears the slam variant so the next crouch animation does not play the slam version.
        player.anim.SetInteger("slamModifier", 0);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!PlayerState.isExitingState && !player.PetalsBorrowedTimeIsActive) // Regeneration is intercepted if Petals' borrowed time is active
        {
            // Progress counts only after the delay: with a 0.5 s delay and a 1.5 s duration, the
            // heal lands about 2 s after crouching.
            if (player.greenSkillScript.HealIsReady && Time.time >= startTime + playerData.playerRegenerationData.regenerationStartDelay)
            {
                // Builds progress when health is below max, or when the drunkard is waiting to be
                // healed.
                if (player.PlayerHealth.PlayerCurrentHealth < player.PlayerHealth.PlayerMaxHealth || DrunkardScript.frogShouldHealDrunkard)
                {
                    player.RegenerationHealProgress += Time.deltaTime;

                    if (player.RegenerationHealProgress >= playerData.playerRegenerationData.regenerationAfterPrepareDuration)
                    {
                        player.greenSkillScript.HealComplete();
                        player.LastRegenerationTime = Time.time;
                        player.RegenerationPrepareProgress = 0f;
                        // Resets every regeneration field so another heal needs a full new cycle,
                        // even if the player stays crouched.
                        player.RegenerationHealProgress = 0f;
                        player.PlayerFrogSpawned = false;
                        player.InputHandler.ResetCurrentChargeTime();
                        player.InterruptScytheReady(false);
                        player.IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.GREEN, playerData.playerRegenerationData.regenerationUsagePointsHeal);

                        // The drunkard case heals the drunkard instead of the player, and does not
                        // add to the heal use count.
                        if (DrunkardScript.frogShouldHealDrunkard)
                        {
                            Object.FindObjectOfType<DrunkardScript>().Healed();
                        }
                        else
                        {
                            PlayerHealth.greenHeal = true;
                            player.PlayerHealth.ChangePlayerHealth(playerData.playerRegenerationData.regenerationHealAmount);

                            Player.regenerationUseCount++;
                        }
                    }
                }
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (!PlayerState.isExitingState && !player.IsBeingPushedFromBossCollider)
        {
            // Holds the player in place unless a boss push owns the velocity.
            player.SetVelocityX(0f);
        }
    }
}
