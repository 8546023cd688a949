/*
 * Performs a charged spear lunge. Enter holds the player still with gravity off and starts the
 * spear sound, animation events then advance through charge, strike and hit phases, and
 * PhysicsUpdate drives a horizontal dash from a curve until the player nears a boss. Until the
 * strike event, LogicUpdate lets dodge, jump or shield cancel the lunge and allows turning. Exit
 * restores gravity and boss collision, empties spear charges and records the outcome in static
 * success and failure counters.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class PlayerSpearState : PlayerSkillState
{
    public bool isDashing;
    public float speedMultiplier;
    public float curveTime;
    /// <summary>
    /// Counts animation events already handled: 0 before the first, 1 after the charge effect, 2
    /// after the strike; it stops at 2, so every later event runs the hit branch.
    /// </summary>
    int counter;
    bool canInterrupt;
    bool canFlip;
    /// <summary>
    /// Set by the hit-phase event; Exit uses it to pick which static counter to increase.
    /// </summary>
    bool managedToHit;

    public PlayerSpearState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
        if(counter == 0)
        {
            // First event: begins the charge effect.
            PlayerSpearVfxScript.instance.SurgeSpearActivation();
            counter++;
        }
        else if(counter == 1)
        {
            // Second event, the strike: from here the lunge can no longer be cancelled or turned.
            // The wind effect is rotated 90 degrees about Z times FacingDirection, and time scale
            // is set to 0 for spearFreezeTimeDuration.
            canFlip = false;
            canInterrupt = false;
            player.ActivateObjectFromPool(playerData.playerSpearData.spearWindVfx, player.auxTransform.position, Quaternion.Euler(0, 0, 90 * player.FacingDirection)); 
            PlayerSpearVfxScript.instance.FadeSpearActivation(false);
            PlayerSpearVfxScript.instance.SurgeSpearAttack();
            player.gameMaster.SlowGameTimeScaleForDuration(0, playerData.playerSpearData.spearFreezeTimeDuration);
            counter++;
        }
        else
        {
            // Every later event counts as a hit, shakes the camera and starts the dash unless the
            // player is already near a boss.
            managedToHit = true;
            PlayerSpearVfxScript.instance.ActivateSpearAddedSprite();
            player.gameMaster.QueueShakeCamera(playerData.playerSpearData.spearStartShakeIntensity, playerData.playerSpearData.spearStartShakeDuration, 0);
            
            if(!player.CheckIfNearBoss())
                isDashing = true;
        }
    }
    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        managedToHit = false;
        counter = 0;

        // The spear sound follows the player object for the whole lunge; each cancel stops it with
        // fade-out.
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(player.spearEventInstance, player.gameObject, false);
        player.spearEventInstance.start();

        player.PlayerCurrentDamage = playerData.playerSpearData.spearDamage;
        player.CurrentHitEffect = HitEffectsScript.HitEffect.Spear;

        // With gravity off and velocity zeroed the player hangs still until the dash begins;
        // GravityReset in Exit restores gravity.
        player.rb.gravityScale = 0;
        player.SetVelocityZero();
        player.CheckIfShouldFlip(player.Xinput);
        // Consumes the attack press and ends any running knockback so neither carries into the
        // lunge.
        player.InputHandler.SetBasicAttackInputToFalse();

        
        player.EndPlayerVariableKnockback();

       curveTime = 0f;
       isDashing = false;
       canInterrupt = true;
       canFlip = true;

        // Boss collision detection stays off for the lunge and is turned back on in Exit.
        player.SetPlayerDetectBossCollisionTo(false);

        player.InterruptScytheReady(false);
        player.InputHandler.ResetCurrentChargeTime();
    }

    public override void Exit()
    {
        base.Exit();

        // Counts as a success whenever a hit-phase event fired, however the lunge ended
        // afterwards.
        if(managedToHit == true)
        {
            Player.spearUseCountSuccess++;
        }
        else
        {
            Player.spearUseCountFail++;
        }

        player.GravityReset();
        player.SetPlayerDetectBossCollisionTo(true);
        player.SpearCurrentCharges = 0;

        PlayerSpearVfxScript.instance.FadeSpearActivation(false);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!PlayerState.isExitingState)
        {
            // Cancels are checked in the order dodge, jump, shield; each plays the interrupt
            // effect and stops the spear sound before changing state.
            if (canInterrupt)
            {
                if (player.InputHandler.DodgeRollInput)
                {
                    PlayerSpearVfxScript.instance.InterruptSpear();
                    player.spearEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerSpear_Interrupt, player.playerPositionVirtual.transform.position);
                    stateMachine.ChangeState(player.DodgeRollState);

                   
                }
                else if (player.InputHandler.JumpInput)
                {
                    PlayerSpearVfxScript.instance.InterruptSpear();
                    player.spearEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerSpear_Interrupt, player.playerPositionVirtual.transform.position);
                    // Jump with drop-down held on a drop-down platform whose collider is not a
                    // trigger falls through it instead; the jump press is cleared before switching
                    // to InAirState.
                    if (player.InputHandler.DropDownPlatformInput && player.IsOnDropDownPlatformTrigger && !DropDownPlatformScript.CheckIfPlatformColliderIsTrigger())
                    {
                        player.DropDownOnPlatform();
                        player.InputHandler.SetJumpInputToFalse();
                        player.StateMachine.ChangeState(player.InAirState);
                    }
                    else
                    {
                        stateMachine.ChangeState(player.JumpState);
                    }
                }
                else if (player.InputHandler.ShieldInput && !player.PetalsBorrowedTimeIsActive)
                {
                    // Shield needs energy above zero; otherwise the press is consumed, the orange
                    // not-available effect plays and the lunge continues.
                    if(player.CurrentShieldEnergy > 0)
                    {
                        PlayerSpearVfxScript.instance.InterruptSpear();
                        player.spearEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerSpear_Interrupt, player.playerPositionVirtual.transform.position);
                        stateMachine.ChangeState(player.ShieldState);
                    }
                    else
                    {
                        player.InputHandler.SetShieldInputToFalse();
                        player.PlaySkillNotAvailableEffect(DataSingleton.Kami.ORANGE);
                        if (canFlip)
                        {
                            player.CheckIfShouldFlip(player.Xinput);
                        }
                    }
                    

                }
                else
                {
                    if (canFlip)
                    {
                        player.CheckIfShouldFlip(player.Xinput);
                    }
                }
            }
        }        
    }
    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // Knockback and boss pushes take over the velocity while active.
        if (!player.IsSufferingVariableKnockback && !player.IsBeingPushedFromBossCollider)
        {
            if (isDashing)
            {
                // Reaching a boss stops the dash and rewinds the curve. Otherwise X velocity is
                // spearDashCurve at the elapsed time times facing: a curve value of 12 at 0.1 s
                // facing -1 gives (-12, 0).
                if (player.CheckIfNearBoss())
                {
                    isDashing = false;
                    curveTime = 0;
                }
                else
                {
                    curveTime += Time.deltaTime;
                    player.SetVelocityXAndY(playerData.playerSpearData.spearDashCurve.Evaluate(curveTime) * player.FacingDirection, 0);
                }
            }
            else
            {
                // While not dashing the player is held motionless.
                player.SetVelocityZero();
            }
        }
    }

}
