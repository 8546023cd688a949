/*
 * Drives one summonable NPC through a saved progression: a summon sphere, an active NPC with a
 * spawn flash, a first conversation that activates a minigame shadow, a follow phase, and an
 * ascension that removes the NPC from the scene. The stage lives in currentState and is mirrored
 * as an integer string under npcOwlBoyState in the persistent game data dictionary, which Start
 * reads back to rebuild the scene. SpawnNpcSphereIfPossible creates the sphere and ActivateNpc
 * brings up the NPC. FollowOwl starts the follow phase, and either Ascension or OwlFollowTimeOut
 * ends it. EndCurrentDialogue advances the stage and the dialogue blocks when a conversation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using FMODUnity;
using UnityEngine.InputSystem;
using Steamworks;
using static DataSingleton;

public class OwlBoyScript : GenericNpcScript {
    /// <summary>
    /// Order matters: states are saved by integer index, and Start compares them with &gt; so that
    /// every value after post_firstTalk disables the NPC; reordering would change what existing
    /// saves load as.
    /// </summary>
    public enum OwlBoyState {
        summon_ball,
        pre_firstTalk,
        post_firstTalk,
        onlyCoat_UndergroundLeft,
        onlyCoat_UndergroundRight,
        onlyCoat_CastleBridge,
        girlTookCoat,
    }

    [SerializeField] private EventReference transformSound;
    [SerializeField] private GameObject activeNpcObj;
    [SerializeField] private GameObject inactiveNpcObj;
    [SerializeField] private BoxCollider2D npcDialogueTrigger;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Animator anim;
    [SerializeField] private AnimationCurve spawnFlashCurve;
    [SerializeField] private OwlBoyFollowScript owlFollowObj;
    [SerializeField] private MinigameShadow minigameShadow;
    /// <summary>
    /// Switched on by SummonOwlFollow and off by Ascension, both through SetAscensionTriggersTo.
    /// </summary>
    [SerializeField] private GameObject[] ascensionTriggerObjs;
    [SerializeField] private Transform owlFollowStartPosition;
    [SerializeField] private ParticleSystem[] chargingParticles;
    [SerializeField] private GameObject timeOutParticles;

    /// <summary>
    /// x is passed as the intensity and y as the duration to SlowGameTimeScaleForDuration when
    /// Ascension unlocks the achievement.
    /// </summary>
    [SerializeField] private Vector2 achievementFreezeIntensityAndDuration = new Vector2(0.3f, 0.8f);

    /// <summary>
    /// Counts down from the time of the flash curve's last key; while it is positive, Update
    /// samples the curve into the material, and reaching zero enables the dialogue trigger.
    /// </summary>
    private float curveTime;
    /// <summary>
    /// Per-instance copy made in ActivateNpc so that the flash only affects this sprite; it is null
    /// until ActivateNpc runs.
    /// </summary>
    private Material material;
    public OwlBoyState currentState;
    /// <summary>
    /// Set by FollowOwl and cleared by OwlFollowTimeOut; it blocks a second transformation and
    /// holds back the Kami comment when the player leaves the trigger.
    /// </summary>
    private bool owlIsFollowingPlayer;
    
    
    /// <summary>
    /// Restores the HUD and dialogue box. Only when the whole array was read does it advance the
    /// story: finishing block 1 in pre_firstTalk saves post_firstTalk and activates the shadow,
    /// while finishing block 0 or 3 falls back to block 1, so a player who heard block 3 hears
    /// block 1 next time.
    /// </summary>
    public override void EndCurrentDialogue() {
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);
        inDialogue = false;
        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();

        if (currentDialogueArrayHasEnded) {
            if (currentNpcDialogueBlock == 1 && currentState == OwlBoyState.pre_firstTalk) {
                currentState = OwlBoyState.post_firstTalk;
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOwlBoyState"] = ((int)currentState).ToString();

                minigameShadow.Activate();
            }
            else if (currentNpcDialogueBlock == 0 || currentNpcDialogueBlock == 3) {
                currentNpcDialogueBlock = 1;
            }
        }

        // Repositions the input prompt only if this NPC is still the current interactive.
        if (InputHandler.CurrentInteractive == this) {
            CallAdjustInteractionInputPosition();
        }
        
        // Cleared last so the next conversation starts unfinished whichever branch ran.
        currentDialogueArrayHasEnded = false;
    }

    public override void ReadyNextDialogue(string nextDialogueIndex) {
        base.ReadyNextDialogue(nextDialogueIndex);
    }

    public override void UpdateDialogueText() {
        base.UpdateDialogueText();
    }

    protected override void Awake() {
        base.Awake();
    }

    protected override void OnEnable() {
        base.OnEnable();
    }
    
    /// <summary>
    /// Hides the shadow, the charging particles and the dialogue trigger first, then restores the
    /// saved stage. summon_ball shows only the sphere, any stage after post_firstTalk disables the
    /// whole object, and pre_firstTalk or post_firstTalk reactivate the NPC. With no saved key,
    /// nothing is shown.
    /// </summary>
    protected override void Start() {
        minigameShadow.gameObject.SetActive(false);
        // The particle systems share one parent, reached through element 0, so chargingParticles
        // needs at least one entry; ChargingParticles turns the parent back on.
        chargingParticles[0].transform.parent.gameObject.SetActive(false);
        
        npcDialogueTrigger.enabled = false;
        
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcOwlBoyState")) {
            currentState = (OwlBoyState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOwlBoyState"]);
            
            if (currentState == OwlBoyState.summon_ball) {
                inactiveNpcObj.SetActive(true);
            }
            else if (currentState > OwlBoyState.post_firstTalk) {
                gameObject.SetActive(false);
            }
            else if (currentState > OwlBoyState.summon_ball) {
                ActivateNpc();
            }
        }

        
        
        // Runs after the stage is rebuilt, and still runs in the branch that deactivated the
        // object.
        base.Start();
    }

    /// <summary>
    /// Only while the active NPC object is shown, ticks curveTime down each frame and evaluates the
    /// flash curve backwards from its last key toward zero. On the frame it reaches zero or below,
    /// dialogue is enabled.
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

        base.Update();
    }

    /// <summary>
    /// Starts the follow phase once, and only while the player is idle or running; a call in any
    /// other player state is ignored, not queued. Dialogue is disabled so the NPC cannot be talked
    /// to while transformed.
    /// </summary>
    public void FollowOwl() {
        if (!owlIsFollowingPlayer) {
            Player playerMovementScript = GameMaster.playerStaticRef;
            if (playerMovementScript.StateMachine.CurrentState == playerMovementScript.IdleState || playerMovementScript.StateMachine.CurrentState == playerMovementScript.RunState) {
                owlIsFollowingPlayer = true;
                anim.SetBool("transformation", owlIsFollowingPlayer);
                AudioSingletonScript.Instance.PlayOneShot(transformSound, spriteRenderer.transform.position);
                GameObject.FindObjectOfType<MusicManagerScript>().StopMusic(true);
                minigameShadow.FadeShadow();
                npcDialogueTrigger.enabled = false;
            }
        }
    }

    /// <summary>
    /// Maps the variation to a coat state: 0 gives UndergroundRight, 1 UndergroundLeft and 2
    /// CastleBridge. Any other value keeps the current state, but that state is still saved, the
    /// achievement still unlocks and time still slows.
    /// </summary>
    public void Ascension(int variation) {
        SetAscensionTriggersTo(false);
        if (variation == 0) {
            currentState = OwlBoyState.onlyCoat_UndergroundRight;
        }
        else if (variation == 1) {
            currentState = OwlBoyState.onlyCoat_UndergroundLeft;
        }
        else if (variation == 2) {
            currentState = OwlBoyState.onlyCoat_CastleBridge;
        }

        owlFollowObj.StartAscension();
        // Written before SaveCurrentSlotData so the new state is in the save; on the next Start,
        // any of these states disables the NPC.
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOwlBoyState"] = ((int)currentState).ToString();
        GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_OWL");
        GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(achievementFreezeIntensityAndDuration.x, achievementFreezeIntensityAndDuration.y);
    }
    
    /// <summary>
    /// Spends the summon currency only when the saved amount reaches the player's
    /// npcCurrencyToSummon and this NPC has no saved state yet. With 3 saved and a cost of 3, the
    /// sphere appears, the currency key is removed and the slot is saved.
    /// </summary>
    public void SpawnNpcSphereIfPossible() {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcOwlBoyState")) {
            currentState = OwlBoyState.summon_ball;
            inactiveNpcObj.SetActive(true);
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOwlBoyState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    /// <summary>
    /// Copies the sprite material so the flash is per instance. From summon_ball it starts the
    /// flash and saves pre_firstTalk, leaving the trigger for Update to enable; from any later
    /// state, dialogue is enabled at once.
    /// </summary>
    public void ActivateNpc() {
        material = Instantiate(spriteRenderer.material);
        spriteRenderer.material = material;

        material.SetColor("_AddedColor", Color.white);
        if (currentState == OwlBoyState.summon_ball) {
            material.SetFloat("_AddedColorFade", 0);
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;

            currentState = OwlBoyState.pre_firstTalk;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcOwlBoyState"] = ((int)currentState).ToString();
        }
        else {
            npcDialogueTrigger.enabled = true;
        }

        // After the first talk, block 3 is chosen when the saved npcLittleGirlState is 3 or more,
        // otherwise block 1; a saved value of 4 gives block 3.
        if (currentState == OwlBoyState.post_firstTalk) {
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcLittleGirlState") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcLittleGirlState"]) >= 3) {
                currentNpcDialogueBlock = 3;
            }
            else {
                currentNpcDialogueBlock = 1;
            }
        }
        
        if (currentState == OwlBoyState.post_firstTalk) {
            minigameShadow.Activate();
        }
        
        activeNpcObj.SetActive(true);
    }
    
    
    
    /// <summary>
    /// Ends the effect started by ChargingParticles, then shows the follow object at its start
    /// position and enables the triggers that lead to Ascension.
    /// </summary>
    public void SummonOwlFollow() {
        for (int i = 0; i < chargingParticles.Length; i++) {
            chargingParticles[i].Stop();
        }

        owlFollowObj.transform.position = owlFollowStartPosition.position;
        owlFollowObj.gameObject.SetActive(true);
        SetAscensionTriggersTo(true);
    }


    /// <summary>
    /// The parent is activated before playing because Start left it inactive.
    /// </summary>
    public void ChargingParticles() {
        chargingParticles[0].transform.parent.gameObject.SetActive(true);

        for (int i = 0; i < chargingParticles.Length; i++) {
            chargingParticles[i].Play();
        }
    }
    
    
    public void SetAscensionTriggersTo(bool state) {
        for (int i = 0; i < ascensionTriggerObjs.Length; i++) {
            ascensionTriggerObjs[i].SetActive(state);
        }
    }

    /// <summary>
    /// Undoes the follow phase. It hides the particles and the follow object, reverts the
    /// animation, replays the spawn flash, queues dialogue block 2 and reactivates the shadow.
    /// </summary>
    public void OwlFollowTimeOut() {
        chargingParticles[0].transform.parent.gameObject.SetActive(false);
        
        currentNpcDialogueBlock = 2;
        material.SetFloat("_AddedColorFade", 0);
        curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;
        timeOutParticles.SetActive(true);
        npcDialogueTrigger.enabled = true;
        owlFollowObj.gameObject.SetActive(false);
        owlIsFollowingPlayer = false;
        anim.SetBool("transformation", owlIsFollowingPlayer);
        minigameShadow.Activate();
    }

    /// <summary>
    /// When the player leaves, this NPC stops being the current interactive, pending prompt
    /// repositioning is cancelled and the prompt fades. The one-time Kami comment is made only when
    /// a comment string is set, none was made before and the owl is not following; a skipped
    /// comment stays available for a later exit.
    /// </summary>
    public override void OnTriggerExit2D(Collider2D collision) {
        if (collision.CompareTag("PlayerTag")) {
            if (InputHandler.CurrentInteractive == this) {
                InputHandler.CurrentInteractive = null;
            }

            CancelInvoke("AdjustInteractionInputPosition");

            if (playerInteractionInputTip != null) {
                if (playerInteractionInputTip.gameObject.activeSelf) {
                    playerInteractionInputTip.SetIsRegressingToTrue();
                }
            }

            if (kamiDialogueString != "") {
                if (!kamiAlreadyCommented) {
                    if (!owlIsFollowingPlayer) {
                        kamiAlreadyCommented = true;
                        GameObject.FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
                    }
                }
            }
        }
    }
}
