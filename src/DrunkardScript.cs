using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drunkard that is summoned with currency, healed by the frog, then gives tips on walking and
/// unlocked skills.
/// </summary>
public class DrunkardScript : GenericNpcScript
{
    [SerializeField] private GameObject activeNpcObj;
    [SerializeField] private GameObject inactiveNpcObj;
    [SerializeField] private BoxCollider2D npcDialogueTrigger;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Animator anim;
    [SerializeField] private AnimationCurve spawnFlashCurve;
    [SerializeField] private Transform healPosition;
    [SerializeField] private FMODUnity.EventReference soundCure;
    [SerializeField] private FMODUnity.EventReference soundPain;
    [SerializeField] private Vector2 achievementFreezeIntensityAndDuration = new Vector2(0.3f, 0.8f);
    [SerializeField] private float maxDistanceToHeal = 2f;

    public enum DrunkardState { summon_ball, wasted, sober};
    private DrunkardState currentState;

    /// <summary>
    /// Static so the frog can read whether the player stands close enough to heal; it is only
    /// refreshed while the drunkard is wasted.
    /// </summary>
    public static bool frogShouldHealDrunkard;
    public static Transform frogHealPosition;

    private float curveTime;
    private Material material;

    private List<int> availableSkillTips = new List<int>();
    private int currentTipIndex;

    protected override void Awake()
    {
        base.Awake();

        // Static field, so the last drunkard to wake overwrites it.
        frogHealPosition = healPosition;
    }

    protected override void OnEnable()
    {
        // Check if anim is active
        // Due to editor script, this variable stays active and causes errors
        if (anim.isActiveAndEnabled == true)
        {
            // Play animation based on current state
            anim.SetBool("wasted", currentState != DrunkardState.sober);

            // If his state is sober, sets his tips
            if (currentState == DrunkardState.sober)
            {
                // Setup list of available tips
                CreateAvailableSkillTipList();

                // Set first tip to be displayed next
                UpdateTipDialogue();
            }
        }

        base.OnEnable();
    }

    protected override void Start()
    {
        // Start with the trigger off, to avoid premature interaction
        npcDialogueTrigger.enabled = false;

        // Saved state is 0 summon_ball, 1 wasted, 2 sober, the enum order; the later-than-summon
        // check depends on that order.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcDrunkardState") == true)
        {
            // Load state of npc
            currentState = (DrunkardState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcDrunkardState"]);

            #region Activate object based on state

            if (currentState == DrunkardState.summon_ball)
            {
                inactiveNpcObj.SetActive(true);
            }
            else if (currentState > DrunkardState.summon_ball)
            {
                ActivateNpc();
            }

            #endregion
        }

        base.Start();
    }

    protected override void Update()
    {
        // The flash plays the curve backwards, from its last key time down to zero.
        if (activeNpcObj.activeSelf == true && curveTime > 0)
        {
            curveTime -= Time.deltaTime;
            material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));
        }

        if (currentState == DrunkardState.wasted)
        {
            // Only horizontal distance counts, so height differences do not block healing.
            frogShouldHealDrunkard = Mathf.Abs(frogHealPosition.position.x - GameMaster.playerStaticRef.transform.position.x) <= maxDistanceToHeal;
        }

        base.Update();
    }

    private void CreateAvailableSkillTipList()
    {
        availableSkillTips.Clear();

        // Add tip for walking
        availableSkillTips.Add(1);

        for (int i = 0; i < DataSingleton.unlockedSkillList.Count; i++)
        {
            // Tip block is the skill value plus 2; block 1 is walking, so block 0 is never used as
            // a tip.
            availableSkillTips.Add((int)DataSingleton.unlockedSkillList[i] + 2);
        }

        // Tips are shown newest first, starting from the last unlocked skill.
        currentTipIndex = availableSkillTips.Count - 1;
    }

    private void UpdateTipDialogue()
    {
        // The list must hold at least the walking tip here; an empty list would throw.
        currentNpcDialogueBlock = availableSkillTips[currentTipIndex];

        // Update value of next tip
        // If is 0, reset index to max
        // If not 0, subtract 1
        if (currentTipIndex <= 0)
        {
            currentTipIndex = availableSkillTips.Count - 1;
        }
        else
        {
            currentTipIndex--;
        }
    }

    public override void EndCurrentDialogue()
    {
        // Make the hud elements appear
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true, false);

        inDialogue = false;

        // Remove dialogue box
        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();

        // Advance to the next tip only once the whole dialogue was read, not when it was cut
        // short.
        if (currentDialogueArrayHasEnded == true 
        && availableSkillTips.Count > 0)
        {
            UpdateTipDialogue();
        }

        // If last input was an interaction event
        if (InputHandler.CurrentInteractive == (IInteractive)this)
        {
            // Call the checker for input position
            CallAdjustInteractionInputPosition();
        }

        // Reset so the next conversation is judged on its own.
        currentDialogueArrayHasEnded = false;
    }

    public void PainSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(soundPain, transform.position);
    }

    public void Healed()
    {
        AudioSingletonScript.Instance.PlayOneShot(soundCure, transform.position);

        // Update current state
        frogShouldHealDrunkard = false;
        currentState = DrunkardState.sober;
        // Written before the save below so the sober state persists.
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcDrunkardState"] = ((int)currentState).ToString();

        GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_DRUNKARD");
        GameMaster.gameMasterStaticRef.SaveCurrentSlotData();

        anim.SetBool("wasted", false);

        // x is the slowed time scale and y its duration.
        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(achievementFreezeIntensityAndDuration.x, achievementFreezeIntensityAndDuration.y);
    }

    public void EnableDialogueTrigger()
    {
        npcDialogueTrigger.enabled = true;
    }

    public void SpawnNpcSphereIfPossible()
    {
        // Check if player has enough dust
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") == true
            && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon
            && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcDrunkardState") == false)
        {
            // Spawn npc
            inactiveNpcObj.SetActive(true);

            currentState = DrunkardState.summon_ball;

            // Add value to persistent data dictionary for savefile
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Add("npcDrunkardState", ((int)currentState).ToString());

            // Remove accompanying currency from persistent data dictionary for savefile
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");

            // Save game
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    public void ActivateNpc()
    {
        CreateAvailableSkillTipList();

        // If base state
        if (currentState == DrunkardState.summon_ball)
        {
            // Instantiating gives this sprite its own material, so the flash does not tint other
            // sprites sharing it.
            material = Instantiate(spriteRenderer.material);
            spriteRenderer.material = material;

            material.SetColor("_AddedColor", Color.white);
            material.SetFloat("_AddedColorFade", 0);

            // Flash length is the time of the curve's last key.
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;

            currentState = DrunkardState.wasted;

            // Update value in persistent data dictionary
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcDrunkardState"] = ((int)currentState).ToString();
        }
        else if (currentState == DrunkardState.sober)
        {
            UpdateTipDialogue();
            // When wasted, the trigger stays off until EnableDialogueTrigger is called.
            npcDialogueTrigger.enabled = true;
        }

        activeNpcObj.SetActive(true);
        anim.SetBool("wasted", currentState != DrunkardState.sober);
    }

    #region InteractionChecker

    public override void OnTriggerStay2D(Collider2D collision)
    {
        // If player is in trigger zone
        if (collision.CompareTag("PlayerTag") == true
            && activeNpcObj.activeSelf == true
            && InputHandler.CurrentInteractive != (IInteractive)this
            && GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive == false
            && OwlBoyFollowScript.startedToFollow == false)
        {
            // Allow the player to interact with the object
            InputHandler.CurrentInteractive = this;
            // Runs every frame inside the trigger until this becomes the current interactive,
            // after which the reference check stops it.
            CallAdjustInteractionInputPosition();
        }
    }

    public override void OnTriggerExit2D(Collider2D collision)
    {
        // If player is in trigger zone
        if (collision.CompareTag("PlayerTag") == true
            && activeNpcObj.activeSelf == true)
        {
            // Allow the player to interact with the object
            if (InputHandler.CurrentInteractive == (IInteractive)this)
            {
                InputHandler.CurrentInteractive = null;
            }

            // Avoid calling this function later and moving the text to off screen, when we get input we will get another chance to set it up
            CancelInvoke("AdjustInteractionInputPosition");

            // If text is active, make the element regress, which means disappear
            if (playerInteractionInputTip.gameObject.activeSelf == true)
            {
                playerInteractionInputTip.SetIsRegressingToTrue();
            }

            // Start kami dialogue upon leaving npc trigger area
            if (kamiDialogueString != "" && kamiAlreadyCommented == false)
            {
                kamiAlreadyCommented = true;
                FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
            }
        }
    }

    #endregion

}
