/*
 * Runs the player's basic melee attack as a state. Enter picks a combo modifier from the up/down
 * inputs and `groundedAttack`, sets damage and animator parameters, and Exit advances the combo
 * for the next swing. The first animation event of the swing plays the sound or fires a Jade
 * projectile, and can start a short forward dash. PhysicsUpdate then drives that dash along a
 * curve. LogicUpdate checks cancel inputs in a fixed priority order and changes to the first
 * matching state.
 */
using DG.Tweening;
using UnityEngine;
using static Player;

public class PlayerBasicAttackState : PlayerSkillState
{
    /// <summary>
    /// Read only in Enter to choose between ground and air modifiers, so it must be set before the
    /// state machine enters this state.
    /// </summary>
    public bool groundedAttack;

    /// <summary>
    /// Set by the first animation trigger, read by PhysicsUpdate to drive the dash, and read in
    /// Exit to grant the movement boost.
    /// </summary>
    public bool isDashing;
    /// <summary>
    /// Cleared when the dash starts, so LogicUpdate stops turning the player mid-dash; Enter turns
    /// it back on for the next swing.
    /// </summary>
    private bool canFlip;

    public bool alreadyRegeneratedBorrowedTime;

    public float speedMultiplier;
    /// <summary>
    /// Seconds since the dash started, accumulated in PhysicsUpdate and fed to the dash curve.
    /// </summary>
    public float curveTime;

    /// <summary>
    /// Static, so it is shared by every instance: Enter sets the tilt from the aim input, and
    /// SpawnJadeProjectile reads it when the animation event fires.
    /// </summary>
    public static float jadeProjectileRotation;

    /// <summary>
    /// Counts animation events since Enter, so the work in AnimationTrigger runs only once per
    /// swing even if the clip raises several events.
    /// </summary>
    private int counter;

    public PlayerBasicAttackState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();

        // Only the first event of the clip acts; Enter resets the counter to 0.
        if (counter == 0)
        {
            // Checked again here rather than reusing Enter's result, so health at the moment of
            // the event decides whether the projectile fires.
            if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.JADE) && player.PlayerHealth.PlayerCurrentHealth < player.PlayerHealth.PlayerMaxHealth && !player.PetalsBorrowedTimeIsActive)
            {
                // Intensity rises as health falls: at health 5 it is 2, at health 3 it is 4.
                AudioSingletonScript.Instance.SetGlobalParameterByName("Player_jade_skill_intensity", 7 - player.PlayerHealth.PlayerCurrentHealth);
                SpawnJadeProjectile();
            }
            else
            {
                AudioSingletonScript.Instance.PlayOneShotAndSetParameters(AudioSingletonScript.Instance.fmodEventsData.playerBasicAttack, player.playerPositionVirtual.position, ("player_basic_attack_modifier", (float)player.CurrentBasicCombo));
            }

            // Only modifiers with values 0 to 2 dash, and never near the boss. Air modifiers
            // (values above 3) keep the normal air movement in PhysicsUpdate.
            if ((int)player.CurrentBasicCombo <= 2 && !player.CheckIfNearBoss())
            {
                canFlip = false;
                isDashing = true;
                InstantiateSmoke();
            }

            // Clears the buffered press so it does not immediately start another attack.
            player.InputHandler.SetBasicAttackInputToFalse();
        }

        counter++;
    }

    private void SpawnJadeProjectile()
    {
        // Uses the player's Y rotation so the projectile faces the same way, and tilts it on Z by
        // the angle chosen in Enter.
        player.ActivateObjectFromPool(playerData.playerRetaliationData.retaliateProjectileObj, player.auxTransform.position, Quaternion.Euler(0f, player.transform.eulerAngles.y, jadeProjectileRotation));
    }

    public override void Enter()
    {
        base.Enter();

        // Restarts charging so holding the button during the swing measures a fresh charge.
        player.InputHandler.ResetCurrentChargeTime();
        player.InputHandler.SetCanStartToChargeToBoolean(true);

        player.CurrentHitEffect = HitEffectsScript.HitEffect.Basic_Attack;

        alreadyRegeneratedBorrowedTime = false;
        player.IsAttacking = true;

        counter = 0;
        canFlip = true;
        isDashing = false;
        curveTime = 0f;
        speedMultiplier = 0f;

        float damage = playerData.basicAttackDamageNeutral;

        // Up takes priority over down and over the grounded check, and is the only modifier that
        // is valid both on the ground and in the air.
        if (player.InputHandler.UpModifierInput)
        {
            if (groundedAttack)
            {
                player.CurrentBasicCombo = PlayerBasicAttackModifier.up;
            }
            else
            {
                player.CurrentBasicCombo = PlayerBasicAttackModifier.air_up;
            }

            jadeProjectileRotation = 90f;
        }
        else if (!groundedAttack)
        {
            // Down is honoured only in the air; on the ground it is left for the spear check in
            // LogicUpdate.
            if (player.InputHandler.DownModifierInput)
            {
                player.CurrentBasicCombo = PlayerBasicAttackModifier.air_down;
                jadeProjectileRotation = -90f;
            }
            else
            {
                // Keeps the second air hit if Exit advanced to it, so air attacks alternate
                // between the first and second neutral hits.
                if (player.CurrentBasicCombo != PlayerBasicAttackModifier.air_neutral_2)
                {
                    player.CurrentBasicCombo = PlayerBasicAttackModifier.air_neutral_1;
                }
                jadeProjectileRotation = 0f;
            }
        }
        else
        {
            // Grounded neutral attacks do not assign a modifier; the value Exit advanced to last
            // time is kept, which makes repeated presses walk the ground combo.
            jadeProjectileRotation = 0f;
        }

        bool isJadeAttackOn;

        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.JADE) && player.PlayerHealth.PlayerCurrentHealth < player.PlayerHealth.PlayerMaxHealth && !player.PetalsBorrowedTimeIsActive)
        {
            // Damage scales with missing health: at health 5 the index is 2. Indices outside the
            // array are clamped to its ends, so a short array reuses its last entry.
            damage = playerData.playerRetaliationData.retaliateNewPlayerBasicAttackDamageArray[Mathf.Clamp(7 - player.PlayerHealth.PlayerCurrentHealth, 0, playerData.playerRetaliationData.retaliateNewPlayerBasicAttackDamageArray.Length - 1)];
            isJadeAttackOn = true;
        }
        else
        {
            isJadeAttackOn = false;
        }

        player.PlayerCurrentDamage = damage;

        // The animator chooses the Jade or plain clip and the combo variant from these two
        // parameters, so they must be set after the modifier is chosen.
        player.anim.SetBool("jadeBasicAttack", isJadeAttackOn);
        player.anim.SetInteger("basicAttackModifier", (int)player.CurrentBasicCombo);

        // Checks if the player moved backwards whilist having the boost, then it waits until the player moves in the correct direction again
        if (player.BasicMovementBoost)
        {
            if (player.Xinput != 0 && !player.CheckIfInputWrongSide(player.Xinput))
            {
                player.ConsumeBasicMovementBoost();
            }
        }
    }

    public override void Exit()
    {
        // The boost is granted only if the swing moved the player (an air modifier or a dash) and
        // the stick is still held sideways.
        player.SetBasicMovementBoostTo(((int)player.CurrentBasicCombo > 3 || isDashing) && player.Xinput != 0);

        // Values below 2 and the first air hit step to the next enum value. Anything else wraps to
        // the first ground hit; for example, the third ground hit (value 2) goes back to
        // neutral_1.
        if ((int)player.CurrentBasicCombo < 2 || player.CurrentBasicCombo == PlayerBasicAttackModifier.air_neutral_1)
        {
            player.CurrentBasicCombo += 1;
        }
        else
        {
            player.CurrentBasicCombo = PlayerBasicAttackModifier.neutral_1;
        }

        player.IsAttacking = false;
        // Stamped on every exit, air swings included.
        player.LastBasicComboGroundedTime = Time.time;

        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Skips input handling once a transition is already under way this frame.
        if (!PlayerState.isExitingState)
        {
            bool shouldCheckResidualCombatInputs = true;

            if (isAnimationFinished)
            {
                // Only flags completion; the rest of the checks still run this frame, so a cancel
                // input can take precedence.
                isSkillDone = true;
            }
            else if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.YELLOW) && !player.IsGrounded && player.InputHandler.DodgeRollInput && !player.PetalsBorrowedTimeIsActive)
            {
                // An air blink cancels the swing only when ready. Otherwise the "not available"
                // cue plays, but not while falling close to the ground.
                if (player.PlayerHasBlinkReady)
                {
                    stateMachine.ChangeState(player.DashState);
                    shouldCheckResidualCombatInputs = false;
                }
                else if (player.rb.velocity.y >= 0f || !player.CheckIfNearGround())
                {
                    // Feedback only; the attack continues.
                    player.PlaySkillNotAvailableEffect(DataSingleton.Kami.YELLOW);
                }
            }

            // Set to false by every state change below, so at most one transition is requested per
            // frame.
            if (shouldCheckResidualCombatInputs)
            {
                // A slam needs jump plus down in the air, and a minimum delay since the last jump
                // so that a jump press does not immediately turn into a slam.
                if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BROWN) && player.InputHandler.JumpInput && player.InputHandler.DownModifierInput && !player.IsGrounded && Time.time >= player.TimeOfLastJump + playerData.playerSlamData.slamMinDelayFromLastJump && !player.PetalsBorrowedTimeIsActive)
                {
                    stateMachine.ChangeState(player.ImpactState);
                    shouldCheckResidualCombatInputs = false;
                }
                else if ((int)player.CurrentBasicCombo <= 3 && player.InputHandler.DodgeRollInput && player.IsGrounded)
                {
                    // Only ground modifiers (values up to 3) can be cancelled into a roll.
                    stateMachine.ChangeState(player.DodgeRollState);
                    shouldCheckResidualCombatInputs = false;
                }
                else if ((int)player.CurrentBasicCombo > 3 && player.IsGrounded)
                {
                    // An air modifier (value above 3) that reaches the ground ends in a soft
                    // landing instead of finishing the swing.
                    stateMachine.ChangeState(player.SoftLandState);
                    shouldCheckResidualCombatInputs = false;
                }
                else if (player.ShouldHeadStomp)
                {
                    // Clears the attack press first so the stomp does not leave a buffered attack
                    // behind.
                    player.InputHandler.SetBasicAttackInputToFalse();
                    stateMachine.ChangeState(player.HeadStompState);
                    shouldCheckResidualCombatInputs = false;
                }
                else
                {
                    // A jump is accepted while grounded, or within a grace window measured from
                    // the swing's start. For example, a coyote time of 0.1 with a multiplier of 2
                    // allows 0.2 s.
                    if (player.InputHandler.JumpInput && (int)player.CurrentBasicCombo <= 3 && (player.IsGrounded || Time.time <= startTime + playerData.coyoteTime * playerData.basicAttackCoyoteTimeMultiplier))
                    {
                        // Jump with the drop-down input on a solid drop-down platform drops
                        // through instead. The jump press is cleared so the air state does not
                        // read it as a jump.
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
                        shouldCheckResidualCombatInputs = false;
                    }
                    else if (!player.IsGrounded && player.CheckIfCanWallJump() && player.InputHandler.JumpInput)
                    {
                        stateMachine.ChangeState(player.WallJumpState);
                        shouldCheckResidualCombatInputs = false;
                    }
                    else if (player.VerifyIfShouldLedgeGrab())
                    {
                        // The detected position and the static corner must be stored before
                        // ChangeState so the ledge grab state has them when it enters.
                        player.LedgeGrabState.SetDetectedPosition(player.transform.position);
                        PlayerLedgeGrabState.cornerPosition = player.DetermineCornerPosition();
                        stateMachine.ChangeState(player.LedgeGrabState);
                        shouldCheckResidualCombatInputs = false;
                    }
                    else if (player.InputHandler.ShieldInput && player.IsGrounded && (int)player.CurrentBasicCombo <= 3 && !player.PetalsBorrowedTimeIsActive)
                    {
                        if (player.CurrentShieldEnergy > 0)
                        {
                            stateMachine.ChangeState(player.ShieldState);
                            shouldCheckResidualCombatInputs = false;
                        }
                        else
                        {
                            // With no energy, the press is consumed so the feedback plays once
                            // instead of every frame.
                            player.InputHandler.SetShieldInputToFalse();
                            player.PlaySkillNotAvailableEffect(DataSingleton.Kami.ORANGE);
                        }
                    }
                }

                if (shouldCheckResidualCombatInputs)
                {
                    // A grounded attack with down starts the spear, but only with full charges.
                    if (player.IsGrounded && DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BLUE) && player.InputHandler.BasicAttackInput && player.InputHandler.DownModifierInput && !player.PetalsBorrowedTimeIsActive)
                    {
                        if (player.SpearCurrentCharges >= playerData.playerSpearData.spearMaxChargesAmount)
                        {
                            stateMachine.ChangeState(player.SpearState);
                            shouldCheckResidualCombatInputs = false;
                        }
                        else
                        {
                            player.PlaySkillNotAvailableEffect(DataSingleton.Kami.BLUE);
                        }
                    }

                    if (shouldCheckResidualCombatInputs)
                    {
                        // A wall slide needs a nearly still, falling player pressed toward a wall
                        // on the facing side. Returning skips the flip check below.
                        if (player.CheckIfCanWallSlide() && !player.IsGrounded && player.rb.velocity.y < 0.1f && Mathf.Abs(player.rb.velocity.x) < 0.01f && !player.CheckIfInputWrongSide(player.Xinput))
                        {
                            if ((player.CheckIfNearWallLeft(false) && player.FacingDirection == -1 || player.CheckIfNearWallRight(false) && player.FacingDirection == 1) && player.Xinput != 0)
                            {
                                stateMachine.ChangeState(player.WallSlideState);
                                return;
                            }
                        }

                        // Turning is blocked during the dash and while decelerating.
                        if (canFlip && !player.isDecelerating)
                        {
                            player.CheckIfShouldFlip(player.Xinput);
                        }
                    }
                }
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // Knockback and boss pushes own the velocity, so this state does not overwrite them.
        if (!player.IsSufferingVariableKnockback && !player.IsBeingPushedFromBossCollider)
        {
            if ((int)player.CurrentBasicCombo > 3)
            {
                // Air modifiers keep normal steering, scaled by the air speed multiplier.
                player.BasicMovementPsychicsUpdate(player.Xinput, playerData.basicAttackAirSpeedMultiplier);
            }
            else
            {
                if (isDashing)
                {
                    // Reaching the boss ends the dash for the rest of this swing; later frames
                    // fall through to zero horizontal speed.
                    if (player.CheckIfNearBoss())
                    {
                        isDashing = false;
                        curveTime = 0f;
                        return;
                    }

                    curveTime += Time.deltaTime;
                    speedMultiplier = playerData.basicAttackDashCurve.Evaluate(curveTime);

                    // Speed follows the curve: with a dash speed of 10 and a curve value of 0.5,
                    // the X velocity is 5 in the facing direction.
                    player.SetVelocityX(playerData.basicAttackDashSpeed * speedMultiplier * player.FacingDirection);
                }
                else
                {
                    // Non-dashing ground swings hold the player in place horizontally.
                    player.SetVelocityX(0f);
                }
            }
        }
    }

    private void InstantiateSmoke()
    {
        // When the surface parameter reads exactly 2, the water splash is spawned; any other value
        // uses the smoke effect. In both cases the X offset is mirrored by the facing direction.
        if (AudioSingletonScript.Instance.CheckGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString) != 2f)
        {
            Vector2 auxPos = new Vector2(player.groundCheck.position.x + playerData.vFXsmokeRunOffset.x * player.FacingDirection,
                                         player.groundCheck.position.y + playerData.vFXsmokeRunOffset.y);

            player.ActivateObjectFromPool(playerData.vFXsmokeRun, auxPos, Quaternion.Euler(0f, player.transform.rotation.eulerAngles.y, 0f));
        }
        else
        {
            Vector2 auxPos = new Vector2(player.groundCheck.position.x + playerData.waterSplashRunOffset.x * player.FacingDirection,
                                         player.groundCheck.position.y + playerData.waterSplashRunOffset.y);

            player.ActivateObjectFromPool(playerData.waterSplashRun, auxPos, Quaternion.Euler(0f, player.transform.rotation.eulerAngles.y, 0f));
        }
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }
}
