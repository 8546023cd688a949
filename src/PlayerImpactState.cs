/*
 * Performs a downward slam. `Enter` zeroes gravity, switches drop-down platform colliders to
 * triggers and records the start height. `PhysicsUpdate` pushes the player down at a speed read
 * from `slamCurve` while `startedMoving` is set. `LogicUpdate` upgrades the slam to charged once
 * the player has fallen far enough, and on the first grounded frame it lands. A strong landing
 * plays heavier effects and waits for the animation, which then enters crouch or finishes; a weak
 * landing goes straight to soft land. Both kinds of landing schedule `ActivateSlamRock`, and
 * `Exit` counts the use by strength.
 */
using UnityEngine;

public class PlayerImpactState: PlayerSkillState
{
    private float curveTime;
    private bool slamIsCharged;

    /// <summary>
    /// Height at entry; the charge threshold is measured down from it.
    /// </summary>
    private float startPositionY;

    private bool startedMoving;
    /// <summary>
    /// Set on the first grounded frame, so the landing effects run once per slam.
    /// </summary>
    private bool landing;

    private float landingRealTime;

    /// <summary>
    /// Static flag that is true only between `Enter` and `Exit` of this state.
    /// </summary>
    public static bool brownGemShouldBeActive;

    /// <summary>
    /// Records a dodge press during the landing, so the dodge input can be restarted when the
    /// animation finishes.
    /// </summary>
    private bool shouldBufferDodgeInput;
    public PlayerImpactState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        // A modifier of 3 is set only on a charged landing with the green skill unlocked; that
        // case goes to crouch instead of ending the skill.
        if(player.anim.GetInteger("slamModifier") == 3)
        {
            PlayerCrouchState.isCrouched = true;
            stateMachine.ChangeState(player.CrouchState);
        }
        else
        {
            isSkillDone = true;
        }

        if(shouldBufferDodgeInput)
        {
            player.InputHandler.ResetDodgeRollInputStartTime();
        }
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();

        // Modifier 1 is the animator's value once the trigger fires; a charged slam raises it to
        // 2.
        player.anim.SetInteger("slamModifier", 1);
        startedMoving = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerSlam_Start, player.transform.position);
        brownGemShouldBeActive = true;
        startedMoving = true;
        shouldBufferDodgeInput = false;
        landing = false;
        slamIsCharged = false;
        startPositionY = player.transform.position.y;
        // Drop-down platforms are made triggers at the start of the slam.
        DropDownPlatformScript.SetPlatformColliderToTrigger();
        curveTime = 0;
        player.SetPlayerDetectBossCollisionTo(false);
        player.EndPlayerVariableKnockback();
        player.rb.gravityScale = 0f;

        player.InputHandler.SetJumpInputToFalse();
    }

    public override void Exit()
    {
        base.Exit();

        // Counting happens in `Exit`, so a slam cut short still counts as strong or weak depending
        // on whether it had become charged.
        if (slamIsCharged)
        {
            Player.slamUseCountStrong++;
        }
        else
        {
            Player.slamUseCountWeak++;
        }

        brownGemShouldBeActive = false;
        slamIsCharged = false;
        player.SetBasicMovementBoostTo(false);
        player.SetPlayerDetectBossCollisionTo(true);
        player.GravityReset();
        player.SetCanTakeHitTo(true);
        player.anim.ResetTrigger("trigger");
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if(!PlayerState.isExitingState)
        {
            player.InputHandler.ResetCurrentChargeTime();

            // The charge check and the landing check exclude each other, so landing is tested no
            // earlier than the frame after charging. For example, starting at y 10 with a minimum
            // distance of 3, the slam charges once y falls below 7.
            if (!slamIsCharged && player.transform.position.y < startPositionY - playerData.playerSlamData.slamMinDistanceYToDamage)
            {
                slamIsCharged = true;
                player.anim.SetInteger("slamModifier", 2);
            }
            else
            {
                if (player.IsGrounded && !landing)
                {
                    startedMoving = false;
                    landing = true;

                    player.SetCanTakeHitTo(true);
                    landingRealTime = Time.realtimeSinceStartup;
                    if (slamIsCharged)
                    {
                        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerSlam_Impact_Strong, player.transform.position);

                        // Game time scale is set to 0 for the freeze duration, with a longer or
                        // shorter freeze depending on slam strength.
                        player.gameMaster.SlowGameTimeScaleForDuration(0f, playerData.playerSlamData.slamStrongFreezeTimeDuration);
                        player.gameMaster.QueueShakeCamera(playerData.playerSlamData.slamStrongShakeIntensity, playerData.playerSlamData.slamStrongShakeDuration, 100);

                        PlayerImpactObjScript.strongImpact = true;

                        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.GREEN))
                        {
                            player.anim.SetInteger("slamModifier", 3);
                        }

                        // Only a strong landing fires the animator trigger; `Exit` resets it so it
                        // does not carry over.
                        player.anim.SetTrigger("trigger");
                    }
                    else
                    {
                        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerSlam_Impact_Weak, player.transform.position);

                        player.gameMaster.SlowGameTimeScaleForDuration(0f, playerData.playerSlamData.slamWeakFreezeTimeDuration);
                        player.gameMaster.QueueShakeCamera(playerData.playerSlamData.slamWeakShakeIntensity, playerData.playerSlamData.slamWeakShakeDuration, 0);

                        PlayerImpactObjScript.strongImpact = false;
                        stateMachine.ChangeState(player.SoftLandState);
                    }

                    // `ActivateSlamRock` is invoked by name after 0.01 s, for both strong and weak
                    // landings.
                    player.Invoke("ActivateSlamRock", 0.01f);
                }
                else
                {
                    if (landing)
                    {
                        // Only the first dodge press during the landing is recorded.
                        if (!shouldBufferDodgeInput && player.InputHandler.DodgeRollInput)
                        {
                            shouldBufferDodgeInput = true;
                        }
                    }
                }
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (startedMoving == true) //if the player has not collided with the ground while slamming
        {
            curveTime += Time.deltaTime;
            // The curve value is negated to move downward. For example, a curve value of 20 gives
            // a Y velocity of -20 with X held at 0.
            player.SetVelocityXAndYIgnoringGlobalPush(0f, -playerData.playerSlamData.slamCurve.Evaluate(curveTime));
        }
        else
        {
            // A charged landing holds the player still with the call that ignores the global push;
            // other cases use a plain zero velocity.
            if(landing && slamIsCharged)
            {
                player.SetVelocityXAndYIgnoringGlobalPush(0f, 0f);
            }
            else
            {
                player.SetVelocityZero();
            }
        }
    }
}
