/*
 * Manages the tanuki NPC through a saved npcTanukiState string that holds a TanukiState number.
 * Summoning stores summon_ball. ActivateNpc moves it to pre_firstTalk, flashes the sprite and
 * marks, and stores one lantern entry per mark. Finishing the second first-talk dialogue moves it
 * to post_firstTalk and enables the fishing shadow. The state picks the starting dialogue block
 * (0, 2 or 4), and Update keeps the dialogue trigger off until the spawn flash ends. Fishing end
 * and Kami comments are delayed through Invoke.
 */
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class TanukiScript : GenericNpcScript
{
    [SerializeField] private GameObject activeNpcObj;
    [SerializeField] private GameObject inactiveNpcObj;
    [SerializeField] private BoxCollider2D npcDialogueTrigger;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private AnimationCurve spawnFlashCurve;
    /// <summary>
    /// Seconds after fishing ends before the fishing shadow may reappear.
    /// </summary>
    [SerializeField] private float delayForFishingTriggerReturn = 1f;

    [SerializeField] private FishingMinigameScript fishingMinigameScript;
    [SerializeField] private MinigameShadow minigameShadow;

    [SerializeField] private float defaultTanukiPosX = -38.167f;
    [SerializeField] private float afterAchievementTanukiPosX = -41.97f;

    [SerializeField] private Sprite lanternWithMarkNoLightSprite;
    [SerializeField] private Sprite lanternWithMarkAndLightSprite;
    [SerializeField] public SpriteRenderer[] lanternSpriteRenderers;

    [SerializeField] public TanukiMarkScript[] tanukiMarksOnSpawn;

    [SerializeField] private EventReference soundLaugh;
    [SerializeField] private Animator anim;

    /// <summary>
    /// Counts down the spawn flash; it is above zero only after a fresh summon in ActivateNpc.
    /// </summary>
    private float curveTime;
    private Material material;

    private TanukiState currentState;
    public enum TanukiState
    {
        summon_ball,
        pre_firstTalk,
        post_firstTalk,
        post_achievement
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// Starts from a neutral setup (shadow hidden, trigger off, default x), then restores the saved
    /// state. With no saved key, the NPC stays hidden.
    /// </summary>
    protected override void Start()
    {
        minigameShadow.gameObject.SetActive(false);

        npcDialogueTrigger.enabled = false;

        transform.localPosition = new Vector3(defaultTanukiPosX, transform.localPosition.y, transform.localPosition.z);

        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcTanukiState"))
        {
            currentState = (TanukiState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"]);

            if (currentState == TanukiState.summon_ball)
            {
                inactiveNpcObj.SetActive(true);
            }
            else if (currentState > TanukiState.summon_ball)
            {
                ActivateNpc();
            }
        }

        base.Start();
    }

    public void FishingMinigame()
    {
        // Fishing starts only if the player is not already fishing and is idle or running.
        if (!fishingMinigameScript.PlayerIsFishing &&
            (GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.IdleState
            || GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.RunState))
        {
            minigameShadow.FadeShadow();

            fishingMinigameScript.gameObject.SetActive(true);

            fishingMinigameScript.StartFishingMinigame();
        }
    }

    protected override void Update()
    {
        // Update reads material only while curveTime is above zero, which happens only after
        // ActivateNpc has created it.
        if (activeNpcObj.activeSelf && curveTime > 0)
        {
            curveTime -= Time.deltaTime;

            material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));

            // Talking is allowed only once the spawn flash has finished.
            if (curveTime <= 0)
            {
                npcDialogueTrigger.enabled = true;
            }
        }

        base.Update();
    }

    public void SpawnNpcSphereIfPossible()
    {
        // Requires enough saved summon currency and no tanuki state yet, so the sphere can be
        // summoned only once per save.
        if(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency")
            && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon
            && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcTanukiState"))
        {
            inactiveNpcObj.SetActive(true);

            currentState = TanukiState.summon_ball;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"] = ((int)currentState).ToString();

            // The currency is spent by removing its key, and the new state is saved to the slot
            // straight away.
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    public void EnableDialogueTrigger()
    {
        npcDialogueTrigger.enabled = true;
    }

    public void ActivateNpc()
    {
        // Summon path: first activation after the ball, with a white flash, flashing marks and a
        // fresh lantern list.
        if (currentState == TanukiState.summon_ball)
        {
            material = Instantiate(spriteRenderer.material);
            spriteRenderer.material = material;

            material.SetColor("_AddedColor", Color.white);
            material.SetFloat("_AddedColorFade", 0f);
            // Starting at the last key's time makes Update sample the flash curve backwards down
            // to zero.
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;

            for (int i = 0; i < tanukiMarksOnSpawn.Length; i++)
            {
                tanukiMarksOnSpawn[i].shouldFlash = true;
                tanukiMarksOnSpawn[i].gameObject.SetActive(true);
            }

            currentState = TanukiState.pre_firstTalk;

            // Builds one "1" entry per mark, joined by '@'; for example, three marks give "1@1@1".
            string lanternMarkList = "";
            for (int i = 0; i < tanukiMarksOnSpawn.Length; i++)
            {
                if(i == 0)
                {
                    lanternMarkList += "1";
                }
                else
                {
                    lanternMarkList += "@1";
                }
            }
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiLanternList"] = lanternMarkList;

            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
        else
        {
            // Later activations read the saved list back by index: an entry of "1" shows the unlit
            // marked lantern, and any other value shows the lit one.
            string[] lanternListSplit = GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiLanternList"].Split('@');

            for (int i = 0; i < lanternSpriteRenderers.Length; i++)
            {
                if(lanternListSplit[i] == "1")
                {
                    lanternSpriteRenderers[i].sprite = lanternWithMarkNoLightSprite;
                }
                else
                {
                    lanternSpriteRenderers[i].sprite = lanternWithMarkAndLightSprite;
                }
            }

            // The trigger is on at once here, because this path has no spawn flash.
            npcDialogueTrigger.enabled = true;
        }

        // Dialogue block by state: pre_firstTalk starts at 0, post_firstTalk at 2, and
        // post_achievement at 4, at the post-achievement x.
        if (currentState == TanukiState.pre_firstTalk)
        {
            currentNpcDialogueBlock = 0;
        }
        else if (currentState == TanukiState.post_firstTalk)
        {
            currentNpcDialogueBlock = 2;
        }
        else if (currentState == TanukiState.post_achievement)
        {
            currentNpcDialogueBlock = 4;
            transform.localPosition = new Vector3(afterAchievementTanukiPosX, transform.localPosition.y, transform.localPosition.z);
        }

        if (currentState == TanukiState.post_firstTalk)
        {
            minigameShadow.Activate();
        }

        activeNpcObj.SetActive(true);
    }

    /// <summary>
    /// Lights the lantern at the index and hides the mark with the same index, so the two arrays
    /// line up by index.
    /// </summary>
    public void ChangeTargetLanternToLight(int lanternIndex)
    {
        lanternSpriteRenderers[lanternIndex].sprite = lanternWithMarkAndLightSprite;
        tanukiMarksOnSpawn[lanternIndex].gameObject.SetActive(false);
    }

    public void FishingHasEnded()
    {
        GameMaster.GameplayInputsAreActive = true;

        // Cancelling first means repeated calls restart the delay instead of queueing several
        // reactivations.
        CancelInvoke(nameof(ActivateFishingTrigger));
        Invoke(nameof(ActivateFishingTrigger), delayForFishingTriggerReturn);
    }

    /// <summary>
    /// Block 3 makes EndCurrentDialogue play the laugh and disable the trigger once that dialogue
    /// completes.
    /// </summary>
    public void AchievementAchieved()
    {
        currentNpcDialogueBlock = 3;
    }

    public void DeactivateTanukiSprite()
    {
        spriteRenderer.enabled = false;
    }

    public void ActivateTanukiSprite()
    {
        spriteRenderer.enabled = true;
    }

    private void ActivateFishingTrigger()
    {
        // The shadow returns only while fish remain to be caught.
        if(fishingMinigameScript.availableFishList.Count > 0)
        {
            minigameShadow.Activate();
        }
    }

    public void SetCanRestDialogue()
    {
        currentNpcDialogueBlock = 5;
    }

    public override void EndCurrentDialogue()
    {
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);

        inDialogue = false;

        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();

        // Progress happens only when the whole dialogue array was read; a dialogue left early
        // changes nothing.
        if (currentDialogueArrayHasEnded)
        {
            if (currentState == TanukiState.pre_firstTalk)
            {
                // Finishing block 0 moves to block 1. Finishing block 1 changes the state to
                // post_firstTalk and moves to block 2, the same block ActivateNpc uses for that
                // state.
                if(currentNpcDialogueBlock == 1)
                {
                    currentState = TanukiState.post_firstTalk;
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"] = ((int)currentState).ToString();

                    minigameShadow.Activate();
                }

                currentNpcDialogueBlock++;
            }
            else if (currentNpcDialogueBlock == 3)
            {
                anim.SetTrigger("laughTrigger");

                AudioSingletonScript.Instance.PlayOneShot(soundLaugh, transform.position);

                // After the achievement dialogue the trigger stays off, so the NPC cannot be
                // talked to again through it.
                npcDialogueTrigger.enabled = false;
            }
        }

        if (InputHandler.CurrentInteractive == this)
        {
            CallAdjustInteractionInputPosition();
        }

        currentDialogueArrayHasEnded = false;
    }

    public override void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            if (InputHandler.CurrentInteractive == this)
            {
                InputHandler.CurrentInteractive = null;
            }

            // Cancels a pending prompt repositioning so that it does not run after the player has
            // left.
            CancelInvoke(nameof(AdjustInteractionInputPosition));

            if (playerInteractionInputTip != null && playerInteractionInputTip.gameObject.activeSelf)
            {
                playerInteractionInputTip.SetIsRegressingToTrue();
            }          

            // The flag is set before the delayed call, so the comment is tried only once even if
            // KamiComment then skips it.
            if(kamiDialogueString != "" && !kamiAlreadyCommented)
            {
                kamiAlreadyCommented = true;

                Invoke(nameof(KamiComment), 0.3f);
            }
        }
    }

    public void KamiComment()
    {
        // Skipped if another interactive has been claimed or the fishing minigame is open during
        // the 0.3 s delay.
        if(InputHandler.CurrentInteractive == null && !fishingMinigameScript.gameObject.activeSelf)
        {
            FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
        }
    }
}
