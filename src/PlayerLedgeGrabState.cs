/*
 * Holds the player at a ledge corner and plays the climb over it. Enter stops physics and snaps
 * the player to an offset below the static cornerPosition. The second AnimationTrigger marks the
 * climb as started and disables the ground collider. Exit moves the player to an offset above the
 * corner, but only when the climb started and was not cancelled. While hanging, input can branch
 * into impact, a platform drop or a jump; when the animation finishes the state switches to idle.
 */
using UnityEngine;

public class PlayerLedgeGrabState : PlayerSkillState
{
    /// <summary>
    /// Set to true after a completed climb; nothing in this state clears it.
    /// </summary>
    public static bool shouldGroundAfterLedgeGrab;

    public bool isLedgeGrabbing;
    /// <summary>
    /// Supplied through SetDetectedPosition before the state is entered.
    /// </summary>
    private Vector2 detectedPosition;

    public static Vector2 cornerPosition;
    private Vector2 startPosition;
    private Vector2 stopPosition;
    private bool hasMoved;
    /// <summary>
    /// Set when the player drops through a platform, so Exit skips the move to the top of the
    /// ledge.
    /// </summary>
    private bool cancelledGrab;
    private int counter =0;
    public PlayerLedgeGrabState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
        // The first trigger only advances the counter. The second marks the climb as moved and
        // disables the ground collider. Later triggers just advance the counter.
        if (counter == 1)
        {
            hasMoved = true;
            player.playerGroundCollider.enabled = false;
        }
        counter++;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        cancelledGrab = false;
        hasMoved = false;
        counter = 0;
        player.SetPlayerDetectBossCollisionTo(false);
        player.SetVelocityZero();
        player.transform.position = detectedPosition;
        player.rb.gravityScale = 0f;
        isLedgeGrabbing = true;
        // Example: facing 1, corner (10, 5), startOffset (0.5, 1) and stopOffset (0.3, 1.2) give
        // start (9.5, 4) and stop (10.3, 6.2). Facing -1 mirrors only the x offsets.
        startPosition.Set(cornerPosition.x - (player.FacingDirection * playerData.startOffset.x), cornerPosition.y - playerData.startOffset.y);
        stopPosition.Set(cornerPosition.x + (player.FacingDirection * playerData.stopOffset.x), cornerPosition.y + playerData.stopOffset.y);
        player.transform.position = startPosition;

        AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.playerLedgeGrab, player.transform.position);
    }

    public override void Exit()
    {
        isLedgeGrabbing = false;
        // Only a climb that started and was not cancelled moves the player and its virtual
        // position to the stop point, and also grants a movement boost.
        if (hasMoved && !cancelledGrab)
        {
            player.transform.position = stopPosition;
            player.SetBasicMovementBoostTo(true);
            player.playerPositionVirtual.position = stopPosition;
            shouldGroundAfterLedgeGrab = true;
        }
        // Gravity, boss collision and the ground collider are restored on every exit, whatever
        // path ended the grab.
        player.GravityReset();
        player.SetPlayerDetectBossCollisionTo(true);
        player.playerGroundCollider.enabled = true;
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        
        // Reset every frame while hanging.
        player.InputHandler.ResetChargedInputReleaseTime();
        
        if (!isExitingState)
        {
            if (isAnimationFinished)
            {
                stateMachine.ChangeState(player.IdleState);
            }
            else if (!hasMoved && DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BROWN) && player.InputHandler.JumpInput && player.InputHandler.DownModifierInput && !player.PetalsBorrowedTimeIsActive)
            {
                // Allowed only before the climb starts, with BROWN unlocked, jump and down held,
                // and borrowed time inactive.
                stateMachine.ChangeState(player.ImpactState);
            }
            else if (player.InputHandler.JumpInput)
            {
                // Dropping through a platform takes priority. A plain jump works only after the
                // climb has started; before that it is ignored.
                if (player.InputHandler.DropDownPlatformInput)
                {
                    player.DropDownOnPlatform();
                    player.InputHandler.SetJumpInputToFalse();
                    // Set before ChangeState runs Exit; the flag is reset on the next Enter.
                    cancelledGrab = true;
                    player.StateMachine.ChangeState(player.InAirState);
                }
                else if (hasMoved)
                {
                    player.StateMachine.ChangeState(player.JumpState);
                }
            }
        }
        

    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        // The player is held still every physics step.
        player.SetVelocityXAndYIgnoringGlobalPush(0f, 0f);
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }
    public void SetDetectedPosition(Vector2 pos)
    {
        detectedPosition = pos;
    }



}
