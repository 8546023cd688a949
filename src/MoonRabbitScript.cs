/*
 * Drives a summonable rabbit NPC through three stages: a dormant summon ball, an active NPC the
 * player can talk to, and a finished state after it is hit. The stage is stored as an integer
 * string under "npcMoonRabbitState" in the persistent game data. Start restores the matching
 * objects on load, and SpawnNpcSphereIfPossible, ActivateNpc and HurtWithJade each move the stage
 * forward in that dictionary. Update runs the white spawn flash, types dialogue text out character
 * by character and closes dialogue. Animation events (Explosion, HurtWithJade, DeathDialogue) and
 * the delayed SetAnimationTrigger move the animator along. Dialogue block 3 is a death line that
 * closes itself on a timer instead of on input.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class MoonRabbitScript : GenericNpcScript
{
    /// <summary>
    /// The integer values of these members are what gets saved, so their order must stay fixed:
    /// summon_ball is 0, idle 1, post_achievement 2.
    /// </summary>
    private enum MoonRabbitState { summon_ball, idle, post_achievement }

    [SerializeField] private GameObject activeNpcObj;
    [SerializeField] private GameObject inactiveNpcObj;
    [SerializeField] private BoxCollider2D npcDialogueTrigger;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private AnimationCurve spawnFlashCurve;
    [SerializeField] private FadeTextScript moonSprite;
    [SerializeField] private Animator anim;
    [SerializeField] private Collider2D hurtboxCollider;
    [SerializeField] private ParticleSystem[] firedParticles;
    [SerializeField] private GameObject explosionParticles;
    [SerializeField] private EventReference soundAchievement;

    /// <summary>
    /// Created anew in HurtWithJade for the achievement sound and attached to this GameObject so
    /// the sound follows its transform.
    /// </summary>
    private EventInstance soundEventInstance;
    
    /// <summary>
    /// x is passed as the first argument and y as the second argument of
    /// SlowGameTimeScaleForDuration in HurtWithJade, 0.3 and 0.8 by default.
    /// </summary>
    [SerializeField] private Vector2 achievementSlowDownIntensityAndDuration = new Vector2(0.3f, 0.8f);
    /// <summary>
    /// Seconds between closing the death dialogue and firing the animator trigger, through Invoke
    /// in EndCurrentDialogue.
    /// </summary>
    [SerializeField] private float delayAfterDeathDialogue = 0.5f;
    /// <summary>
    /// Seconds the fully typed death line stays on screen, counted from deathDialogueEndTime,
    /// before Update closes it.
    /// </summary>
    [SerializeField] private float deathDialogueLingerTime = 1f;
    /// <summary>
    /// Set in Update on the frame the death line finishes typing; with the default linger of 1, the
    /// box closes one second after this time.
    /// </summary>
    private float deathDialogueEndTime;
    private bool waitingToCloseDeathDialogue = false;

    private MoonRabbitState currentState;
    /// <summary>
    /// Counts down from the time of the last key of spawnFlashCurve to zero while the spawn flash
    /// plays; any value above zero means the flash is still running.
    /// </summary>
    private float curveTime;
    /// <summary>
    /// A per-instance copy of the sprite material, so changing the flash fade does not affect other
    /// renderers that share the original.
    /// </summary>
    private Material material;

    protected override void Start()
    {
        // The trigger stays off until ActivateNpc or the end of the spawn flash switches it on.
        npcDialogueTrigger.enabled = false;

        var deactiveMoonSprite = false;

        // With no saved key nothing is shown; SpawnNpcSphereIfPossible creates the key later, once
        // enough summon currency is held.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcMoonRabbitState"))
        {
            // int.Parse throws if the stored text is not a number.
            currentState = (MoonRabbitState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcMoonRabbitState"]);
            if (currentState == MoonRabbitState.summon_ball)
            {
                inactiveNpcObj.SetActive(true);
            }
            else if (currentState == MoonRabbitState.idle)
            {
                // The saved stage is already idle, so ActivateNpc skips the flash and enables the
                // trigger and the NPC at once.
                ActivateNpc();
            }
            else if (currentState == MoonRabbitState.post_achievement)
            {
                deactiveMoonSprite = true;
                gameObject.SetActive(false);
            }
        }

        if (deactiveMoonSprite)
        {
            // After the achievement the rabbit is gone, and the moon sprite is shown instantly
            // instead of fading in.
            moonSprite.ActivateObjInstantly();
        }

        base.Start();
    }

    protected override void Update()
    {
        // Capture the start animation to assign player an interaction trigger at a specific time
        if (activeNpcObj.activeSelf)
        {
            // The curve is evaluated at a falling time, so it plays from its end back to its
            // start; with a last key at 1.5, the flash lasts 1.5 seconds.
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

        if (InputHandler.CurrentInteractive == this)
        {
            // When gameplay input is switched off elsewhere, this NPC stops being the interaction
            // target and the input tip is retracted.
            if (!GameMaster.GameplayInputsAreActive)
            {
                InputHandler.CurrentInteractive = null;
                CancelInvoke(nameof(AdjustInteractionInputPosition));
                if (playerInteractionInputTip.gameObject.activeSelf)
                {
                    playerInteractionInputTip.SetIsRegressingToTrue();
                }
            }
        }

        // Block 3 ignores the player walking away; it closes only once it has been fully shown and
        // the linger time has passed, then fades the moon sprite in.
        if (currentNpcDialogueBlock == 3)
        {
            if (waitingToCloseDeathDialogue && inDialogue && Time.time >= deathDialogueEndTime + deathDialogueLingerTime)
            {
                EndCurrentDialogue();
                moonSprite.ActivateObj();
            }
        }
        else if (inDialogue)
        {
            // Other blocks close as soon as the player leaves or the block's last line has been
            // passed.
            if (InputHandler.CurrentInteractive != this || currentDialogueArrayHasEnded)
            {
                EndCurrentDialogue();
            }
        }

        // Typing stops once the death line is waiting to close, so deathDialogueEndTime is set
        // only once.
        if (currentDialogueBoxString != null && !waitingToCloseDeathDialogue)
        {
            if (targetDialogueTextToChange.maxVisibleCharacters < currentDialogueBoxString.Length)
            {
                // The visible count grows with the time since the line started; for example, 0.5
                // seconds at speed 40 shows 20 characters. The cast truncates the value, and
                // reaching the full length ends this branch.
                targetDialogueTextToChange.maxVisibleCharacters = (int)((Time.time - startTime) * currentTextSpeed);
            }
            else
            {
                if (currentNpcDialogueBlock == 3)
                {
                    deathDialogueEndTime = Time.time;
                    waitingToCloseDeathDialogue = true;
                }
                else if (inDialogue
                    && !playerInteractionInputTip.gameObject.activeSelf
                    && !IsInvoking(nameof(AdjustInteractionInputPosition)))
                {
                    // Once a normal line is fully shown, the input tip comes back to show that the
                    // player can continue.
                    CallAdjustInteractionInputPosition();
                }
            }

            AdjustIconSizeToFitText();
        }
    }

    public override void ActualInteractionMethod()
    {
        // Presses are ignored during the death line, which advances only on its own timer.
        if (currentNpcDialogueBlock != 3)
        {
            if (inDialogue)
            {
                DialogueBoxButtonPressed();
            }
            else
            {
                // Opening a conversation moves the HUD aside, fades the dialogue box in and hides
                // the input tip while the text types.
                GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(false);
                inDialogue = true;
                NpcDialogueBoxFadeTextScript.ActivateObj();
                playerInteractionInputTip.DeactivateObj();
                CancelInvoke(nameof(AdjustInteractionInputPosition));
                var nextDialogue = "";
                // If the block index is past the end of the key array, the last key is reused, so
                // the final block repeats.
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

    #region Animation Event Methods
    /// <summary>
    /// Animation event that stops every fired particle system that HurtWithJade started.
    /// </summary>
    public void Explosion()
    {
        for (int i = 0; i < firedParticles.Length; i++)
        {
            firedParticles[i].Stop();
        }
    }

    /// <summary>
    /// Animation event for the rabbit being hit. It plays the achievement sound, closes any open
    /// dialogue, starts the particles, disables the hit and talk colliders, saves post_achievement
    /// with the achievement unlocked, then fires the animator and slows game time.
    /// </summary>
    public void HurtWithJade()
    {
        soundEventInstance = AudioSingletonScript.Instance.CreateEventInstance(soundAchievement);
        soundEventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject.transform));
        RuntimeManager.AttachInstanceToGameObject(soundEventInstance, gameObject, false);
        soundEventInstance.start();

        EndCurrentDialogue();

        // The particle systems share one parent, reached through the first entry, and that parent
        // is switched on before they play; the array must not be empty.
        firedParticles[0].transform.parent.gameObject.SetActive(true);
        for (int i = 0; i < firedParticles.Length; i++)
        {
            firedParticles[i].Play();
        }
        explosionParticles.SetActive(true);

        hurtboxCollider.enabled = false;
        playerInteractionInputTip.DeactivateObj();
        npcDialogueTrigger.enabled = false;

        currentState = MoonRabbitState.post_achievement;
        // This is written before SaveCurrentSlotData so the new stage reaches the save; on the
        // next load, Start deactivates the rabbit.
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcMoonRabbitState"] = ((int)currentState).ToString();

        GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_RABBIT");
        GameMaster.gameMasterStaticRef.SaveCurrentSlotData();

        // The same "trigger" parameter is fired here, in DeathDialogue and in SetAnimationTrigger;
        // the animator's current state decides which transition it takes.
        anim.SetTrigger("trigger");
        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(achievementSlowDownIntensityAndDuration.x, achievementSlowDownIntensityAndDuration.y);
    }

    /// <summary>
    /// Animation event that forces dialogue block 3. It drops this NPC as the interaction target,
    /// disables the talk trigger, opens the box directly and fires the animator. Update then
    /// handles typing, lingering and closing.
    /// </summary>
    public void DeathDialogue()
    {
        currentNpcDialogueBlock = 3;
        npcDialogueTrigger.enabled = false;

        if (InputHandler.CurrentInteractive == this)
        {
            InputHandler.CurrentInteractive = null;
        }

        inDialogue = true;
        NpcDialogueBoxFadeTextScript.ActivateObj();
        // Index 3 is read directly, so npcDialogueStringKeyArray needs at least four keys.
        ReadyNextDialogue(npcDialogueStringKeyArray[currentNpcDialogueBlock]);

        anim.SetTrigger("trigger");
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// The summon ball appears only when the saved currency reaches the player's
    /// npcCurrencyToSummon and this NPC has no saved stage; a stored "3" against a cost of 3
    /// passes. OldLadyScript spends the same key, so whichever runs first consumes it.
    /// </summary>
    public void SpawnNpcSphereIfPossible()
    {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency")
            && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon
            && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcMoonRabbitState"))
        {
            inactiveNpcObj.SetActive(true);

            currentState = MoonRabbitState.summon_ball;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcMoonRabbitState"] = ((int)currentState).ToString();

            // Removing the key spends the currency, so it cannot summon twice.
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");

            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    public void ActivateNpc()
    {
        // Only the first activation from the summon ball copies the material, sets a white added
        // colour with zero fade and loads curveTime; an NPC already idle skips the flash.
        if (currentState == MoonRabbitState.summon_ball)
        {
            material = Instantiate(spriteRenderer.material);
            spriteRenderer.material = material;
            material.SetColor("_AddedColor", Color.white);
            material.SetFloat("_AddedColorFade", 0);

            // curveTime starts at the time of the curve's last key, so Update plays the curve
            // backwards to zero.
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;

            currentState = MoonRabbitState.idle;
            // The stage is written to the dictionary but not saved to the slot here; the next
            // SaveCurrentSlotData call stores it.
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcMoonRabbitState"] = ((int)currentState).ToString();
        }
        
        // Both paths enable the trigger here, including while the flash is still playing.
        npcDialogueTrigger.enabled = true;
        activeNpcObj.SetActive(true);
    }

    public override void EndCurrentDialogue()
    {
        inDialogue = false;
        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();
        if (currentNpcDialogueBlock != 3)
        {
            GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);

            // Blocks advance only after a block has been read through, and they stop at 2. For
            // example, finishing block 1 moves to block 2, and finishing block 2 stays on 2. Block
            // 3 is reached only through DeathDialogue.
            if (currentDialogueArrayHasEnded && currentNpcDialogueBlock < 2)
            {
                currentNpcDialogueBlock++;
            }
            if (InputHandler.CurrentInteractive == this)
            {
                CallAdjustInteractionInputPosition();
            }
        }
        else
        {
            // At the end of the death line the rabbit can no longer be talked to, and the animator
            // fires after delayAfterDeathDialogue seconds.
            if (InputHandler.CurrentInteractive == this)
            {
                InputHandler.CurrentInteractive = null;
            }
            npcDialogueTrigger.enabled = false;
            playerInteractionInputTip.DeactivateObj();
            Invoke(nameof(SetAnimationTrigger), delayAfterDeathDialogue);
            CancelInvoke(nameof(AdjustInteractionInputPosition));
        }

        // This is cleared on every close, so the next conversation does not end at once in Update.
        currentDialogueArrayHasEnded = false;
    }

    /// <summary>
    /// Target of the delayed Invoke after the death line closes.
    /// </summary>
    public void SetAnimationTrigger()
    {
        anim.SetTrigger("trigger");
    }
    #endregion
}
