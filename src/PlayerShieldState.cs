/*
 * Runs the player's grounded shield stance. Enter picks an upward or forward guard from the up
 * modifier, and LogicUpdate keeps retargeting that guard, hands off to a charged decoy or bow
 * skill, or enters the exit phase when the shield button is released. The public ShieldBreak,
 * ParryWasPerformed and BlockWasPerformed methods switch currentShieldModifier, mirror it into the
 * animator's "shieldModifier" integer and start knockback, hit-stop and feedback. Several checks
 * compare the modifier by enum order, so values below exit count as an active guard. isSkillDone
 * is set when the animation ends, when the player leaves the ground or when a guard-break stun
 * runs out.
 */
using FMODUnity;
using System;
using UnityEngine;

public class PlayerShieldState : PlayerSkillState
{
    /// <summary>
    /// Compared by ordinal in DoChecks and LogicUpdate: neutral, up, hit_neutral, hit_up and
    /// shieldBreak sort below exit and count as an active guard, while exit, parry and none stop
    /// direction updates.
    /// </summary>
    public ShieldModifier currentShieldModifier;
    private bool isStunned;
    /// <summary>
    /// Time.time when ShieldBreak ran; LogicUpdate ends the stun once shieldBreakStunTime has
    /// passed since then.
    /// </summary>
    private float stunStartTime;  
    /// <summary>
    /// 90 while guarding upward and 0 for the neutral guard, set together with ShieldingDirection
    /// in Enter and LogicUpdate.
    /// </summary>
    public float guardBreakCurrentAngle;
    /// <summary>
    /// Set only by ParryWasPerformed, so Exit knows to undo its SetCanTakeHitTo(false) through
    /// ResetVulnerability.
    /// </summary>
    private bool isParrying;
    public bool shieldIsFading;
    private Vector2 workVector;
    /// <summary>
    /// Set when a dodge is pressed once the modifier has reached exit or beyond;
    /// AnimationFinishTrigger then calls ResetDodgeRollInputStartTime.
    /// </summary>
    private bool shouldBufferDodgeInput;

    public PlayerShieldState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        // Ends the skill when the shield animation completes; a dodge pressed during the exit or
        // parry phase has its input start time reset at this point.
        isSkillDone = true;
        if (shouldBufferDodgeInput)
            player.InputHandler.ResetDodgeRollInputStartTime();
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
        // An animation event drops the block direction to the no-block value, the same one Exit
        // and ShieldBreak use.
        player.ShieldingDirection = playerData.playerShieldData.shieldDirectionWithoutBlock;
    }
    public override void DoChecks()
    {
        base.DoChecks();

        // Facing follows horizontal input only while the guard is up; once broken, exiting or
        // parrying, the current facing is kept.
        if(player.IsShieldBreak == false && currentShieldModifier < ShieldModifier.exit)
        {
            player.CheckIfShouldFlip(player.Xinput);
        }        
    }

    public override void Enter()
    {
        // Direction 2 marks an upward block, which BlockWasPerformed reads to place its hit
        // effect; the neutral block uses the opposite of FacingDirection, so facing right (1)
        // gives -1.
        if (player.InputHandler.UpModifierInput)
        {
            currentShieldModifier = ShieldModifier.up;
            player.ShieldingDirection = 2;
            guardBreakCurrentAngle = 90;
        }
        else
        {
            currentShieldModifier = ShieldModifier.neutral;
            guardBreakCurrentAngle = 0;
            player.ShieldingDirection = player.FacingDirection * -1;
        }
        player.anim.SetInteger("shieldModifier", (int)currentShieldModifier);

        base.Enter();
        // Clears the per-use flags left from the previous shield use, since the same state object
        // is entered again.
        shieldIsFading = false;
        shouldBufferDodgeInput = false;

        player.InputHandler.SetCanStartToChargeToBoolean(true);

        player.InterruptScytheReady(false);

        player.CheckIfShouldFlip(player.Xinput);

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerShieldSurge, player.playerPositionVirtual.transform.position);

        isParrying = false;
        player.IsShieldBreak = false;
        isStunned = false;
    }

    /// <summary>
    /// True while a guard is active and the shield press is recent: with shieldParryWindowTime 0.2
    /// and the press at 10.0, Time.time 10.15 gives 0.15 ≤ 0.2 and returns true, while 10.25
    /// returns false. ParryWasPerformed moves the press time back by 999, so the window closes
    /// after one parry.
    /// </summary>
    public bool CheckIfParryWindowIsActive()
    {
        return currentShieldModifier != ShieldModifier.none && currentShieldModifier != ShieldModifier.shieldBreak && currentShieldModifier != ShieldModifier.exit
            && Time.time - player.InputHandler.ShieldInputStartTime <= playerData.playerShieldData.shieldParryWindowTime;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!PlayerState.isExitingState)
        {
            // Leaving the ground finishes the skill at once, without the release sound or the stun
            // timeout.
            if (!player.IsGrounded)
            {
                isSkillDone = true;
            }

            else if (!isStunned && !PlayerState.isExitingState)
            {
                // Releasing a held basic attack with a purple or cyan charge ready leaves the
                // shield for that charged skill, provided that color is unlocked; the charge time
                // is reset before the change.
                if(DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PURPLE) &&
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
                else if (currentShieldModifier < ShieldModifier.exit)
                {

                    // Releasing the button starts the exit phase; since exit is not below exit,
                    // this block stops running and the direction stays fixed until the state ends.
                    if (player.InputHandler.ShieldInput == false && player.IsShieldBreak == false)
                    {
                        shieldIsFading = true;
                        currentShieldModifier = ShieldModifier.exit;
                        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerShieldOut, player.playerPositionVirtual.transform.position);
                    }
                    

                    else if (player.InputHandler.UpModifierInput)
                    {
                        // Holding up switches to the upward guard mid-stance, and letting go of up
                        // switches back to neutral in the branch below.
                        player.ShieldingDirection = 2;
                        currentShieldModifier = ShieldModifier.up;
                        guardBreakCurrentAngle = 90;
                    }
                    else if (player.InputHandler.UpModifierInput == false && !player.IsShieldBreak)
                    {
                        player.ShieldingDirection = player.FacingDirection * -1;
                        currentShieldModifier = ShieldModifier.neutral;
                        guardBreakCurrentAngle = 0;
                    }
                }
                else if (!shouldBufferDodgeInput && player.InputHandler.DodgeRollInput)
                {
                    // In exit or parry, a dodge press is only remembered, once, rather than acted
                    // on here.
                    shouldBufferDodgeInput = true;
                }
               

                // Written every frame so the animator follows modifier changes from LogicUpdate
                // and the public hit methods; the crack flag mirrors whether the orange gem is
                // Cracked.
                player.anim.SetInteger("shieldModifier", (int)currentShieldModifier);

                if(player.CurrentOrangeGemState == Player.OrangeGemState.Cracked)
                    player.anim.SetInteger("shieldCrackModifier", 1);
                else
                    player.anim.SetInteger("shieldCrackModifier", 0);
            }
        
            // Guard-break stun expiry: with shieldBreakStunTime 0.8 and ShieldBreak at 20.0, the
            // skill finishes on the first frame at or after 20.8. It sits outside the !isStunned
            // branch so it still runs during the stun.
            if (!isSkillDone && isStunned && Time.time >= stunStartTime + playerData.playerShieldData.shieldBreakStunTime)
            {
                player.IsShieldBreak = false;
                isStunned = false;
                isSkillDone = true;
            }
        }
    }
    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // The player is held in place horizontally unless a knockback or boss push is moving them.
        if (!player.IsSufferingVariableKnockback && !player.IsBeingPushedFromBossCollider)
            player.SetVelocityX(0);
    }
    public override void Exit()
    {
        if (isParrying == true)
            player.ResetVulnerability();

        // Returns every shield value to its idle form so no block stays active after the state,
        // and clears a pending shieldHit trigger so it cannot fire later.
        player.ShieldingDirection = playerData.playerShieldData.shieldDirectionWithoutBlock;
        currentShieldModifier = ShieldModifier.none;
        player.anim.SetInteger("shieldModifier", (int)currentShieldModifier);
        player.anim.ResetTrigger("shieldHit");

        player.IsShieldBreak = false;
        isStunned = false;

        player.SetBasicMovementBoostTo(false);

        // Searches the scene, inactive objects included, for the crack effect and hides it.
        if (UnityEngine.Object.FindObjectOfType<PlayerShieldCrackVfxScript>(true) != null)
        {
            UnityEngine.Object.FindObjectOfType<PlayerShieldCrackVfxScript>(true).gameObject.SetActive(false);
        }

        base.Exit();
    }

    /// <summary>
    /// Breaks the guard: removes the block direction, shows the shieldBreak animation, starts the
    /// stun timer checked in LogicUpdate and pushes the player backwards with direction
    /// -FacingDirection.
    /// </summary>
    public void ShieldBreak()
    {
        player.IsShieldBreak = true;
        player.ShieldingDirection = playerData.playerShieldData.shieldDirectionWithoutBlock;
        currentShieldModifier = ShieldModifier.shieldBreak;
        player.anim.SetInteger("shieldModifier", (int)currentShieldModifier);
        stunStartTime = Time.time;
        isStunned = true;

        player.StartVariableKnockback(playerData.playerShieldData.guardBreakKnockbackSpeed, Vector2.right, player.FacingDirection * -1, playerData.playerShieldData.guardBreakKnockbackDuration);
    }

    /// <summary>
    /// Moving the press time 999 seconds into the past closes the parry window at once. The player
    /// cannot take a hit until Exit resets vulnerability, and the parry modifier halts direction
    /// updates while allowing a dodge to be buffered.
    /// </summary>
    public void ParryWasPerformed()
    {
        player.InputHandler.ShieldInputStartTime -= 999;
        player.SetCanTakeHitTo(false);
        currentShieldModifier = ShieldModifier.parry;
        player.anim.SetInteger("shieldModifier", (int)currentShieldModifier);
        player.anim.SetTrigger("shieldParryTrigger");
        isParrying = true;
        player.gameMaster.SlowGameTimeScaleForDuration(playerData.playerShieldData.shieldParryFreezeIntensity, playerData.playerShieldData.shieldParryFreezeDuration);
        player.StartVariableKnockback(playerData.playerShieldData.shieldParryKnockbackSpeed, Vector2.right, player.FacingDirection * -1, playerData.playerShieldData.shieldParryKnockbackDuration, AnimationCurve.EaseInOut(0, 1, 1, 0));
    }

    public void BlockWasPerformed()
    {
        // Clears the static parry flags on both hit effect scripts before the block effect is
        // spawned.
        PlayerShieldHitEffectScript.Parry = false;
        PlayerShieldHitVfxScript.parry = false;

        player.anim.SetTrigger("shieldHit");

        // The hit effect offset is mirrored by facing: at x 5 with offset x 0.5 facing -1, it
        // spawns at 4.5. The upward block also tilts the effect 60 degrees about X.
        if(player.ShieldingDirection == 2)
        {
            workVector.Set(player.transform.position.x + playerData.playerShieldData.shieldEffectOffsetsUp.x * player.FacingDirection, player.transform.position.y + playerData.playerShieldData.shieldEffectOffsetsUp.y);
            player.ActivateObjectFromPool(playerData.playerShieldData.shieldHitObject, workVector, Quaternion.Euler(60, player.transform.rotation.eulerAngles.y, 0));
        }
        else
        {
            workVector.Set(player.transform.position.x + playerData.playerShieldData.shieldEffectOffsetsNeutral.x * player.FacingDirection, player.transform.position.y + playerData.playerShieldData.shieldEffectOffsetsNeutral.y);
            player.ActivateObjectFromPool(playerData.playerShieldData.shieldHitObject, workVector, Quaternion.Euler(0, player.transform.rotation.eulerAngles.y, 0));
        }

        // Block feedback: sound, camera shake, gamepad rumble, hit-stop and an eased backward
        // knockback, each tuned from playerShieldData.
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerShieldBlock, player.playerPositionVirtual.transform.position);
        player.gameMaster.QueueShakeCamera(playerData.playerShieldData.shieldBlockShakeIntensity, playerData.playerShieldData.shieldBlockShakeDuration, 0);
        player.gameMaster.QueueGamepadRumbleLinear(playerData.playerShieldData.shieldBlockRumbleIntensity.x, playerData.playerShieldData.shieldBlockRumbleIntensity.y, 0, 0, playerData.playerShieldData.shieldBlockRumbleDuration);
        player.gameMaster.SlowGameTimeScaleForDuration(playerData.playerShieldData.shieldBlockFreezeIntensity, playerData.playerShieldData.shieldBlockFreezeDuration);
        player.StartVariableKnockback(playerData.playerShieldData.shieldBlockKnockbackSpeed, Vector2.right, player.FacingDirection * -1, playerData.playerShieldData.shieldBlockKnockbackDuration, AnimationCurve.EaseInOut(0, 1, 1, 0));
    }

    /// <summary>
    /// The integer value of each entry is sent to the animator as shieldModifier, and the order
    /// drives the "&lt; exit" checks, so reordering changes both.
    /// </summary>
    public enum ShieldModifier
    {
        neutral,
        up,
        hit_neutral,
        hit_up,
        shieldBreak, 
        exit, 
        parry, 
        none
    }
}
