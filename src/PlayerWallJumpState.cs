/*
 * Pushes the player off a wall. Enter turns the player away from any wall or boss collider ahead,
 * launches them upward with wallJumpVelocityY and spawns wall smoke, and PhysicsUpdate scales
 * horizontal speed by wallJumpCurve over time. LogicUpdate offers dash, charged decoy or bow, and
 * slam transitions, and flags a bump once upward speed is spent. DoChecks finishes the skill after
 * wallJumpTime, and Exit uses the bump flag to decide whether to cut vertical speed and grant the
 * basic movement boost.
 */
using UnityEngine;

public class PlayerWallJumpState : PlayerSkillState
{
    private float speedMultiplier;
    private float curveTime;

    private bool startedMoving;
    /// <summary>
    /// True once vertical velocity has fallen to 0.01 or below; it stops the horizontal push and
    /// changes what Exit does.
    /// </summary>
    private bool wallJumpBump;
    private bool transitionToFall;

    private Vector2 workVector;

    public PlayerWallJumpState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
    }
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }
    public override void DoChecks()
    {
        base.DoChecks();

        CheckWallJumpHoldTime();
    }

    public override void Enter()
    {
        base.Enter();

        // The ray length is the wall check length plus the horizontal gap to ledgeCheck, so it
        // covers the player's front edge; a hit on ground or the boss collider means the player
        // faces the wall and is flipped to jump away.
        if (Physics2D.Raycast(player.transform.position, Vector2.right * player.FacingDirection, playerData.wallJumpCheckLength + Mathf.Abs(player.transform.position.x - player.ledgeCheck.position.x), playerData.whatIsGround))
        {
            player.Flip();
        }
        else if (Physics2D.Raycast(player.transform.position, Vector2.right * player.FacingDirection, playerData.wallJumpCheckLength + Mathf.Abs(player.transform.position.x - player.ledgeCheck.position.x), playerData.whatIsBossPlayerCollider))
        {
            player.Flip();
        }

        wallJumpBump = false;
        transitionToFall = false;


        player.SetPlayerDetectBossCollisionTo(true);

        // Clears the jump press that started the wall jump.
        player.InputHandler.SetJumpInputToFalse();

        player.ResetBasicMovementVariables();

        curveTime = 0f;
        speedMultiplier = 0f;

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerWallJump, player.playerPositionVirtual.transform.position);
        player.GravityReset();
        player.SetVelocityY(playerData.wallJumpVelocityY);
        startedMoving = true;


        // After the flip the wall is behind, so this ray looks backward up to 2 units. The smoke x
        // is offset.x minus the hit distance toward facing: offset 0.3, distance 0.5 and facing 1
        // place it 0.2 behind the player. A miss gives distance 0.
        RaycastHit2D groundCheckRaycast = Physics2D.Raycast(player.transform.position, Vector2.left * player.FacingDirection, 2, playerData.whatIsGround);
        Vector2 vfxSmokeWallJumpPosition = new Vector2(player.transform.position.x + (playerData.vFXsmokeWallJumpOffset.x - groundCheckRaycast.distance) * player.FacingDirection, player.transform.position.y + playerData.vFXsmokeWallJumpOffset.y);
        player.ActivateObjectFromPool(playerData.vFXsmokeWallJump, vfxSmokeWallJumpPosition, Quaternion.Euler(0, player.transform.eulerAngles.y + 180, 0));
    }

    public override void Exit()
    {
        startedMoving = false;

        player.GravityReset();
        // Leaving while still rising cuts upward speed, and only then is the movement boost
        // granted.
        if(!wallJumpBump)
            player.SetVelocityY(0);

        player.SetBasicMovementBoostTo(!wallJumpBump);

        wallJumpBump = false;

        player.SetPlayerDetectBossCollisionTo(true);

        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!PlayerState.isExitingState)
        {
            bool attackChecks = true;

            // With yellow unlocked, a dodge press dashes when a blink is ready; otherwise the
            // not-available effect plays while rising or away from ground.
            if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.YELLOW) && player.InputHandler.DodgeRollInput && !player.PetalsBorrowedTimeIsActive)
            {
                if (player.PlayerHasBlinkReady)
                {
                    stateMachine.ChangeState(player.DashState);
                    // Only a dash start skips the attack and slam checks below.
                    attackChecks = false; 
                }
                else if(player.rb.velocity.y >= 0 || !player.CheckIfNearGround())
                {
                    player.PlaySkillNotAvailableEffect(DataSingleton.Kami.YELLOW);
                }
            }

            if (attackChecks)
            {
                if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PURPLE) &&
                    !player.InputHandler.IsHoldingBasicAttackInput && player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.purple)
                {
                    player.InputHandler.ResetCurrentChargeTime();
                    stateMachine.ChangeState(player.DecoyState);
                }
                else if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN) &&
                    !player.InputHandler.IsHoldingBasicAttackInput && player.PlayerCurrentChargedSkill == Player.PlayerChargedSkills.cyan)
                {
                    player.InputHandler.ResetCurrentChargeTime();
                    stateMachine.ChangeState(player.BowState);
                }
                else if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BROWN) &&
                    player.InputHandler.JumpInput && player.InputHandler.DownModifierInput && Time.time >= player.TimeOfLastJump + playerData.playerSlamData.slamMinDelayFromLastJump && !player.PetalsBorrowedTimeIsActive)
                {
                    // A slam needs brown unlocked, jump plus down, and at least
                    // slamMinDelayFromLastJump since the last jump.
                    stateMachine.ChangeState(player.ImpactState);
                }

            }          
            
        }

        // Sits outside the exiting check, so the bump flag can still be set on the frame the state
        // exits.
        if (startedMoving)
        {
            if (player.rb.velocity.y <= 0.01f)
            {
                wallJumpBump = true;
            }
        }
    }    
    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (!PlayerState.isExitingState)
        {
            // Horizontal speed is wallJumpVelocityX times the curve value times facing, keeping
            // vertical speed: 10 × 0.5 × -1 gives -5. After the bump X is zeroed.
            curveTime += Time.deltaTime;
            speedMultiplier = playerData.wallJumpCurve.Evaluate(curveTime);

            if (!wallJumpBump)
            {
                workVector.Set(playerData.wallJumpVelocityX * speedMultiplier * player.FacingDirection, player.rb.velocity.y);
                player.rb.velocity = workVector;
            }
            else
                player.SetVelocityX(0);
        }
    }

    private void CheckWallJumpHoldTime()
    {
        // startTime comes from the base state; once wallJumpTime has elapsed the skill is marked
        // done.
        if(startTime + playerData.wallJumpTime <= Time.time)
        {
            isSkillDone = true;
            transitionToFall = true;
        }
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }
}
