/*
 * Fires a bow shot as a player state. Enter chooses a horizontal or downward shot, stops the
 * player, and removes gravity in the air. The animation event spawns the arrow, plays the sound
 * and rumble, and starts recoil. PhysicsUpdate pushes the player along the recoil curve until
 * LogicUpdate sees the curve's last key pass. Exit restores gravity and boss collision, and stamps
 * the cast time only if an arrow was actually fired.
 */
using DG.Tweening;
using UnityEngine;
using static VirtualCameraScript;
using static GameMaster;
using static Player;

public class PlayerBowState : PlayerSkillState
{
    public enum PlayerBowType
    {   
        ground_neutral,
        ground_up,
        air_neutral,
        air_up,
        air_down,
    }

    /// <summary>
    /// Static, so the current shot type is visible outside this instance; ground_up shots skip
    /// recoil in AnimationTrigger.
    /// </summary>
    public static PlayerBowType bowState;

    private float arrowAngle;

    private bool hasFired;
    private bool sufferingRecoil;
    private float recoilCounter;

    /// <summary>
    /// Recoil direction factors: -1 on X pushes the player opposite the facing direction, and 1 on
    /// Y pushes upward after a downward shot.
    /// </summary>
    private float xMultiplier;
    private float yMultiplier;

    private float curveTime;
    /// <summary>
    /// Time of the recoil curve's last key; recoil ends once curveTime reaches it.
    /// </summary>
    private float curveDuration;

    private float currentSpeed;
    public PlayerBowState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();

        // The arrow takes the player's current Y rotation, so the direction is fixed by any flip
        // made before this event.
        player.ActivateObjectFromPool(playerData.playerBowData.bowProjectile, player.auxTransform.position, Quaternion.Euler(0f, player.transform.rotation.eulerAngles.y, arrowAngle));

        AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.fmodBossData.cyanBasicArrow, player.transform.position);

        player.gameMaster.QueueGamepadRumbleLinear(playerData.playerBowData.bowShootRumbleIntensity.x, playerData.playerBowData.bowShootRumbleIntensity.y, 0f, 0f, playerData.playerBowData.bowShootRumbleDuration, 4);

        // Marks that the shot happened, so Exit records LastBowCastTime only when an arrow was
        // released.
        if (bowState != PlayerBowType.ground_up)
        {
            sufferingRecoil = true;
        }

        hasFired = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        // Increments a counter only during boss fights.
        if (IsFightingBoss)
        {
            bowUseCount++;
        }

        // Initializes animation curve variables
        Keyframe lastKey = playerData.playerBowData.bowRecoilCurve[playerData.playerBowData.bowRecoilCurve.length - 1];
        // Requires the recoil curve to have at least one key.
        curveDuration = lastKey.time;
        curveTime = 0f;

        player.InputHandler.SetBasicAttackInputToFalse();
        player.InputHandler.ResetCurrentChargeTime();
        // Cancels knockback and boss collision so the draw is not pushed around.
        player.EndPlayerVariableKnockback();
        player.SetPlayerDetectBossCollisionTo(false);
        sufferingRecoil = false;
        hasFired = false;

        AudioSingletonScript.Instance.PlayOneShot(player.fmodEventsData.fmodBossData.cyanBowDraw, player.transform.position);

        // Determines the angle and the multipliers of the arrow shot, depending of the aiming direction and the surrounding environment
        if (!player.IsGrounded && player.InputHandler.DownModifierInput)
        {
            bowState = PlayerBowType.air_down;
            arrowAngle = 270f;

            xMultiplier = 0f;
            yMultiplier = 1f;
        }
        else
        {
            xMultiplier = -1f;
            yMultiplier = 0f;

            arrowAngle = 0f;

            if (!player.IsGrounded)
            {
                bowState = PlayerBowType.air_neutral;
            }
            else
            {
                bowState = PlayerBowType.ground_neutral;
            }
        }

        player.anim.SetInteger("bowModifier", (int)bowState);

        if (!player.IsGrounded)
        {
            // Zero gravity, together with the velocity resets below, makes an air shot hang in
            // place until Exit calls GravityReset.
            player.rb.gravityScale = 0f;
        }

        player.SetVelocityZero();
    }

    public override void Exit()
    {
        if (hasFired)
        {
            player.LastBowCastTime = Time.time;
        }

        // Gravity must be restored here because Enter may have set it to 0.
        player.GravityReset();

        // Checks if the player moved backwards whilist having the boost, then it waits until the player moves in the correct direction again
        if (player.BasicMovementBoost && player.Xinput != 0 && !player.CheckIfInputWrongSide(player.Xinput))
        {
            player.ConsumeBasicMovementBoost();
        }
        else
        {
            // Otherwise the boost is granted, including when no horizontal input is held, so the
            // next move can use it.
            player.SetBasicMovementBoostTo(true);
        }

        player.SetPlayerDetectBossCollisionTo(true);

        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // The player can turn only until the arrow leaves.
        if (!hasFired)
        {
            player.CheckIfShouldFlip(player.Xinput);
        }

        if (sufferingRecoil && curveTime >= curveDuration)
        {
            sufferingRecoil = false;

            // Recoil end stops all motion except for 90-degree shots, which keep their vertical
            // speed.
            if (arrowAngle != 90f)
            {
                player.SetVelocityZero();
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (!PlayerState.isExitingState && !player.IsSufferingVariableKnockback && !player.IsBeingPushedFromBossCollider)
        {
            if (sufferingRecoil)
            {
                curveTime += Time.deltaTime;
                currentSpeed = playerData.playerBowData.bowRecoilCurve.Evaluate(curveTime);

                // Recoil speed comes from the curve: a curve value of 8 facing right gives (-8, 0)
                // for a horizontal shot and (0, 8) for a downward one.
                player.SetVelocityXAndY(currentSpeed * player.FacingDirection * xMultiplier, currentSpeed * yMultiplier);
            }
            else if (arrowAngle != 90f)
            {
                player.SetVelocityZero();
            }
            else
            {
                player.SetVelocityX(0f);
            }
        }
    }
}
