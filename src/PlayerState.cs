using UnityEngine;

/// <summary>
/// Base for every player state. Player's Update and FixedUpdate call LogicUpdate and PhysicsUpdate
/// on the current state, and the animator bool named by animBoolName stays true only while the
/// state is current. What applies in every state (input, cooldowns, borrowed time, death, petals,
/// hurt, stun, knockback and the boss push) runs here, before the subclass logic.
/// </summary>
public class PlayerState
{
    /// <summary>
    /// Static, so it is shared by every state. Exit sets it, and it stays set for the rest of that
    /// frame: subclass code after base.LogicUpdate and late animation events are skipped. The next
    /// update clears it.
    /// </summary>
    protected static bool isExitingState;

    /// <summary>
    /// While false (set when a boss starts dying), borrowed time neither runs down nor ends in
    /// death.
    /// </summary>
    public static bool borrowedTimeCanBeSkipped;

    public bool usingSkill;

    protected Player player;
    protected PlayerStateMachine stateMachine;
    protected PlayerData playerData;

    protected bool isAnimationFinished;
    protected bool justEnteredState;
    protected float startTime;
    protected string animBoolName;

    public PlayerState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName)
    {
        this.player = player;
        this.stateMachine = stateMachine;
        this.playerData = playerData;
        this.animBoolName = animBoolName;
    }

    public virtual void Enter()
    {
        DoChecks();
        player.anim.SetBool(animBoolName, true);
        startTime = Time.time;
        isAnimationFinished = false;
        justEnteredState = true;
    }

    public virtual void Exit()
    {
        player.anim.SetBool(animBoolName, false);
        isExitingState = true;
    }

    public virtual void LogicUpdate()
    {
        isExitingState = false;

        // A cinematic writes Xinput itself; otherwise it follows the stick only while gameplay
        // inputs are on.
        if (!player.CinematicActive)
        {
            player.Xinput = GameMaster.GameplayInputsAreActive ? player.InputHandler.NormalizedInputX : 0;
        }

        if (!player.PlayerHasBlinkReady && Time.time >= player.LastPlayerBlinkTime + playerData.playerFlashData.dashCooldown)
        {
            player.PlayerHasBlinkReady = true;
        }

        // A broken shield comes back whole once the recharge delay has passed since the break.
        if (player.CurrentShieldEnergy <= 0 && Time.time >= player.ShieldBreakTime + playerData.playerShieldData.shieldBreakRechargeDelay)
        {
            player.CurrentShieldEnergy = playerData.playerShieldData.shieldMaxEnergy;
            player.UpdateOrangeGemState();
        }

        if (player.PetalsBorrowedTimeIsActive && borrowedTimeCanBeSkipped)
        {
            player.PetalsBorrowedTimeRemainingDuration -= Time.deltaTime;
        }

        if (player.CurrentStunTime > 0f && Time.time >= player.StunStartTime + player.CurrentStunTime)
        {
            player.EndPlayerStun();
        }

        // One change at most per frame, in priority order: death, petals, hurt, stun.
        if (stateMachine.CurrentState != player.DeathState)
        {
            if ((player.PlayerHealth.PlayerCurrentHealth <= 0 && !player.PetalsBorrowedTimeIsActive) || (player.PetalsBorrowedTimeIsActive && borrowedTimeCanBeSkipped && player.PetalsBorrowedTimeRemainingDuration <= 0f))
            {
                stateMachine.ChangeState(player.DeathState);
            }
            else if (player.ShouldBeInPetalsState)
            {
                player.ShouldBeInPetalsState = false;
                stateMachine.ChangeState(player.PetalsState);
            }
            else if (player.ShouldHurt && stateMachine.CurrentState != player.PetalsState)
            {
                player.ShouldHurt = false;
                if (stateMachine.CurrentState != player.HurtState)
                {
                    stateMachine.ChangeState(player.HurtState);
                }
            }
            else if (player.CurrentStunTime > 0f && stateMachine.CurrentState != player.StunnedState && stateMachine.CurrentState != player.HurtState && stateMachine.CurrentState != player.PetalsState)
            {
                stateMachine.ChangeState(player.StunnedState);
            }
        }

        AfterUpdate();
    }

    public virtual void PhysicsUpdate()
    {
        isExitingState = false;
        DoChecks();

        // The knockback speed follows its curve over the knockback's duration, read from 0 to 1. A
        // purely sideways knockback leaves the vertical speed to gravity.
        if (player.IsSufferingVariableKnockback)
        {
            if (Time.time >= player.VariableKnockbackStartTime + player.VariableKnockBackDuration)
            {
                player.EndPlayerVariableKnockback();
            }
            else
            {
                float curveValue = player.VariableKnockbackCurve.Evaluate((Time.time - player.VariableKnockbackStartTime) / player.VariableKnockBackDuration);
                player.rb.velocity = new Vector2(player.VariableKnockbackSpeed.x * curveValue, player.VariableKnockbackSpeed.y != 0f ? player.VariableKnockbackSpeed.y * curveValue : player.rb.velocity.y);
            }
        }

        if (!player.DoNotCheckForBossCollision)
        {
            player.HandlePlayerBossCollision();
        }
    }

    /// <summary>
    /// Landing is found by Player's collision callbacks; leaving the ground is found here, once the
    /// vertical speed reaches the air threshold.
    /// </summary>
    public virtual void DoChecks()
    {
        if (player.IsGrounded && Mathf.Abs(player.rb.velocity.y) >= playerData.minimumSpeedYtoTransitionToAirState)
        {
            player.IsGrounded = false;
        }
    }

    public virtual void AfterUpdate()
    {
        justEnteredState = false;
    }

    public virtual void AnimationTrigger() // CALLED BY THE ANIMATION EVENTS THROUGH PLAYER
    {

    }

    public virtual void AnimationFinishTrigger() // CALLED BY THE ANIMATION EVENTS THROUGH PLAYER
    {
        isAnimationFinished = true;
    }

    public bool ReturnIfExitingState()
    {
        return isExitingState;
    }
}
