/*
 * Holds the player against a wall while falling. Enter attaches a pooled smoke effect to the
 * player and starts a reusable sound, LogicUpdate caps fall speed and picks the next state, and
 * Exit returns the smoke to the pool and stops the sound. Head stomp and landing come before
 * leaving the wall, which comes before wall jumping.
 */
using FMODUnity;
using UnityEngine;

public class PlayerWallSlideState : PlayerState
{
    private bool nearWallLeft;
    private bool nearWallRight;

    /// <summary>
    /// Created on the first entry and reused on later ones; isValid guards the creation.
    /// </summary>
    FMOD.Studio.EventInstance soundInstance;

    GameObject vfxReference;
    public PlayerWallSlideState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        InstantiateSmokeInWallSlide();

        player.SetBasicMovementBoostTo(false);

        if (!soundInstance.isValid())
        {
            soundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.playerWallSlide);
        }

        FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundInstance, player.gameObject, false);
        soundInstance.start();
    }

    public override void Exit()
    {
        ReturnReferenceToPool();

        if (soundInstance.isValid()) // The isValid() method will test the validity of the underlying FMOD resource.
        {
            soundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        base.Exit();
    }

    private void ReturnReferenceToPool()
    {
        // Detaches the smoke from the player before it goes back into gameObjectPoolPlayer, then
        // resets its transform and hides it. Needs the vfxReference set in Enter.
        vfxReference.transform.parent = null;
        player.gameObjectPoolPlayer.Add(vfxReference);
        vfxReference.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        vfxReference.SetActive(false);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!PlayerState.isExitingState)
        {
            nearWallLeft = player.CheckIfNearWallLeft(false);
            nearWallRight = player.CheckIfNearWallRight(false);

            if (player.ShouldHeadStomp)
            {
                stateMachine.ChangeState(player.HeadStompState);

            }
            else if (player.IsGrounded)
            {
                stateMachine.ChangeState(player.IdleState);
            }

            else if ((nearWallLeft && nearWallRight == false && player.FacingDirection == 1) || (nearWallRight && nearWallLeft == false && player.FacingDirection == -1) || (nearWallLeft == false && nearWallRight == false) || player.Xinput != player.FacingDirection || player.CheckIfCanWallSlide() == false)
            {
                // Leaves the wall when only the wall behind the player is detected, when no wall
                // is near, when horizontal input differs from facing (including no input), or when
                // CheckIfCanWallSlide fails.
                stateMachine.ChangeState(player.InAirState);
            }
            else if (player.InputHandler.JumpInput)
            {
                stateMachine.ChangeState(player.WallJumpState);
            }
            else
            {
                if (player.IsSufferingVariableKnockback == false)
                {
                    // Caps fall speed: with wallSlideVelocity 3, a velocity of -7 becomes -3,
                    // while -2 or any upward speed is kept.
                    player.SetVelocityY(Mathf.Clamp(player.rb.velocity.y, -playerData.wallSlideVelocity, float.MaxValue));
                }
            }
        }
        
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    public void InstantiateSmokeInWallSlide()
    {
        // The x offset is subtracted regardless of facing, and the effect is parented to the
        // rigidbody's transform so it moves with the slide.
        Vector2 vfxSmokeWallSlidePosition = new Vector2(player.rb.position.x - playerData.vFXsmokeWallOffset.x, player.rb.position.y + playerData.vFXsmokeWallOffset.y);
        vfxReference = player.ActivateObjectFromPool(playerData.vFXsmokeWallSlide, vfxSmokeWallSlidePosition, Quaternion.Euler(0, player.transform.rotation.eulerAngles.y - 180, 0), player.rb.transform);
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }
}
