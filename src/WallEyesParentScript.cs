/*
 * Runs a hidden-NPC puzzle whose progress is stored as an integer string under "npcWallEyesState"
 * in the persistent game data dictionary and moves through the enum order summon_ball, peeking,
 * tanuki, empty. SpawnNpcSphereIfPossible creates the summon_ball stage by spending summon
 * currency, and ActivateNpc moves it to peeking. In peeking, Update reads the pupils of two groups
 * of eyes and slides the door on each side open or closed. When both doors are open at once, it
 * plays the achievement, reveals the tanuki and saves the final stage. The tanuki's dialogue then
 * ends the puzzle, and Start and OnEnable restore the scene from the saved stage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using FMODUnity;

public class WallEyesParentScript : GenericNpcScript
{
    #region Variables and Components

    //Components
    [SerializeField] private GameObject[] activeNpcObjs;
    /// <summary>
    /// Placeholder shown only in the summon_ball stage, before ActivateNpc.
    /// </summary>
    [SerializeField] private GameObject inactiveNpcObj;
    [SerializeField] private BoxCollider2D npcDialogueTrigger;

    [SerializeField] private WallEyeScript[] leftDoorEyes;
    [SerializeField] private WallEyeScript[] rightDoorEyes;
    [SerializeField] private GameObject leftDoorObj;
    [SerializeField] private GameObject rightDoorObj;
    [SerializeField] private Animator tanukiAnim;
    [SerializeField] private GameObject tanukiSmokeObj;
    /// <summary>
    /// Sprites tinted grey-scale from tanukiColorCurve; they start black on the reveal and fade as
    /// the curve is played backwards in Update.
    /// </summary>
    [SerializeField] private SpriteRenderer[] spritesToFade;
    [SerializeField] private AnimationCurve tanukiColorCurve;

    //Variables
    [SerializeField] private float minAverageOffsetForSound = 0.01f;
    /// <summary>
    /// Average horizontal pupil offset a door's eyes must reach, in either direction, before that
    /// door opens or closes.
    /// </summary>
    [SerializeField] private float minEyesOffsetToMove = 0.01f;
    /// <summary>
    /// Seconds per unit of distance, not a fixed time: door tweens scale it by how far the door has
    /// to travel.
    /// </summary>
    [SerializeField] private float doorMovementDuration = 0.01f;
    [SerializeField] private float doorMinOffset = 0.1f;
    [SerializeField] private float doorMaxOffset = 0.3f;
    /// <summary>
    /// Extra distance both doors slide past doorMaxOffset once the puzzle is solved; ActivateNpc
    /// reuses it to place the doors on reload.
    /// </summary>
    [SerializeField] private float doorAchievementAddedOffset = 0.15f;
    [SerializeField] private float doorAchievementTweenDuration = 0.2f;
    [SerializeField] private Vector2 achievementFreezeIntensityAndDuration = new Vector2(0.3f, 0.8f);

    [SerializeField] private EventReference soundFollow;
    [SerializeField] private EventReference soundDoorSlide;
    [SerializeField] private EventReference soundAchievement;
    [SerializeField] private EventReference soundTanukiSmoke;
    [SerializeField] private EventReference soundTanukiLaugh;

    /// <summary>
    /// Combined pupil average from the last sound sample, used to detect whether the eyes moved
    /// enough to play soundFollow.
    /// </summary>
    private float lastAverage;
    public float targetMinDistanceToStartFollow = 4.0f;
    public float targetMinDistanceToEndFollow = 5.0f;
    [SerializeField] private float delayToCheckAverageForSound = 0.5f;
    private float lastAverageTime;

    /// <summary>
    /// Seconds left in the backwards playback of tanukiColorCurve; zero or less means no fade is
    /// running.
    /// </summary>
    private float curveTime;

    /// <summary>
    /// The stage is persisted as its int value, and Start compares stages with &gt;, so the
    /// declaration order of these members is part of the save format.
    /// </summary>
    public enum WallEyesState
    {
        summon_ball, peeking, tanuki, empty
    }

    private Tween currentLeftDoorTween;
    private Tween currentRightDoorTween;

    private float averageLeft;
    private float averageRight;
    private WallEyesState currentState;
    /// <summary>
    /// Each door flag turns true only when its opening tween completes, but turns false as soon as
    /// closing starts, so both flags are true only when both doors are fully open.
    /// </summary>
    private bool rightDoorOpen;
    private bool leftDoorOpen;
    #endregion

    /// <summary>
    /// With no saved stage, currentState keeps its default summon_ball value but nothing is shown,
    /// so the NPC stays hidden until SpawnNpcSphereIfPossible runs.
    /// </summary>
    protected override void Start()
    {
        npcDialogueTrigger.enabled = false;
        tanukiAnim.gameObject.SetActive(false);
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcWallEyesState"))
        {
            // int.Parse throws on a non-numeric saved value, and the cast accepts any integer even
            // if it is not an enum member.
            currentState = (WallEyesState)(int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcWallEyesState"]));
            if (currentState == WallEyesState.summon_ball)
            {
                inactiveNpcObj.SetActive(true);
            }
            else if (currentState > WallEyesState.summon_ball)
            {
                // Covers peeking, tanuki and empty; ActivateNpc then restores the matching doors
                // and sprite colours.
                ActivateNpc();
            }
        }
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        tanukiSmokeObj.SetActive(false);
        tanukiAnim.gameObject.SetActive(false);
        npcDialogueTrigger.enabled = false;
        // The tanuki stage lives only in memory (the save already holds empty), so a re-enabled
        // object skips the reveal it would otherwise resume.
        if(currentState == WallEyesState.tanuki)
        {
            currentState = WallEyesState.empty;
        }
    }

    protected override void Update()
    {
        // The fade runs backwards from the curve's last key time down to 0. The dialogue trigger
        // opens when it finishes, both after the reveal and after ActivateNpc starts the fade in
        // peeking.
        if (curveTime > 0)
        {
            curveTime -= Time.deltaTime;
            // While the tanuki is hidden the timer still counts down, so only the delayed trigger
            // enable takes effect.
            if (tanukiAnim.gameObject.activeSelf)
            {
                float colorValue = tanukiColorCurve.Evaluate(curveTime);
                Color color = new Color(colorValue, colorValue, colorValue, 1);
                for (int i = 0; i < spritesToFade.Length; i++)
                {
                    spritesToFade[i].color = color;
                }
            }
            if (curveTime <= 0)
            {
                npcDialogueTrigger.enabled = true;
            }
        }

        if (currentState == WallEyesState.peeking)
        {
            averageLeft = 0;
            for (int i = 0; i < leftDoorEyes.Length; i++)
            {
                averageLeft += leftDoorEyes[i].CurrentPupilOffset.x;
            }
            // An empty eye array divides by zero and gives NaN, which fails every comparison
            // below, so that door never moves.
            averageLeft /= leftDoorEyes.Length;
            // Left eyes looking left open the left door. The null-tween guard keeps a new slide
            // from starting while one is still moving.
            if (averageLeft <= -minEyesOffsetToMove && currentLeftDoorTween == null && leftDoorOpen == false)
            {
                AudioSingletonScript.Instance.PlayOneShot(soundDoorSlide, transform.position);
                KillCurrentTween(currentLeftDoorTween);
                // The duration scales with distance: from x = -0.1 to -0.3 with the default 0.01,
                // it is 0.2 * 0.01 = 0.002 seconds.
                currentLeftDoorTween = leftDoorObj.transform.DOLocalMoveX(-doorMaxOffset, Mathf.Abs(leftDoorObj.transform.localPosition.x - -doorMaxOffset) * doorMovementDuration).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    leftDoorOpen = true;
                    currentLeftDoorTween = null;
                });
            }
            else if (averageLeft >= minEyesOffsetToMove && currentLeftDoorTween == null && leftDoorOpen == true)
            {
                AudioSingletonScript.Instance.PlayOneShot(soundDoorSlide, transform.position);
                // Cleared before the close tween so the both-open check below cannot fire while
                // the door is shutting.
                leftDoorOpen = false;
                KillCurrentTween(currentLeftDoorTween);
                currentLeftDoorTween = leftDoorObj.transform.DOLocalMoveX(-doorMinOffset, Mathf.Abs(leftDoorObj.transform.localPosition.x - -doorMinOffset) * doorMovementDuration).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    currentLeftDoorTween = null;
                });
            }

            averageRight = 0;
            for (int i = 0; i < rightDoorEyes.Length; i++)
            {
                averageRight += rightDoorEyes[i].CurrentPupilOffset.x;
            }
            averageRight /= rightDoorEyes.Length;
            // Mirrors the left door: here the right door opens when the eyes look right, toward
            // positive x.
            if (averageRight >= minEyesOffsetToMove && currentRightDoorTween == null && rightDoorOpen == false)
            {
                AudioSingletonScript.Instance.PlayOneShot(soundDoorSlide, transform.position);
                KillCurrentTween(currentRightDoorTween);
                currentRightDoorTween = rightDoorObj.transform.DOLocalMoveX(doorMaxOffset, Mathf.Abs(rightDoorObj.transform.localPosition.x - doorMaxOffset) * doorMovementDuration).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    rightDoorOpen = true;
                    currentRightDoorTween = null;
                });
            }
            else if (averageRight <= -minEyesOffsetToMove && currentRightDoorTween == null && rightDoorOpen == true)
            {
                AudioSingletonScript.Instance.PlayOneShot(soundDoorSlide, transform.position);
                rightDoorOpen = false;
                KillCurrentTween(currentRightDoorTween);
                currentRightDoorTween = rightDoorObj.transform.DOLocalMoveX(doorMinOffset, Mathf.Abs(rightDoorObj.transform.localPosition.x - doorMinOffset) * doorMovementDuration).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    currentRightDoorTween = null;
                });
            }

            // Sampled every delayToCheckAverageForSound seconds rather than every frame. For
            // example, a last average of 0.00 and a new one of 0.02 differ by at least the default
            // 0.01, so the follow sound plays.
            if (Time.time >= lastAverageTime + delayToCheckAverageForSound)
            {
                float averageCombined = (averageLeft + averageRight) / 2;
                if(Mathf.Abs(averageCombined - lastAverage) >= minAverageOffsetForSound)
                {
                    AudioSingletonScript.Instance.PlayOneShot(soundFollow, transform.position);
                }
                lastAverage = averageCombined;
                lastAverageTime = Time.time;
            }

            // Runs only once, because the state leaves peeking inside this block.
            if(leftDoorOpen && rightDoorOpen)
            {
                AudioSingletonScript.Instance.PlayOneShot(soundAchievement, transform.position);
                // Any in-flight door tween is killed so the wider achievement slide is not
                // overridden by a remaining slide.
                KillCurrentTween(currentLeftDoorTween);
                currentLeftDoorTween = leftDoorObj.transform.DOLocalMoveX(-doorMaxOffset-doorAchievementAddedOffset, doorAchievementTweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    currentLeftDoorTween = null;
                });
                KillCurrentTween(currentRightDoorTween);
                currentRightDoorTween = rightDoorObj.transform.DOLocalMoveX(doorMaxOffset + doorAchievementAddedOffset, doorAchievementTweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    currentRightDoorTween = null;
                });
                for(int i = 0; i < leftDoorEyes.Length; i++)
                {
                    leftDoorEyes[i].EyePopOut();
                }
                for (int i = 0; i < rightDoorEyes.Length; i++)
                {
                    rightDoorEyes[i].EyePopOut();
                }
                tanukiAnim.gameObject.SetActive(true);
                for (int i = 0; i < spritesToFade.Length; i++)
                {
                    spritesToFade[i].color = Color.black;
                }
                // Restarts the backwards fade from black. npcDialogueTrigger is disabled until the
                // fade reaches 0.
                curveTime = tanukiColorCurve.keys[tanukiColorCurve.keys.Length - 1].time;
                npcDialogueTrigger.enabled = false;
                currentState = WallEyesState.tanuki;
                // The saved stage is empty, not tanuki, so a reload shows the solved doors without
                // repeating the reveal.
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcWallEyesState"] = ((int)WallEyesState.empty).ToString();
                GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_EYES");
                GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
                GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(achievementFreezeIntensityAndDuration.x, achievementFreezeIntensityAndDuration.y);
            }
        }
        base.Update();
    }

    public void SpawnNpcSphereIfPossible()
    {
        // Both parsed values must exist. npcTanukiState must be above 0, and the stored currency
        // must reach the player's summon cost.
        if(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcTanukiState") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"]) > 0 &&
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon)
        {
            // Only the first qualifying call summons; once any stage is saved, later calls do
            // nothing.
            if(!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcWallEyesState"))
            {
                inactiveNpcObj.SetActive(true);
                currentState = WallEyesState.summon_ball;
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcWallEyesState"] = ((int)currentState).ToString();
                // The currency key is removed rather than reduced, so any amount above the cost is
                // also spent.
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
                GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
            }
        }
    }

    public void ActivateNpc()
    {
        // Called from Start for every saved stage above summon_ball and from elsewhere for the
        // first activation. Only summon_ball advances the stage, and it also starts the fade that
        // later enables dialogue.
        if(currentState == WallEyesState.summon_ball)
        {
            currentState = WallEyesState.peeking;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcWallEyesState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
            curveTime = tanukiColorCurve.keys[tanukiColorCurve.keys.Length - 1].time;
        }
        else if (currentState == WallEyesState.peeking)
        {
            npcDialogueTrigger.enabled = true;
        }
        for (int i = 0; i < activeNpcObjs.Length; i++)
        {
            activeNpcObjs[i].SetActive(true);
        }
        float colorValue;
        // Puts the doors at the end positions of the achievement tween and sets the sprites to the
        // curve's start value, the colour the backwards fade ends on.
        if (currentState == WallEyesState.empty)
        {
            rightDoorObj.transform.localPosition = new Vector3(doorMaxOffset + doorAchievementAddedOffset, rightDoorObj.transform.localPosition.y, rightDoorObj.transform.localPosition.z);
            leftDoorObj.transform.localPosition = new Vector3(-doorMaxOffset - doorAchievementAddedOffset, leftDoorObj.transform.localPosition.y, leftDoorObj.transform.localPosition.z);
            colorValue = tanukiColorCurve.Evaluate(0);
        }
        else
        {
            // Any other stage uses the last key value, the colour the backwards fade starts from.
            colorValue = tanukiColorCurve.Evaluate(tanukiColorCurve.keys[tanukiColorCurve.keys.Length - 1].time);
        }
        Color color = new Color(colorValue, colorValue, colorValue, 1);
        for (int i = 0; i < spritesToFade.Length; i++)
        {
            spritesToFade[i].color = color;
        }
    }

    public override void EndCurrentDialogue()
    {
        GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true, false);
        this.inDialogue = false;
        NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();
        // Ending a dialogue early only closes the box. The tanuki leaves only once its whole
        // dialogue array has played.
        if (this.currentDialogueArrayHasEnded)
        {
            npcDialogueTrigger.enabled = false;
            if (InputHandler.CurrentInteractive == this)
            {
                InputHandler.CurrentInteractive = null;
            }
            this.CancelInvoke("AdjustInteractionInputPosition");
            if (this.playerInteractionInputTip != null && this.playerInteractionInputTip.gameObject.activeSelf == true)
            {
                this.playerInteractionInputTip.SetIsRegressingToTrue();
            }
            tanukiAnim.SetTrigger("laughTrigger");
            AudioSingletonScript.Instance.PlayOneShot(soundTanukiLaugh, tanukiAnim.transform.position);
            // The state becomes empty, so OnTriggerStay2D and OnTriggerExit2D stop handling the
            // player for this NPC.
            currentState = WallEyesState.empty;
        }
        // Reset on every call so the next dialogue starts with the flag cleared.
        this.currentDialogueArrayHasEnded = false;
    }

    public void SpawnSmoke()
    {
        tanukiSmokeObj.SetActive(true);
        AudioSingletonScript.Instance.PlayOneShot(soundTanukiSmoke, tanukiAnim.transform.position);
    }

    public void DeactivateTanukiSprite()
    {
        tanukiAnim.gameObject.SetActive(false);
    }

    public override void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            // The interaction prompt is claimed only in the tanuki stage, only once while the
            // player stays in range, and not while the player's borrowed-time effect is active.
            if(currentState == WallEyesState.tanuki && InputHandler.CurrentInteractive != this && !GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive)
            {
                InputHandler.CurrentInteractive = this;
                this.CallAdjustInteractionInputPosition();
            }
            //Kami comment controls
            else if (currentState == WallEyesState.peeking && kamiAlreadyCommented == false && kamiDialogueString != "")
            {
                kamiAlreadyCommented = true;
                FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
            }
        }
    }

    public override void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            // Only the tanuki stage holds the interaction, so no other stage has anything to
            // release on exit.
            if (currentState == WallEyesState.tanuki)
            {
                if (InputHandler.CurrentInteractive == this)
                {
                    InputHandler.CurrentInteractive = null;
                }
                this.CancelInvoke("AdjustInteractionInputPosition");
                if (this.playerInteractionInputTip != null && this.playerInteractionInputTip.gameObject.activeSelf == true)
                {
                    this.playerInteractionInputTip.SetIsRegressingToTrue();
                }
            }
        }
    }

    /// <summary>
    /// Tolerates null because the tween fields are cleared when their tweens complete.
    /// </summary>
    private void KillCurrentTween(Tween tween)
    {
        if(tween != null)
        {
            tween.Kill();
        }
    }
}
