/*
 * Drives a summonable NPC whose saved stage, an integer string under npcPillarmanState, moves from
 * a summon sphere to an annoyed or peaceful NPC at a fixed spot, and later to a free NPC at a
 * random alternate spot. Start restores the stage and calls ActivateNpc, which picks the stage and
 * dialogue block from whether Kami.ORANGE is in the defeated list. Update plays the spawn flash
 * and turns on particles when requested through the two setters. EndCurrentDialogue saves the next
 * stage and unlocks the achievement after a fully read peaceful conversation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using DG.Tweening;
using TMPro;
using FMODUnity;
using UnityEngine.InputSystem;
using Steamworks;
using static DataSingleton;

public class PillarManScript : GenericNpcScript {
    /// <summary>
    /// Saved by integer index: the 3 written in EndCurrentDialogue is before_free, and Start treats
    /// every value above summon_ball as an active NPC.
    /// </summary>
    public enum PillarManState {
        summon_ball,
        annoyed,
        peaceful,
        before_free,
        free
    }

    [SerializeField] private Animator anim;
    [SerializeField] private GameObject particles;
    [SerializeField] private GameObject activeNpcObj;
    [SerializeField] private GameObject inactiveNpcObj;
    [SerializeField] private BoxCollider2D npcDialogueTrigger;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private AnimationCurve spawnFlashCurve;
    /// <summary>
    /// Each entry holds a local position in x, y and z and a z rotation in degrees in w. Index 0 is
    /// the fixed spot used while annoyed or peaceful, and the rest are the pool for
    /// RandomizePosition. The trigger offset, input tip and dialogue box arrays are indexed in
    /// parallel with it.
    /// </summary>
    [SerializeField] private Vector4[] alternateLocations;
    [SerializeField] private Vector2[] alternateLocationsTriggerOffsets;
    [SerializeField] private Vector2[] alternateLocationsDialogueInput;
    [SerializeField] private Vector2[] alternateLocationsDialogueBox;
    [SerializeField] private string[] alternateLocationsLayer;
    [SerializeField] private GameObject npcDeactivatedRock;
    

    /// <summary>
    /// ActivateNpc may set this to annoyed or peaceful without saving, so for stages other than
    /// free the next Start recomputes the stage from the Kami list.
    /// </summary>
    private PillarManState currentState;
    private float curveTime;
    private Material material;
    /// <summary>
    /// Request flag set by the public setters; Update clears it once it has turned the particles
    /// on.
    /// </summary>
    private bool particlesShouldBeActive;
    
    

    protected override void Awake() {
        base.Awake();
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    /// <summary>
    /// Starts with dialogue off and the deactivated rock shown. A saved summon_ball shows the
    /// sphere, and any later stage activates the NPC, which hides the rock; with no saved key the
    /// rock stays.
    /// </summary>
    protected override void Start() {
        npcDialogueTrigger.enabled = false;
        npcDeactivatedRock.SetActive(true);
        
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcPillarmanState")) {
            currentState = (PillarManState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcPillarmanState"]);

            if (currentState == PillarManState.summon_ball)
            {
                inactiveNpcObj.SetActive(true);
            }
            else if (currentState > PillarManState.summon_ball) {
                ActivateNpc();
            }
        }



        base.Start();
    }

    /// <summary>
    /// The flash here works as in the other NPC: curveTime counts down, the curve is sampled
    /// backwards, and dialogue is enabled at zero.
    /// </summary>
    protected override void Update() {
        if (activeNpcObj.activeSelf) {
            if (curveTime > 0) {
                curveTime -= Time.deltaTime;
                material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));

                if (curveTime <= 0) {
                    npcDialogueTrigger.enabled = true;
                }
            }
        }

        // Particles only switch on in the annoyed or peaceful stage. The request is cleared only
        // when the particles were inactive, so a request made while they are on waits until they
        // go off.
        if (currentState == PillarManState.annoyed || currentState == PillarManState.peaceful) {
            if (particlesShouldBeActive) {
                if (!particles.activeSelf) {
                    particles.SetActive(true);
                    particlesShouldBeActive = false;
                }
            }
        }
        
        base.Update();
    }

    public void SetParticlesShouldBeActiveTrue() {
        particlesShouldBeActive = true;
    }
    
    public void SetParticlesShouldBeActiveFalse() {
        particlesShouldBeActive = false;
    }

    /// <summary>
    /// Clears any pending talk trigger so the animation does not fire after the box closes.
    /// </summary>
    public override void EndCurrentDialogue() {
        anim.ResetTrigger("trigger");
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);
        inDialogue = false;
        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();

        if (currentDialogueArrayHasEnded) {
            if (currentState == PillarManState.peaceful) {
                // The saved value is checked because currentState is not changed here; without the
                // check, every later full talk in the same session would unlock and save again.
                if (int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcPillarmanState"]) != 3) {
                    GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_PILLARMAN");
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcPillarmanState"] = 3.ToString();
                    GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
                }
            }
        }
        
        if (InputHandler.CurrentInteractive == this) {
            CallAdjustInteractionInputPosition();
        }
        
        currentDialogueArrayHasEnded = false;
    }
    
    /// <summary>
    /// Does not call the base update. Past the end of the array it only marks the conversation
    /// ended; otherwise it animates, plays the voice sound and loads the line with zero visible
    /// characters, and startTime records when the reveal began.
    /// </summary>
    public override void UpdateDialogueText() {
        playerInteractionInputTip.DeactivateObj();

        if (currentDialogueNumber >= currentDialogueStringArray.Length) {
            currentDialogueArrayHasEnded = true;
        }
        else {
            anim.SetTrigger("trigger");
            AudioSingletonScript.Instance.PlayOneShot(npcDialogueEvent, transform.position);
            
            currentDialogueBoxString = currentDialogueStringArray[currentDialogueNumber];
            targetDialogueTextToChange.text = currentDialogueBoxString;
            startTime = Time.time;
            targetDialogueTextToChange.maxVisibleCharacters = 0;
        }
    }
    
    /// <summary>
    /// Same summon rule as OwlBoyScript, plus one more: no sphere appears once Kami.ORANGE is
    /// defeated.
    /// </summary>
    public void SpawnNpcSphereIfPossible() {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcPillarmanState") && !DataSingleton.defeatedKamiList.Contains(Kami.ORANGE)) {
            inactiveNpcObj.SetActive(true);
            currentState = PillarManState.summon_ball;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcPillarmanState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }
    
    public void ActivateNpc() {
        npcDeactivatedRock.SetActive(false);
        activeNpcObj.SetActive(true);
        
        // material is created only in this branch, so Update's flash can only run after a summon
        // in the same session.
        if (currentState == PillarManState.summon_ball) {
            material = Instantiate(spriteRenderer.material);
            spriteRenderer.material = material;

            material.SetColor("_AddedColor", Color.white);
            material.SetFloat("_AddedColorFade", 0);
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;

            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcPillarmanState"] = ((int)PillarManState.annoyed).ToString();
        }
        else {
            npcDialogueTrigger.enabled = true;
            // before_free becomes free, and is saved, only while Kami.ORANGE is not in the
            // defeated list.
            if (currentState == PillarManState.before_free) {
                if (!DataSingleton.defeatedKamiList.Contains(Kami.ORANGE)) {
                    currentState = PillarManState.free;
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcPillarmanState"] = ((int)currentState).ToString();
                }
            }
        }

        // A free NPC uses block 2 at a random alternate spot. Every other stage is re-derived:
        // peaceful with block 1 once Kami.ORANGE is defeated, otherwise annoyed with block 0, both
        // at location 0.
        if (currentState == PillarManState.free) {
            currentNpcDialogueBlock = 2;
            RandomizePosition();
        }
        else {
            if (DataSingleton.defeatedKamiList.Contains(Kami.ORANGE)) {
                currentState = PillarManState.peaceful;
                currentNpcDialogueBlock = 1;
            }
            else {
                currentState = PillarManState.annoyed;
                currentNpcDialogueBlock = 0;
            }
            
            npcDialogueTrigger.offset = alternateLocationsTriggerOffsets[0];
            spriteRenderer.transform.parent.localPosition = alternateLocations[0];
            spriteRenderer.transform.parent.rotation = Quaternion.Euler(0, 0, alternateLocations[0].w);
            playerInteractionInputTip.transform.localPosition = alternateLocationsDialogueInput[0];
            interactionInputDefaultPosition = playerInteractionInputTip.transform.localPosition;
            NpcDialogueBoxFadeTextScript.transform.localPosition = alternateLocationsDialogueBox[0];
        }
    }

    /// <summary>
    /// Range with int arguments excludes the upper bound, so rand runs from 1 to Length - 1 and
    /// location 0 is never picked; with 4 locations rand is 1, 2 or 3. At least two locations are
    /// needed, since Range(1, 1) returns 1.
    /// </summary>
    public void RandomizePosition() {
        int rand = UnityEngine.Random.Range(1, alternateLocations.Length);
        npcDialogueTrigger.offset = alternateLocationsTriggerOffsets[rand];
        spriteRenderer.transform.parent.localPosition = alternateLocations[rand];
        spriteRenderer.transform.parent.rotation = Quaternion.Euler(0, 0, alternateLocations[rand].w);
        playerInteractionInputTip.transform.localPosition = alternateLocationsDialogueInput[rand];
        interactionInputDefaultPosition = playerInteractionInputTip.transform.localPosition;
        NpcDialogueBoxFadeTextScript.transform.localPosition = alternateLocationsDialogueBox[rand];
    }
}
