/*
 * Runs an NPC whose behaviour depends on a state value. In a hub scene, Awake rebuilds that state
 * from saved game data; in any other scene it forces the Ending state. The state sets a dialogue
 * block index, which ActualInteractionMethod, Update and ContinueEndingDialogue pass to the base
 * class's ReadyNextDialogue. When a dialogue array finishes, EndCurrentDialogue moves the state on
 * and writes it to currentGameDataDictionary under "npcFloatingHeadState", so the next Awake
 * restores it. Animation events call AnimationTrigger again and again, and a counter that grows on
 * each call picks the sound, layering, revive and scene-load steps. In the Ending state, Update
 * walks the player to a fixed distance before the final dialogue starts.
 */
using System;
using FMODUnity;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.Playables;
using System.Linq;


public class FloatingHeadScript : GenericNpcScript
{
    /// <summary>
    /// The numeric order of these members is used as dialogue block indices, cast to int, into
    /// npcDialogueStringKeyArray: firstTalk is 0, twoRetries 3, oneRetry 4, noobTalk 18, ending_1
    /// 19 and ending_2 20. Reordering or inserting members changes which string key each state
    /// plays, and Update's check for blocks 3 and 4.
    /// </summary>
    public enum FloatingHeadDialogue
    {
        firstTalk,
        severalRetries,
        fewRetries,
        twoRetries,
        oneRetry,
        zeroRetries,
        zeroDefeatedKami,
        oneDefeatedKami,
        twoDefeatedKami,
        threeDefeatedKami,
        fourDefeatedKami,
        fiveDefeatedKami,
        sixDefeatedKami,
        sevenDefeatedKami,
        eightDefeatedKami,
        nineDefeatedKami,
        ignored,
        noKamiDefeated,
        noobTalk,
        ending_1,
        ending_2
    }

    /// <summary>
    /// Saved as a string through ToString and read back with Enum.TryParse, so renaming a member
    /// stops older saved values from parsing.
    /// </summary>
    public enum FloatingHeadState
    {
        Disabled,
        TellRetriesNumber,
        Revived,
        SmallTalk,
        Introduction,
        NoobTalk,
        Ending
    }

    /// <summary>
    /// Set by the spawner before the head is activated. In SmallTalk, index 0 picks the small talk
    /// for the defeated-kami count, and any other index uses the retries dialogue.
    /// </summary>
    public static int spawnPositionIndex = 0;

    /// <summary>
    /// Sorting order used outside the hub, where the head starts in its absorb animation.
    /// </summary>
    [SerializeField] private int absorbOrderInLayer = 1991;
    [SerializeField] private SpriteRenderer bodySpriteRenderer;
    [SerializeField] private SpriteRenderer hairSpriteRenderer;
    [SerializeField] private SpriteRenderer handSpriteRenderer;
    /// <summary>
    /// Each cape part gets a sorting order one lower than the previous, so all of them draw beneath
    /// the body.
    /// </summary>
    [SerializeField] private SpriteRenderer[] capePartsSpriteRenderers;
    [SerializeField] private Animator bodyAnimator;
    [SerializeField] private Animator hairAnimator;
    [SerializeField] private int defaultOrderInLayer;
    [SerializeField] private int reviveOrderInLayer;
    [SerializeField] private ParticleSystem[] absorbEffects;
    [SerializeField] private GameObject endingDialogueCamera;
    [SerializeField] private GameObject transitionSceneEffects;

    [SerializeField] private float endingDialoguePlayerDistance = 3f;
    [SerializeField] private float delayAfterPlayerPointSword = 1f;
    [SerializeField] private float absorbDuration = 1f;
    [SerializeField] private float abandonJumpDistance = 5f;
    [SerializeField] private float abandonJumpDuration = 1f;

    [SerializeField] private string defaultLayerString;
    [SerializeField] private string reviveLayerString;

    [SerializeField] private Collider2D npcCollider;
    [SerializeField] private GameObject retriesObj;
    /// <summary>
    /// Holds one dialogue block index per defeated-kami count and is indexed directly by that
    /// count. For example, two defeated kami read element [2], so the array needs one more entry
    /// than the highest count.
    /// </summary>
    [SerializeField] private int[] smallTalkDialoguePerDefeatedKamiCount;
    [SerializeField] private GameObject attemptsWarningObj;
    [SerializeField] private GameObject surgeParticlesObj;
    [SerializeField] private Collider2D dialogueTrigger;
    /// <summary>
    /// Faded out when the introduction dialogue finishes.
    /// </summary>
    [SerializeField] private FadeTextScript[] inputTutorialsObj;

    // States and such
    public FloatingHeadState NpcState { get; private set; }  // To keep track of the NPC's CURRENT situation
    /// <summary>
    /// Counts AnimationTrigger calls, and each value selects one step. Awake starts it at 1 outside
    /// the hub, so the first event there plays the teleport sound and not the surge.
    /// </summary>
    private int animationCounter;
    private bool adjustingPosition;
    /// <summary>
    /// Set to +1 or -1: the direction the player is walked, away from the head.
    /// </summary>
    private int adjustDirection;
    /// <summary>
    /// Set once any dialogue is readied. It gates the one-time kami comment in OnTriggerExit2D.
    /// </summary>
    private bool interactedWithNpc;


    protected override void Awake()
    {
        base.Awake();

        currentDialogueArrayHasEnded = false;
        animationCounter = 0;
        bodySpriteRenderer.sortingLayerName = defaultLayerString;


        if(SceneManager.GetActiveScene().name.Contains("Hub"))
        {
            bodySpriteRenderer.sortingOrder = defaultOrderInLayer;

            // Check the current state of the NPC once again (from the game data dictionary)
            // This step is important for when the player goes to an infested hub and returns to the "regular" hub scene
            if(GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("npcFloatingHeadState"))
            {
                // If parsing fails, returnedState keeps its default, which is Disabled.
                Enum.TryParse(GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadState"], out FloatingHeadState returnedState);
                NpcState = returnedState;
                // Called again so that the restored state also sets the matching dialogue block
                // index.
                ChangeFloatingHeadStateTo(NpcState);
            }
            else
            {
                // If the player is being revived, then set it immediately
                if(DataSingleton.PlayerIsBeingRevived)
                {
                    ChangeFloatingHeadStateTo(FloatingHeadState.Revived);
                }
                // Else, check if the NPC is already in "smallTalk" or "introduction" mode
                else
                {
                    // Else, the NPC must already be in "smallTalk" mode
                    if(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("metFloatingHead"))
                    {
                        ChangeFloatingHeadStateTo(FloatingHeadState.SmallTalk);
                    }
                    else
                    {
                        ChangeFloatingHeadStateTo(FloatingHeadState.Disabled);
                    }
                }
            }

            // Revived is only a way station. Every path below replaces it with NoobTalk,
            // Introduction or TellRetriesNumber before the state is saved.
            if(NpcState == FloatingHeadState.Revived)
            {
                SetSurgeToTrue();
                if(DataSingleton.PlayerIsBeingRevived)
                {
                    // The collider and the open coat are set only while a revive is in progress.
                    // AnimationTrigger's step 4 turns the collider back on.
                    npcCollider.enabled = false;
                    bodyAnimator.SetBool("openCoat", true);
                }

                if(DataSingleton.defeatedKamiList.Count == 0)
                {
                    ChangeFloatingHeadStateTo(FloatingHeadState.NoobTalk);
                }
                else
                {
                    // The introduction plays only if the head has not been met yet and the
                    // first-kami flag is already saved.
                    if(!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("metFloatingHead") && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("DEFEATED_FIRST_KAMI_1"))
                    {
                        ChangeFloatingHeadStateTo(FloatingHeadState.Introduction);
                    }
                    else
                    {
                        ChangeFloatingHeadStateTo(FloatingHeadState.TellRetriesNumber);
                    }
                }

            }
            if(NpcState == FloatingHeadState.SmallTalk)
            {
                if(spawnPositionIndex == 0)
                {
                    currentNpcDialogueBlock = smallTalkDialoguePerDefeatedKamiCount[DataSingleton.defeatedKamiList.Count];
                }
                else
                {
                    currentNpcDialogueBlock = ReturnCurrentRetriesDialogue();
                }
            }

            // Saved so that returning from another scene restores this state through the branch
            // above.
            GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadState"] = NpcState.ToString();
        }
        else
        {
            // Outside the hub the head always starts in the absorb pose and goes straight to
            // Ending.
            bodySpriteRenderer.sortingOrder = absorbOrderInLayer;
            bodyAnimator.SetBool("absorb", true);
            animationCounter = 1;
            ChangeFloatingHeadStateTo(FloatingHeadState.Ending);
        }

        // Offset the outline sprite layering to look better
        int offsetOutlineLayer = bodySpriteRenderer.sortingOrder;
        for(int i = 0; i < capePartsSpriteRenderers.Length; ++i)
        {
            offsetOutlineLayer -= 1;
            capePartsSpriteRenderers[i].sortingOrder = offsetOutlineLayer;
        }
    }

    protected override void Start() 
    {
        base.Start();
        if(DataSingleton.Instance.CurrentKami == DataSingleton.Kami.nullKami)
        {
            // With no current kami, facing follows the hub spawn point's player direction. A value
            // of 1 leaves the sprite unflipped, and any other value flips it.
            hairSpriteRenderer.flipX = HubLoadManagerScript.hubSpawnPointsPlayerFacingDirectionArray[(int)DataSingleton.CurrentSavePointIndex] == 1 ? false : true;
        }
        else
        {
            // Otherwise the head faces the player: it is flipped when the player is left of it.
            hairSpriteRenderer.flipX = GameMaster.playerStaticRef.transform.position.x < transform.position.x;
        }
        bodySpriteRenderer.flipX = hairSpriteRenderer.flipX;
        handSpriteRenderer.flipX = hairSpriteRenderer.flipX;

    }


    public override void ActualInteractionMethod()
    {
        // Do not interact if the attempt warning obj is on, which means that the player has not yet carefully read its warning
        if(attemptsWarningObj != null && attemptsWarningObj.activeSelf)
        {
            // Interaction stays blocked until the warning object shown after the introduction is
            // deactivated.
            return;
        }
        if(inDialogue == true)
        {
            DialogueBoxButtonPressed();
        }
        // BEGIN INTERACTIONS
        else
        {
            // Make UI elements smaller and move to side
            GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(false);
            
            inDialogue = true;
            NpcDialogueBoxFadeTextScript.ActivateObj();
            
            // Disable the interaction trigger
            if(playerInteractionInputTip != null)
            {
                playerInteractionInputTip.DeactivateObj();
            }
            CancelInvoke("AdjustInteractionInputPosition");
            
            string playerDialogueString;
            // A block index past the end of the key array falls back to the last key.
            if(currentNpcDialogueBlock < npcDialogueStringKeyArray.Length)
            {
                playerDialogueString = npcDialogueStringKeyArray[currentNpcDialogueBlock];
            }
            else
            {
                playerDialogueString = npcDialogueStringKeyArray[npcDialogueStringKeyArray.Length - 1];
            }
            ReadyNextDialogue(playerDialogueString);
        }
    }

    protected override void Update() 
    {
        // When gameplay inputs are turned off while this NPC holds the interaction, it gives the
        // interaction up and shrinks the input tip.
        if(InputHandler.CurrentInteractive == this && !GameMaster.GameplayInputsAreActive && dialogueTrigger.enabled)
        {
            InputHandler.CurrentInteractive = null;
            CancelInvoke("AdjustInteractionInputPosition");
            if(playerInteractionInputTip != null)
            {
                if(playerInteractionInputTip.gameObject.activeSelf)
                {
                    playerInteractionInputTip.SetIsRegressingToTrue();
                }
            }
        }

        // Final cutscene stuff
        if(NpcState == FloatingHeadState.Ending && GameMaster.GameplayInputsAreActive 
        && MathF.Abs(transform.position.x - GameMaster.playerStaticRef.transform.position.x) <= endingDialoguePlayerDistance)
        {
            // Entered once: the player is within endingDialoguePlayerDistance horizontally in the
            // Ending state. Turning inputs off right here stops this branch from matching again on
            // later frames.
            GameMaster.GameplayInputsAreActive = false;
            // The player is walked away from the head, on the side they already stand on.
            if(GameMaster.playerStaticRef.transform.position.x > transform.position.x)
            {
                adjustDirection = 1;
            }
            else
            {
                adjustDirection = -1;
            }
            adjustingPosition = true;
            GameMaster.playerStaticRef.CinematicActive = true;
            dialogueTrigger.enabled = false;
            playerInteractionInputTip.gameObject.SetActive(false);
        }
        else if(adjustingPosition)
        {
            // Stops with a 0.1 tolerance. With a distance of 3 and the head at x = 10, a player
            // moving right stops once x reaches 12.9 or more.
            if((adjustDirection == -1 && GameMaster.playerStaticRef.transform.position.x <= transform.position.x - endingDialoguePlayerDistance + 0.1f)
            || (adjustDirection == 1 && GameMaster.playerStaticRef.transform.position.x >= transform.position.x + endingDialoguePlayerDistance - 0.1f))
            {
                GameMaster.playerStaticRef.Xinput = 0;
                adjustingPosition = false;
                GameMaster.playerStaticRef.CinematicActive = false;
                // Flips the player if they face away from the head.
                if((GameMaster.playerStaticRef.FacingDirection == -1 && GameMaster.playerStaticRef.transform.position.x < transform.position.x)
                || (GameMaster.playerStaticRef.FacingDirection == 1 && GameMaster.playerStaticRef.transform.position.x > transform.position.x))
                {
                    GameMaster.playerStaticRef.Flip();
                }
                GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(false);
            
                InputHandler.CurrentInteractive = this;
                inDialogue = true;
                NpcDialogueBoxFadeTextScript.ActivateObj();

                endingDialogueCamera.SetActive(true);
                // Ending set the block to ending_1, so this starts the first ending dialogue.
                ReadyNextDialogue(npcDialogueStringKeyArray[currentNpcDialogueBlock]);
            }
            else
            {
                // Xinput is set again on every frame until the stop position is reached.
                GameMaster.playerStaticRef.Xinput = adjustDirection;
            }
        }
        else if(inDialogue)
        {
            // Because this is an else-if, the end-of-dialogue check does not run while the player
            // is being walked into position.
            if(InputHandler.CurrentInteractive != this || currentDialogueArrayHasEnded == true)
            {
                EndCurrentDialogue();
            }
        }

        // Code for the dialogue box auto expanding and stuff
        if(currentDialogueBoxString != null)
        {
            if(targetDialogueTextToChange.maxVisibleCharacters < currentDialogueBoxString.Length)
            {
                // Typewriter reveal: visible characters = elapsed time × speed. For example, 0.5 s
                // at 40 characters per second shows 20.
                targetDialogueTextToChange.maxVisibleCharacters = (int)((Time.time - startTime) * currentTextSpeed);
            }
            else 
            {
                // Once all text is shown, the input tip is brought back, unless it is already
                // active or already scheduled.
                if(inDialogue && playerInteractionInputTip != null && !playerInteractionInputTip.gameObject.activeSelf && !IsInvoking("AdjustInteractionInputPosition"))
                {
                    CallAdjustInteractionInputPosition();
                }
            }

            AdjustIconSizeToFitText();
        }


        if(inDialogue && NpcState == FloatingHeadState.TellRetriesNumber && (currentNpcDialogueBlock == 4 || currentNpcDialogueBlock == 3))
        {
            // Only during the twoRetries and oneRetry blocks (3 and 4) does the animator show a
            // finger count, which is the retries left clamped to 0–2.
            bodyAnimator.SetInteger("fingersModifier", Mathf.Clamp(DataSingleton.NumberOfRetriesLeft, 0, 2));
        }
        else
        {
            bodyAnimator.SetInteger("fingersModifier", 0);
        }


    }

    public void AnimationTrigger()
    {
        // Called from animation events. Each call runs the step for the current counter and then
        // adds one, so calls after step 4 do nothing.
        if(animationCounter == 0)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.npc_FloatingHead_Surge, transform.position);
            surgeParticlesObj.SetActive(true);
        }
        else if(animationCounter == 1)
        {
            if(NpcState != FloatingHeadState.Ending)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.npc_FloatingHead_OpenCape, transform.position);
            }
            else
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.npc_FloatingHead_FinalBossTeleport, transform.position);
            }

        }
        else if(animationCounter == 2 && NpcState != FloatingHeadState.Ending)
        {
            bodySpriteRenderer.sortingLayerName = reviveLayerString;
            bodySpriteRenderer.sortingOrder = reviveOrderInLayer;
            int offsetOutlineLayer = bodySpriteRenderer.sortingOrder;
            for(int i = 0; i < capePartsSpriteRenderers.Length; ++i)
            {
                offsetOutlineLayer -= 1;
                capePartsSpriteRenderers[i].sortingOrder = offsetOutlineLayer;
            }
            // Step 2 finishes the revive. It moves the body to the revive layer, clears the revive
            // flags and gives control back to the player.
            DataSingleton.PlayerIsBeingRevived = false;
            if(GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("savePointIndex"))
            {
                // The save point becomes Statue only when the saved index equals 12 or no index is
                // saved. Any other saved index leaves the current save point unchanged.
                if(int.Parse(GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["savePointIndex"]) == 12)
                {
                    DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Statue;
                }
            }
            else
            {
                DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Statue;
            }

            if(GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("playerIsBeingRevived"))
            {
                // Removed so that a later load does not treat the player as being revived again.
                GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.Remove("playerIsBeingRevived");
            }
            GameMaster.playerStaticRef.ShowPlayer();
            GameMaster.playerStaticRef.ResumeClockAndInputs();

        }
        else if(animationCounter == 3)
        {
            if(NpcState == FloatingHeadState.Ending)
            {
                // In the Ending state, step 3 starts the transition effects and loads the boss
                // scene half a second later.
                transitionSceneEffects.SetActive(true);
                Invoke("LoadTairaBossScene", 0.5f);
            }
            else
            {
                bodySpriteRenderer.sortingLayerName = defaultLayerString;
                bodySpriteRenderer.sortingOrder = defaultOrderInLayer;
                bodyAnimator.SetBool("openCoat", false);
            }
        }
        else if(animationCounter == 4 && NpcState != FloatingHeadState.Ending)
        {
            if(bodyAnimator.GetBool("abandon"))
            {
                // Moves the head up by abandonJumpDistance at constant speed, then deactivates it
                // when the tween completes.
                transform.DOMoveY(transform.position.y + abandonJumpDistance, abandonJumpDuration).SetEase(Ease.Linear).OnComplete(() => { gameObject.SetActive(false); }); 
            }
            else
            {
                // Turns back on the collider that Awake disabled during a revive.
                npcCollider.enabled = true;
            }
        }

        animationCounter += 1;
    }

    public void PlayerPointedSword()
    {
        // EndCurrentDialogue has already queued ending_2, so the delayed call resumes with that
        // block.
        Invoke("ContinueEndingDialogue", delayAfterPlayerPointSword);
    }

    void ContinueEndingDialogue()
    {
        // Claims the interaction again, because the ending_1 branch of EndCurrentDialogue released
        // it.
        InputHandler.CurrentInteractive = this;
        inDialogue = true;
        NpcDialogueBoxFadeTextScript.ActivateObj();
        
        // Disable the interaction trigger
        if(playerInteractionInputTip != null)
        {
            playerInteractionInputTip.DeactivateObj();
        }
        CancelInvoke("AdjustInteractionInputPosition");
        ReadyNextDialogue(npcDialogueStringKeyArray[currentNpcDialogueBlock]);
    }

    void LoadTairaBossScene()
    {
        // Called by name through Invoke in AnimationTrigger, so renaming this method breaks that
        // call.
        string sceneNameToLoad = "Pseudo Kami - Taira";
        GameMaster.gameMasterStaticRef.LoadSceneByName(sceneNameToLoad, true);
    }   


    #region Absorb on revive stuff
    
    public void ActivateAbsorbEffects()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.npc_FloatingHead_AbsorbBall, transform.position);
        // Only the parent of the first effect is activated, so every effect that should play must
        // sit under that parent.
        absorbEffects[0].transform.parent.gameObject.SetActive(true);
        // After absorbDuration, EndAbsorb stops the effects.
        Invoke("EndAbsorb", absorbDuration);
    }

    public void StartAbsorb()
    {
        // Hands the absorb to the first active KamiEnergyBallScript the scene search finds.
        GameObject.FindObjectOfType<KamiEnergyBallScript>().FloatingHeadAbsorb();
    }

    void EndAbsorb()
    {
        for(int i = 0; i < absorbEffects.Length; ++i)
        {
            // Stop with default arguments stops emission but lets particles already alive finish.
            absorbEffects[i].Stop();
        }
    }

    #endregion


    public void ChangeFloatingHeadStateTo(FloatingHeadState state)
    {
        // Disabled and Revived keep the current dialogue block, and every other state picks its
        // own. The method does not save the state; callers write it to the dictionary themselves.
        NpcState = state;
        if(state == FloatingHeadState.TellRetriesNumber)
        {
            currentNpcDialogueBlock = ReturnCurrentRetriesDialogue();
        }
        else if(state == FloatingHeadState.SmallTalk)
        {
            currentNpcDialogueBlock = smallTalkDialoguePerDefeatedKamiCount[DataSingleton.defeatedKamiList.Count];
        }
        else if(state == FloatingHeadState.NoobTalk)
        {
            currentNpcDialogueBlock = (int)FloatingHeadDialogue.noobTalk;
        }
        else if(state == FloatingHeadState.Introduction)
        {
            currentNpcDialogueBlock = (int)FloatingHeadDialogue.firstTalk;
        }
        else if(state == FloatingHeadState.Ending)
        {
            currentNpcDialogueBlock = (int)FloatingHeadDialogue.ending_1;
        }
    }


    public void SetSurgeToTrue()
    {
        bodyAnimator.SetBool("surge", true);
    }


    // Helper method
    int ReturnCurrentRetriesDialogue()
    {   
        // Order matters. With no kami defeated, noKamiDefeated wins whatever the retry count.
        // Otherwise 4 retries gives fewRetries, 6 or more gives severalRetries, and 0 or below
        // gives zeroRetries.
        int dialogueIndex;
        if(DataSingleton.defeatedKamiList.Count == 0)
        {
            dialogueIndex = (int)FloatingHeadDialogue.noKamiDefeated;
        }
        else if(DataSingleton.NumberOfRetriesLeft >= 6)
        {
            dialogueIndex = (int)FloatingHeadDialogue.severalRetries;
        }
        else if(DataSingleton.NumberOfRetriesLeft >= 3)
        {
            dialogueIndex = (int)FloatingHeadDialogue.fewRetries;
        }
        else if(DataSingleton.NumberOfRetriesLeft == 2)
        {
            dialogueIndex = (int)FloatingHeadDialogue.twoRetries;

        }
        else if(DataSingleton.NumberOfRetriesLeft == 1)
        {
            dialogueIndex = (int)FloatingHeadDialogue.oneRetry;
        }
        else
        {
            dialogueIndex = (int)FloatingHeadDialogue.zeroRetries;

        }
        return dialogueIndex;
    }

    public override void ReadyNextDialogue(string nextDialogueIndex)
    {
        base.ReadyNextDialogue(nextDialogueIndex);
        // Marks that the player has talked to the head at least once.
        interactedWithNpc = true;
    }

    public override void EndCurrentDialogue()
    {
        // Stays true in every branch except the introduction and the two ending blocks, which keep
        // the HUD in its dialogue position.
        bool updateCameraTarget = true;
        if(currentDialogueArrayHasEnded)
        {
                // After the introduction, the met flag is saved and the attempts warning is shown,
                // which blocks interaction until it is hidden. The state then moves to
                // TellRetriesNumber and is saved.
                if(NpcState == FloatingHeadState.Introduction)
                {
                    if(inputTutorialsObj != null)
                    {
                        for(int i = 0; i < inputTutorialsObj.Length; ++i)
                        {
                            if(inputTutorialsObj[i].gameObject.activeInHierarchy && !inputTutorialsObj[i].CheckIfIsRegressing())
                            {
                                inputTutorialsObj[i].SetIsRegressingToTrue(false);
                            }
                        }
                    }

                    updateCameraTarget = false;
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["metFloatingHead"] = "1";
                    attemptsWarningObj.SetActive(true);
                    InputHandler.CurrentInteractive = null;
                    currentNpcDialogueBlock = ReturnCurrentRetriesDialogue();
                    NpcState = FloatingHeadState.TellRetriesNumber;
                    GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadState"] = NpcState.ToString();
                }
                else if(currentNpcDialogueBlock == (int) FloatingHeadDialogue.ending_1)
                {
                    updateCameraTarget = false;
                    InputHandler.CurrentInteractive = null;
                    playerInteractionInputTip.gameObject.SetActive(false);
                    GameMaster.IsFightingBoss = true;
                    GameMaster.playerStaticRef.anim.SetBool("canFinishIntro", false);
                    GameMaster.playerStaticRef.StateMachine.ChangeState(GameMaster.playerStaticRef.IntroState);
                    currentNpcDialogueBlock = (int) FloatingHeadDialogue.ending_2;
                }
                else if(currentNpcDialogueBlock == (int) FloatingHeadDialogue.ending_2)
                {
                    updateCameraTarget = false;
                    InputHandler.CurrentInteractive = null;
                    playerInteractionInputTip.gameObject.SetActive(false);
                    bodyAnimator.SetBool("openCoat", true);
                    
                }
            else if(NpcState != FloatingHeadState.TellRetriesNumber && NpcState != FloatingHeadState.Ending)
            {
                currentNpcDialogueBlock = ReturnCurrentRetriesDialogue();
                NpcState = FloatingHeadState.TellRetriesNumber;
                GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["npcFloatingHeadState"] = NpcState.ToString();
            }
        }
        if(updateCameraTarget)
        {
            GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true, false);
        }


        // Reset so the next dialogue starts from a clean state.
        currentDialogueArrayHasEnded = false;
        inDialogue = false;

        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();
        // The tip is hidden if a branch above released the interaction; otherwise it is placed
        // again for the next talk.
        if(InputHandler.CurrentInteractive != this)
        {
            CancelInvoke("AdjustInteractionInputPosition");
            playerInteractionInputTip.DeactivateObj();
        }
        else
        {
            AdjustInteractionInputPosition();
        }
    }

    public override void OnTriggerStay2D(Collider2D collision) 
    {
        // The player takes this interaction when they are inside the trigger and the trigger is
        // enabled. It is skipped if the player already holds it, if borrowed time is active, or if
        // the owl boy has started to follow.
        if(collision.CompareTag("PlayerTag") && dialogueTrigger.enabled && InputHandler.CurrentInteractive != this && !GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive && !OwlBoyFollowScript.startedToFollow)
        {
            InputHandler.CurrentInteractive = this;
            CallAdjustInteractionInputPosition();
        }
    }

    public override void OnTriggerExit2D(Collider2D collision) 
    {
        if(gameObject != null && collision.CompareTag("PlayerTag") && dialogueTrigger.enabled)
        {
            if(InputHandler.CurrentInteractive == this)
            {
                InputHandler.CurrentInteractive = null;
            }
            
            CancelInvoke("AdjustInteractionInputPosition");
            if(playerInteractionInputTip != null)
            {
                if(playerInteractionInputTip.gameObject.activeSelf)
                {
                    playerInteractionInputTip.SetIsRegressingToTrue();
                }
            }
            // The kami comment plays once, on exit, after the player has talked. It needs a
            // non-Demo game mode, save point index 0 and a non-empty comment string.
            if(interactedWithNpc && (DataSingleton.CurrentGameMode != DataSingleton.GameMode.Demo
            && DataSingleton.CurrentSavePointIndex == 0 && kamiDialogueString != "" && !kamiAlreadyCommented))
            {
                kamiAlreadyCommented = true;
                FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
            }
        }
    }

}
