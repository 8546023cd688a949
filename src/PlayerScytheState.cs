/*
 * Performs the scythe attack in an air variant or a ground variant, chosen on Enter. The air
 * variant dashes along a curve from the first physics step. The ground variant stands still until
 * AnimationTrigger starts a dash, unless the boss is near, and the dash stops when the boss comes
 * near. The player can flip to follow input until the first trigger. Enter sets damage and the hit
 * effect, consumes the attack input, and plays effects and a sound. Exit fades the effect and
 * grants a movement boost only after the air variant. The skill is done when the animation
 * finishes.
 */
using UnityEngine;

public class PlayerScytheState : PlayerSkillState
{
    /// <summary>
    /// Set by other code before entry. Only read on Enter to pick the variant.
    /// </summary>
    public bool groundedAttack;
    public bool isDashing;
    public float speedMultiplier;
    public float curveTime;
    private bool canFlip;

    public PlayerScytheState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }


    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
        // Flipping ends at the first trigger.
        canFlip = false;

        // The ground dash, and its smoke or splash, start only when the boss is not near. Each
        // later trigger away from the boss can restart the dash.
        if (player.CurrentScytheCombo == Player.PlayerScytheModifier.ground && !player.CheckIfNearBoss())
        {
            isDashing = true;
            InstantiateSmoke();
            
        }
        player.gameMaster.QueueGamepadRumbleConstant(playerData.playerScytheData.scytheCastRumbleIntensity.x, playerData.playerScytheData.scytheCastRumbleIntensity.y, playerData.playerScytheData.scytheCastRumbleDuration, 5);
    }

    public override void Enter()
    {
        base.Enter();

        if (GameMaster.IsFightingBoss)
        {
            // Counted only during boss fights.
            Player.scytheUseCount++;
        }
        player.InputHandler.SetBasicAttackInputToFalse();
        player.InputHandler.ResetCurrentChargeTime();
        player.CurrentHitEffect = HitEffectsScript.HitEffect.Scythe;
        canFlip = true;
        curveTime = 0f;
        speedMultiplier = 0f;
        player.PlayerHasScytheReady = false;
        PlayerScytheVfxScript.instance.FadeScytheIndicator(true);
        PlayerScytheVfxScript.instance.SurgeScytheActivation();
        
        // Holding up forces the air variant even on the ground.
        if (!groundedAttack || player.InputHandler.UpModifierInput)
        {
            player.CurrentScytheCombo = Player.PlayerScytheModifier.air;
        }
        else
        {
            player.CurrentScytheCombo = Player.PlayerScytheModifier.ground;
        }
        player.PlayerCurrentDamage = playerData.playerScytheData.scytheDamage;
        // The enum value is cast to the animator's scytheModifier; Exit sets it back to 0.
        player.anim.SetInteger("scytheModifier", (int)player.CurrentScytheCombo);

        // The boost is used up only with nonzero input that is not on the wrong side.
        if (player.BasicMovementBoost && player.Xinput != 0 && !player.CheckIfInputWrongSide(player.Xinput))
            player.ConsumeBasicMovementBoost();
        // The air variant dashes from the start; the ground variant waits for AnimationTrigger.
        isDashing = player.CurrentScytheCombo == Player.PlayerScytheModifier.air;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerScythe, player.playerPositionVirtual.position);

    }

    public override void Exit()
    {
        PlayerScytheVfxScript.instance.FadeScytheActivation();
        player.anim.SetInteger("scytheModifier", 0);
        // A boost is granted after an air scythe and cleared after a ground scythe.
        player.SetBasicMovementBoostTo(player.CurrentScytheCombo == Player.PlayerScytheModifier.air);
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        // Once the animation ends the skill is marked done. Until then, flipping follows input
        // while canFlip holds.
        if (!isExitingState && isAnimationFinished)
            isSkillDone = true;
        else if (canFlip)
        {        
            player.CheckIfShouldFlip(player.Xinput);  
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        // No velocity is written during knockback, so the knockback velocity is kept.
        if (!player.IsSufferingVariableKnockback)
        {
            if (player.CurrentScytheCombo == Player.PlayerScytheModifier.air)
            {
                curveTime += Time.deltaTime;
                // The curve is sampled at the elapsed time. Example: a speed vector of (10, 4), a
                // curve value of 0.5 and facing -1 give a velocity of (-5, 2).
                speedMultiplier = playerData.playerScytheData.scytheAirDashCurve.Evaluate(curveTime);
                player.SetVelocityXAndY(playerData.playerScytheData.scytheAirSpeedVector.x * speedMultiplier * player.FacingDirection, playerData.playerScytheData.scytheAirSpeedVector.y * speedMultiplier);
            }
            else if (player.CurrentScytheCombo == Player.PlayerScytheModifier.ground)
            {
                if (isDashing)
                {
                    // Reaching the boss stops the dash and resets curveTime, so a dash restarted
                    // by a later trigger begins at the start of the curve.
                    if (player.CheckIfNearBoss())
                    {
                        isDashing = false;
                        curveTime = 0f;
                    }
                    else
                    {
                        curveTime += Time.deltaTime;
                        speedMultiplier = playerData.playerScytheData.scytheGroundDashCurve.Evaluate(curveTime);
                        player.SetVelocityX(playerData.playerScytheData.scytheGroundSpeed * speedMultiplier * player.FacingDirection);
                    }

                    
                }
                else
                    player.SetVelocityX(0f);
            }

        }

    }

    /// <summary>
    /// A surface parameter of exactly 2 spawns a water splash; anything else spawns run smoke. The
    /// x offset is mirrored by the facing direction.
    /// </summary>
    private void InstantiateSmoke()
    {
         if (AudioSingletonScript.Instance.CheckGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString) != 2f)
        {
            Vector2 positionToInstantiate = new Vector2(player.groundCheck.position.x + (playerData.vFXsmokeRunOffset.x * player.FacingDirection),
                player.groundCheck.position.y + playerData.vFXsmokeRunOffset.y);
            player.ActivateObjectFromPool(playerData.vFXsmokeRun, positionToInstantiate, Quaternion.Euler(0f, player.transform.rotation.eulerAngles.y, 0f));
        }
        else
        {
            Vector2 positionToInstantiate = new Vector2(player.groundCheck.position.x + (playerData.waterSplashRunOffset.x * player.FacingDirection),
                player.groundCheck.position.y + playerData.waterSplashRunOffset.y);
            player.ActivateObjectFromPool(playerData.waterSplashRun, positionToInstantiate, Quaternion.Euler(0f, player.transform.rotation.eulerAngles.y, 0f));
        }

    }




}
