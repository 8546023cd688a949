/*
 * Drives an old lady NPC whose stage (summon_ball, blablabla, angry, afterTalk) is stored as an
 * integer under "npcLadyState" in the persistent game data. Once summoned, she talks through block
 * 0. Reading it to the end moves her to afterTalk, unlocks an achievement and saves. Skipping
 * typed text too often makes her angry, swaps in block 1 and shuts her doors when that dialogue
 * closes. Later visits use block 2, or block 3 with the doors open once "npcBackFanState" is 2.
 * DialogueBoxButtonPressed and UpdateDialogueText override the base stepping to count skips and
 * drive the laugh animation.
 */
using UnityEngine;

public class OldLadyScript : GenericNpcScript
{
    /// <summary>
    /// The integer values 0 to 3 are saved, so the order must stay fixed; Start treats every stage
    /// above summon_ball as already summoned.
    /// </summary>
    public enum OldLadyState { summon_ball, blablabla, angry, afterTalk }

    [SerializeField] private FMODUnity.EventReference soundInterrupted;
    [SerializeField] private FMODUnity.EventReference soundDoorSlam;
    [SerializeField] private Animator anim;
    [SerializeField] private GameObject activeNpcObj;
    [SerializeField] private GameObject inactiveNpcObj;
    [SerializeField] private BoxCollider2D npcDialogueTrigger;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private AnimationCurve spawnFlashCurve;
    [SerializeField] private GameObject doorTriggers;
    [SerializeField] private GameObject blackSquare;
    /// <summary>
    /// The number of skips allowed before she gets angry; with 5, the sixth press that interrupts
    /// typing during blablabla triggers the angry path.
    /// </summary>
    [SerializeField] private int maxSkipCounter = 5;
    /// <summary>
    /// x is the first argument and y the second argument of QueueShakeCamera in AngryScreenShake.
    /// </summary>
    [SerializeField] private Vector2 angryScreenShakeIntensityAndDuration = new Vector2(0.15f, 1f);

    private OldLadyState currentState;
    private float curveTime;
    private Material material;

    /// <summary>
    /// Counts presses that cut typing short; it is reset only in Start, so it carries over between
    /// conversations in the same scene.
    /// </summary>
    private int dialogueSkipCounter = 0;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void Start()
    {
        base.Start();

        // Door triggers start off and are switched on only by ActivateNpc, for blablabla and for
        // afterTalk before npcBackFanState reaches 2.
        doorTriggers.SetActive(false);
        dialogueSkipCounter = 0;

        npcDialogueTrigger.enabled = false;

        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcLadyState"))
        {
            // int.Parse throws on non-numeric text; any saved stage above summon_ball, angry
            // included, activates her directly.
            currentState = (OldLadyState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcLadyState"]);
            if (currentState == OldLadyState.summon_ball)
            {
                inactiveNpcObj.SetActive(true);
            }
            else if (currentState > OldLadyState.summon_ball)
            {
                ActivateNpc();
            }
        }
    }

    protected override void Update()
    {
        // Capture the start animation to assign player an interaction trigger at a specific time
        if (activeNpcObj.activeSelf)
        {
            if (curveTime > 0)
            {
                curveTime -= Time.deltaTime;
                material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));
                if (curveTime <= 0)
                {
                    npcDialogueTrigger.enabled = true;
                }
            }
        }

        // When gameplay input is switched off, she stops being the interaction target and the tip
        // is retracted.
        if (InputHandler.CurrentInteractive == this && !GameMaster.GameplayInputsAreActive)
        {
            if (!GameMaster.GameplayInputsAreActive)
            {
                InputHandler.CurrentInteractive = null;
                CancelInvoke(nameof(AdjustInteractionInputPosition));
                if (playerInteractionInputTip != null && playerInteractionInputTip.gameObject.activeSelf)
                {
                    playerInteractionInputTip.SetIsRegressingToTrue();
                }
            }
        }
        else if (inDialogue)
        {
            // While angry, walking away ends the dialogue only once the current line is fully
            // shown; in other stages, walking away or reaching the end of the lines closes it.
            if (InputHandler.CurrentInteractive != this && (
                currentState != OldLadyState.angry
                || (currentState == OldLadyState.angry && targetDialogueTextToChange.maxVisibleCharacters >= currentDialogueBoxString.Length))
                || currentDialogueArrayHasEnded)
            {
                EndCurrentDialogue();
            }
        }

        if (currentDialogueBoxString != null)
        {
            if (targetDialogueTextToChange.maxVisibleCharacters < currentDialogueBoxString.Length)
            {
                // Visible characters equal the elapsed seconds times currentTextSpeed, truncated;
                // for example, 0.25 seconds at 40 shows 10.
                targetDialogueTextToChange.maxVisibleCharacters = (int)((Time.time - startTime) * currentTextSpeed);
            }
            else if (inDialogue
                && playerInteractionInputTip != null
                && !playerInteractionInputTip.gameObject.activeSelf
                && !IsInvoking(nameof(AdjustInteractionInputPosition)))
            {
                // Once a line is fully shown, the input tip returns to show that the player can
                // continue.
                CallAdjustInteractionInputPosition();
            }

            AdjustIconSizeToFitText();
        }
    }

    /// <summary>
    /// The same currency gate as MoonRabbitScript, but keyed on "npcLadyState"; removing the shared
    /// npcSummonCurrency key spends it, so it summons only one NPC.
    /// </summary>
    public void SpawnNpcSphereIfPossible()
    {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") 
            && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon
            && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcLadyState"))
        {
            inactiveNpcObj.SetActive(true);

            currentState = OldLadyState.summon_ball;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcLadyState"] = ((int)currentState).ToString();

            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");

            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    public void ActivateNpc()
    {
        // On the first activation she moves to blablabla, which is written without saving the
        // slot, and the white spawn flash starts; its end enables the trigger in Update. In every
        // other case the trigger is enabled immediately.
        if (currentState == OldLadyState.summon_ball)
        {
            currentState = OldLadyState.blablabla;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcLadyState"] = ((int)currentState).ToString();

            material = Instantiate(spriteRenderer.material);
            spriteRenderer.material = material;
            material.SetColor("_AddedColor", Color.white);
            material.SetFloat("_AddedColorFade", 0);

            // curveTime starts at the time of the last key, so the curve plays from its end back
            // to zero.
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;
            
        }
        else
        {
            npcDialogueTrigger.enabled = true;
        }

        // blablabla always restarts at block 0 with the door triggers on.
        if (currentState == OldLadyState.blablabla)
        {
            currentNpcDialogueBlock = 0;
            doorTriggers.SetActive(true);
        }
        else if (currentState == OldLadyState.afterTalk)
        {
            // Reads another NPC's saved stage. Once npcBackFanState is 2 she uses block 3 and
            // opens her doors; otherwise she uses block 2 with the door triggers on.
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcBackFanState")
                && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcBackFanState"]) == 2)
            {
                currentNpcDialogueBlock = 3;
                // Needs an active LadyDoorsScript in the scene, because FindObjectOfType returns
                // null when there is none.
                FindObjectOfType<LadyDoorsScript>().SetDoorsOpen();
                doorTriggers.SetActive(false);
            }
            else
            {
                currentNpcDialogueBlock = 2;
                doorTriggers.SetActive(true);
            }
        }

        activeNpcObj.SetActive(true);
    }

    public override void ActualInteractionMethod()
    {
        // While she is angry, presses are ignored until the angry line is fully shown, so it
        // cannot be skipped.
        if (currentState != OldLadyState.angry || targetDialogueTextToChange.maxVisibleCharacters >= currentDialogueBoxString.Length)
        {
            if (inDialogue)
            {
                DialogueBoxButtonPressed();
            }
            else
            {
                GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(false);
                inDialogue = true;
                NpcDialogueBoxFadeTextScript.ActivateObj();
                if (playerInteractionInputTip != null)
                {
                    playerInteractionInputTip.DeactivateObj();
                }
                CancelInvoke(nameof(AdjustInteractionInputPosition));

                var nextDialogue = "";
                // If the block index is past the end of the key array, the last key is reused.
                if (currentNpcDialogueBlock < npcDialogueStringKeyArray.Length)
                {
                    nextDialogue = npcDialogueStringKeyArray[currentNpcDialogueBlock];
                }
                else
                {
                    nextDialogue = npcDialogueStringKeyArray[npcDialogueStringKeyArray.Length - 1];
                }
                ReadyNextDialogue(nextDialogue);
            }
        }
    }

    public override void EndCurrentDialogue()
    {
        // The laugh stops whenever the box closes; UpdateDialogueText turns it back on for each
        // new line.
        anim.SetBool("laugh", false);
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);
        inDialogue = false;
        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();

        // Only a full read of block 0 in blablabla counts: she moves to afterTalk, the achievement
        // unlocks, the slot is saved and the next conversation uses block 2.
        if (currentState == OldLadyState.blablabla && currentDialogueArrayHasEnded)
        {
            currentState = OldLadyState.afterTalk;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcLadyState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_LADY");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
            currentNpcDialogueBlock = 2;
        }
        else if (currentState == OldLadyState.angry)
        {
            // Closing the angry dialogue disables talking, shuts the doors with a slam sound and
            // enables blackSquare.
            npcDialogueTrigger.enabled = false;
            FindObjectOfType<LadyDoorsScript>().SetDoorsShut();
            AudioSingletonScript.Instance.PlayOneShot(soundDoorSlam, transform.position);
            blackSquare.SetActive(true);
        }

        if (InputHandler.CurrentInteractive == this)
        {
            CallAdjustInteractionInputPosition();
        }
        
        // Cleared on every close so the next conversation does not end at once in Update.
        currentDialogueArrayHasEnded = false;
    }

    /// <summary>
    /// Past the last line this only flags the end, and Update then closes the box. Otherwise it
    /// shows the next line with the laugh and dialogue sound, and typing restarts from zero
    /// characters at the current time.
    /// </summary>
    public override void UpdateDialogueText()
    {
        playerInteractionInputTip.DeactivateObj();

        if (currentDialogueNumber >= currentDialogueStringArray.Length)
        {
            currentDialogueArrayHasEnded = true;
        }
        else
        {
            anim.SetBool("laugh", true);
            AudioSingletonScript.Instance.PlayOneShot(npcDialogueEvent, transform.position);
            currentDialogueBoxString = currentDialogueStringArray[currentDialogueNumber];
            targetDialogueTextToChange.text = currentDialogueBoxString;
            startTime = Time.time;
            targetDialogueTextToChange.maxVisibleCharacters = 0;
        }
    }

    public override void DialogueBoxButtonPressed()
    {
        if (currentDialogueBoxString != null)
        {
            if (targetDialogueTextToChange.maxVisibleCharacters < currentDialogueBoxString.Length)
            {
                // A press during typing normally reveals the whole line and counts one skip. On
                // the press after maxSkipCounter skips in blablabla, she turns angry and block 1
                // replaces the text.
                if (dialogueSkipCounter == maxSkipCounter && currentState == OldLadyState.blablabla)
                {
                    doorTriggers.SetActive(false);
                    // The angry stage is kept only in memory here; nothing in this method writes
                    // it to npcLadyState.
                    currentState = OldLadyState.angry;
                    // Counting past maxSkipCounter makes the equality fail from now on, so the
                    // angry switch can happen only once.
                    dialogueSkipCounter++;
                    anim.SetTrigger("angryTrigger");
                    // Block 1 is the angry dialogue, so the key array needs at least two entries.
                    ReadyNextDialogue(npcDialogueStringKeyArray[1]);
                    AudioSingletonScript.Instance.PlayOneShot(soundInterrupted, transform.position);
                }
                else
                {
                    targetDialogueTextToChange.maxVisibleCharacters = currentDialogueBoxString.Length;
                    dialogueSkipCounter++;
                }
            }
            else
            {                
                // A press on a fully shown line moves to the next line of the current array.
                currentDialogueNumber++;
                UpdateDialogueText();
            }
        }
    }

    #region Animation Event
    /// <summary>
    /// Animation event that queues the camera shake using the configured intensity and duration.
    /// </summary>
    public void AngryScreenShake()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(angryScreenShakeIntensityAndDuration.x, angryScreenShakeIntensityAndDuration.y, 1);
    }
    #endregion
}
