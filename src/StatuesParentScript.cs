/*
 * Manages a pair of lion statue NPCs through stages saved as an integer string under
 * "npcLionStatuesState": a summoning ball, separated statues, and reunited statues. Start restores
 * the saved stage. SpawnNpcSphereIfPossible creates the ball from summon currency, and ActivateNpc
 * reveals the statues with a white spawn flash that Update plays out. Reunited tells each
 * StatuesSingleScript and records the achievement.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMODUnity;

public class StatuesParentScript : MonoBehaviour
{
    /// <summary>
    /// The values are saved as their integers, so their order matters: 0 summon_ball, 1 separated,
    /// 2 together.
    /// </summary>
    public enum StatuesState
    {
        summon_ball,
        separated,
        together
    }

    [SerializeField]
    GameObject activeNpcObj, inactiveNpcObj;

    [SerializeField]
    StatuesSingleScript[] statuesSingle;

    [SerializeField]
    AnimationCurve spawnFlashCurve;

    [SerializeField]
    public Transform pushLimitLeft, pushLimitRight;

    [SerializeField]
    public float emojiTweenDuration = 2, emojiTweenDistance = 1, pushSpeed = 15, statueRightSeparatedPositionX;

    [SerializeField]
    public string defaultLayer = "Enemy And Platforms", foregroundLayer = "Foreground";

    [SerializeField]
    public EventReference soundTalk, soundHit, soundPush, soundAchievement;

    [SerializeField]
    GameObject achievementParticlesObj;

    [SerializeField]
    public float delayToTalkAfterAchievement = 2;

    [SerializeField]
    public string kamiDialogueString;

    [SerializeField]
    GameObject[] tanukiGraffitiObjs;

    public bool kamiAlreadyCommented;
    public StatuesState currentState;

    /// <summary>
    /// Seconds left of the spawn flash; only the first activation sets it above 0.
    /// </summary>
    float curveTime;

    Material material;

    /// <summary>
    /// The achievement particles stay hidden until Reunited turns them on.
    /// </summary>
    private void OnEnable()
    {
        achievementParticlesObj.SetActive(false);
    }

    void Start()
    {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcLionStatuesState"))
        {
            currentState = (StatuesState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcLionStatuesState"]);

            // Any saved stage other than summon_ball shows the statues, and the flash is skipped
            // because currentState is not 0.
            if (currentState == 0)
            {
                inactiveNpcObj.SetActive(true);
            }

            else
            {
                ActivateNpc();
            }
        }
    }

    void Update()
    {
        if (activeNpcObj.activeSelf && curveTime > 0)
        {
            curveTime -= Time.deltaTime;
            // Sampled at the remaining time, so the curve plays from its last key back to 0 on the
            // shared material.
            material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));
        }
    }

    #region Activations
    /// <summary>
    /// Calls ReunitedStatue on every statue, plays the effects, then saves together as the new
    /// stage.
    /// </summary>
    public void Reunited()
    {
        for (var i = 0; i < statuesSingle.Length; i++)
        {
            statuesSingle[i].ReunitedStatue();
        }

        achievementParticlesObj.SetActive(true);

        AudioSingletonScript.Instance.PlayOneShot(soundAchievement, pushLimitLeft.position);
        GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_STATUES");

        currentState = StatuesState.together;

        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcLionStatuesState"] = ((int)currentState).ToString();
        GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
    }

    /// <summary>
    /// Needs enough saved currency and no saved stage, and removes the currency entry when it
    /// succeeds.
    /// </summary>
    public void SpawnNpcSphereIfPossible()
    {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency")
           && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon
            && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcLionStatuesState"))
        {
            inactiveNpcObj.SetActive(true);
            currentState = StatuesState.summon_ball;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcLionStatuesState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    public void ActivateNpc()
    {
        bool shouldActivateGraffitis = false;

        // One cloned material is shared by every renderer of the first two statues, so a single
        // SetFloat flashes both.
        if (currentState == 0)
        {
            material = Instantiate(statuesSingle[0].spriteRenderers[0].material);

            for (var i = 0; i < statuesSingle[0].spriteRenderers.Length; i++)
            {
                statuesSingle[0].spriteRenderers[i].material = material;
            }
            for (var i = 0; i < statuesSingle[1].spriteRenderers.Length; i++)
            {
                statuesSingle[1].spriteRenderers[i].material = material;
            }

            material.SetColor("_AddedColor", Color.white);
            material.SetFloat("_AddedColorFade", 0);
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;

            currentState = StatuesState.separated;

            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcLionStatuesState"] = ((int)currentState).ToString();
        }

        else if(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcTanukiState"))
        {
            if (int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"]) > 0)
            {
                shouldActivateGraffitis = true;
            }
        }

        // Every graffiti object is set explicitly, so any left active in the scene are turned off
        // when the condition fails.
        for (var i = 0; i < tanukiGraffitiObjs.Length; i++)
        {
            tanukiGraffitiObjs[i].SetActive(shouldActivateGraffitis);
        }

        activeNpcObj.SetActive(true);
    }
    #endregion
}
