/*
 * Runs an NPC that moves through five map spots and then a cocoon spot. Its spot index is saved as
 * a string under "npcCaterpillarState" in the persistent game data. Start loads that index and
 * calls UpdatePositionAndSprite, which places and styles the NPC, then switches its GameObject off
 * and back on so OnEnable can resync the animator, particles and skill list. Finishing a spot's
 * dialogue saves the next index, and at spot_5 it starts the sword-out animation. At the cocoon,
 * with a full skill list, holding basic attack while idle charges a sacrifice. Spawned skill balls
 * either clap into the cocoon or get pulled back and restored through InterruptSacrifice.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMODUnity;
using UnityEngine.UI;
using FMOD.Studio;

/// <summary>
/// Overrides the base NPC's lifecycle, dialogue and trigger hooks. Update also re-implements the
/// typewriter text update so it can check the sacrifice flags first.
/// </summary>
public class CaterpillarScript : GenericNpcScript
{
    /// <summary>
    /// Each value's integer is used as an index into every per-state array and as the dialogue
    /// block index. The code also compares states numerically: cocoon (5) must stay last for the
    /// "&lt; cocoon" checks to work.
    /// </summary>
    public enum CaterpillarState { spot_1, spot_2, spot_3, spot_4, spot_5, cocoon }
    /// <summary>
    /// The integer value is sent to the Animator's "state" parameter, so reordering these values
    /// changes which animator state gets selected.
    /// </summary>
    public enum AnimationStates { headDown, headUp, swordOut, cocoon_dead, cocoon_energized }
    public CaterpillarState    currentState;
    public AnimationStates     currentAnimation;

    [SerializeField] private EventReference    cocoonDialogueEvent;
    [SerializeField] private EventReference    mumbleEvent;
    /// <summary>
    /// x, y and z are the world position for each state. w is the facing: exactly -1 flips the NPC
    /// 180 degrees around Y, and any other value uses the default facing. Indexed by
    /// (int)currentState, so it needs one entry per CaterpillarState.
    /// </summary>
    [SerializeField] private Vector4[]         positionsAndFacingDirections;
    [SerializeField] private Vector2           dialogueTriggerDefaultOffsets;
    [SerializeField] private Vector2           dialogueTriggerCocoonOffsets;
    [SerializeField] private Vector2           interactionInputDefaultOffsets;
    [SerializeField] private Vector2           interactionInputCocoonOffsets;
    [SerializeField] private Vector2           dialogueBoxDefaultOffsets;
    [SerializeField] private Vector2           dialogueBoxSwordOutOffsets;
    [SerializeField] private Vector2           dialogueBoxCocoonOffsets;
    /// <summary>
    /// This array and the three arrays below are indexed by (int)currentState, so each needs an
    /// entry for all six states.
    /// </summary>
    [SerializeField] private string[]          spriteLayerNames;
    [SerializeField] private float[]           spriteColorValues;
    [SerializeField] private Material[]        spriteMaterials;
    [SerializeField] private MapSectionScript[]    parentMapSections;
    [SerializeField] private GameObject            frogStatueObj;
    [SerializeField] private GameObject            aloneSwordObj;
    [SerializeField] private Vector3               frogStatueDefaultPosition;
    [SerializeField] private Vector3               frogStatueCocoonPosition;
    [SerializeField] private GameObject            frogStatueBackLight;
    [SerializeField] private SpriteRenderer        spriteRenderer;
    [SerializeField] private Animator              anim;
    [SerializeField] private Collider2D            dialogueTrigger;
    [SerializeField] private GameObject            swordOutRemoveParticles;
    [SerializeField] private GameObject            swordOutGroundParticles;
    [SerializeField] private float                 swordOutDelayToEnableDialogue = 1.0f;
    /// <summary>
    /// In every Vector2 shake setting here, x is passed to QueueShakeCamera as the intensity and y
    /// as the duration.
    /// </summary>
    [SerializeField] private Vector2               swordOutRemoveShakeIntensityAndDuration = new Vector2(0.15f, 0.3f);
    [SerializeField] private Vector2               swordOutGroundShakeIntensityAndDuration = new Vector2(0.15f, 0.5f);
    [SerializeField] private FadeTextScript        sacrificeWarning;
    [SerializeField] private Image                 sacrificeCircleFill;
    /// <summary>
    /// The charge counter must reach this value to energize the cocoon. It is also the range used
    /// to map the counter to the 0..1 circle fill.
    /// </summary>
    [SerializeField] private float                           sacrificeChargeTime = 5.0f;
    /// <summary>
    /// Once a charge starts, it keeps going without held input while the counter is at or below
    /// this value. The first ball also spawns at this time.
    /// </summary>
    [SerializeField] private float                           sacrificeAutomaticChargeDuration = 0.6f;
    [SerializeField] private float                           kamiBallsDelayBetweenSpawns = 0.5f;
    [SerializeField] private float                           kamiBallsDistanceFromPlayer = 1.0f;
    [SerializeField] private float                           kamiBallsSpawnTweenDuration = 0.5f;
    [SerializeField] private float                           kamiBallsInterruptedTweenDuration = 0.7f;
    [SerializeField] private float                           kamiBallsClapTweenDuration = 0.5f;
    /// <summary>
    /// These three arrays are indexed by the (int) value of a DataSingleton.Kami skill, not by its
    /// slot in workSkillsList.
    /// </summary>
    [SerializeField] private GameObject[]                    sacrificeKamiBalls;
    [SerializeField] private GameObject[]                    cocoonKamiBalls;
    [SerializeField] private GameObject[]                    kamiActivationBalls;
    /// <summary>
    /// x is passed as the first argument of SlowGameTimeScaleForDuration and y as the duration.
    /// </summary>
    [SerializeField] private Vector2                        cocoonEnergizedFreezeIntensityAndDuration = new Vector2(0.4f, 0.5f);
    [SerializeField] private Vector2                        kamiBallsClapShakeIntensityAndDuration = new Vector2(0.15f, 0.3f);
    [SerializeField] private Vector2                        cocoonEnergizedIntensityAndDuration = new Vector2(0.15f, 0.3f);
    [SerializeField] private Vector2                        kamiBallsSpawnEndShakeIntensityAndDuration = new Vector2(0.15f, 0.3f);
    [SerializeField] private Vector2                        cocoonEnergizedPulseShakeIntensityDuration = new Vector2(0.1f, 0.3f);
    [SerializeField] private Material             defaultDialogueBoxMaterial;
    [SerializeField] private Material             cocoonDialogueBoxMaterial;
    
    /// <summary>
    /// Holds only the spawn move and scale tweens of the current charge, so they can be killed when
    /// the charge completes or is interrupted. The clap and pull-back tweens are not stored.
    /// </summary>
    private List<Tween>    tweenList  = new List<Tween>();
    /// <summary>
    /// Copy of the unlocked skills, rebuilt on every later enable. Its order sets the order and
    /// angle in which sacrifice balls spawn.
    /// </summary>
    private List<DataSingleton.Kami> workSkillsList = new List<DataSingleton.Kami>();
    private bool                   cocoonWasEnergized;
    /// <summary>
    /// 0 means no charge is running. The first charging frame sets it to 0.01, so any positive
    /// value marks a charge in progress.
    /// </summary>
    private float                  cocoonChargeCounter;
    /// <summary>
    /// Number of balls spawned in the current charge. It is also the next slot in workSkillsList to
    /// spawn.
    /// </summary>
    private int                    currentKamiBallIndex;
    /// <summary>
    /// Value from 0 to 1, copied into sacrificeCircleFill every frame while the circle is visible.
    /// </summary>
    private float                  currentFillAmount;
    /// <summary>
    /// Limits the saved-state increment to once per placement. UpdatePositionAndSprite clears it.
    /// </summary>
    private bool                   updatedState;
    private FMOD.Studio.EventInstance  mumbleLoop;
    /// <summary>
    /// Unity calls OnEnable before Start, so the first OnEnable only sets this flag. Later enables,
    /// including the one scheduled by UpdatePositionAndSprite, run the resync block.
    /// </summary>
    private bool                       firstEnabled;

    [SerializeField] private EventReference    swordOutEvent;
    [SerializeField] private EventReference    headUpSound;
    [SerializeField] private EventReference    headDownSound;
    [SerializeField] private EventReference    cocoonPulseSound;            
    [SerializeField] private EventReference    cocoonSkillBallSound;
    [SerializeField] private EventReference    cocoonSkillBallCancelSound;
    [SerializeField] private EventReference    cocoonSkillBallCompleteSound;
    


    protected override void Awake() 
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if(firstEnabled)
        {
            // Taken fresh on each enable, so the sacrifice uses whatever skills are unlocked at
            // that moment.
            workSkillsList.Clear();
            //Load unlocked skills
            for (int i = 0; i < DataSingleton.unlockedSkillList.Count; i++)
            {
                workSkillsList.Add(DataSingleton.unlockedSkillList[i]);
            }

            
            // The animation state is pushed only while the Animator is active and enabled.
            if(anim.isActiveAndEnabled)
            {
                anim.SetInteger("state", (int)currentAnimation);
            }        
            //Deactivate all kami balls to follow their anim triggers
            for (int i = 0; i < sacrificeKamiBalls.Length; i++)
            {
                sacrificeKamiBalls[i].SetActive(false);
            }
            for (int i = 0; i < kamiActivationBalls.Length; i++)
            {
                kamiActivationBalls[i].SetActive(false);
            }
            swordOutRemoveParticles.SetActive(false);
            swordOutGroundParticles.SetActive(false);

            // At the cocoon, the cocoon balls stay hidden until it has been energized, and the
            // lone sword is shown. At any other spot the statue returns to its default position
            // and the sword is hidden.
            if(currentState == CaterpillarState.cocoon)
            {
                if(!cocoonWasEnergized)
                {
                    for (int i = 0; i < cocoonKamiBalls.Length; i++)
                    {
                        cocoonKamiBalls[i].SetActive(false);
                    }
                }
                aloneSwordObj.SetActive(true);              
            }
            else
            {
                frogStatueObj.transform.localPosition = frogStatueDefaultPosition;
                aloneSwordObj.SetActive(false);
            }
            // Once the cocoon is energized, this trigger collider stays disabled on every
            // re-enable.
            dialogueTrigger.enabled = !cocoonWasEnergized;
        }
        else
        {
            firstEnabled = true;
        }
    }

    /// <summary>
    /// Two flags are read from different dictionaries: the spot index from
    /// persistentGameDataDictionary and the energized flag from currentGameDataDictionary. For
    /// example, a saved "3" gives spot_4 with headDown, and a missing key gives spot_1.
    /// </summary>
    protected override void Start() 
    {
        //Load npcState
        if(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcCaterpillarState"))
        {
            // int.Parse throws on a non-numeric string. EndCurrentDialogue only writes values from
            // 1 up to 5 (cocoon).
            currentState = (CaterpillarState)(int.Parse( GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcCaterpillarState"] ));
            if(currentState == CaterpillarState.cocoon)
            {
                // Only the presence of the key is checked. ActivateCocoonKamiLights writes "1"
                // under it.
                if( GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("cocoonWasEnergized") )
                {
                    cocoonWasEnergized = true;
                    currentAnimation = AnimationStates.cocoon_energized;
                }
                else
                {
                    currentAnimation = AnimationStates.cocoon_dead;
                }
            }
            else
            {
                currentAnimation = AnimationStates.headDown;
            }
        }
        else
        {
            currentState = CaterpillarState.spot_1;
            currentAnimation = AnimationStates.headDown;
        }

        // Placement happens before base.Start runs.
        UpdatePositionAndSprite();
        
        base.Start();
    }

    protected override void Update()
    {
        // This block runs only when the unenergized cocoon has a full skill list.
        if(!cocoonWasEnergized && currentState == CaterpillarState.cocoon)
        {
            if(workSkillsList.Count >= DataSingleton.MAX_EQUIPED_SKILLS)
            {
                // Shows the sacrifice warning when it is hidden or fading out and the player is
                // interacting with this NPC. It also moves the HUD away and resets the charge and
                // fill. When the player leaves, the warning fades out and the HUD comes back.
                if((sacrificeWarning.gameObject.activeSelf == false || sacrificeWarning.CheckIfIsRegressing() == true) && InputHandler.CurrentInteractive == this)
                {
                    sacrificeWarning.ActivateObj();
                    GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(false);
                    cocoonChargeCounter = 0.0f;
                    currentFillAmount = 0.0f;
                }
                else
                {
                    if(sacrificeWarning.gameObject.activeSelf == true)
                    {
                        if(InputHandler.CurrentInteractive != this)
                        {
                            sacrificeWarning.SetIsRegressingToTrue();
                            GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);
                        }
                    }
                }
            }
        }
      


        // Set only when a charge continues this frame. If it stays false while the counter is
        // positive, the cancel branch below runs.
        bool isChargingSacrifice = false;

        if(currentState == CaterpillarState.cocoon && workSkillsList.Count >= DataSingleton.MAX_EQUIPED_SKILLS)
        {
            if(InputHandler.CurrentInteractive == this && cocoonWasEnergized == false)
            {
                // The charge continues while the attack input is held, or during the automatic
                // window (counter above 0 and at most sacrificeAutomaticChargeDuration) even after
                // the input is released. It also requires the player to be in the idle state.
                if(GameMaster.playerStaticRef.InputHandler.IsHoldingBasicAttackInput || (cocoonChargeCounter > 0.0f && cocoonChargeCounter <= sacrificeAutomaticChargeDuration))
                {
                    if(GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.IdleState)
                    {
                        isChargingSacrifice = true;
                        // First charging frame: fires the player's sacrifice trigger, disables
                        // gameplay inputs, marks the counter as started, and resets the ball index
                        // and stored tweens.
                        if(cocoonChargeCounter == 0.0f)
                        {
                            GameMaster.playerStaticRef.anim.SetTrigger("sacrificeTrigger");
                            GameMaster.GameplayInputsAreActive = false;
                            cocoonChargeCounter = 0.01f;
                            currentKamiBallIndex = 0;
                            tweenList.Clear();
                            GameMaster.playerStaticRef.StartClapChargingSoundInstance(true);
                        }
                        cocoonChargeCounter += Time.deltaTime;
                        // Clamped between 0 and 1. For example, a counter of 2.5 with a charge
                        // time of 5 gives a fill of 0.5.
                        currentFillAmount = Mathf.InverseLerp(0, sacrificeChargeTime, cocoonChargeCounter);


                        // Ball i spawns once the counter reaches auto + delay × i, but only while
                        // the input is held. With the defaults 0.6 and 0.5, balls spawn at 0.6,
                        // 1.1, 1.6 and so on. Because of the else-if, a frame that spawns a ball
                        // skips the energize check.
                        if(GameMaster.playerStaticRef.InputHandler.IsHoldingBasicAttackInput && cocoonChargeCounter >= sacrificeAutomaticChargeDuration + kamiBallsDelayBetweenSpawns * currentKamiBallIndex && currentKamiBallIndex < DataSingleton.MAX_EQUIPED_SKILLS)
                        {
                            //Activate Next Kami Ball
                            float angle = 90.0f - ((360.0f / DataSingleton.MAX_EQUIPED_SKILLS) * (currentKamiBallIndex + 1));
                            angle *= Mathf.Deg2Rad;
                            Vector2 targetPosition = new Vector2(GameMaster.playerStaticRef.transform.position.x + Mathf.Cos(angle) * kamiBallsDistanceFromPlayer, GameMaster.playerStaticRef.transform.position.y + Mathf.Sin(angle) * kamiBallsDistanceFromPlayer);

                            // The ball is chosen by the skill's enum value.
                            // SetTargetSkillUnlockedTo receives false for that skill here, and
                            // InterruptSacrifice later passes true for every listed skill.
                            int ballNumber = (int)workSkillsList[currentKamiBallIndex];
                            sacrificeKamiBalls[ballNumber].transform.position = GameMaster.playerStaticRef.transform.position;
                            sacrificeKamiBalls[ballNumber].transform.localScale = Vector3.zero;
                            sacrificeKamiBalls[ballNumber].SetActive(true);
                            AudioSingletonScript.Instance.PlayOneShot(cocoonSkillBallSound, transform.position);
                            GameMaster.gameMasterStaticRef.SetTargetSkillUnlockedTo((DataSingleton.Kami)ballNumber, false);

                            // The ball starts at the player with zero scale and moves out
                            // linearly, shaking the camera when it arrives. It grows over the same
                            // duration. Both tweens are stored so a completed or interrupted
                            // charge can kill them.
                            Tween tween = sacrificeKamiBalls[ballNumber].transform.DOMove(targetPosition, kamiBallsSpawnTweenDuration, false).SetEase(Ease.Linear).OnComplete(() => 
                            { 
                                GameMaster.gameMasterStaticRef.QueueShakeCamera(kamiBallsSpawnEndShakeIntensityAndDuration.x, kamiBallsSpawnEndShakeIntensityAndDuration.y, 1); 
                            });
                            tweenList.Add(tween);
                            tween = sacrificeKamiBalls[ballNumber].transform.DOScale(1.0f, kamiBallsSpawnTweenDuration).SetEase(Ease.InOutSine).OnComplete(() => { });
                            tweenList.Add(tween);
                            currentKamiBallIndex++;
                        }
                        else if(cocoonChargeCounter >= sacrificeChargeTime)
                        {
                            cocoonWasEnergized = true;
                            cocoonChargeCounter = 0.0f;
                            // Spawn tweens are killed first so the clap move tweens below are not
                            // fighting them.
                            for (int i = 0; i < tweenList.Count; i++)
                            {
                                tweenList[i].Kill();
                            }
                            Vector2 targetPosition = new Vector2();
                            // Only the balls spawned so far fly to the cocoon ball with the same
                            // skill index.
                            for (int i = 0; i < currentKamiBallIndex; i++)
                            {                               
                                targetPosition.Set(cocoonKamiBalls[(int)workSkillsList[i]].transform.position.x, cocoonKamiBalls[(int)workSkillsList[i]].transform.position.y);
                                Tween tween = sacrificeKamiBalls[(int)workSkillsList[i]].transform.DOMove(targetPosition, kamiBallsClapTweenDuration, false).SetEase(Ease.InCirc).OnComplete(() => { });
                            }
                            // Counter is already back to 0 and isChargingSacrifice is true, so the
                            // cancel branch does not run this frame. The next frame skips charging
                            // because cocoonWasEnergized is set.
                            sacrificeWarning.SetIsRegressingToTrue();
                            GameMaster.gameMasterStaticRef.QueueShakeCamera(kamiBallsClapShakeIntensityAndDuration.x, kamiBallsClapShakeIntensityAndDuration.y, 2);


                            GameMaster.playerStaticRef.clapChargeEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerClapFinish, GameMaster.playerStaticRef.playerPositionVirtual.transform.position);
                            AudioSingletonScript.Instance.PlayOneShot(cocoonSkillBallCompleteSound, transform.position);
                            // Once the clap tweens finish, ActivateCocoonKamiLights swaps the
                            // flying balls for the cocoon's own balls.
                            Invoke("ActivateCocoonKamiLights", kamiBallsClapTweenDuration);
                        }
                    }
                }
            }
        }
        
        // Cancel path: a charge was running but did not continue this frame. This happens if input
        // is released after the automatic window, the player leaves idle, or the player stops
        // interacting. Inputs are restored, the same sacrifice trigger fires again, spawned balls
        // shrink back into the player, the fill tweens to 0, and skills are restored after the
        // pull-back duration.
        if(!isChargingSacrifice && cocoonChargeCounter > 0.0f)
        {
            cocoonChargeCounter = 0.0f;
            GameMaster.GameplayInputsAreActive = true;
            GameMaster.playerStaticRef.anim.SetTrigger("sacrificeTrigger");
            for (int i = 0; i < tweenList.Count; i++)
            {
                tweenList[i].Kill();
            }
            for (int i = 0; i < currentKamiBallIndex; i++)
            {
                int ballNumber = (int)workSkillsList[i];
                sacrificeKamiBalls[ballNumber].transform.DOMove(GameMaster.playerStaticRef.transform.position, kamiBallsInterruptedTweenDuration, false).SetEase(Ease.InBack).OnComplete(() => { });
                sacrificeKamiBalls[ballNumber].transform.DOScale(0.0f, kamiBallsInterruptedTweenDuration).SetEase(Ease.InBack).OnComplete(() => { });
            }
            DOTween.To(()=> currentFillAmount, x=> currentFillAmount = x, 0.0f, kamiBallsInterruptedTweenDuration).SetEase(Ease.OutSine).OnComplete(() => { });

            AudioSingletonScript.Instance.PlayOneShot(cocoonSkillBallCancelSound, transform.position);
            Invoke("InterruptSacrifice", kamiBallsInterruptedTweenDuration);
        }
        else if(!isChargingSacrifice && inDialogue == true)
        {
            if(InputHandler.CurrentInteractive != this || currentDialogueArrayHasEnded)
            {
                EndCurrentDialogue();
            }
        }


        // The fill is written only while the circle is visible in the hierarchy.
        if(sacrificeCircleFill.gameObject.activeInHierarchy)
        {
            sacrificeCircleFill.fillAmount = currentFillAmount;
        }


        //Normal Dialogue update at NpcScript, placed here so updater can check other flags before
        if(currentDialogueBoxString != null)
        {
            if(targetDialogueTextToChange.maxVisibleCharacters < currentDialogueBoxString.Length)
            {
                // Typewriter effect: visible characters equal elapsed seconds times speed. For
                // example, 0.5 s at 40 characters per second shows 20. It stops updating once the
                // count reaches the string length.
                targetDialogueTextToChange.maxVisibleCharacters = (int)((Time.time - startTime) * currentTextSpeed);
            }
            else
            {
                if(inDialogue == true)
                {
                    //Moved while reading, updates input tip pos but waits until dialogue is finished
                    if(playerInteractionInputTip != null)
                    {
                        // Shows the input tip again once a line is fully revealed, unless the tip
                        // is already visible or a reposition is pending.
                        if(playerInteractionInputTip.gameObject.activeSelf == false && (IsInvoking("AdjustInteractionInputPosition") == false) )
                        {
                            CallAdjustInteractionInputPosition();
                        }
                    }
                }
            }
            AdjustIconSizeToFitText();
        }
    }

    /// <summary>
    /// When the cocoon has a full skill list, interaction opens no dialogue, because Update handles
    /// charging instead. Otherwise a press advances an open dialogue or starts the current block.
    /// </summary>
    public override void ActualInteractionMethod()
    {
        if(currentState != CaterpillarState.cocoon || workSkillsList.Count < DataSingleton.MAX_EQUIPED_SKILLS)
        {
            if(inDialogue == true)
            {
                DialogueBoxButtonPressed();
            }
            else
            {
                GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(false);

                inDialogue = true;

                NpcDialogueBoxFadeTextScript.ActivateObj();
                if(playerInteractionInputTip != null) { playerInteractionInputTip.DeactivateObj(); }
                if(IsInvoking("AdjustInteractionInputPosition")) { CancelInvoke("AdjustInteractionInputPosition"); }

                string dialogueName;
                // The block index is clamped to the last key. For example, with 3 keys and block
                // 4, the third key is used.
                if(currentNpcDialogueBlock < npcDialogueStringKeyArray.Length)
                {
                    dialogueName = npcDialogueStringKeyArray[currentNpcDialogueBlock];
                }
                else
                {
                    dialogueName = npcDialogueStringKeyArray[npcDialogueStringKeyArray.Length - 1];
                }

                ReadyNextDialogue(dialogueName);
            }
        }
    }

    /// <summary>
    /// Plays the cocoon voice event at the cocoon and the base NPC voice event elsewhere, skipping
    /// any unassigned reference. Going past the last line only sets the ended flag, which Update
    /// then acts on.
    /// </summary>
    public override void UpdateDialogueText()
    {
        if(playerInteractionInputTip != null)
        {
            playerInteractionInputTip.DeactivateObj();
        }

        if(currentDialogueNumber < currentDialogueStringArray.Length) //Check if in string array bounds
        {
            if(currentState == CaterpillarState.cocoon)
            {
                if(cocoonDialogueEvent.IsNull == false)
                {
                    AudioSingletonScript.Instance.PlayOneShot(cocoonDialogueEvent, transform.position);
                }
            }
            else
            {
                if(npcDialogueEvent.IsNull == false)
                {
                    AudioSingletonScript.Instance.PlayOneShot(npcDialogueEvent, transform.position);
                }
            }
            
            currentDialogueBoxString = currentDialogueStringArray[currentDialogueNumber];

            targetDialogueTextToChange.text = currentDialogueBoxString;
            // Resets the reveal clock and hides all characters so the new line types in from the
            // start.
            startTime = Time.time;
            targetDialogueTextToChange.maxVisibleCharacters = 0;
        }
        else
        {
            currentDialogueArrayHasEnded = true;
        }
    }

    /// <summary>
    /// Restores the HUD and closes the dialogue box. If the whole block was read, it also saves the
    /// next spot.
    /// </summary>
    public override void EndCurrentDialogue()
    {
        //Player Input
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true, false);
        inDialogue = false;
        
        //NPC State
        if(currentDialogueArrayHasEnded == true && (int)currentState < (int)CaterpillarState.cocoon && !updatedState)
        {
            updatedState = true;
            // spot_5 starts the sword-out: it releases interaction, hides the box and tip,
            // disables the trigger, and moves the box to the sword-out offset.
            // ActuallyEnableDialogueTrigger turns the trigger back on after the delay started by
            // EnableDialogueTrigger.
            if(currentState == CaterpillarState.spot_5)
            {
                InputHandler.CurrentInteractive = null;
                NpcDialogueBoxFadeTextScript.DeactivateObj();
                if(IsInvoking("AdjustInteractionInputPosition")) { CancelInvoke("AdjustInteractionInputPosition"); }
                playerInteractionInputTip.gameObject.SetActive(false);
                currentAnimation = AnimationStates.swordOut;
                dialogueTrigger.enabled = false;
                anim.SetInteger("state", (int)currentAnimation);
                NpcDialogueBoxFadeTextScript.transform.localPosition = dialogueBoxSwordOutOffsets;
                AudioSingletonScript.Instance.PlayOneShot(swordOutEvent, transform.position);
            }

            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcCaterpillarState"] = (((int)currentState) + 1).ToString();
        }

        //NpcDialogueBox
        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();
        currentDialogueArrayHasEnded = false;
        // Only the headUp pose set by ReadyNextDialogue is lowered. Sword-out and cocoon
        // animations are left as they are.
        if(currentAnimation == AnimationStates.headUp)
        {
            currentAnimation = AnimationStates.headDown;
            anim.SetInteger("state", (int)currentAnimation);
        }
  
        //Input tip
        if(InputHandler.CurrentInteractive == this)
        {
            AdjustInteractionInputPosition();
        }
        else
        {
            if(IsInvoking("AdjustInteractionInputPosition")) { CancelInvoke("AdjustInteractionInputPosition"); }
            playerInteractionInputTip.DeactivateObj();
        }
    }

    public override void ReadyNextDialogue(string nextDialogueIndex)
    {
        // After the sword-out, only the last line of the current block is shown, without raising
        // the head. For example, lines ["a","b","c"] become ["c"]. The key is read by
        // currentNpcDialogueBlock rather than from the argument.
        if(currentAnimation == AnimationStates.swordOut)
        {
            //Overridden because after activation the dialogue is shorted to activation only

            //Same as NPC base class, but without animation and shorter string array
            currentDialogueStringArray = GameMaster.SeparateDialogueString(npcDialogueStringKeyArray[currentNpcDialogueBlock]);
            currentDialogueStringArray = new string[] { currentDialogueStringArray[currentDialogueStringArray.Length-1] };
            currentDialogueArrayHasEnded = false;
            currentDialogueNumber = 0;

            UpdateDialogueText();
        }
        else
        {
            base.ReadyNextDialogue(nextDialogueIndex);
            // The head is raised at every spot except the cocoon. EndCurrentDialogue lowers it
            // again.
            if(currentState != CaterpillarState.cocoon)
            {
                currentAnimation = AnimationStates.headUp;
                anim.SetInteger("state", (int)currentAnimation);
            }
        }
    }

    /// <summary>
    /// Applies every per-state setting for currentState and syncs the dialogue block to the state
    /// index. It then deactivates the GameObject and schedules ActivateObj after 0.1 s, so the
    /// OnEnable resync runs with the new state.
    /// </summary>
    public void UpdatePositionAndSprite()
    {
        updatedState = false;
        currentNpcDialogueBlock = (int)currentState;
        
        //Reposition
        transform.position = new Vector3(positionsAndFacingDirections[(int)currentState].x, 
                                        positionsAndFacingDirections[(int)currentState].y, 
                                        positionsAndFacingDirections[(int)currentState].z);

        //Rotate
        if(positionsAndFacingDirections[(int)currentState].w == -1)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
            if(playerInteractionInputTip != null) { playerInteractionInputTip.transform.localRotation = Quaternion.Euler(0, 180, 0); }
            NpcDialogueBoxFadeTextScript.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            transform.rotation = Quaternion.Euler(Vector3.zero);
            if(playerInteractionInputTip != null) { playerInteractionInputTip.transform.localRotation = Quaternion.Euler(Vector3.zero); }
            NpcDialogueBoxFadeTextScript.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        
        //Change sorting layers and color
        spriteRenderer.sortingLayerName = spriteLayerNames[(int)currentState];

        float colorVal = spriteColorValues[(int)currentState];
        // A single grey value is used for all three channels. For example, 0.5 gives (0.5, 0.5,
        // 0.5, 1).
        spriteRenderer.color = new Color(colorVal, colorVal, colorVal, 1);

        //SetMaterial
        spriteRenderer.material = spriteMaterials[(int)currentState];

        //Parent to its new section
        gameObject.transform.parent = parentMapSections[(int)currentState].transform;

        //Special StatueArea
        if(currentState == CaterpillarState.cocoon)
        {
            // At the cocoon, the statue moves to its cocoon spot with its back light off, and the
            // trigger, tip and dialogue box use the cocoon offsets and material.
            frogStatueObj.transform.localPosition = frogStatueCocoonPosition;
            frogStatueBackLight.SetActive(false);
            dialogueTrigger.offset = dialogueTriggerCocoonOffsets;
            playerInteractionInputTip.transform.localPosition = interactionInputCocoonOffsets;
            NpcDialogueBoxFadeTextScript.transform.localPosition = dialogueBoxCocoonOffsets;
            targetDialogueTextBox.material = cocoonDialogueBoxMaterial;
            currentAnimation = cocoonWasEnergized ? AnimationStates.cocoon_energized : AnimationStates.cocoon_dead;
        }
        else
        {
            frogStatueObj.transform.localPosition = frogStatueDefaultPosition;
            frogStatueBackLight.SetActive(true);
            dialogueTrigger.offset = dialogueTriggerDefaultOffsets;
            playerInteractionInputTip.transform.localPosition = interactionInputDefaultOffsets;
            NpcDialogueBoxFadeTextScript.transform.localPosition = dialogueBoxDefaultOffsets;
            targetDialogueTextBox.material = defaultDialogueBoxMaterial;
            currentAnimation = AnimationStates.headDown;           
        }

        // Forces the dialogue box back to z = 0 in world space after the repositioning and
        // reparenting above.
        NpcDialogueBoxFadeTextScript.transform.position = new Vector3(NpcDialogueBoxFadeTextScript.transform.position.x,
                                                                    NpcDialogueBoxFadeTextScript.transform.position.y,
                                                                    0);

        // Saved after the offsets are set, so this becomes the tip's resting position for later
        // adjustments.
        interactionInputDefaultPosition = playerInteractionInputTip.transform.localPosition;
        gameObject.SetActive(false);
        Invoke("ActivateObj", 0.1f);
    }

    void ActivateObj()
    {
        gameObject.SetActive(true);
    }

    public void PlayHeadUpSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(headUpSound, transform.position);
    }

    public void PlayHeadDownSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(headDownSound, transform.position);
    }

    
    /// <summary>
    /// Besides the sound, each pulse also gives a small camera shake.
    /// </summary>
    public void PlayCocoonPulseSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(cocoonPulseSound, transform.position);
        GameMaster.gameMasterStaticRef.QueueShakeCamera(cocoonEnergizedPulseShakeIntensityDuration.x, cocoonEnergizedPulseShakeIntensityDuration.y, 0);
    }

    /// <summary>
    /// Passes true for every skill in workSkillsList, including skills whose balls never spawned.
    /// It runs after the pull-back tweens finish.
    /// </summary>
    private void InterruptSacrifice()
    {
        for (int i = 0; i < workSkillsList.Count; i++)
        {
            GameMaster.gameMasterStaticRef.SetTargetSkillUnlockedTo(workSkillsList[i], true);
        }       
    }

    public void RemoveSwordShake()
    {
        swordOutRemoveParticles.SetActive(true);
        GameMaster.gameMasterStaticRef.QueueShakeCamera(swordOutRemoveShakeIntensityAndDuration.x, swordOutRemoveShakeIntensityAndDuration.y, 1);
        
    }

    public void GroundSwordShake()
    {
        swordOutGroundParticles.SetActive(true);
        GameMaster.gameMasterStaticRef.QueueShakeCamera(swordOutGroundShakeIntensityAndDuration.x, swordOutGroundShakeIntensityAndDuration.y, 1);
    }

    /// <summary>
    /// Delays re-enabling the trigger by swordOutDelayToEnableDialogue seconds; the trigger was
    /// disabled at the start of the sword-out.
    /// </summary>
    public void EnableDialogueTrigger()
    {
        Invoke("ActuallyEnableDialogueTrigger", swordOutDelayToEnableDialogue);
    }

    private void ActuallyEnableDialogueTrigger()
    {
        dialogueTrigger.enabled = true;
    }

    /// <summary>
    /// Assumes workSkillsList holds at least MAX_EQUIPED_SKILLS entries, which charging requires.
    /// Nothing here passes true back to SetTargetSkillUnlockedTo, so skills switched off as their
    /// balls spawned stay that way. The flag is stored in currentGameDataDictionary, where Start
    /// looks for it.
    /// </summary>
    private void ActivateCocoonKamiLights()
    {
        for (int i = 0; i < DataSingleton.MAX_EQUIPED_SKILLS; i++)
        {
            kamiActivationBalls[(int)workSkillsList[i]].SetActive(true);
        }
        for (int i = 0; i < DataSingleton.MAX_EQUIPED_SKILLS; i++)
        {
            cocoonKamiBalls[(int)workSkillsList[i]].SetActive(true);
        }
        for (int i = 0; i < sacrificeKamiBalls.Length; i++)
        {
            sacrificeKamiBalls[i].SetActive(false);
        }

        GameMaster.GameplayInputsAreActive = true;
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);
        currentAnimation = AnimationStates.cocoon_energized;
        anim.SetInteger("state", (int)currentAnimation);

        DataSingleton.kamiAvailableDialogueList.Clear();
        GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["cocoonWasEnergized"] = "1";
        GameMaster.gameMasterStaticRef.QueueShakeCamera(cocoonEnergizedIntensityAndDuration.x, cocoonEnergizedIntensityAndDuration.y, 2);
        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(cocoonEnergizedFreezeIntensityAndDuration.x, cocoonEnergizedFreezeIntensityAndDuration.y);
    }

    /// <summary>
    /// Claims interaction for the player unless borrowed time is active or the owl boy has started
    /// to follow. At a full-skill cocoon it claims interaction without showing the tip, so Update
    /// can drive the warning and charging.
    /// </summary>
    public override void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag") && InputHandler.CurrentInteractive != this && !GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive && !OwlBoyFollowScript.startedToFollow)
        {
            InputHandler.CurrentInteractive = this;
            if(currentState != CaterpillarState.cocoon || workSkillsList.Count < DataSingleton.MAX_EQUIPED_SKILLS)
            {
                CallAdjustInteractionInputPosition();
            }
        }
    }

    /// <summary>
    /// Releases interaction and fades the tip out. If the NPC has advanced or isn't at spot_1, it
    /// makes one kami comment, except at the cocoon or after the sword-out.
    /// </summary>
    public override void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            //Make sure this npc's inputs can be used by another object
            if(InputHandler.CurrentInteractive == this)
            {
                InputHandler.CurrentInteractive = null;
            }           

            if(IsInvoking("AdjustInteractionInputPosition"))
            {
                CancelInvoke("AdjustInteractionInputPosition");
            }

            if(playerInteractionInputTip != null)
            {
                if(playerInteractionInputTip.gameObject.activeSelf == true)
                {
                    playerInteractionInputTip.SetIsRegressingToTrue();
                }
            }


            if(updatedState == true || (int)currentState != (int)CaterpillarState.spot_1)
            {
                if(kamiDialogueString != "" && kamiAlreadyCommented == false && currentState != CaterpillarState.cocoon && currentAnimation != AnimationStates.swordOut)
                {
                    // Marked before the lookup, so the comment counts as made even if no
                    // KamiDialogueManagerScript exists in the scene.
                    kamiAlreadyCommented = true;
                    KamiDialogueManagerScript kamiDialogueRef = UnityEngine.Object.FindObjectOfType<KamiDialogueManagerScript>();
                    if(kamiDialogueRef != null)
                    {
                        kamiDialogueRef.NpcKamiComment(kamiDialogueString);
                    }
                }
            }
        }
    }
}
