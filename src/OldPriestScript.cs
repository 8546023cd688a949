/*
 * Moves a priestess NPC through a saved chain of stages, stored in persistentGameDataDictionary as
 * the int value of OldPriestState under "npcOldPriestState". The stages are: summoned as an
 * inactive ball, activated with a white flash, conjuring targets after two intro dialogues, and,
 * once every target is broken, turning into a tanuki prank that unlocks an achievement.
 * EndCurrentDialogue moves the dialogue blocks forward (intro_1 to intro_2 to targets_remain, and
 * targets_destroyed to prank) and changes state at the same time. The "oldPriestTargetsList" entry
 * is shared with OldPriestTarget. This class resets it to all "1", the targets flip their own
 * entries to "0", and this class checks for the all-"0" string to choose which dialogue to show.
 */
using FMODUnity;
using UnityEngine;

public class OldPriestScript : GenericNpcScript
{
    /// <summary>
    /// inactiveNpcObj is shown only in the summon_ball stage; activeNpcObj is shown by ActivateNpc
    /// for every later stage.
    /// </summary>
    [SerializeField] GameObject activeNpcObj, inactiveNpcObj;
    [SerializeField] AnimationCurve spawnFlashCurve;
    [SerializeField] SpriteRenderer[] spriteRenderer;
    [SerializeField] Animator anim;
    [SerializeField] Collider2D dialogueTrigger;
    [SerializeField] GameObject tanukiSmokeObj;
    [SerializeField] Animator tanukiAnim;
    /// <summary>
    /// npcDialogueEvent switches between the shaman and tanuki talk sounds, and UpdateDialogueText
    /// plays whichever is current on each line.
    /// </summary>
    [SerializeField] EventReference soundTalkShaman, soundCastTargets, soundTalkTanuki, soundTanukiSmoke, soundTanukiLaugh;
    /// <summary>
    /// The x component is passed as intensity and y as duration to the slow-down and camera-shake
    /// calls below.
    /// </summary>
    [SerializeField] private Vector2 targetSplitSlowDownIntensityAndDuration = new Vector2(0.3f, 1);
    [SerializeField] private Vector2 targetSplitFirstScreenShakeIntensityAndDuration = new Vector2(0.05f, 1);
    [SerializeField] private Vector2 targetSplitSecondScreenShakeIntensityAndDuration = new Vector2(0.15f, 0.5f);
    /// <summary>
    /// Local y positions of the dialogue box: the priestess height is set in Start, and the tanuki
    /// height when the prank begins.
    /// </summary>
    [SerializeField] private float priestessDialogueHeight = 1.317f, tanukiDialogueHeight = 0.95f;
    
    /// <summary>
    /// The saved value is the enum's int, and Start uses a greater-than comparison, so the declared
    /// order of OldPriestState is part of the save format.
    /// </summary>
    private OldPriestState currentState;
    /// <summary>
    /// Counts down from the flash curve's last key time to zero; while it is above zero, Update
    /// drives the flash and the dialogue trigger stays off.
    /// </summary>
    private float curveTime;
    /// <summary>
    /// A per-instance copy shared by all sprite renderers; it is created only when ActivateNpc runs
    /// in the summon_ball stage, the only place curveTime is set above zero.
    /// </summary>
    private Material material;
    private enum OldPriestState
    {
        summon_ball,
        pre_conjure,
        post_conjure,
        post_achievement
    }
    /// <summary>
    /// The values index npcDialogueStringKeyArray through currentNpcDialogueBlock.
    /// </summary>
    private enum DialogueBlocks
    {
        intro_1,
        intro_2,
        targets_remain,
        targets_destroyed,
        prank,
    }

    protected override void OnEnable()
    {
        // On re-enable after the conjure, the block is picked again: all six entries "0" gives
        // targets_destroyed, and any other value or a missing key gives targets_remain.
        if (currentState is OldPriestState.post_conjure)
        {
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("oldPriestTargetsList") && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["oldPriestTargetsList"] is "0@0@0@0@0@0") currentNpcDialogueBlock = (int)DialogueBlocks.targets_destroyed;
            else currentNpcDialogueBlock = (int)DialogueBlocks.targets_remain;
        }

        tanukiSmokeObj.SetActive(false);
        tanukiAnim.gameObject.SetActive(false);
        // After the achievement the priestess sprite stays hidden, because the tanuki has replaced
        // her.
        spriteRenderer[0].enabled = currentState != OldPriestState.post_achievement;
        base.OnEnable();
    }

    protected override void Start()
    {
        NpcDialogueBoxFadeTextScript.transform.localPosition = new Vector2(NpcDialogueBoxFadeTextScript.transform.localPosition.x, priestessDialogueHeight);
        // Stays off until activation; in the flash path, Update turns it on only when the flash
        // ends.
        dialogueTrigger.enabled = false;

        // With no saved key the NPC has not been summoned, so neither object is activated here.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcOldPriestState"))
        {
            currentState = (OldPriestState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOldPriestState"]);

            if (currentState is OldPriestState.summon_ball) inactiveNpcObj.SetActive(true);
            else if (currentState > OldPriestState.summon_ball) ActivateNpc();
        }

        base.Start();
    }

    protected override void Update()
    {
        // The curve is read at the remaining time, so it plays from its last key back to time
        // zero. For example, with a last key at 0.5 s the first frame reads the curve near 0.5 and
        // the final frame at or below 0.
        if (activeNpcObj.activeSelf && curveTime > 0)
        {
            curveTime -= Time.deltaTime;
            material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));
            if (curveTime <= 0) dialogueTrigger.enabled = true;
        }

        base.Update();
    }

    public override void UpdateDialogueText()
    {
        playerInteractionInputTip.DeactivateObj();

        // Past the last line, this only sets the flag EndCurrentDialogue reads and leaves the
        // shown text unchanged.
        if (currentDialogueNumber >= currentDialogueStringArray.Length)
        {
            currentDialogueArrayHasEnded = true;
            return;
        }

        anim.SetBool("talking", true);

        AudioSingletonScript.Instance.PlayOneShot(npcDialogueEvent, transform.position);

        currentDialogueBoxString = currentDialogueStringArray[currentDialogueNumber];

        targetDialogueTextToChange.text = currentDialogueBoxString;
        // Restarts the timed character reveal from zero for the new line.
        startTime = Time.time;
        targetDialogueTextToChange.maxVisibleCharacters = 0;
    }

    public void SpawnTanukiSmoke()
    {
        tanukiSmokeObj.SetActive(true);
        AudioSingletonScript.Instance.PlayOneShot(soundTanukiSmoke, tanukiAnim.transform.position);
    }

    public void DeactivateTanukiSprite()
    {
        tanukiAnim.gameObject.SetActive(false);
    }

    public override void EndCurrentDialogue()
    {
        // Set to false only when targets_destroyed ends, so the prank dialogue follows without
        // leaving dialogue mode.
        bool shouldReturnToNormalCameraMode = true;
        
        if (currentDialogueArrayHasEnded)
        {
            // At the end of the prank the trigger is turned off, so no more talking happens in
            // this session.
            if (currentNpcDialogueBlock is (int)DialogueBlocks.prank)
            {
                dialogueTrigger.enabled = false;
                tanukiAnim.SetTrigger("laughTrigger");
                AudioSingletonScript.Instance.PlayOneShot(soundTanukiLaugh, tanukiAnim.transform.position);
            }
            else if (currentNpcDialogueBlock is (int)DialogueBlocks.targets_destroyed)
            {
                // Switches to the tanuki voice and box height and queues the prank block right
                // away. The sprites swap 0.01 s after the smoke appears, then post_achievement is
                // saved and the achievement unlocked.
                npcDialogueEvent = soundTalkTanuki;
                shouldReturnToNormalCameraMode = false;
                currentNpcDialogueBlock = (int)DialogueBlocks.prank;
                NpcDialogueBoxFadeTextScript.transform.localPosition = new Vector2(NpcDialogueBoxFadeTextScript.transform.localPosition.x, tanukiDialogueHeight);
                ReadyNextDialogue(npcDialogueStringKeyArray[currentNpcDialogueBlock]);
                SpawnTanukiSmoke();
                // Invoke finds the method by its string name, so renaming SwitchSprites would stop
                // the swap without a compile error.
                Invoke("SwitchSprites", 0.01f);
                currentState = OldPriestState.post_achievement;
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOldPriestState"] = ((int)currentState).ToString();
                GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_PRIESTESS");
                GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
            }
            else if (currentNpcDialogueBlock is (int)DialogueBlocks.intro_2)
            {
                // At the end of intro_2 the targets are conjured: the trigger is turned off, all
                // six targets are reset to standing ("1"), and the stage becomes post_conjure.
                AudioSingletonScript.Instance.PlayOneShot(soundCastTargets, transform.position);
                dialogueTrigger.enabled = false;
                anim.SetTrigger("conjureTrigger");
                currentState = OldPriestState.post_conjure;
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["oldPriestTargetsList"] = "1@1@1@1@1@1";
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOldPriestState"] = ((int)currentState).ToString();
                currentNpcDialogueBlock = (int)DialogueBlocks.targets_remain;
            }
            else if (currentNpcDialogueBlock is (int)DialogueBlocks.intro_1)
            {
                // intro_1 only moves on to intro_2, and the stage does not change.
                currentNpcDialogueBlock = (int)DialogueBlocks.intro_2;
            }
        }

        if (shouldReturnToNormalCameraMode)
        {
            anim.SetBool("talking", false);
            GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);
            inDialogue = false;
            NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();
            // The interaction prompt is moved again only if this NPC is still the player's current
            // interactive.
            if (InputHandler.CurrentInteractive == this) CallAdjustInteractionInputPosition();
        }

        // Cleared every time, so the next conversation does not start out as finished.
        currentDialogueArrayHasEnded = false;
    }

    /// <summary>
    /// Called by name through Invoke from the targets_destroyed branch.
    /// </summary>
    void SwitchSprites()
    {
        spriteRenderer[0].enabled = false;
        tanukiAnim.gameObject.SetActive(true);
    }

    public void TargetSeparationFirstScreenShake()
    {
        // The first shake of the split uses the first intensity and duration pair.
        GameMaster.gameMasterStaticRef.QueueShakeCamera(targetSplitFirstScreenShakeIntensityAndDuration.x, targetSplitFirstScreenShakeIntensityAndDuration.y, 1);
    }

    public void TargetSeparation()
    {
        // The second step of the split slows game time and queues a stronger, shorter shake.
        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(targetSplitSlowDownIntensityAndDuration.x, targetSplitSlowDownIntensityAndDuration.y);
        GameMaster.gameMasterStaticRef.QueueShakeCamera(targetSplitSecondScreenShakeIntensityAndDuration.x, targetSplitSecondScreenShakeIntensityAndDuration.y, 2);
    }

    public void EnableDialogueTrigger()
    {
        dialogueTrigger.enabled = true;
    }

    /// <summary>
    /// Summons only if three conditions hold: npcTanukiState is above zero, the saved currency
    /// reaches the player's npcCurrencyToSummon, and no priestess state exists yet. The last
    /// condition means this runs at most once per save. The currency key is removed outright, so
    /// with 5 saved and 3 needed, none is left afterward.
    /// </summary>
    public void SpawnNpcSphereIfPossible()
    {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcTanukiState") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"]) > 0)
        {
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon)
            {
                if (!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcOldPriestState"))
                {
                    inactiveNpcObj.SetActive(true);

                    currentState = OldPriestState.summon_ball;
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOldPriestState"] = ((int)currentState).ToString();
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
                    GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
                }
            }
        }
    }

    /// <summary>
    /// There are three outcomes: the first activation plays the flash, the middle stages turn on
    /// talking at once, and post_achievement hides the priestess animator.
    /// </summary>
    public void ActivateNpc()
    {
        if (currentState is OldPriestState.summon_ball)
        {
            // The shared material is copied so the flash changes only this NPC, and the copy is
            // assigned to all renderers so they flash together.
            material = Instantiate(spriteRenderer[0].material);
            for (int i = 0; i < spriteRenderer.Length; i++) spriteRenderer[i].material = material;
            material.SetColor("_AddedColor", Color.white);
            material.SetFloat("_AddedColorFade", 0);
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;
            currentState = OldPriestState.pre_conjure;
            // The trigger is not turned on here; Update turns it on when curveTime runs out.
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOldPriestState"] = ((int)currentState).ToString();
        }
        else if (currentState is not OldPriestState.post_achievement)
        {
            // pre_conjure and post_conjure skip the flash, so the player can talk right away.
            dialogueTrigger.enabled = true;
            if (currentState is OldPriestState.post_conjure)
            {
                if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("oldPriestTargetsList") && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["oldPriestTargetsList"] is "0@0@0@0@0@0") currentNpcDialogueBlock = (int)DialogueBlocks.targets_destroyed;
                else currentNpcDialogueBlock = (int)DialogueBlocks.targets_remain;
            }
        }
        else anim.gameObject.SetActive(false);
        
        npcDialogueEvent = soundTalkShaman;
        activeNpcObj.SetActive(true);
    }
}
