/*
 * Plays the player's opening sequence in one of two variants, chosen on Enter from
 * GameMaster.IsFightingBoss. In a boss fight, successive AnimationTrigger calls play a sword-point
 * sound, spawn a star effect, and then either notify a floating head or switch to the boss camera
 * and start the boss animation. Outside a boss fight, the triggers start a clap that the player
 * charges by holding basic attack, then fire the clap explosion, then complete the statue camera
 * cutscene. The static flags canTransitionAnimation and canPressAnyButtonToLeaveIntro, plus a
 * button press outside boss fights, decide when the animator's canFinishIntro bool is raised. Once
 * the animation finishes, LogicUpdate switches to the idle state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using FMODUnity;
using Cinemachine;
using DG.Tweening;

public class PlayerIntroState : PlayerState
{
    /// <summary>
    /// Set by other code. SubscribedAction records a press only while this is true, and Exit clears
    /// it so the next intro starts locked.
    /// </summary>
    public static bool canPressAnyButtonToLeaveIntro;
    /// <summary>
    /// While true, LogicUpdate raises the animator's canFinishIntro bool. Enter clears it.
    /// </summary>
    public static bool canTransitionAnimation;

    /// <summary>
    /// Copied from GameMaster.IsFightingBoss on Enter. It selects the AnimationTrigger branch and
    /// decides whether a button press can end the intro.
    /// </summary>
    public static bool inFightModifier;
    /// <summary>
    /// Read when the intro finishes and on Exit. When true, the skill paper object is shown instead
    /// of resuming the clock and re-enabling gameplay inputs.
    /// </summary>
    public static bool shouldActivateSkillPaper;

    /// <summary>
    /// Index of the next AnimationTrigger step. Enter resets it to 0.
    /// </summary>
    private int counter = 0;
    private bool pressedAnyButton;
    private bool isFinishingIntro;
    /// <summary>
    /// True from the first to the third non-boss trigger. During that window LogicUpdate drives
    /// clap charging from the attack input.
    /// </summary>
    private bool isWaitingForClap;
    /// <summary>
    /// Values are cast to the animator's introModifier integer. Enter writes 1 (point_sword) in
    /// boss fights and 0 (sitting) otherwise.
    /// </summary>
    public enum IntroModifierType //remember to update the player Animator
    {
        sitting,
        point_sword,
        clap_waiting,
        clap_charging,

    }
    /// <summary>
    /// Prevents registering a second onAnyButtonPress callback while one is still pending.
    /// </summary>
    private bool alreadySubscribed;

    public PlayerIntroState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();
        // Boss branch: the counter only advances inside steps 0 to 2, so a fourth or later trigger
        // does nothing.
        if (inFightModifier)
        {
            if (counter == 0)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerIntroPointSword, player.playerPositionVirtual.position);
                counter++;
            }
            else if (counter == 1)
            {
                GameObject.Instantiate(playerData.vFXplayerEnterArenaStarEffect, player.auxTransform.position, UnityEngine.Quaternion.Euler(0f, player.transform.rotation.eulerAngles.y, 0f));
                counter++;
            }
            else if (counter == 2)
            {
                // The search includes only active objects. If a floating head is found it handles
                // the sword point, and the boss camera and aura below are skipped.
                if (GameObject.FindObjectOfType<FloatingHeadScript>(false) != null)
                    GameObject.FindObjectOfType<FloatingHeadScript>(false).PlayerPointedSword();
                else
                {
                    if (inFightModifier)
                    {
                        player.bossCamera.SetActive(true);
                        player.currentBossIntroEffectObj.gameObject.SetActive(true);
                        player.CurrentVirtualCameraObject.SetActive(false);
                        // The aura level is set from DataSingleton.BossFightLevel before the aura
                        // sound plays, so the sound uses the current level.
                        AudioSingletonScript.Instance.SetGlobalParameterByName("intro_aura_lvl", DataSingleton.BossFightLevel);
                        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playIntroKamiAura, player.playerPositionVirtual.position);
                        // Only the CYAN and PURPLE bosses get an animator trigger here; any other
                        // kami gets none.
                        if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.CYAN)
                        {
                            GameObject.FindObjectOfType<BossCyan>().Anim.SetTrigger("trigger");
                        }
                        else if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.PURPLE)
                        {
                            BossPurple.mainBossPurple.Anim.SetTrigger("trigger");
                        }
                    }
                }
                counter++;
            }


        }
        else
        {
            // Non-boss branch: the counter advances after every call. Step 0 starts the clap wait,
            // 1 fires the explosion, and 2 completes the cutscene.
            if (counter == 0)
            {
                player.StartClapChargingSoundInstance(false);
                GameObject.Instantiate(playerData.clapParticlesObj, player.playerPositionVirtual.position, Quaternion.Euler(0, 0, 0));
                isWaitingForClap = true;
                player.anim.SetTrigger("trigger");
            }
            else if (counter == 1)
            {
                player.gameMaster.QueueShakeCamera(playerData.firstClapShakeIntensity,playerData.firstClapShakeDuration,99);
                PlayerClapParticlesScript.instance.CallActivateExplosionParticles();
                // Setting progress to the full charge time keeps the LogicUpdate condition true,
                // so the charge is not cancelled if the attack button is let go after the clap.
                StatueIntroCameraScript.firstCutsceneClapProgress = playerData.firstClapChargeTime;
                player.clapChargeEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerClapFinish, player.playerPositionVirtual.position);
                
            }
            else if (counter == 2)
            {
                // Clearing this stops LogicUpdate from changing the clap progress or the animator
                // modifier from now on.
                isWaitingForClap = false;


                GameObject.FindObjectOfType<StatueIntroCameraScript>().ClapComplete();
            }
            counter++;
        }

    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        pressedAnyButton = false;
        inFightModifier = GameMaster.IsFightingBoss;
        if (inFightModifier)
        {
            // Value 1 matches point_sword and 0 matches sitting in IntroModifierType.
            player.anim.SetInteger("introModifier", 1);
        }
        else
        {
            player.anim.SetInteger("introModifier", 0);

        }
        counter = 0;
        // Zero gravity, together with the per-step velocity reset in PhysicsUpdate, keeps the
        // player in place. Exit restores gravity through GravityReset.
        player.rb.gravityScale = 0;
        isFinishingIntro = false;
        // Cleared before the call below so AllowButtonPressToEndAnimation registers a new callback
        // on every entry.
        alreadySubscribed = false;
        canTransitionAnimation = false;
        isWaitingForClap = false;
        AllowButtonPressToEndAnimation();
        // Gameplay inputs stay off until Exit turns them back on, unless the skill paper is shown.
        GameMaster.GameplayInputsAreActive = false;

       
    }

    /// <summary>
    /// Registers a callback that runs once, on the next press of any button. The flag blocks
    /// another registration until that callback has run.
    /// </summary>
    public void AllowButtonPressToEndAnimation()
    {
        if (!alreadySubscribed)
        {
            alreadySubscribed = true;
            InputSystem.onAnyButtonPress.CallOnce<InputControl>(ctrl => SubscribedAction());
        }

    }

    /// <summary>
    /// Presses made before leaving is allowed are ignored, but the listener re-arms itself, so the
    /// first press after permission is granted counts.
    /// </summary>
    private void SubscribedAction()
    {
        alreadySubscribed = false;
        if (canPressAnyButtonToLeaveIntro)
            pressedAnyButton = true;
        else
            AllowButtonPressToEndAnimation();
    }

    public override void Exit()
    {
        base.Exit();
        player.GravityReset();
        if (shouldActivateSkillPaper)
        {
            // The true argument lets the search find an inactive skill paper so it can be
            // activated.
            GameObject.FindObjectOfType<SkillPaperScript>(true).gameObject.SetActive(true);

        }
        else
        {
            GameMaster.GameplayInputsAreActive = true;
        }
        if (!GameMaster.IsFightingBoss)
        {
            player.StartMusic();
        }

        canPressAnyButtonToLeaveIntro = false;
        // Frees the clap charge sound instance if it is still valid.
        if (player.clapChargeEventInstance.isValid())
            player.clapChargeEventInstance.release();
      
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        if (isWaitingForClap)
        {
            // Charging continues while attack is held, or once progress reaches the charge time.
            // Example: with a charge time of 2, progress of 2.1 keeps charging even after the
            // button is released.
            if (player.InputHandler.IsHoldingBasicAttackInput || StatueIntroCameraScript.firstCutsceneClapProgress >= playerData.firstClapChargeTime)
            {
                StatueIntroCameraScript.firstCutsceneClapProgress += Time.deltaTime;
                // Comparing against the modifier starts the anticipation particles, animation and
                // charge sound once per charge, not every frame.
                if (player.anim.GetInteger("introModifier") != (int)IntroModifierType.clap_charging)
                {
                    PlayerClapParticlesScript.instance.CallActivateAntecipationParticles();
                    player.anim.SetInteger("introModifier", (int)IntroModifierType.clap_charging);
                    player.clapChargeEventInstance.start();
                }
                    
            }
            else
            {
                // Letting go early resets progress to zero, so the charge must be held without a
                // break. Example: released at 1.5 of 2, progress goes back to 0.
                StatueIntroCameraScript.firstCutsceneClapProgress = 0;
                if (player.anim.GetInteger("introModifier") == (int)IntroModifierType.clap_charging)
                {
                    PlayerClapParticlesScript.instance.StopAntecipationParticles();
                    player.anim.SetInteger("introModifier", (int)IntroModifierType.clap_waiting);

                    player.clapChargeEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

                }
            }
                
        }
        // canFinishIntro is only ever set to true in this state.
        if (!player.anim.GetBool("canFinishIntro"))
        {
            if (canTransitionAnimation)
                player.anim.SetBool("canFinishIntro", true);
        }
     
        if (!inFightModifier)
        {
            // isFinishingIntro makes the wake-up sound and bool set happen only once per intro.
            if (pressedAnyButton && !isFinishingIntro) //Similar to IdleState
            {
                isFinishingIntro = true;
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerStatueWakeUp, player.playerPositionVirtual.position);
                player.anim.SetBool("canFinishIntro", true);
            }

        }
       
        if (!isExitingState)
        {
            if (isAnimationFinished)
                if (stateMachine.CurrentState == player.IntroState)
                {
                    player.StateMachine.ChangeState(player.IdleState);
                    if (!shouldActivateSkillPaper)
                    {
                        // Runs only when no skill paper is pending. The skill tutorial view opens
                        // only when exactly one kami is in the defeated list.
                        player.ResumeClockAndInputs();
                        var skillPaper = GameObject.FindObjectOfType<SkillPaperScript>(true);
                        if (skillPaper != null && skillPaper.viewSkillTutorial != null && DataSingleton.defeatedKamiList.Count == 1)
                        {
                            skillPaper.viewSkillTutorial.SetActive(true);
                        }
                    }
                }

        }
       
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        // Velocity is zeroed every physics step for the whole intro.
        player.SetVelocityZero();
    }







}
