/*
 * Drives a summonable NPC through three saved stages: a summoning ball, a talking ghost that
 * scares the player, and a spooked stage reached by hitting it with a slam. The stage is kept as
 * an integer string under "npcShunobonState" in the persistent dictionary. Start reads it, and
 * SpawnNpcSphereIfPossible, ActivateNpc and TakeHit rewrite it at each transition. When a
 * conversation ends, EndCurrentDialogue first plays a scare animation, then arms a proximity
 * jumpscare that Update runs as a light flicker with a full-screen image. The spawn flash, the
 * proximity timer and the flicker countdown all share curveTime, so only one of those phases can
 * run at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using FMODUnity;
using UnityEngine.Rendering.Universal;

public class ShunobonScript : GenericNpcScript, IDamageable
{
    /// <summary>
    /// The values are saved as their integers, so their order is part of the save data: 0
    /// summon_ball, 1 jumpscare, 2 spooked.
    /// </summary>
    enum ShunobonState
    {
        summon_ball,
        jumpscare,
        spooked
    }

    #region Inspector Fields

    [SerializeField]
    Collider2D npcDialogueTrigger;

    [SerializeField]
    GameObject activeNpcObj, inactiveNpcObj;

    [SerializeField]
    SpriteRenderer spriteRenderer;

    [SerializeField]
    Animator anim;

    [SerializeField]
    AnimationCurve spawnFlashCurve;

    [SerializeField]
    GameObject hatParticleObj;

    [SerializeField]
    GameObject spookedTriggerObj;

    [SerializeField]
    GameObject jumpscareImageObj;
    /// <summary>
    /// x is the time-scale intensity and y the duration passed to SlowGameTimeScaleForDuration when
    /// the NPC gets spooked.
    /// </summary>
    [SerializeField]
    Vector2 achievementFreezeIntensityAndDuration = new Vector2(0.3f, 0.7f);
    [SerializeField]
    FadeTextScript[] jumpscareObjLights;
    /// <summary>
    /// Seconds after the jumpscare image appears before its lights start fading.
    /// </summary>
    [SerializeField]
    float jumpscareObjLightsDelayToFade = 0.25f;

    [SerializeField]
    EventReference soundScare, soundSpooked, soundJumpscare;

    [SerializeField]
    Light2D[] lightsToFlicker;
    [SerializeField]
    SpriteRenderer lanternSprite;

    [SerializeField]
    AnimationCurve flickerCurve;

    /// <summary>
    /// cancelFlickerDuration is the tween time back to white when the player leaves mid-flicker;
    /// nearTimeForJumpscare is how many seconds the player must stay in range, without a break,
    /// before the flicker starts.
    /// </summary>
    [SerializeField]
    float cancelFlickerDuration, nearTimeForJumpscare = 1;

    /// <summary>
    /// Measured on the x axis only, between this object and the player.
    /// </summary>
    [SerializeField]
    float nearJumpscareMaxDistance = 3;

    [SerializeField]
    float jumpscareDuration = 0.2f;

    /// <summary>
    /// Seconds into the flicker curve before the jumpscare image fires; with a curve ending at 3 s
    /// and this at 1, it fires once curveTime has counted down from 3 to 2.
    /// </summary>
    [SerializeField]
    float delayToJumpscare = 1;

    #endregion

    #region aux variables

    ShunobonState currentState = ShunobonState.summon_ball;

    Material material;

    /// <summary>
    /// Shared timer, depending on the active Update branch: seconds left of the spawn flash,
    /// seconds spent near the NPC while armed, or seconds left of the flicker.
    /// </summary>
    float curveTime;
    bool canJumpscare;
    bool canBeSpooked;
    /// <summary>
    /// Set once the jumpscare image has played; it stops re-arming and keeps OnEnable from
    /// resetting the dialogue to the first block.
    /// </summary>
    bool alreadyScared;
    bool lightsFlickering;
    bool cancelingFlicker;
    float curveDuration;
    /// <summary>
    /// Driven by the cancel tween and copied into the lights each frame while cancelingFlicker is
    /// set.
    /// </summary>
    Color tweenedColor;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    # endregion

    protected override void Start()
    {      
        // Dialogue stays closed until the spawn flash ends, or until ActivateNpc opens it for a
        // saved jumpscare stage.
        npcDialogueTrigger.enabled = false;

        spookedTriggerObj.SetActive(false);

        // With no saved stage nothing is shown, and SpawnNpcSphereIfPossible creates the stage
        // later; a saved value that is not an integer makes int.Parse throw.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcShunobonState"))
        {
            currentState = (ShunobonState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcShunobonState"]);

            if (currentState == 0)
            {
                inactiveNpcObj.SetActive(true);
            }

            else if (currentState > 0)
            {
                // Both jumpscare and spooked go through ActivateNpc, which skips the spawn flash
                // because currentState is not 0.
                ActivateNpc();
            }
        }

        base.Start();
    }

    protected override void OnEnable()
    {
        // The Animator may not be active on enable; ActivateNpc sets the same parameter when it
        // shows the NPC.
        if (anim.isActiveAndEnabled)
        {
            anim.SetInteger("state", (int)currentState);
        }

        canBeSpooked = false;

        // Until the jumpscare has fired, re-enabling restarts the conversation from block 0.
        if (!alreadyScared)
        {
            currentNpcDialogueBlock = 0;
        }

        hatParticleObj.SetActive(false);

        base.OnEnable();
    }

    #region Spawn and Jumpscare Related

    protected override void Update()
    {
        if (lightsFlickering)
        {
            // The tween started in the out-of-range branch changes tweenedColor over time, and
            // this branch only copies it; because cancelingFlicker is set, that branch runs just
            // once per cancel.
            if (cancelingFlicker)
            {
                for (var i = 0; i < lightsToFlicker.Length; i++)
                {
                    if (lightsToFlicker[i].isActiveAndEnabled)
                    {
                        lightsToFlicker[i].color = tweenedColor;
                    }
                }

                if (lanternSprite.gameObject.activeInHierarchy)
                {
                    lanternSprite.color = tweenedColor;
                }
            }

            else if (Mathf.Abs(transform.position.x - GameMaster.playerStaticRef.transform.position.x) <= nearJumpscareMaxDistance)
            {
                curveTime -= Time.deltaTime;
                // This is the elapsed flicker time, because curveTime counts down from
                // curveDuration; with a 3 s curve and 1.2 s left, it gives 1.8.
                var curveTimeConverted = curveDuration - curveTime;

                // The jumpscare fires once, and checking whether the image is already active keeps
                // it from re-triggering while it is still on screen.
                if (!alreadyScared && !jumpscareImageObj.activeSelf && curveTimeConverted >= delayToJumpscare)
                {
                    alreadyScared = true;
                    AudioSingletonScript.Instance.PlayOneShot(soundJumpscare, transform.position);
                    jumpscareImageObj.SetActive(true);
                    spriteRenderer.gameObject.SetActive(false);
                    // These calls look up the methods by name, so renaming FadeJumpscareLights or
                    // ResetJumpscare breaks them without a compile error.
                    Invoke("FadeJumpscareLights", jumpscareObjLightsDelayToFade);
                    Invoke("ResetJumpscare", jumpscareDuration);
                    GameMaster.gameMasterStaticRef.QueueShakeCamera(jumpscareShakeIntensityAndDuration.x, jumpscareShakeIntensityAndDuration.y, 2);
                }
                
                for(var i = 0; i < lightsToFlicker.Length; i++)
                {
                    if (lightsToFlicker[i].isActiveAndEnabled)
                    {
                        // Only opacity changes: the curve value becomes the alpha, and each light
                        // keeps its own RGB.
                        lightsToFlicker[i].color = GameMaster.ReturnColorWithTargetOpacity(lightsToFlicker[i].color, flickerCurve.Evaluate(curveTimeConverted));
                    }                  
                }

                if (lanternSprite.gameObject.activeInHierarchy)
                {
                    lanternSprite.color = GameMaster.ReturnColorWithTargetOpacity(lanternSprite.color, flickerCurve.Evaluate(curveTimeConverted));
                }

                // A finished flicker opens dialogue without re-arming, since canJumpscare was
                // cleared when the flicker started.
                if (curveTime <= 0)
                {
                    lightsFlickering = false;

                    npcDialogueTrigger.enabled = true;
                }
            }

            else
            {
                // Player left range mid-flicker: lights fade back to white, then canJumpscare is
                // set again so the flicker can restart, or dialogue reopens if the scare already
                // fired.
                cancelingFlicker = true;
                
                // The fade starts from the first light's current color, so lightsToFlicker must
                // not be empty.
                tweenedColor = lightsToFlicker[0].color;

                // Fading to Color.white also brings alpha back to 1; on completion the proximity
                // timer re-arms only if the scare never fired, and otherwise dialogue reopens.
                DOTween.To(() => tweenedColor, x => tweenedColor = x, Color.white, cancelFlickerDuration).SetEase(Ease.Linear).OnComplete(() =>
                {
                    lightsFlickering = false;
                    canJumpscare = !alreadyScared;

                    if (alreadyScared)
                    {
                        npcDialogueTrigger.enabled = true;
                    }

                    cancelingFlicker = false;
                    curveTime = 0;
                });
            }
        }

        else if (canJumpscare && !alreadyScared)
        {
            // The player must stay within range the whole time, because stepping out resets the
            // accumulated time to 0.
            if (Mathf.Abs(transform.position.x - GameMaster.playerStaticRef.transform.position.x) <= nearJumpscareMaxDistance)
            {
                curveTime += Time.deltaTime;
                if (curveTime >= nearTimeForJumpscare)
                {
                    canJumpscare = false;
                    alreadyScared = false;
                    lightsFlickering = true;
                    cancelingFlicker = false;
                    // The flicker lasts as long as flickerCurve, read from its last key's time,
                    // and curveTime becomes its countdown.
                    curveDuration = flickerCurve.keys[flickerCurve.keys.Length - 1].time;
                    curveTime = curveDuration;
                }
            }

            else
            {
                curveTime = 0;
            }
        }

        else if (activeNpcObj.activeSelf && curveTime > 0)
        {
            // spawnFlashCurve is sampled at the remaining time, so it plays from its last key back
            // to 0. material exists here because only ActivateNpc's first-summon branch sets
            // curveTime above 0.
            curveTime -= Time.deltaTime;
            material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));

            if (curveTime <= 0)
            {
                npcDialogueTrigger.enabled = true;
            }
        }

        base.Update();
    }

    /// <summary>
    /// Runs delayed from Update; each light fades out through FadeTextScript's regressing mode.
    /// </summary>
    public void FadeJumpscareLights()
    {
        for (var i = 0; i < jumpscareObjLights.Length; i++)
        {
            jumpscareObjLights[i].SetIsRegressingToTrue();
        }
    }

    /// <summary>
    /// Brings the normal sprite back after jumpscareDuration seconds.
    /// </summary>
    public void ResetJumpscare()
    {
        spriteRenderer.gameObject.SetActive(true);
        jumpscareImageObj.SetActive(false);
    }

    /// <summary>
    /// Needs saved currency of at least npcCurrencyToSummon and no saved stage, so the ball is
    /// created once per save, and the currency entry is used up.
    /// </summary>
    public void SpawnNpcSphereIfPossible()
    {
        if(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") 
           && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon
           && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcShunobonState"))
        {
            inactiveNpcObj.SetActive(true);
            currentState = ShunobonState.summon_ball;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcShunobonState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    /// <summary>
    /// From summon_ball it moves to jumpscare, clones the sprite material so the white flash
    /// affects only this renderer, and starts the spawn flash whose end opens dialogue in Update.
    /// From a saved jumpscare stage it opens dialogue at once. Both jumpscare paths enable
    /// spookedTriggerObj; the spooked stage gets neither.
    /// </summary>
    public void ActivateNpc()
    {
        if (currentState == 0)
        {
            currentState = ShunobonState.jumpscare;
            material = Instantiate(spriteRenderer.material);
            spriteRenderer.material = material;
            material.SetColor("_AddedColor", Color.white);
            material.SetFloat("_AddedColorFade", 0);
            // Starting at the curve's last key makes Update play the whole flash.
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcShunobonState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }

        else if(currentState == ShunobonState.jumpscare)
        {
            npcDialogueTrigger.enabled = true;
        }

        if(currentState == ShunobonState.jumpscare)
        {
            spookedTriggerObj.SetActive(true);
        }

        activeNpcObj.SetActive(true);

        anim.SetInteger("state", (int)currentState);
    }

    #endregion

    #region Animation Events

    /// <summary>
    /// Animation event: it always shakes the camera, but stuns and knocks back the player only
    /// within hatPushMinDistanceFromSprite of the sprite, using hatPushSpeedAndDuration.x as the
    /// speed and .y as both the stun and knockback duration.
    /// </summary>
    public void HatPush()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(normalScareShakeIntensityAndDuration.x, normalScareShakeIntensityAndDuration.y, 1);

        if (Vector2.Distance(GameMaster.playerStaticRef.transform.position, spriteRenderer.transform.position) <= hatPushMinDistanceFromSprite)
        {
            GameMaster.playerStaticRef.StartPlayerStun(hatPushSpeedAndDuration.y);
            GameMaster.playerStaticRef.StartVariableKnockback(hatPushSpeedAndDuration.x, Vector2.right, -1, hatPushSpeedAndDuration.y, null);
        }
    }

    /// <summary>
    /// Each Vector2 packs two values: shake intensity in x and duration in y, or push speed in x
    /// and duration in y.
    /// </summary>
    [SerializeField]
    Vector2 normalScareShakeIntensityAndDuration = new Vector2(0.1f, 0.5f),
    hatPushSpeedAndDuration = new Vector2(11, 0.15f), jumpscareShakeIntensityAndDuration = new Vector2(0.15f, 0.75f);

    [SerializeField]
    float hatPushMinDistanceFromSprite = 1;

    /// <summary>
    /// Reacts only to a Slam hit while the spook window is open; amount, direction and attacker are
    /// ignored, and clearing canBeSpooked first makes the change happen once.
    /// </summary>
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (canBeSpooked && (hitEffect == HitEffectsScript.HitEffect.Slam))
        {
            AudioSingletonScript.Instance.PlayOneShot(soundSpooked, transform.position);

            npcDialogueTrigger.enabled = false;

            canBeSpooked = false;

            GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(achievementFreezeIntensityAndDuration.x, achievementFreezeIntensityAndDuration.y);

            currentState = ShunobonState.spooked;
            anim.SetInteger("state", (int)currentState);

            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcShunobonState"] = ((int)currentState).ToString();

            GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_SCARE");

            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    /// <summary>
    /// Opens the window in which a Slam hit spooks the NPC and the dialogue switches to block 2.
    /// </summary>
    public void SetCanBeSpookedTrue()
    {
        canBeSpooked = true;
    }
    #endregion


    public override void OnTriggerStay2D(Collider2D collision)
    {     
        if (collision.CompareTag("PlayerTag"))
        {
            // Registers this NPC as the current interactive unless it already is, or unless one of
            // the listed player or follower states is active.
            if (InputHandler.CurrentInteractive != this && !GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive && 
                !OwlBoyFollowScript.startedToFollow && GameMaster.playerStaticRef.StateMachine.CurrentState != GameMaster.playerStaticRef.ImpactState)
            {
                InputHandler.CurrentInteractive = this;

                // While the jumpscare is armed or flickering, the input tip is not positioned.
                if (!canJumpscare && !lightsFlickering)
                {
                    CallAdjustInteractionInputPosition();
                    if (canBeSpooked)
                    {
                        currentNpcDialogueBlock = 2;
                    }
                }                
            }
        }
    }

    public override void OnTriggerExit2D(Collider2D collision)
    {     
        if (collision.CompareTag("PlayerTag"))
        {
            if (InputHandler.CurrentInteractive == this)
            {
                InputHandler.CurrentInteractive = null;
            }

            CancelInvoke("AdjustInteractionInputPosition");

            if (playerInteractionInputTip.gameObject.activeSelf)
            {
                playerInteractionInputTip.SetIsRegressingToTrue();
            }

            // Leaving while the spook window is open closes the window and turns spookedTriggerObj
            // back on.
            if (canBeSpooked && currentState == ShunobonState.jumpscare)
            {
                canBeSpooked = false;
                spookedTriggerObj.SetActive(true);
            }
        }        
    }

    /// <summary>
    /// kamiAlreadyCommented makes the Kami comment play only on the first call.
    /// </summary>
    public void EnableDialogueTrigger()
    {
        npcDialogueTrigger.enabled = true;

        if(!kamiAlreadyCommented)
        {
            kamiAlreadyCommented = true;
            FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
        }
    }

    public void SpawnHatParticle()
    {
        hatParticleObj.SetActive(true);
    }

    public override void EndCurrentDialogue()
    {
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);

        inDialogue = false;
        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();

        // Block 0 ends with the scare animation and block 1 arms the proximity jumpscare; both
        // close the dialogue trigger, and for block 1 it reopens when the flicker ends or is
        // cancelled.
        if (currentDialogueArrayHasEnded)
        {
            if (currentNpcDialogueBlock == 0)
            {
                currentNpcDialogueBlock = 1;
                anim.SetTrigger("scareTrigger");
                npcDialogueTrigger.enabled = false;
                AudioSingletonScript.Instance.PlayOneShot(soundScare, transform.position);
            }

            else if(currentNpcDialogueBlock == 1 && !alreadyScared)
            {
                canJumpscare = true;
                // Starts the proximity timer from zero in Update's armed branch.
                curveTime = 0;
                npcDialogueTrigger.enabled = false;
            }
        }

        if(InputHandler.CurrentInteractive == this)
        {
            CallAdjustInteractionInputPosition();
        }

        // Reset so the next conversation's end is not taken for a finished dialogue array.
        currentDialogueArrayHasEnded = false;
    }
}
