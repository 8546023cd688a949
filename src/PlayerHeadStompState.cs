/*
 * Handles the upward bounce of a head stomp, either after stomping or after being hurt. `Enter`
 * ends knockback, zeroes velocity, clears the pending stomp request and plays the sound, and
 * `PhysicsUpdate` holds the player still until the first animation trigger sets the Y velocity.
 * When `AfterHurtVFX` is set, the bounce is scaled by a purple-stakes or after-hurt multiplier
 * with no effects; otherwise it is a full stomp with a visual effect, shake and rumble. During the
 * state, a charged purple or cyan skill with the attack button released diverts to the decoy or
 * bow state; if neither applies, the skill is marked done after the stun time.
 */
using UnityEngine;

public class PlayerHeadStompState : PlayerSkillState
{
    /// <summary>
    /// Static flag that `PlayerHurtState` reads to route into this state. It is consumed here on
    /// the first bounce that uses it.
    /// </summary>
    public static bool purpleStakesHurt;

    /// <summary>
    /// Set by the hurt state before switching here, and cleared in `Exit` so that a later normal
    /// stomp gets the full effects.
    /// </summary>
    public bool AfterHurtVFX { get; set; }

    private float speedMultiplier;
    private float curveTime;
    private bool startedMoving;
    public PlayerHeadStompState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();

        startedMoving = true;

        if (AfterHurtVFX)
        {
            if (purpleStakesHurt) //If hurt by purple skill impact
            {
                player.SetVelocityY(playerData.headStompVelocityY * playerData.headStompPurpleStakesSpeedMultiplier);
                // Clearing the flag here means only one bounce uses the purple multiplier.
                purpleStakesHurt = false;
            }
            else
            {
                player.SetVelocityY(playerData.headStompVelocityY * playerData.headStompAfterHurtSpeedMultiplier);
            }
        }
        else
        {
            player.SetVelocityY(playerData.headStompVelocityY);
            player.ActivateObjectFromPool(playerData.vFXheadStompStandart, player.groundCheck.transform.position,
                Quaternion.Euler(0f, 0f, 90f + 5 * player.FacingDirection));

            player.gameMaster.QueueShakeCamera(playerData.headStompShakeIntensity, playerData.headStompShakeDuration, 0);
            player.gameMaster.QueueGamepadRumbleLinear(playerData.headStompRumbleIntensity.x, playerData.headStompRumbleIntensity.y, 0, 0,
                    playerData.headStompRumbleDuration, 1);
        }

    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        player.SetPlayerDetectBossCollisionTo(false);
        player.EndPlayerVariableKnockback();
        startedMoving = false;
        player.SetVelocityZero();
        player.ShouldHeadStomp = false;
        curveTime = 0;
        speedMultiplier = 0f;
        player.ResetBasicMovementVariables();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerHeadStomp, player.playerPositionVirtual.transform.position);
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void Exit()
    {
        player.SetPlayerDetectBossCollisionTo(true);
        // Grounded is forced false on exit, so the next state starts out treating the player as
        // airborne.
        player.IsGrounded = false;
        AfterHurtVFX = false;
        player.SetBasicMovementBoostTo(true);
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!PlayerState.isExitingState)
        {
            if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PURPLE) && !player.InputHandler.IsHoldingBasicAttackInput
                            && player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.purple)
            {
                // Charge time is reset before switching so the charged skill is not carried into
                // the new state.
                player.InputHandler.ResetCurrentChargeTime();
                stateMachine.ChangeState(player.DecoyState);
            }
            else if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN) && !player.InputHandler.IsHoldingBasicAttackInput
                                && player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.cyan)
            {
                player.InputHandler.ResetCurrentChargeTime();
                stateMachine.ChangeState(player.BowState);
            }
            else
            {
                // `startTime` comes from the base state. For example, entering at 10 s with a stun
                // time of 0.4 marks the skill done at 10.4 s.
                if (Time.time >= startTime + playerData.headStompStunTime && !PlayerState.isExitingState) //Time out of control
                {
                    isSkillDone = true;
                }
            }
        }

    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // Until the first animation trigger, velocity is zeroed every physics step, so the bounce
        // starts only when that trigger fires.
        if (!startedMoving)
        {
            player.SetVelocityZero();
        }

        speedMultiplier = playerData.headStompCurve.Evaluate(curveTime);
    }
}
