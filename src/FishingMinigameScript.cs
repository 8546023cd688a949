/*
 * Runs a two-phase fishing minigame. In the waiting phase, a fish picked by weighted chance bites
 * after a random calm period and must be hooked with the fishing input before its prompt window
 * closes. In the catch phase, the player squeezes and moves a two-edged bar to keep a dashing fish
 * inside it until the fish's light shrinks to catch size. Update drives both as a state machine
 * over promptWasActivated and catchPhaseActive, with startTime as the shared timer, while
 * StartCatchPhase, EndCatchPhase and the self-repeating StartFishDash switch phases and move the
 * fish. A caught fish's entry in the '@'-separated persistent string that Awake reads is toggled,
 * the fish is flown to its lantern, and the slot is saved.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMODUnity;
using FMOD.Studio;
using UnityEngine.Rendering.Universal;
using UnityEngine.SocialPlatforms.Impl;
using System;
using static MenuButtonScript;

public class FishingMinigameScript : MonoBehaviour
{
    [SerializeField] private GameObject transformationSmokes;
    [SerializeField] private Transform fishBallStartPos;
    [SerializeField] private GameObject throwSplashEffects;
    [SerializeField] private GameObject promptEffects;
    [SerializeField] private Animator playerFishingAnimator;
    [SerializeField] private GameObject fishingCamera;

    [SerializeField] private GameObject catchPhaseObj;
    [SerializeField] private float catchOutOfScreenLocalHeight = 2.5f;
    [SerializeField] private float catchInsideScreenLocalHeight;
    [SerializeField] private float catchTweenDuration = 1f;

    [SerializeField] private float fishMinColorValue = 0.3f;

    /// <summary>
    /// Each index here is the same index as a position in the '@'-separated persistent string and
    /// in tanukiScript.lanternSpriteRenderers, so the three must stay aligned.
    /// </summary>
    [SerializeField] private Vector3[] totalFishArray;

    //[0] -> the minimum time in seconds for the player to press the Fishing Key before the Fish swtiches the fishingModifier from Prompt(5) to Calm(0).
    //[1] -> the fish "light" size at the start of the catch phase.
    //[2] -> how much that fish would have to be drawn based on its rarity compared to the sum of all fishes "Rarity".  The chance of catching a fish is calculated by dividing [2](Rarity) by the sum of all available fishes [2](Rarity).

    [SerializeField] private TanukiScript tanukiScript;
    [SerializeField] private GameObject fishParentObj;
    [SerializeField] private SpriteRenderer fishSpriteRenderer;
    [SerializeField] private Light2D fishLight;
    private float fishLightStartSize;
    [SerializeField] private AnimationCurve catchSizeLightReductionCurve;

    /// <summary>
    /// Half-width limit for the bar edges: the left edge counts as blocked at or below -this value
    /// and the right edge at or above +this value, and StartCatchPhase opens the bar to exactly
    /// these two positions.
    /// </summary>
    [SerializeField] private float catchObjChildrenMinPosition;
    [SerializeField] private GameObject catchObjChildMiddle;
    [SerializeField] private GameObject catchObjChildLeft;
    [SerializeField] private GameObject catchObjChildRight;

    [SerializeField] private Vector2 minAndMaxCalmDuration = new Vector2(2f, 13f);
    /// <summary>
    /// Indices into totalFishArray of fish that can still bite; filled in Awake, shrunk by each
    /// catch and cleared when the rest message fires.
    /// </summary>
    public List<int> availableFishList = new List<int>();

    [SerializeField] private float catchSizeReduceFishLightRate = 1f;

    [SerializeField] private float minFishLightSizeToCatch = 0.05f;

    /// <summary>
    /// Added to the fish's x only in its current dash direction before the escape test, so the fish
    /// loses sooner on its leading side and must go this far past the trailing edge to escape
    /// there.
    /// </summary>
    [SerializeField] private float fishEscapeAddedMargins = 0.1f;

    [SerializeField] private Vector2 fishMinAndMaxLocalPositionX = new Vector2(-1.6f, 1.6f);

    [SerializeField] private float catchObjVelocity = 5f;
    [SerializeField] private float catchObjChildrenExpandVelocity = 2f;
    [SerializeField] private float catchObjChildrenRetractVelocity = 1f;

    [SerializeField] private float minDistanceBetweenLeftAndRightObjs = 0.5f;
    [SerializeField] private float maxDistanceBetweenLeftAndRightObjs = 2f;

    [SerializeField] private Vector2 loseScreenShakeIntensityAndDuration = new Vector2(0.15f, 0.5f);
    [SerializeField] private FadeTextScript minigameInterfaceBackground;
    [SerializeField] private FadeTextScript minigameInterfaceFirstPhase;
    [SerializeField] private FadeTextScript minigameInterfaceSecondPhase;

    [SerializeField] private GameObject fishCaughtBall;
    [SerializeField] private float fishCaughBallUpAddedHeight = 4f;
    [SerializeField] private float fishCaughBallUpPosTweenDuration = 1f;
    [SerializeField] private float fishCaughBallAirWaitTime = 1f;
    [SerializeField] private float fishCaughBallLanternTweenSpeed = 1f;
    [SerializeField] private ParticleSystem[] fishCaughBallElementsToStop;

    [SerializeField] private GameObject fishCaughtWaterEffects;
    [SerializeField] private GameObject fishCaughtLanternEffects;

    [SerializeField] private Vector2 promptShakeIntensityAndDuration = new Vector2(0.05f, 0.2f);
    [SerializeField] private Vector2 caughtShakeIntensityAndDuration = new Vector2(0.15f, 0.6f);
    [SerializeField] private Vector2 lanternShakeIntensityAndDuration = new Vector2(0.1f, 0.3f);
    [SerializeField] private Vector2 achievementSlowDownIntensityAndDuration = new Vector2(0.3f, 0.8f);

    private float currentCatchSize;
    /// <summary>
    /// Recomputed every catch-phase frame from the edge positions before any input is applied.
    /// </summary>
    private bool leftCantMoveLeft;
    private bool rightCantMoveRight;
    /// <summary>
    /// Scratch vector reused for every position write, to avoid building a new one each time.
    /// </summary>
    Vector2 workVector;

    private int currentFishIndex;
    private Tween currentFishTween;
    public bool PlayerIsFishing { get; private set; }
    private Tween currentCatchTween;
    private bool catchPhaseActive;
    private float currentCalmDuration;
    private float startTime;
    /// <summary>
    /// The numeric values (calm 0 up to prompt 5) are what is written to the animator's
    /// "fishingModifier" integer.
    /// </summary>
    public enum PlayerFishingModifier { calm, releasing, pulling, lose, win, prompt }
    private bool promptWasActivated;
    private bool canQuit;

    [SerializeField] private float minFishDashDistance = 0.4f;
    [SerializeField] private float maxFishDashDistance = 2f;
    private float currentFishDashDistance;
    [SerializeField] private float fishBaseDashDurationMultiplier = 0.8f;

    private bool shouldExitGame;

    Color workColor;

    [SerializeField] private FMODUnity.EventReference soundRodThrow;
    [SerializeField] private FMODUnity.EventReference soundPrompt;
    [SerializeField] private FMODUnity.EventReference soundRodExit;
    [SerializeField] private FMODUnity.EventReference soundRodPulling;
    [SerializeField] private FMODUnity.EventReference soundFail;
    [SerializeField] private FMODUnity.EventReference soundSuccess;
    [SerializeField] private FMODUnity.EventReference soundMagicSmoke;
    [SerializeField] private FMODUnity.EventReference soundCatchPhase;
    [SerializeField] private FMODUnity.EventReference soundWaterLoop;
    private FMOD.Studio.EventInstance pullingEventInstance;
    private FMOD.Studio.EventInstance waterEventInstance;
    private FMOD.Studio.EventInstance catchingEventInstance;
    /// <summary>
    /// Counts catches since Awake and is reset only there; the rest dialogue fires when it equals
    /// sequentialFishForRestMessage exactly.
    /// </summary>
    private int sequentiallyCaughtFish;
    private int currentFishDashDirection;
    [SerializeField] private int sequentialFishForRestMessage = 3;

    /// <summary>
    /// Builds availableFishList from the persistent lantern string: each '@'-separated entry equal
    /// to "1" adds its position, so "0@1@1" gives [1, 2]. Unity runs Awake once per object, so
    /// later enables reuse the in-memory list.
    /// </summary>
    private void Awake()
    {
        availableFishList.Clear();
        string[] fishingStateArray = GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiLanternList"].Split('@');
        for (int i = 0; i < fishingStateArray.Length; i++)
        {
            if (fishingStateArray[i] == "1")
            {
                availableFishList.Add(i);
            }
        }
        sequentiallyCaughtFish = 0;
    }

    /// <summary>
    /// Resets the minigame for a new session each time the object is enabled. It shows the
    /// first-phase interface, hides the player at the fishing animator's position, and parks the
    /// catch panel inactive at the off-screen height so StartCatchPhase can slide it in.
    /// </summary>
    private void OnEnable()
    {
        FindObjectOfType<MusicManagerScript>().StopMusic(true);

        KamiDialogueManagerScript.kamiTextOnRightSide = false;
        minigameInterfaceBackground.gameObject.SetActive(true);
        minigameInterfaceFirstPhase.gameObject.SetActive(true);
        minigameInterfaceSecondPhase.gameObject.SetActive(false);

        // Quitting stays disabled until SetCanQuitTrue is called.
        canQuit = false;

        promptEffects.SetActive(false);
        fishCaughtWaterEffects.SetActive(false);
        fishCaughtLanternEffects.SetActive(false);
        fishCaughtBall.SetActive(false);
        ForceTransformationSmokes();
        tanukiScript.DeactivateTanukiSprite();
        shouldExitGame = false;
        GameMaster.playerStaticRef.HidePlayer();
        GameMaster.playerStaticRef.transform.position = playerFishingAnimator.transform.position;

        catchPhaseActive = false;
        catchPhaseObj.SetActive(false);
        catchPhaseObj.transform.localPosition = new Vector3(catchPhaseObj.transform.localPosition.x, catchOutOfScreenLocalHeight, catchPhaseObj.transform.localPosition.z);
		KamiDialogueManagerScript.instance.SpecificCommentary("BLUE_UNIQUE_FISH");
	}

    /// <summary>
    /// Creates the three looping FMOD instances (pulling, catch phase, water) once and attaches
    /// them to this object. Update, StartCatchPhase and EndCatchPhase start and stop these
    /// instances instead of creating new ones.
    /// </summary>
    private void Start()
    {
		pullingEventInstance = AudioSingletonScript.Instance.CreateEventInstance(soundRodPulling);
		FMODUnity.RuntimeManager.AttachInstanceToGameObject(pullingEventInstance, gameObject, false);

		catchingEventInstance = AudioSingletonScript.Instance.CreateEventInstance(soundCatchPhase);
		FMODUnity.RuntimeManager.AttachInstanceToGameObject(catchingEventInstance, gameObject, false);

		waterEventInstance = AudioSingletonScript.Instance.CreateEventInstance(soundWaterLoop);
		FMODUnity.RuntimeManager.AttachInstanceToGameObject(waterEventInstance, gameObject, false);
    }

    /// <summary>
    /// Deactivates the smoke object and reactivates it 0.01 seconds later through Invoke, so the
    /// effect restarts even if it was already active. The magic-smoke sound plays on reactivation.
    /// </summary>
    public void ForceTransformationSmokes()
    {
        transformationSmokes.SetActive(false);
        Invoke("ActivateTransformationSmokes", 0.01f);
    }

    public void ActivateTransformationSmokes()
    {
        AudioSingletonScript.Instance.PlayOneShot(soundMagicSmoke, transform.position);
        transformationSmokes.SetActive(true);
    }

    /// <summary>
    /// Each frame takes exactly one branch: the prompt window while promptWasActivated is set, else
    /// the waiting/quit logic while no catch phase runs, else the catch phase.
    /// </summary>
    private void Update()
    {
        if (promptWasActivated)
        {
            // The prompt window lasts the current fish's x value in seconds from startTime.
            // Missing it returns to calm with a freshly rolled calm duration and restarts the
            // timer.
            if (Time.time >= (startTime + totalFishArray[currentFishIndex].x))
            {
                playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.calm);
                promptWasActivated = false;
                currentCalmDuration = UnityEngine.Random.Range(minAndMaxCalmDuration.x, minAndMaxCalmDuration.y);
                startTime = Time.time;
            }
            else if (GameMaster.gameMasterStaticRef.InputHandler.FishingInput)
            {
                promptWasActivated = false;
                playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.releasing);
                // Hooking the fish moves straight into the catch phase; the animator shows
                // releasing until the first frame of input handling sets pulling or releasing
                // again.
                StartCatchPhase();
            }
        }
        else if (!catchPhaseActive)
        {
            // When the calm period runs out, a bite starts: sound, camera shake, prompt effects
            // and blink, then the prompt timer restarts and a fish is chosen.
            if (Time.time >= (startTime + currentCalmDuration))
            {
                AudioSingletonScript.Instance.PlayOneShot(soundPrompt, transform.position);
                GameMaster.gameMasterStaticRef.QueueShakeCamera(promptShakeIntensityAndDuration.x, promptShakeIntensityAndDuration.y);
                promptEffects.SetActive(true);
				GameMaster.playerStaticRef.PlayerBlink();
				promptWasActivated = true;
                startTime = Time.time;
                playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.prompt);
				
                // Weighted pick: each available fish's z, truncated to int, is summed. A roll in
                // [0, total) is then matched against running sums. For example, weights 5 and 3
                // give total 8: rolls 0–4 pick the first fish and 5–7 the second. If nothing
                // matches, currentFishIndex and fishLightStartSize keep their previous values.
                int totalFishes = 0;

                foreach (var available in availableFishList)
                {
                    totalFishes += (int)totalFishArray[available].z;
                }

                int randomChance = UnityEngine.Random.Range(0, totalFishes);
                int accumulatedFishes = 0;

                foreach (var available in availableFishList)
                {
                    accumulatedFishes += (int)totalFishArray[available].z;

                    if (randomChance < accumulatedFishes)
                    {
                        currentFishIndex = available;
                        // The chosen fish's y becomes the light radius the catch phase starts from
                        // and shrinks toward minFishLightSizeToCatch.
                        fishLightStartSize = totalFishArray[currentFishIndex].y;
                        break;
                    }
                }
            }
            else if (canQuit)
            {
                // With quitting allowed, the fishing input plays the lose animation and restarts
                // the timer without leaving. The jump input also sets shouldExitGame, so
                // CheckAndExitMinigame then ends the session.
                if (GameMaster.gameMasterStaticRef.InputHandler.FishingInput)
				{
					AudioSingletonScript.Instance.PlayOneShot(soundRodExit, transform.position);

					canQuit = false;
                    playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.lose);
                    startTime = Time.time;
                }
                else if (GameMaster.gameMasterStaticRef.InputHandler.JumpInput)
				{
					AudioSingletonScript.Instance.PlayOneShot(soundRodExit, transform.position);

					canQuit = false;
                    shouldExitGame = true;
                    playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.lose);
                }
            }
        }
        else
        {
            // Feeds catch progress to FMOD as 0 at the start radius up to 9 at the catch radius.
            // For example, start 2, catch size 0.05 and radius 1.025 give InverseLerp 0.5, so the
            // parameter is 4.5.
            AudioSingletonScript.Instance.SetGlobalParameterByName("tanuki_fishing", Mathf.Lerp(0, 9, Mathf.InverseLerp(fishLightStartSize, minFishLightSizeToCatch, fishLight.pointLightOuterRadius)));

			// Tests the radius written at the end of the previous frame, so a win registers one
			// frame after the bar reaches catch size.
			if (fishLight.pointLightOuterRadius <= minFishLightSizeToCatch)
            {
				AudioSingletonScript.Instance.PlayOneShot(soundSuccess, transform.position);

                GameMaster.gameMasterStaticRef.QueueShakeCamera(caughtShakeIntensityAndDuration.x, caughtShakeIntensityAndDuration.y);

				sequentiallyCaughtFish++;

				// EndCatchPhase must run before the ball tween below is assigned, because it kills
				// whatever currentFishTween holds; reversing the order would kill the ball's
				// flight.
				EndCatchPhase();
                playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.win);
                // The caught fish leaves the list, and its "1" in the persistent string is toggled
                // to "0", so a later Awake will not offer it again.
                availableFishList.Remove(currentFishIndex);
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiLanternList"] = ToggleState(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiLanternList"], currentFishIndex);

                // Catching the last available fish triggers the slow-down, the tanuki achievement
                // and the fixedLanterns state.
                if (availableFishList.Count <= 0)
                {
                    GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(achievementSlowDownIntensityAndDuration.x, achievementSlowDownIntensityAndDuration.y);
                    tanukiScript.AchievementAchieved();
                    GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_TANUKI");
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcTanukiState"] = ((int)NpcTanukiState.fixedLanterns).ToString();
                }
                else if (sequentiallyCaughtFish == sequentialFishForRestMessage)
                {
                    tanukiScript.SetCanRestDialogue();
                    availableFishList.Clear();
                }

                fishCaughtBall.transform.position = fishBallStartPos.position;
                fishCaughtBall.SetActive(true);

                for (int i = 0; i < fishCaughBallElementsToStop.Length; i++)
                {
                    fishCaughBallElementsToStop[i].Play();
                }

                fishCaughtWaterEffects.SetActive(true);

                // Two chained tweens fly the ball. It first rises by fishCaughBallUpAddedHeight;
                // then, after fishCaughBallAirWaitTime, it moves to the caught fish's lantern. The
                // second duration is distance times fishCaughBallLanternTweenSpeed, so 3 units at
                // 1 takes 3 seconds.
                currentFishTween = fishCaughtBall.transform.DOMoveY(fishCaughtBall.transform.position.y + fishCaughBallUpAddedHeight, fishCaughBallUpPosTweenDuration).SetEase(Ease.OutCubic).OnComplete(delegate ()
                {
                    currentFishTween = fishCaughtBall.transform.DOMove(tanukiScript.lanternSpriteRenderers[currentFishIndex].transform.position, Vector2.Distance(fishCaughtBall.transform.position, tanukiScript.lanternSpriteRenderers[currentFishIndex].transform.position) * fishCaughBallLanternTweenSpeed).SetEase(Ease.InCubic).SetDelay(fishCaughBallAirWaitTime).OnComplete(delegate ()
                    {
                        currentFishTween = null;
                        GameMaster.gameMasterStaticRef.QueueShakeCamera(lanternShakeIntensityAndDuration.x, lanternShakeIntensityAndDuration.y);
                        fishCaughtLanternEffects.transform.position = fishCaughtBall.transform.position;
                        fishCaughtLanternEffects.SetActive(true);

                        for (int i = 0; i < fishCaughBallElementsToStop.Length; i++)
                        {
                            fishCaughBallElementsToStop[i].Stop();
                        }

                        // Only after the ball lands is the lantern lit and the exit decision made;
                        // an empty list at that moment forces the exit.
                        tanukiScript.ChangeTargetLanternToLight(currentFishIndex);

                        if (availableFishList.Count <= 0)
                        {
                            shouldExitGame = true;
                        }

                        CheckAndExitMinigame();
                    });
                });

                // Runs immediately after the tweens are started, so the saved slot already holds
                // the toggled lantern string and any achievement state.
                GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
            }
            else if (fishParentObj.transform.localPosition.x + (fishEscapeAddedMargins * currentFishDashDirection) < catchObjChildLeft.transform.localPosition.x || fishParentObj.transform.localPosition.x + (fishEscapeAddedMargins * currentFishDashDirection) > catchObjChildRight.transform.localPosition.x)
            {
				AudioSingletonScript.Instance.PlayOneShot(soundFail, transform.position);
				EndCatchPhase();
                playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.lose);
                GameMaster.gameMasterStaticRef.QueueShakeCamera(loseScreenShakeIntensityAndDuration.x, loseScreenShakeIntensityAndDuration.y);
            }
            else
            {
                // These limit flags are read by both the expand branch and the sideways move
                // below.
                leftCantMoveLeft = catchObjChildLeft.transform.localPosition.x <= -catchObjChildrenMinPosition;
                rightCantMoveRight = catchObjChildRight.transform.localPosition.x >= catchObjChildrenMinPosition;
                int playerInput = GameMaster.gameMasterStaticRef.InputHandler.NormalizedInputX;
                bool canMoveMiddleTail = true;

                // Holding the fishing input narrows the bar only while it is wider than
                // minDistanceBetweenLeftAndRightObjs. Left input pulls only the right edge in at
                // double retract speed, right input pulls only the left edge, and no input closes
                // both edges at normal speed.
                if (GameMaster.gameMasterStaticRef.InputHandler.FishingInput)
                {
					// Checking the animator value first keeps the pulling loop from being
					// restarted every frame the input is held.
					if (playerFishingAnimator.GetInteger("fishingModifier") != (int)PlayerFishingModifier.pulling)
					{
                        pullingEventInstance.start();
                        playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.pulling);
                    }

					if (CheckIfLeftAndRightDistanceIsHigherThanMin())
                    {
                        if (playerInput == -1)
                        {
                            workVector.Set(catchObjChildRight.transform.localPosition.x - (catchObjChildrenRetractVelocity * 2) * Time.deltaTime, catchObjChildRight.transform.localPosition.y);
                            catchObjChildRight.transform.localPosition = workVector;
                        }
                        else if (playerInput == 1)
                        {
                            workVector.Set(catchObjChildLeft.transform.localPosition.x + (catchObjChildrenRetractVelocity * 2) * Time.deltaTime, catchObjChildLeft.transform.localPosition.y);
                            catchObjChildLeft.transform.localPosition = workVector;
                        }
                        else
                        {
                            workVector.Set(catchObjChildRight.transform.localPosition.x - catchObjChildrenRetractVelocity * Time.deltaTime, catchObjChildRight.transform.localPosition.y);
                            catchObjChildRight.transform.localPosition = workVector;
                            workVector.Set(catchObjChildLeft.transform.localPosition.x + catchObjChildrenRetractVelocity * Time.deltaTime, catchObjChildLeft.transform.localPosition.y);
                            catchObjChildLeft.transform.localPosition = workVector;
                        }
                    }
                }
                else
                {
					// Releasing widens the bar only while it is narrower than
					// maxDistanceBetweenLeftAndRightObjs. If one edge sits at its limit, only the
					// other edge grows, at double speed, and the sideways move is skipped this
					// frame.
					if (playerFishingAnimator.GetInteger("fishingModifier") != (int)PlayerFishingModifier.releasing)
					{
                        pullingEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                        playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.releasing);
                    }

					if (CheckIfLeftAndRightDistanceIsLowerThanMax())
                    {
                        if (leftCantMoveLeft)
                        {
                            workVector.Set(catchObjChildRight.transform.localPosition.x + (catchObjChildrenExpandVelocity * 2) * Time.deltaTime, catchObjChildRight.transform.localPosition.y);
                            catchObjChildRight.transform.localPosition = workVector;
                            canMoveMiddleTail = false;
                        }
                        else if (rightCantMoveRight)
                        {
                            workVector.Set(catchObjChildLeft.transform.localPosition.x - (catchObjChildrenExpandVelocity * 2) * Time.deltaTime, catchObjChildLeft.transform.localPosition.y);
                            catchObjChildLeft.transform.localPosition = workVector;
                            canMoveMiddleTail = false;
                        }
                        else
                        {
                            workVector.Set(catchObjChildRight.transform.localPosition.x + catchObjChildrenExpandVelocity * Time.deltaTime, catchObjChildRight.transform.localPosition.y);
                            catchObjChildRight.transform.localPosition = workVector;
                            workVector.Set(catchObjChildLeft.transform.localPosition.x - catchObjChildrenExpandVelocity * Time.deltaTime, catchObjChildLeft.transform.localPosition.y);
                            catchObjChildLeft.transform.localPosition = workVector;
                        }
                    }
                }

                // Slides both edges together by catchObjVelocity times the input, but only when
                // the bar is not pushing into the limit on that side.
                if (canMoveMiddleTail)
                {
                    if (playerInput == -1 && !leftCantMoveLeft || playerInput == 1 && !rightCantMoveRight)
                    {
                        workVector.Set(catchObjChildRight.transform.localPosition.x + catchObjVelocity * GameMaster.gameMasterStaticRef.InputHandler.NormalizedInputX * Time.deltaTime, catchObjChildRight.transform.localPosition.y);
                        catchObjChildRight.transform.localPosition = workVector;
                        workVector.Set(catchObjChildLeft.transform.localPosition.x + catchObjVelocity * GameMaster.gameMasterStaticRef.InputHandler.NormalizedInputX * Time.deltaTime, catchObjChildLeft.transform.localPosition.y);
                        catchObjChildLeft.transform.localPosition = workVector;
                    }
                }

                // The middle piece is kept centred between the two edges.
                workVector.Set((catchObjChildLeft.transform.localPosition.x + catchObjChildRight.transform.localPosition.x) * 0.5f, catchObjChildMiddle.transform.localPosition.y);
                catchObjChildMiddle.transform.localPosition = workVector;

                currentCatchSize = Mathf.Abs(catchObjChildLeft.transform.localPosition.x - catchObjChildRight.transform.localPosition.x);
                // Width maps to light radius. InverseLerp(max, min, width) is 0 at full width and
                // 1 at the narrowest, and the curve value times catchSizeReduceFishLightRate is
                // subtracted from the start size. For example, start 2, rate 1, a linear curve,
                // max 2, min 0.5 and width 1.25 give 1.5. A win needs curve·rate to reach start
                // minus minFishLightSizeToCatch.
                fishLight.pointLightOuterRadius = fishLightStartSize - (catchSizeLightReductionCurve.Evaluate(Mathf.InverseLerp(maxDistanceBetweenLeftAndRightObjs, minDistanceBetweenLeftAndRightObjs, currentCatchSize)) * catchSizeReduceFishLightRate);
                // Greys the fish as its light shrinks, from 1 at the start radius to
                // fishMinColorValue at radius 0. Start 2 with radius 1 gives 0.65.
                float currentFishColorLerpValue = Mathf.Lerp(1, fishMinColorValue, Mathf.InverseLerp(fishLightStartSize, 0, fishLight.pointLightOuterRadius));

                workColor.r = currentFishColorLerpValue;
                workColor.g = currentFishColorLerpValue;
                workColor.b = currentFishColorLerpValue;
                workColor.a = 1;
                fishSpriteRenderer.color = workColor; 
            }
        }
    }

    /// <summary>
    /// One fish dash. It picks a length, a direction and a clamped target, then tweens there and
    /// calls itself on completion, so dashes continue until the tween is killed or this object is
    /// inactive.
    /// </summary>
    private void StartFishDash()
    {
        if (gameObject.activeSelf)
        {
            // A long dash lowers the cap for the next one: with min 0.4, max 2 and a previous dash
            // of 1.0, the next length is drawn from [0.4, 1.4]. StartCatchPhase resets the
            // previous value to the minimum so the first dash uses the full range.
            currentFishDashDistance = UnityEngine.Random.Range(minFishDashDistance, maxFishDashDistance - (currentFishDashDistance - minFishDashDistance));
            int multiplyDirection;

            if (UnityEngine.Random.Range(0,2) == 1)
            {
                multiplyDirection = currentFishDashDirection * -1;
            }
            else
            {
                multiplyDirection = currentFishDashDirection;
            }

            float distanceWithPositiveDirection = fishParentObj.transform.localPosition.x + (currentFishDashDistance * multiplyDirection);

            // The direction flips at random half the time. It is also reversed if clamping to
            // fishMinAndMaxLocalPositionX would leave a move shorter than minFishDashDistance,
            // which turns the fish away from a wall it is pressed against.
            if (Mathf.Abs(fishParentObj.transform.localPosition.x - Mathf.Clamp(distanceWithPositiveDirection, fishMinAndMaxLocalPositionX.x, fishMinAndMaxLocalPositionX.y)) < minFishDashDistance)
            {
                multiplyDirection *= -1;
            }

            // The sprite is flipped only when the direction actually changes, keeping flipX in
            // step with currentFishDashDirection.
            if (multiplyDirection != currentFishDashDirection)
            {
                currentFishDashDirection = multiplyDirection;
                fishSpriteRenderer.flipX = !fishSpriteRenderer.flipX;
            }

            distanceWithPositiveDirection = fishParentObj.transform.localPosition.x + (currentFishDashDistance * multiplyDirection);
            distanceWithPositiveDirection = Mathf.Clamp(distanceWithPositiveDirection, fishMinAndMaxLocalPositionX.x, fishMinAndMaxLocalPositionX.y);
            // The stored distance is the clamped one, so the next call's range and this tween's
            // duration use the real travel. For example, 1.2 units at multiplier 0.8 takes 0.96
            // seconds.
            currentFishDashDistance = Mathf.Abs(fishParentObj.transform.localPosition.x - distanceWithPositiveDirection);

            float durationOfTween = currentFishDashDistance * fishBaseDashDurationMultiplier;

            if (currentFishTween != null)
            {
                currentFishTween.Kill();
                currentFishTween = null;
            }

            currentFishTween = fishParentObj.transform.DOLocalMoveX(distanceWithPositiveDirection, durationOfTween).SetEase(Ease.InOutSine).OnComplete(delegate ()
            {
                StartFishDash();
            });
        }
    }

    /// <summary>
    /// True while the edges are closer than the maximum width, which gates widening.
    /// </summary>
    private bool CheckIfLeftAndRightDistanceIsLowerThanMax()
    {
        return Mathf.Abs(catchObjChildLeft.transform.localPosition.x - catchObjChildRight.transform.localPosition.x) < maxDistanceBetweenLeftAndRightObjs;
    }

    /// <summary>
    /// True while the edges are farther apart than the minimum width, which gates narrowing.
    /// </summary>
    private bool CheckIfLeftAndRightDistanceIsHigherThanMin()
    {
        return Mathf.Abs(catchObjChildLeft.transform.localPosition.x - catchObjChildRight.transform.localPosition.x) > minDistanceBetweenLeftAndRightObjs;
    }

    /// <summary>
    /// Leaves the catch phase on both win and loss. It stops music and the three loops and swaps
    /// the interface back. It kills the fish dash and restarts startTime, so the waiting branch
    /// counts the current calm duration from now. Finally it slides the panel off screen and
    /// deactivates it when the slide completes.
    /// </summary>
    private void EndCatchPhase()
    {
		FindObjectOfType<MusicManagerScript>().StopMusic();

		pullingEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		catchingEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        waterEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

		minigameInterfaceSecondPhase.SetIsRegressingToTrue();
        minigameInterfaceFirstPhase.gameObject.SetActive(true);

		if (currentFishTween != null)
        {
            currentFishTween.Kill();
            currentFishTween = null;
        }

        startTime = Time.time;
        catchPhaseActive = false;

        if (currentCatchTween != null)
        {
            currentCatchTween.Kill();
            currentCatchTween = null;
        }

        currentCatchTween = catchPhaseObj.transform.DOLocalMoveY(catchOutOfScreenLocalHeight, catchTweenDuration).SetEase(Ease.OutSine).OnComplete(delegate
        {
            currentCatchTween = null;
            catchPhaseObj.SetActive(false);
        });
    }

    /// <summary>
    /// Enters the catch phase. It starts the minigame music and loops, swaps the interface, and
    /// slides the panel in. The bar edges are opened to ±catchObjChildrenMinPosition, the fish is
    /// reset to direction 1 unflipped with its light at the start size, and it is placed at a
    /// random x in range before the dash loop begins.
    /// </summary>
    private void StartCatchPhase()
    {
        FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.minigameMusic, true);

		catchingEventInstance.start();
        waterEventInstance.start();

		minigameInterfaceFirstPhase.SetIsRegressingToTrue();
        minigameInterfaceSecondPhase.gameObject.SetActive(true);
        currentFishDashDistance = minFishDashDistance;
        canQuit = false;
        catchPhaseActive = true;
        catchPhaseObj.SetActive(true);

        // Any running panel slide, such as EndCatchPhase's slide-out, is killed first so the two
        // slides don't fight over the panel.
        if (currentCatchTween != null)
        {
            currentCatchTween.Kill();
            currentCatchTween = null;
        }

        currentCatchTween = catchPhaseObj.transform.DOLocalMoveY(catchInsideScreenLocalHeight, catchTweenDuration).SetEase(Ease.OutSine).OnComplete(delegate
        {
            currentCatchTween = null;
        });

        workVector.Set(catchObjChildrenMinPosition, catchObjChildRight.transform.localPosition.y);
        catchObjChildRight.transform.localPosition = workVector;
        workVector.Set(-catchObjChildrenMinPosition, catchObjChildRight.transform.localPosition.y);
        catchObjChildLeft.transform.localPosition = workVector;
        fishSpriteRenderer.flipX = false;
        currentFishDashDirection = 1;

        if (currentFishTween != null)
        {
            currentFishTween.Kill();
            currentFishTween = null;
        }

		if (fishLightStartSize >= 1.89f)
		{
			KamiDialogueManagerScript.instance.SpecificCommentary("ORANGE_UNIQUE_FISH");
		}

		fishLight.pointLightOuterRadius = fishLightStartSize;

        workVector.Set(UnityEngine.Random.Range(fishMinAndMaxLocalPositionX.x, fishMinAndMaxLocalPositionX.y), fishParentObj.transform.localPosition.y);
        fishParentObj.transform.localPosition = workVector;

        StartFishDash();
    }

    /// <summary>
    /// Begins a session only if one is not already running. The start sound plays either way. With
    /// fish available, it enables the fishing camera, turns the player to face the other way if
    /// FacingDirection is 1, starts a calm period, and turns gameplay inputs off.
    /// </summary>
    public void StartFishingMinigame()
    {
        if (!PlayerIsFishing)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.minigame_Start, transform.position);

            if (availableFishList.Count > 0)
            {
                PlayerIsFishing = true;
                fishingCamera.SetActive(true);

                if (GameMaster.playerStaticRef.FacingDirection == 1)
                {
                    GameMaster.playerStaticRef.Flip();
                }

                playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.calm);
                currentCalmDuration = UnityEngine.Random.Range(minAndMaxCalmDuration.x, minAndMaxCalmDuration.y);
                startTime = Time.time;
                GameMaster.GameplayInputsAreActive = false;
                GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition();

            }
            else
            {
                EndFishingMinigame();
            }
        }
    }

    /// <summary>
    /// With shouldExitGame set, this ends the session; otherwise it returns the animator to calm
    /// for the next wait.
    /// </summary>
    public void CheckAndExitMinigame()
    {
        if (shouldExitGame)
        {
            EndFishingMinigame();
        }
        else
        {
            playerFishingAnimator.SetInteger("fishingModifier", (int)PlayerFishingModifier.calm);
        }
    }

    /// <summary>
    /// Ends a running session. It switches to hub music, fades all three interface parts, and
    /// replays the smoke. A pending splash activation is cancelled. The player is shown, and this
    /// object disabled, through CallShowPlayer 0.01 seconds later.
    /// </summary>
    public void EndFishingMinigame()
    {
        if (PlayerIsFishing)
        {
			FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.hubMusic, true);

			KamiDialogueManagerScript.kamiTextOnRightSide = true;
            minigameInterfaceBackground.SetIsRegressingToTrue();
            minigameInterfaceFirstPhase.SetIsRegressingToTrue();
            minigameInterfaceSecondPhase.SetIsRegressingToTrue();

            ForceTransformationSmokes();
            Invoke("CallShowPlayer", 0.01f);
            throwSplashEffects.SetActive(false);
            CancelInvoke("ActivateSplashEffects");

            PlayerIsFishing = false;
            fishingCamera.SetActive(false);
			tanukiScript.FishingHasEnded();

			GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);
        }
    }

    /// <summary>
    /// Restores the tanuki sprite and the player, then deactivates this object, so the next
    /// activation runs OnEnable again.
    /// </summary>
    void CallShowPlayer()
    {
        tanukiScript.ActivateTanukiSprite();
        GameMaster.playerStaticRef.ShowPlayer();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Enables the quit inputs checked in Update's waiting branch.
    /// </summary>
    public void SetCanQuitTrue()
    {
        canQuit = true;
    }

    /// <summary>
    /// Flips the entry at index between "1" and any other value (which becomes "1") and rejoins the
    /// entries with '@'. For example, "1@0@1" at index 2 becomes "1@0@0". An out-of-range index
    /// returns the entries rejoined unchanged.
    /// </summary>
    string ToggleState(string input, int index)
    {
        string[] values = input.Split('@');

        if (index >= 0 && index < values.Length)
        {
            values[index] = values[index] == "1" ? "0" : "1";
        }
        return string.Join("@", values);
    }

    public void DeactivateFishBall()
    {
        fishCaughtBall.SetActive(false);
    }

    /// <summary>
    /// Restarts the splash effect with the same off-then-on-after-0.01-seconds pattern as the
    /// smoke. EndFishingMinigame cancels the pending reactivation.
    /// </summary>
    public void ThrowSplashEffects()
    {
        throwSplashEffects.SetActive(false);
        Invoke("ActivateSplashEffects", 0.01f);
    }

    public void ActivateSplashEffects()
    {
        throwSplashEffects.SetActive(true);
    }

	public void RodThrowSound()
	{
		AudioSingletonScript.Instance.PlayOneShot(soundRodThrow, transform.position);
	}
}
