/*
 * Acts as the per-scene controller of a Unity boss-fight game. Awake puts shared static state back
 * to its starting values, and Start applies saved settings and picks the boss fight level. Each
 * Update then applies the requested input action map, advances the real-time run clock, handles
 * pausing and drives gamepad rumble. Run progress lives in DataSingleton and is moved to and from
 * the GameData string dictionaries as '@'-joined lists by LoadCurrentSlotData and
 * SaveCurrentSlotData. TriggerBossDeath and PlayerDefeat followed by InvokePlayerDefeatEvent
 * update retries, Steam stats, achievements and run history before a guarded async scene load.
 * Other scripts reach the instance through gameMasterStaticRef and the static flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem.Users;
using DG.Tweening;
using Steamworks;
using System.IO;
using UnityEngine.Events;
using UnityEngine.Rendering;
using System;
using UnityEngine.Rendering.Universal;
using Cinemachine;
using System.Linq;
using System.Text.RegularExpressions;

public class GameMaster : MonoBehaviour
{
    //===================================================
    [SerializeField] private ControllerMissingWarning controllerMissingWarning;
    /// <summary>
    /// Global post-processing volume. ChangeContrastIntensityTo and ChangeVignetteIntensityTo read
    /// its ColorAdjustments and Vignette overrides, and both do nothing while it is unset.
    /// </summary>
    [SerializeField] private Volume globalVolumeProfile;
    /// <summary>
    /// Receives the formatted run time on each Update while ShouldUpdateClockDisplay is true.
    /// </summary>
    [SerializeField] private TextMeshProUGUI clockText;
    /// <summary>
    /// Activated by PlayerDefeat. FadeBlackPanel fires the "trigger" parameter on the Animator
    /// found in its children.
    /// </summary>
    [SerializeField] public GameObject playerDeathBlackPanel;
    /// <summary>
    /// Forced active in Awake so each scene opens covered; this class never deactivates it.
    /// </summary>
    [SerializeField] public GameObject sceneEntryBlackPanel;
    [SerializeField] public GameObject beforeFoxCamera;
    [SerializeField] public GameObject foxCamera;
    /// <summary>
    /// Alpha is set to 0 or 1 by UpdateClockAlphaValue, following ShouldDisplayClock.
    /// </summary>
    [SerializeField] private CanvasGroup clockCanvasGroup;
    /// <summary>
    /// Slides on anchored X between 0 when shown and -770 when hidden.
    /// MovePlayerHealthAndEnergyToPosition and PetalsActivationHudChange both move it and share
    /// healthBarTween, so a call to either cancels the other's running slide.
    /// </summary>
    [SerializeField] private RectTransform playerHealthAndEnergyRect;
    /// <summary>
    /// Slides on anchored Y between -422 when shown and -560 when hidden.
    /// </summary>
    [SerializeField] private RectTransform bossHealthBarRect;
    /// <summary>
    /// Slides on anchored X between 505 when shown and 1220 when hidden.
    /// </summary>
    [SerializeField] private RectTransform clockRect;
    //===================================================
    [SerializeField] public float bossBarDelayToReduceSecondaryFill;
    [SerializeField] public float bossBarTimeToReduceSecondaryFill = 0f;
    /// <summary>
    /// Spawned, together with the charging particles, at the death position as soon as
    /// TriggerBossDeath runs for a boss other than the final one.
    /// </summary>
    [SerializeField] private GameObject bossDeathAfterImage;
    [SerializeField] private GameObject bossDeathChargingParticles;
    /// <summary>
    /// Spawned by InstantiateBossDeathEffects after BossDeathDelayForExplosion has passed.
    /// </summary>
    [SerializeField] public GameObject bossDeathExplosionPrefab;
    /// <summary>
    /// Spawned 1.5 s after the explosion while the victory count has not been reached.
    /// </summary>
    [SerializeField] private GameObject bossEnergyBallPrefab;
    /// <summary>
    /// Death position stored by TriggerBossDeath. The Invoke callbacks take no arguments, so they
    /// read it here to spawn at the same point.
    /// </summary>
    private Vector2 deathEffectsPos;
    /// <summary>
    /// Frame-rate choices indexed by the saved "targetFramerate" setting; -1 is Unity's value for
    /// the platform default rate. LoadGameSettings clamps the index to 0..4, so a saved 7 selects
    /// 144.
    /// </summary>
    private int[] framerateArray = new int[5] { -1, 30, 60, 120, 144 };
    //===================================================
    public Button buttonFirstSelectedOnPause;
    /// <summary>
    /// Invoked by InvokePlayerFinalVictoryEvent once the last boss of a winning run falls.
    /// </summary>
    public UnityEvent playerFinalVictoryEvent;
    
    //Pause/Frames/Screenshake
    public static float defaultInGameTimeScale;
    /// <summary>
    /// Set by Pause and cleared by Resume and Start. Rumble and slowdown handling in Update both
    /// check it.
    /// </summary>
    public static bool gameIsPaused = false;
    /// <summary>
    /// Gate for the pause input. It is cleared on Awake, boss death, defeat, final victory and
    /// scene loads, and this class opens it only through SetGameCanBePausedTo.
    /// </summary>
    public static bool gameCanBePaused = false;
    //===================================================
    private RebindManager rebindManager;
    public GameObject pauseMenuUI;
    /// <summary>
    /// Cinemachine camera that PlayerDefeat enables after setting its framing offset Y to 1.5.
    /// </summary>
    public GameObject deathCamera;
    /// <summary>
    /// Canvas group of the in-game HUD. Setting its alpha hides the whole HUD on pause, defeat and
    /// final victory.
    /// </summary>
    public CanvasGroup inGameHUDcg;
    /// <summary>
    /// Shared Player reference. Awake reassigns it only when it finds an active Player, so a scene
    /// without one keeps the value from the previous scene.
    /// </summary>
    public static Player playerStaticRef = null;
    /// <summary>
    /// Set to the newest GameMaster in Awake; static methods and other scripts go through it.
    /// </summary>
    public static GameMaster gameMasterStaticRef;
    
    System.TimeSpan clockTimeSpan;
    /// <summary>
    /// True from SlowGameTimeScaleForDuration until ResetTimeScaleSlow. While it is set, Update
    /// checks each frame whether the slowdown has ended.
    /// </summary>
    private bool gameTimeScaleIsSlowed = false;
    public static bool isInGame;
    /// <summary>
    /// Guard set by GenericLoadSceneLogic so only the first load request in a scene starts a
    /// coroutine. Only Awake in the next scene clears it.
    /// </summary>
    private bool loadingScene = false;
    /// <summary>
    /// Makes QuitGame run its Steam shutdown and Application.Quit only once.
    /// </summary>
    private bool isExitingGame = false;
    /// <summary>
    /// Handles to running DOTween tweens, one per animated element. Each is killed before a new
    /// tween on the same element starts and clears itself on completion.
    /// </summary>
    private Tween healthBarTween;
    private Tween bossBarTween;
    private Tween clockTween;
    private Tween currentVignetteTween;

    private float currentShakeIntensity;
    private float currentShakeDuration;
    /// <summary>
    /// Length, in real seconds, of the current slowdown.
    /// </summary>
    private float freezeGameCounter;
    /// <summary>
    /// Time.realtimeSinceStartup when the slowdown began, so the slowdown ends on real time even at
    /// time scale 0.
    /// </summary>
    private float slowTimeStart;
    /// <summary>
    /// Real-time origin of the run clock, so ClockTime equals realtimeSinceStartup minus this
    /// value. ResumeClockTimer moves it back by ClockTime, so the count continues instead of
    /// restarting.
    /// </summary>
    private float clockStartTime;
    /// <summary>
    /// Start and Resume read it to choose a HUD alpha of 1 or 0; Awake sets it true.
    /// </summary>
    public bool shouldDisplayIngameHud;
    /// <summary>
    /// While true, every QueueShakeCamera overload ignores requests. PlayerDefeat sets it right
    /// after queueing the death shake.
    /// </summary>
    public static bool ScreenShakeLock { get; set; } = false;
    //Time management
    private float currentRunningTimeScale { get; set; }
    /// <summary>
    /// True between ResumeClockTimer and StopClockTimer.
    /// </summary>
    public static bool ClockRunning { get; private set; }
    /// <summary>
    /// Applied to Application.targetFrameRate by UpdateActualFramerate in game scenes; menu scenes
    /// use a fixed 60 instead.
    /// </summary>
    public static int FramerateInGame { get; set; }
    public static bool ShouldDisplayClock { get; set; } = false;
    public static bool ShouldSkipIntro { get; set; } = false;
    /// <summary>
    /// Lets Update redraw clockText. Start sets it in game scenes, and boss death and player defeat
    /// clear it.
    /// </summary>
    public static bool ShouldUpdateClockDisplay { get; set; } = false;
    public static bool RedMarkOnPlayerIsActive { get; set; }
    public static bool RedMarkOnEnemyIsActive { get; set; }
    public static bool IsFightingBoss { get; set; }
    public static bool BossCanDie { get; set; }
    /// <summary>
    /// The pause input counts only while this is true; Start clears it.
    /// </summary>
    public static bool GameplayInputsAreActive { get; set; }

    public static bool InvencibilityMode { get; set; }
    public static bool EnemyDownwardsHitOnPlayer { get; set; }
    /// <summary>
    /// Transforms that enemies aim at; ReturnDistanceBetweenEnemyTargetAnd reads only the first
    /// element. Awake creates the list the first time and empties it in every later scene.
    /// </summary>
    public static List<Transform> CurrentTargetForEnemiesList { get; set; }
    public static Collider2D CurrentOpposingCollider { get; set; }
    public PlayerInput PlayerInput { get; private set; }
    public string TimePlayingString { get; private set; }
    public float ClockTime { get; private set; }
    /// <summary>
    /// Requested action map. Update performs the real switch, and only while PlayerInput is
    /// enabled, so several requests in one frame end in a single switch to the last one.
    /// </summary>
    bool actionMapShouldBeGameplay;
    public InputHandler InputHandler { get; private set; }
    public SaveScript SaveScript { get; private set; }
    public GameData GameData { get; private set; }

    /// <summary>
    /// Unscaled time until which InputBlocked returns true. It is set 0.05 s ahead after each real
    /// map switch.
    /// </summary>
    private float inputCooldownUntil = 0f;
    // Gamepad Rumble

    private float gamepadRumbleCounter;
    /// <summary>
    /// Full duration of the current rumble; the linear pattern interpolates from it down to 0.
    /// </summary>
    private float gamepadRumbleTotalDuration;
    /// <summary>
    /// Priority of the running rumble. A new request needs an equal or higher value, and stopping
    /// resets it to 0.
    /// </summary>
    private int currentGamepadRumblePriority;
    /// <summary>
    /// Intensity sent to the motors: fixed for Constant and Pulses, recomputed each frame for
    /// Linear.
    /// </summary>
    private Vector2 currentGamepadRumbleIntensityVector = new Vector2(0f, 0f);
    /// <summary>
    /// Cleared when the game pauses while the counter is still positive. Update uses that state to
    /// resume haptics on the first unpaused frame.
    /// </summary>
    public bool gamepadIsRumbling = false;
    /// <summary>
    /// Pulse timing: motors on for the pulse duration, then off for the interval, alternating until
    /// the counter runs out.
    /// </summary>
    private float currentGamepadRumblePulseInterval;
    private float currentGamepadRumblePulseDuration;
    /// <summary>
    /// Time.time at which the current on or off phase began.
    /// </summary>
    private float lastRumblePulseStartTime;
    private float rumblePulseTime;
    private bool rumblePulseIsOn;
    /// <summary>
    /// Linear start and end intensities, both already scaled by the rumble intensity setting.
    /// </summary>
    private Vector2 rumbleLinearStartIntensityVector;
    private Vector2 rumbleLinearFinalIntensityVector;

    public RumblePattern CurrentRumblePattern { get; private set; }
    /// <summary>
    /// Rumble shapes that Update plays: a fixed intensity, an intensity interpolated from start to
    /// end over the duration, or on/off pulses.
    /// </summary>
    public enum RumblePattern { Constant, Linear, Pulses }
    /// <summary>
    /// Layer numbers, the ones the boss scripts that the Taira ones mirror hard-code.
    /// </summary>
    public enum Layers { GroundLayer = 8, CharacterLayer = 10, MinibossLayer = 20 }
    // Shake priorities passed to QueueShakeCamera's int priority.
    public static class ShakeImportance { public const int Medium = 1; }
    public static class ShakeCameraPriority { public const int Enemy = 1; }
    public enum SoundCategory { SFX = 1 }
    
    /// <summary>
    /// allowSceneTransition: while false, LoadAsyncScene leaves a loaded scene waiting at 90% until
    /// it becomes true. The load methods set it, and DemoLoadScene always sets it true.
    /// </summary>
    [Header("SceneTransition")]
    public static bool allowSceneTransition = false;
    /// <summary>
    /// Handle of the async load started by LoadAsyncScene. Activation stays held until
    /// LoadAsyncScene releases it.
    /// </summary>
    public AsyncOperation sceneLoadOperation;
    /// <summary>
    /// Delay in seconds between the charging effects and the explosion at boss death.
    /// </summary>
    [field: SerializeField] public float BossDeathDelayForExplosion { get; private set; } = 0.05f;

    [SerializeField] public Vector2 bossDeathLv10BallPosition = new Vector2(20f, 3f);
    [SerializeField] public float bossDeathLv10FloatingHeadSpawnHeight = 0.83f;
    /// <summary>
    /// Overrides fetched from the volume profile by the contrast and vignette methods. vignette is
    /// also captured by the vignette tween's getter and setter.
    /// </summary>
    private ColorAdjustments colorAdjustments;
    private Vignette vignette;

    /// <summary>
    /// Runs before Start in each scene. Because statics survive scene loads, it resets the shared
    /// flags, shake state and targets left by the previous scene.
    /// </summary>
    private void Awake()
    {
        if (sceneEntryBlackPanel != null)
        {
            sceneEntryBlackPanel.SetActive(true);
        }

        // The list is created the first time and emptied in later scenes, so the same instance
        // stays in use.
        if (CurrentTargetForEnemiesList == null)
        {
            CurrentTargetForEnemiesList = new List<Transform>();
        }
        else
        {
            CurrentTargetForEnemiesList.Clear();
        }
        // InputHandler and PlayerInput must sit on this same GameObject. Input is activated with
        // automatic control-scheme switching turned off.
        InputHandler = GetComponent<InputHandler>();
        PlayerInput = GetComponent<PlayerInput>();
        PlayerInput.ActivateInput();
        PlayerInput.neverAutoSwitchControlSchemes = true;

        // Save data comes from the DataSingleton object; GameData caches SaveScript.GameData for
        // the load and save methods.
        SaveScript = DataSingleton.Instance.GetComponent<SaveScript>();
        GameData = SaveScript.GameData;

        gameMasterStaticRef = this;

        // Only an active Player passes this check; the include-inactive search then picks the
        // reference.
        if (FindObjectOfType<Player>() != null)
        {
            playerStaticRef = FindObjectOfType<Player>(true);
        }

        rebindManager = FindObjectOfType<RebindManager>();

        // In a new scene currentRunningTimeScale starts at 0, so this call updates it only when
        // the static default is also 0. The next line aligns the two in every case.
        ChangeDefaultInGameTimeScaleTo(1f);
        currentRunningTimeScale = defaultInGameTimeScale;

        // Clears the red execution mark state left over from the previous scene.
        BossRedExecutionMarkScript.currentExecutionDamageable = null;
        BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.none;

        VirtualCameraScript.IsShaking = false;
        ScreenShakeLock = false;

        gameCanBePaused = false;
        RedMarkOnEnemyIsActive = false;
        RedMarkOnPlayerIsActive = false;

        BossCanDie = false;
        IsFightingBoss = false;
        EnemyDownwardsHitOnPlayer = false;

        // The clock starts at 0; Start copies the saved clock back in game scenes.
        ClockTime = 0f;

        gamepadIsRumbling = false;
        loadingScene = false;
        shouldDisplayIngameHud = true;
        StopClockTimer();

        // Hides the cursor and keeps it confined to the window.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Confined;

        VirtualCameraScript.LerpShakeIntensityOverDuration = false;
        // A priority of -1000 lets the first shake request of the scene through.
        VirtualCameraScript.CurrentShakePriority = -1000;
        VirtualCameraScript.UnscaledTimeShake = false;
    }

    /// <summary>
    /// Runs after every Awake and branches on the active scene name. Names containing "Menu" reset
    /// the run and request the UI map; any other scene restores the clock, picks the boss level and
    /// requests the Gameplay map.
    /// </summary>
    void Start()
    {
        // Points the UI input module at PlayerInput's action asset, so UI navigation uses the same
        // actions, including any saved rebinds.
        InputSystemUIInputModule FindObjectOfType = UnityEngine.Object.FindObjectOfType<InputSystemUIInputModule>();
        FindObjectOfType.actionsAsset = PlayerInput.actions;

        AudioSingletonScript.Instance.SetGlobalParameterByName(AudioSingletonScript.Instance.playerHurtGainParameterString, 1f);

        // Settings must load before FramerateInGame, ShouldDisplayClock and the contrast value are
        // used below.
        LoadGameSettings();
        ChangeContrastIntensityTo(DataSingleton.CurrentScreenContrast);


        if (SceneManager.GetActiveScene().name.Contains("Menu"))
        {
            isInGame = false;
            // Menus run at a fixed 60 fps whatever frame rate is saved.
            Application.targetFrameRate = 60;
            ResetAllGameRunVariables();
            SwitchCurrentActionMapToUI();
            ButtonScript.ResetFirstHoverSoundSkip();
        }
        else
        {
            isInGame = true;
            UpdateActualFramerate();
            ShouldUpdateClockDisplay = true;
            // Restores the clock kept by GenericLoadSceneLogic or LoadCurrentSlotData. It stays
            // stopped until ResumeClockTimer runs.
            ClockTime = DataSingleton.CurrentClockTime;
            
            if (shouldDisplayIngameHud)
            {
                inGameHUDcg.alpha = 1f;
            }
            else
            {
                inGameHUDcg.alpha = 0f;
            }

            if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Default)
            {
                // The level is read from the sequence at the number of defeated kami, clamped to
                // the last entry. With 3 defeated it reads index 3; with 12 defeated in a 10-entry
                // array it reads index 9.
                DataSingleton.BossFightLevel = playerStaticRef.playerData.bossFightLevelSequenceArray[Mathf.Clamp(DataSingleton.defeatedKamiList.Count, 
                    0, playerStaticRef.playerData.bossFightLevelSequenceArray.Length - 1)];
            }
            else if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode || DataSingleton.Instance.ravenDemo)
            {
                // Default mode is tested first, so the raven demo reaches this branch only in
                // other modes. It then fights at level 10 like hard mode and also unlocks five
                // skills.
                DataSingleton.BossFightLevel = 10;
                if (DataSingleton.Instance.ravenDemo)
                {
                    SetTargetSkillUnlockedTo(DataSingleton.Kami.ORANGE, true);
                    SetTargetSkillUnlockedTo(DataSingleton.Kami.CYAN, true);
                    SetTargetSkillUnlockedTo(DataSingleton.Kami.RED, true);
                    SetTargetSkillUnlockedTo(DataSingleton.Kami.YELLOW, true);
                    SetTargetSkillUnlockedTo(DataSingleton.Kami.BLUE, true);
                }
            }
            else if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo)
            {
                DataSingleton.BossFightLevel = playerStaticRef.playerData.demoFightLevelSequenceArray[Mathf.Clamp(DataSingleton.defeatedKamiList.Count,
                    0, playerStaticRef.playerData.demoFightLevelSequenceArray.Length - 1)];
            }

            UpdateClockAlphaValue();

            // Only records the request; Update performs the switch.
            SwitchCurrentActionMapToGameplay();
        }

        // Gameplay inputs start off, so the pause input is ignored until they are enabled.
        GameplayInputsAreActive = false;
        // Time.timeScale is global across scenes, so this clears any pause or slowdown carried
        // over from the previous scene.
        Time.timeScale = currentRunningTimeScale;

        gameIsPaused = false;
        gameTimeScaleIsSlowed = false;
        AudioSingletonScript.Instance.SetMusicBusIsPausedTo(false);
        AudioSingletonScript.Instance.SetSfxBusIsPausedTo(false);
        AudioSingletonScript.Instance.SetSfxSpecialBusIsPausedTo(false);
    }

    /// <summary>
    /// Each frame: enforce the requested action map, react to a missing controller, run the clock,
    /// pause handling and summon-currency floor in game scenes, drive rumble, then end an expired
    /// slowdown.
    /// </summary>
    void Update()
    {
        #region ActionMaps

        if (PlayerInput.enabled)
        {
            // Comparing names avoids calling SwitchCurrentActionMap every frame. Each real switch
            // starts the 0.05 s input cooldown.
            if (actionMapShouldBeGameplay && PlayerInput.currentActionMap.name != "Gameplay")
            {
                ActuallySwitchCurrentActionMapToGameplay();
            }
            else if (!actionMapShouldBeGameplay && PlayerInput.currentActionMap.name != "UI")
            {
                ActuallySwitchCurrentActionMapToUI();
            }
        }

        #endregion

        #region ControllerMissingWarning

        if (controllerMissingWarning != null)
        {
            // The activeSelf checks make each transition run once: the warning appears and both
            // maps are disabled when no valid controller remains, and the reverse happens when one
            // returns.
            if (ControllerMissingWarning.noValidControllersInScheme && !controllerMissingWarning.gameObject.activeSelf)
            {
                controllerMissingWarning.gameObject.SetActive(true);

                PlayerInput.actions.FindActionMap("UI").Disable();
                PlayerInput.actions.FindActionMap("Gameplay").Disable();
            }
            else if (!ControllerMissingWarning.noValidControllersInScheme && controllerMissingWarning.gameObject.activeSelf)
            {
                controllerMissingWarning.gameObject.SetActive(false);

                PlayerInput.actions.FindActionMap("UI").Enable();
                PlayerInput.actions.FindActionMap("Gameplay").Enable();
            }
        }

        #endregion


        if (isInGame)
        {
            #region RunTimer
            if (ClockRunning)
            {
                // Based on real time, so the clock ignores time scale, slowdowns and freezes.
                ClockTime = Time.realtimeSinceStartup - clockStartTime;
            }

            if (clockText != null && ShouldUpdateClockDisplay)
            {
                // Example: 75.456 s formats as "01:15.45", and removing the last character shows
                // "01:15.4". From 3600 s the hours field is added.
                clockTimeSpan = System.TimeSpan.FromSeconds(ClockTime);

                if (clockTimeSpan.TotalHours >= 1)
                {
                    TimePlayingString = clockTimeSpan.ToString(@"hh\:mm\:ss\.ff");
                }
                else
                {
                    TimePlayingString = clockTimeSpan.ToString(@"mm\:ss\.ff");
                }
 
                clockText.text = TimePlayingString.Remove(TimePlayingString.Length - 1);
            }
            #endregion
            #region Pause
            // && binds tighter than ||, so a missing controller enters this block every frame
            // whatever the inputs. It can pause the game, but the resume branch excludes that
            // case, so the game stays paused until a controller is valid again and pause is
            // pressed.
            if (GameplayInputsAreActive && InputHandler.PauseInput || ControllerMissingWarning.noValidControllersInScheme)
            {
                if (!gameIsPaused && gameCanBePaused)
                {
                    Pause();
                    // Consuming the input stops one press from pausing and then resuming on the
                    // next frame.
                    InputHandler.SetPauseInputToFalse();
                }
                else if (gameIsPaused && !ControllerMissingWarning.noValidControllersInScheme)
                {
                    Resume();
                    InputHandler.SetPauseInputToFalse();
                }
            }
            #endregion
            // In Default mode the saved summon currency is held at no less than
            // npcCurrencyToSummon. It is rewritten whenever it is lower or missing.
            if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Default)
            {
                if (GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency"))
                {
                    if (int.Parse(gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) < playerStaticRef.playerData.npcCurrencyToSummon)
                    {
                        GameData.persistentGameDataDictionary["npcSummonCurrency"] = playerStaticRef.playerData.npcCurrencyToSummon.ToString();
                    }
                }
                else
                {
                    GameData.persistentGameDataDictionary["npcSummonCurrency"] = playerStaticRef.playerData.npcCurrencyToSummon.ToString();
                }
            }
        }

        #region GamepadRumble

        // Rumble handling is skipped entirely when no gamepad is connected.
        if (Gamepad.current != null)
        {
            gamepadRumbleCounter -= Time.deltaTime;
            if (gamepadRumbleCounter > 0f)
            {
                if (gamepadIsRumbling)
                {
                    // Pausing stops haptics and clears gamepadIsRumbling. On the first unpaused
                    // frame with time left, the else-if branch below resumes them.
                    if (gameIsPaused)
                    {
                        gamepadIsRumbling = false;
                        Gamepad.current.PauseHaptics();
                    }
                    else if (CurrentRumblePattern == RumblePattern.Constant)
                    {
                        ApplyGamepadRumbleSpeed(currentGamepadRumbleIntensityVector);
                    }
                    else if(CurrentRumblePattern == RumblePattern.Linear)
                    {
                        // t = InverseLerp(total, 0, counter) runs from 0 at the start to 1 at the
                        // end. With a 1 s duration and 0.25 s left, t is 0.75, so each motor sits
                        // three quarters of the way from its start value to its final value.
                        currentGamepadRumbleIntensityVector.Set(
                            Mathf.Lerp(rumbleLinearStartIntensityVector.x, rumbleLinearFinalIntensityVector.x, Mathf.InverseLerp(gamepadRumbleTotalDuration, 0f, gamepadRumbleCounter)),
                            Mathf.Lerp(rumbleLinearStartIntensityVector.y, rumbleLinearFinalIntensityVector.y, Mathf.InverseLerp(gamepadRumbleTotalDuration, 0f, gamepadRumbleCounter)));

                        ApplyGamepadRumbleSpeed(currentGamepadRumbleIntensityVector);
                    }
                    else if(CurrentRumblePattern == RumblePattern.Pulses)
                    {
                        // rumblePulseTime is the time elapsed in the current phase; Resume uses it
                        // to rebuild lastRumblePulseStartTime.
                        rumblePulseTime = Time.time - lastRumblePulseStartTime;

                        if (rumblePulseIsOn)
                        {
                            ApplyGamepadRumbleSpeed(currentGamepadRumbleIntensityVector);

                            // The on phase ends after the pulse duration and the off phase after
                            // the interval. With 0.1 on and 0.2 off, one cycle takes 0.3 s.
                            if (Time.time >= lastRumblePulseStartTime + currentGamepadRumblePulseDuration)
                            {
                                rumblePulseIsOn = !rumblePulseIsOn;
                                rumblePulseTime = 0f;
                                lastRumblePulseStartTime = Time.time;
                            }
                        }
                        else
                        {
                            ApplyGamepadRumbleSpeed(Vector2.zero);

                            if (Time.time >= lastRumblePulseStartTime + currentGamepadRumblePulseInterval)
                            {
                                rumblePulseIsOn = !rumblePulseIsOn;
                                rumblePulseTime = 0f;
                                lastRumblePulseStartTime = Time.time;
                            }
                        }
                    }
                }
                else if(!gameIsPaused)
                {
                    gamepadIsRumbling = true;
                    Gamepad.current.ResumeHaptics();
                }
            }
            else if(gamepadIsRumbling)
            {
                // Time has run out. Priority 9999 passes the stop check unless a rumble was queued
                // with a higher one.
                StopCurrentGamepadRumble(9999);
            }
        }

        #endregion
        #region TimeManager
        if (gameTimeScaleIsSlowed)
        {
            // Ends the slowdown once its real-time window has passed.
            CheckSlowTimeScaleDuration();
        }
        #endregion
    }

    /// <summary>
    /// Writes straight to Gamepad.current. The callers in this class check that a gamepad exists
    /// first.
    /// </summary>
    public void ApplyGamepadRumbleSpeed(Vector2 values)
    {
        Gamepad.current.SetMotorSpeeds(values.x, values.y);
    }
    /// <summary>
    /// Loads a save slot into DataSingleton, falling back to a default for every missing key. Lists
    /// are read as '@'-joined values, the format SaveCurrentSlotData writes.
    /// </summary>
    public void LoadCurrentSlotData(int targetSlot)
    {
        // Clearing first means an empty slot starts from an empty dictionary; a found slot
        // replaces the dictionary outright.
        GameData.currentGameDataDictionary.Clear();
        Dictionary<string, string> loadedSlotData = SaveScript.ReturnSavedSlotData(targetSlot);

        if (loadedSlotData != null)
        {
            GameData.currentGameDataDictionary = loadedSlotData;
            // An existing slot means the intro is not replayed.
            DataSingleton.ShouldPlayIntroIfNotSkipped = false;
        }
        else
        {
            DataSingleton.ShouldPlayIntroIfNotSkipped = true;
        }

        DataSingleton.CurrentSaveSlot = targetSlot;
        DataSingleton.defeatedKamiList.Clear();

        if (GameData.currentGameDataDictionary.ContainsKey("defeatedKamiList"))
        {
            string[] splittedKamiString = GameData.currentGameDataDictionary["defeatedKamiList"].Split(char.Parse("@"));
            // Splitting an empty string yields one empty element, so an empty first entry marks an
            // empty list. "3@0@5" gives kami 3, 0 and 5.
            if (splittedKamiString[0] != "")
            {
                for (int i = 0; i < splittedKamiString.Length; i++)
                {
                    DataSingleton.defeatedKamiList.Add((DataSingleton.Kami)int.Parse(splittedKamiString[i]));
                }
            }

            // Skipping the Jade demo intro needs Demo mode with exactly three kami defeated.
            DataSingleton.SkipJadeDemoIntro = DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo && DataSingleton.defeatedKamiList.Count == 3 ? true : false;
        }
        else
        {
            DataSingleton.SkipJadeDemoIntro = false;
        }
        
        if (GameData.currentGameDataDictionary.ContainsKey("unlockedSkillList"))
        {
            string[] splittedKamiString = GameData.currentGameDataDictionary["unlockedSkillList"].Split(char.Parse("@"));
            if (splittedKamiString[0] != "")
            {
                for (int i = 0; i < splittedKamiString.Length; i++)
                {
                    // Goes through SetTargetSkillUnlockedTo, so duplicate skills are not added and
                    // the skill HUD refreshes.
                    SetTargetSkillUnlockedTo((DataSingleton.Kami)int.Parse(splittedKamiString[i]), true);
                }
            }
        }

        if (GameData.currentGameDataDictionary.ContainsKey("savePointIndex"))
        {
            DataSingleton.CurrentSavePointIndex = (DataSingleton.SavePointLocation)int.Parse(GameData.currentGameDataDictionary["savePointIndex"]);
        }
        else
        {
            // Without a stored save point the run starts at the statue.
            DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Statue;
        }

        if (GameData.currentGameDataDictionary.ContainsKey("lastKamiAttempt"))
        {
            DataSingleton.Instance.LastKamiFightAttempt = (DataSingleton.Kami)int.Parse(GameData.currentGameDataDictionary["lastKamiAttempt"]);
        }
        else
        {
            DataSingleton.Instance.LastKamiFightAttempt = DataSingleton.Kami.nullKami;
        }

        if (GameData.currentGameDataDictionary.ContainsKey("retriesLeft"))
        {
            DataSingleton.NumberOfRetriesLeft = int.Parse(GameData.currentGameDataDictionary["retriesLeft"]);
        }
        else
        {
            // A slot without "retriesLeft" starts with 0 retries.
            SetNumberOfRetriesLeftTo(0);
        }

        if (GameData.currentGameDataDictionary.ContainsKey("tookHitList"))
        {
            DataSingleton.DamageTakenInCurrentRun = int.Parse(GameData.currentGameDataDictionary["tookHitList"]);
        }
        else
        {
            DataSingleton.DamageTakenInCurrentRun = 0;
        }

        if (GameData.currentGameDataDictionary.ContainsKey("savedTime"))
        {
            DataSingleton.CurrentClockTime = float.Parse(GameData.currentGameDataDictionary["savedTime"]);
        }
        else
        {
            DataSingleton.CurrentClockTime = 0f;
        }

        DataSingleton.kamiAvailableDialogueList.Clear();

        if (GameData.currentGameDataDictionary.ContainsKey("kamiAvailableDialogueList"))
        {
            string[] splittedKamiString = GameData.currentGameDataDictionary["kamiAvailableDialogueList"].Split(char.Parse("@"));
            if (splittedKamiString[0] != "")
            {
                for (int i = 0; i < splittedKamiString.Length; i++)
                {
                    DataSingleton.kamiAvailableDialogueList.Add(splittedKamiString[i]);
                }
            }
        }

        DataSingleton.randomNpcUnlocks.Clear();
        if (GameData.currentGameDataDictionary.ContainsKey("randomNpcUnlocksList"))
        {
            string[] splittedNpcUnlocks = GameData.currentGameDataDictionary["randomNpcUnlocksList"].Split(char.Parse("@"));
            if (splittedNpcUnlocks[0] != "")
            {
                for (int i = 0; i < splittedNpcUnlocks.Length; i++)
                {
                    DataSingleton.randomNpcUnlocks.Add(int.Parse(splittedNpcUnlocks[i]));
                }
            }
        }

        // The player counts as revived when PlayerDefeat wrote "playerIsBeingRevived" or when the
        // Jade demo intro is skipped.
        DataSingleton.PlayerIsBeingRevived = GameData.currentGameDataDictionary.ContainsKey("playerIsBeingRevived") || DataSingleton.SkipJadeDemoIntro ? true : false;
    }

    /// <summary>
    /// Puts the run into the same state as a demo slot with three defeated kami: no last fight,
    /// player revived, intro skipped.
    /// </summary>
    public void SetShouldSkipJadeDemoIntroToTrue()
    {
        DataSingleton.Instance.LastKamiFightAttempt = DataSingleton.Kami.nullKami;
        DataSingleton.PlayerIsBeingRevived = true;
        DataSingleton.SkipJadeDemoIntro = true;
    }

    /// <summary>
    /// Reads persistent settings with defaults: vSync on, default frame rate, master volume 0.7,
    /// music and effects 1, full shake and rumble, clock hidden, intro shown. Stored numbers are
    /// clamped to their valid ranges.
    /// </summary>
    private void LoadGameSettings()
    {
        if (GameData.persistentGameDataDictionary.ContainsKey("vSyncCount"))
        {
            // vSync is limited to 0 or 1.
            QualitySettings.vSyncCount = Mathf.Clamp(int.Parse(GameData.persistentGameDataDictionary["vSyncCount"]), 0, 1);
        }
        else
        {
            QualitySettings.vSyncCount = 1;
        }

        if(GameData.persistentGameDataDictionary.ContainsKey("targetFramerate"))
        {
            FramerateInGame = framerateArray[Mathf.Clamp(int.Parse(GameData.persistentGameDataDictionary["targetFramerate"]), 0, framerateArray.Length - 1)];
        }
        else
        {
            FramerateInGame = framerateArray[0];
        }

        if (GameData.persistentGameDataDictionary.ContainsKey("volumeMaster"))
        {
            DataSingleton.MasterVolume = Mathf.Clamp(float.Parse(GameData.persistentGameDataDictionary["volumeMaster"]), 0f, 1f);
        }
        else
        {
            DataSingleton.MasterVolume = 0.7f;
        }

        if (GameData.persistentGameDataDictionary.ContainsKey("volumeMusic"))
        {
            DataSingleton.MusicVolume = Mathf.Clamp(float.Parse(GameData.persistentGameDataDictionary["volumeMusic"]), 0f, 1f);

        }
        else
        {
            DataSingleton.MusicVolume = 1f;
        }

        if (GameData.persistentGameDataDictionary.ContainsKey("volumeEffects"))
        {
            DataSingleton.EffectsVolume =  Mathf.Clamp(float.Parse(GameData.persistentGameDataDictionary["volumeEffects"]), 0f, 1f);

        }
        else
        {
            DataSingleton.EffectsVolume = 1f;
        }

        if (GameData.persistentGameDataDictionary.ContainsKey("screenShakeIntensity"))
        {
            // Screen shake setting 2 turns shake off, 1 halves it, and any other value keeps full
            // strength. Controller rumble below uses the same mapping.
            if(int.Parse(GameData.persistentGameDataDictionary["screenShakeIntensity"]) == 2)
            {
                DataSingleton.ScreenShakeIntensityMultiplier = 0f;
            }
            else if(int.Parse(GameData.persistentGameDataDictionary["screenShakeIntensity"]) == 1)
            {
                DataSingleton.ScreenShakeIntensityMultiplier = 0.5f;
            }
            else
            {
                DataSingleton.ScreenShakeIntensityMultiplier = 1f;
            }
        }
        else
        {
            DataSingleton.ScreenShakeIntensityMultiplier = 1f;
        }

        if (GameData.persistentGameDataDictionary.ContainsKey("controllerShakeIntensity"))
        {
            if (int.Parse(GameData.persistentGameDataDictionary["controllerShakeIntensity"]) == 2)
            {
                DataSingleton.GamepadRumbleIntensityMultiplier = 0f;
            }
            else if(int.Parse(GameData.persistentGameDataDictionary["controllerShakeIntensity"]) == 1)
            {
                DataSingleton.GamepadRumbleIntensityMultiplier = 0.5f;
            }
            else
            {
                DataSingleton.GamepadRumbleIntensityMultiplier = 1f;
            }
        }
        else
        {
            DataSingleton.GamepadRumbleIntensityMultiplier = 1f;
        }

        // The clock is shown only when the stored value is exactly 1.
        if (GameData.persistentGameDataDictionary.ContainsKey("displayClock") && int.Parse(GameData.persistentGameDataDictionary["displayClock"]) == 1)
        {
            ShouldDisplayClock = true;
        }
        else
        {
            ShouldDisplayClock = false;
        }

        if (GameData.persistentGameDataDictionary.ContainsKey("skipIntro") && int.Parse(GameData.persistentGameDataDictionary["skipIntro"]) == 1)
        {
            ShouldSkipIntro = true;
        }
        else
        {
            ShouldSkipIntro = false;
        }

        // Saved rebinds are applied last.
        rebindManager.LoadSavedRebinds();
    }

    /// <summary>
    /// Order of steps: stop music and hide the HUD, settle Petals Borrowed Time, freeze and shake,
    /// disable boss death, player hits, the clock and pausing, and pick the save point. Outside
    /// Default mode it then records the win, stats, retries and save, and last it spawns the death
    /// effects unless this was the final boss.
    /// </summary>
    public void TriggerBossDeath(Vector2 deathEffectsPosition)
    {
        if (FindObjectOfType<MusicManagerScript>() != null)
        {
            FindObjectOfType<MusicManagerScript>().StopMusic();
        }
        MoveAllHudElementsToPosition(false);
        AudioSingletonScript.Instance.StopSfxAndSpecialSfxSounds();

        // An active Petals Borrowed Time counts a win, credits pink skill usage, ends, and shows
        // the pink gem.
        if (playerStaticRef.PetalsBorrowedTimeIsActive)
        {
            Player.petalsBorrowedTimeWin++;
            playerStaticRef.IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.PINK, playerStaticRef.playerData.playerPetalsData.petalsUsagePointsRevenge);
            playerStaticRef.EndPetalsBorrowedTime();
            FindObjectOfType<PlayerSkillsHudManagerScript>().pinkGemAnimator.gameObject.SetActive(true);
        }

        if (DataSingleton.Instance.CurrentKami != DataSingleton.Kami.TairaFinalBoss)
        {
            if (BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted)
            {
                // Freezes time at scale 0 for 0.15 real seconds unless the boss is being executed.
                // The 999-priority shake plays in either case.
                SlowGameTimeScaleForDuration(0f, 0.15f);
            }

            QueueShakeCamera(0.3f, 3f, 999);
        }

        BossCanDie = false;
        playerStaticRef.SetCanTakeHitTo(false);
        StopClockTimer();
        ShouldUpdateClockDisplay = false;
        gameCanBePaused = false;

        //===================================================

        if (DataSingleton.defeatedKamiList.Count == 9)
        {

            // The count is checked before the current kami is added. A value of 9 therefore means
            // this is the tenth victory, and the save point becomes Taira.
            DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Taira;
        }
        else if(DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
        {
            DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Statue;
        }
        else
        {
            DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Inbetween;
        }

        // Default mode skips all recording and saving below.
        if(DataSingleton.CurrentGameMode != DataSingleton.GameMode.Default)
        {
            // Skill usage is folded into the slot before the kami joins the defeated list.
            UpdateMostUsedSkills();
            DataSingleton.defeatedKamiList.Add(DataSingleton.Instance.CurrentKami);

            #region NpcDog

            // The dog NPC state is written at most once per slot, when DogScript allows it.
            if (!gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("npcDogState"))
            {
                if(DogScript.CheckIfShouldSpawnDogNpc())
                    gameMasterStaticRef.GameData.currentGameDataDictionary["npcDogState"] = "1";
            }

            #endregion

            bool firstTimeDefeatingThisKami = false;
            // The key uses the count after adding, so "DEFEATED_FIRST_KAMI_3" appears the first
            // time any run reaches a third victory. That first time also bumps the Steam "_FIRST_"
            // stat below.
            if (!GameData.persistentGameDataDictionary.ContainsKey("DEFEATED_FIRST_KAMI_" + DataSingleton.defeatedKamiList.Count.ToString()))
            {
                firstTimeDefeatingThisKami = true;
                GameData.persistentGameDataDictionary["DEFEATED_FIRST_KAMI_" + DataSingleton.defeatedKamiList.Count.ToString()] = "1";
            }

            if(DataSingleton.Instance.CurrentKami != DataSingleton.Kami.TairaFinalBoss)
            {
                // Achievements: one per kami, one per kami at level 10 with suffix "_10", and
                // mastery for hard mode with 10 defeated. Existing keys are skipped.
                string achievementString = "ACHIEVEMENT_" + DataSingleton.Instance.CurrentKami.ToString();

                if (!GameData.persistentGameDataDictionary.ContainsKey(achievementString))
                {
                    UnlockAchievement("ACHIEVEMENT_" + DataSingleton.Instance.CurrentKami.ToString());
                }

                if (DataSingleton.BossFightLevel == 10)
                {
                    achievementString = "ACHIEVEMENT_" + DataSingleton.Instance.CurrentKami.ToString() + "_10";

                    if (!GameData.persistentGameDataDictionary.ContainsKey(achievementString))
                    {
                        UnlockAchievement(achievementString);
                    }

                    achievementString = "ACHIEVEMENT_MASTERY";

                    if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode && DataSingleton.defeatedKamiList.Count == 10
                        && !GameData.persistentGameDataDictionary.ContainsKey(achievementString))
                    {
                        UnlockAchievement(achievementString);
                    }

                    // deathModeLockList is an '@'-list whose first entry is a flag. With fewer
                    // than 4 entries the flag becomes "1", the rest is kept and the kami is
                    // appended, so "0@3" becomes "1@3@<kami>". With 4 or more it is unchanged, and
                    // a missing list becomes "1@<kami>".
                    string[] splittedDeathModeLockList = null;

                    if (GameData.persistentGameDataDictionary.ContainsKey("deathModeLockList"))
                    {
                        splittedDeathModeLockList = GameData.persistentGameDataDictionary["deathModeLockList"].Split(char.Parse("@"));
                    }

                    if (splittedDeathModeLockList != null)
                    {
                        bool canUpdateString = true;
                        if (splittedDeathModeLockList.Length >= 4)
                        {
                            canUpdateString = false;
                        }

                        if (canUpdateString)
                        {
                            string newString = "1";
                            for (int i = 1; i < splittedDeathModeLockList.Length; i++)
                            {
                                newString += "@" + splittedDeathModeLockList[i];
                            }

                            newString += "@" + ((int)DataSingleton.Instance.CurrentKami).ToString();
                            GameData.persistentGameDataDictionary["deathModeLockList"] = newString;
                        }
                    }
                    else
                    {
                        GameData.persistentGameDataDictionary["deathModeLockList"] = "1@" + ((int)DataSingleton.Instance.CurrentKami).ToString();
                    }
                }
            }

            // The victory stat is named by kami and fight number, or by the absorbed kami for
            // Taira. It is incremented only when GetStat succeeds, which means the stat exists on
            // Steam.
            if (DataSingleton.Instance.SteamInitialized)
            {
                playerStaticRef.UpdateSkillUseStats();

                string targetVictoryStatName = "";
                int targetVictoryStatCurrentValue = 0;

                if (DataSingleton.Instance.CurrentKami != DataSingleton.Kami.TairaFinalBoss)
                {
                    if (SteamUserStats.GetStat("_VIC_" + DataSingleton.Instance.CurrentKami.ToString() + "_" + DataSingleton.defeatedKamiList.Count.ToString(), 
                        out targetVictoryStatCurrentValue))
                    {
                        targetVictoryStatName = "_VIC_" + DataSingleton.Instance.CurrentKami.ToString() + "_" + DataSingleton.defeatedKamiList.Count.ToString();
                    }
                    
                }
                else
                {
                    TairaBossScript tairaBossScript = FindObjectOfType<TairaBossScript>(true);

                    if (tairaBossScript != null)
                    {
                        if (SteamUserStats.GetStat("_VIC_TAIRA_" + tairaBossScript.AbsorbedKami.ToString(), out targetVictoryStatCurrentValue))
                        {
                            targetVictoryStatName = "_VIC_TAIRA_" + tairaBossScript.AbsorbedKami.ToString();
                        }
                    }
                }

                if (targetVictoryStatName != "")
                {
                    if (SteamUserStats.SetStat(targetVictoryStatName, targetVictoryStatCurrentValue + 1))
                    {
                        SteamUserStats.StoreStats();
                    }
                }

                if (firstTimeDefeatingThisKami)
                {
                    targetVictoryStatName = "";
                    if (SteamUserStats.GetStat("_FIRST_" + DataSingleton.defeatedKamiList.Count.ToString(), out targetVictoryStatCurrentValue))
                    {
                        targetVictoryStatName = "_FIRST_" + DataSingleton.defeatedKamiList.Count.ToString();
                    }

                    if (targetVictoryStatName != "")
                    {
                        if (SteamUserStats.SetStat(targetVictoryStatName, targetVictoryStatCurrentValue + 1))
                        {
                            SteamUserStats.StoreStats();
                        }
                    }
                }
            }

            #region RunCompletionAndClockSaving

            // Below 10 defeated, retries grow by 1, or by 2 in Demo once at least 2 kami are
            // defeated, clamped to 9, so 9 + 1 stays 9. At 10 or more defeated, retries drop to 0.
            if (DataSingleton.defeatedKamiList.Count < 10)
            {
                int bonusRetriesLeft;

                if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo && DataSingleton.defeatedKamiList.Count >= 2)
                {
                    bonusRetriesLeft = 2;
                }
                else
                {
                    bonusRetriesLeft = 1;
                }

                DataSingleton.NumberOfRetriesLeft = Mathf.Clamp(DataSingleton.NumberOfRetriesLeft + bonusRetriesLeft, 0, 9);

                if (GameData.currentGameDataDictionary.ContainsKey("rageQuit"))
                {
                    GameData.currentGameDataDictionary.Remove("rageQuit");
                }

                // The last list element is the kami just added.
                FindObjectOfType<KamiDialogueManagerScript>().AddDialoguesOfKamiToList(DataSingleton.defeatedKamiList[DataSingleton.defeatedKamiList.Count - 1].ToString());
            }
            else
            {
                DataSingleton.NumberOfRetriesLeft = 0;
            }

            // The floating head switches to small talk only once it has been met, and its spawn
            // index is reset to 0.
            if (GameData.persistentGameDataDictionary.ContainsKey("metFloatingHead"))
            {
                GameData.currentGameDataDictionary["npcFloatingHeadState"] = FloatingHeadScript.FloatingHeadState.SmallTalk.ToString();
            }

            GameData.currentGameDataDictionary["npcFloatingHeadSpawn"] = "0";

            // Outside Demo, each victory adds one summon currency.
            if(DataSingleton.CurrentGameMode != DataSingleton.GameMode.Demo)
            {
                if (GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency"))
                {
                    GameData.persistentGameDataDictionary["npcSummonCurrency"] = (int.Parse(GameData.persistentGameDataDictionary["npcSummonCurrency"]) + 1).ToString();
                }
                else
                {
                    GameData.persistentGameDataDictionary["npcSummonCurrency"] = "1";
                }
            }

            // Saves before any deletion below, so the history entry reads the just-written
            // "savedTime" and "defeatedKamiList".
            SaveCurrentSlotData();

            // A won run (final boss, or enough victories outside the raven demo) gets a "_1_"
            // history entry, and its slot is deleted.
            if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.TairaFinalBoss || (DataSingleton.defeatedKamiList.Count >= DataSingleton.TotalNumberOfBossesForVictory && !DataSingleton.Instance.ravenDemo))
            {
                SaveNewHistorySlotInPersistentData(GameData.currentGameDataDictionary["currentGameMode"], GameData.currentGameDataDictionary["savedTime"], GameData.currentGameDataDictionary["defeatedKamiList"], GameData.currentGameDataDictionary.ContainsKey("cocoonWasEnergized"));

                SaveScript.DeleteTargetSlotData(DataSingleton.CurrentSaveSlot);
            }
            #endregion
        }

        // The final boss gets no effects here. Other bosses spawn particles and after-image now,
        // and the explosion follows after BossDeathDelayForExplosion through Invoke at the stored
        // position.
        if (DataSingleton.Instance.CurrentKami != DataSingleton.Kami.TairaFinalBoss)
        {
            deathEffectsPos = deathEffectsPosition;
            Instantiate(bossDeathChargingParticles, deathEffectsPos, Quaternion.Euler(Vector3.zero));
            Instantiate(bossDeathAfterImage, deathEffectsPos, Quaternion.Euler(Vector3.zero));
            Invoke("InstantiateBossDeathEffects", BossDeathDelayForExplosion);
        }
    }

    /// <summary>
    /// Clears IsFightingBoss and spawns the explosion. After 1.5 s it spawns the energy ball, or
    /// raises final victory once the defeated count reaches the victory total.
    /// </summary>
    public void InstantiateBossDeathEffects()
    {
        IsFightingBoss = false;

        Instantiate(bossDeathExplosionPrefab, deathEffectsPos, Quaternion.Euler(Vector3.zero));

        if (DataSingleton.defeatedKamiList.Count < DataSingleton.TotalNumberOfBossesForVictory)
        {
            Invoke("InstantiateEnergyBall", 1.5f);
        }
        else
        {
            Invoke("InvokePlayerFinalVictoryEvent", 1.5f);
        }
    }

    public void InstantiateEnergyBall()
    {
        Instantiate(bossEnergyBallPrefab,  deathEffectsPos, Quaternion.Euler(Vector3.zero));
    }

    /// <summary>
    /// The running scale follows the new default only when no slowdown is active. Example: slowed
    /// to 0 with default 1, changing the default to 0.5 leaves time at 0 until ResetTimeScaleSlow
    /// restores 0.5.
    /// </summary>
    public void ChangeDefaultInGameTimeScaleTo(float value)
    {
        if (currentRunningTimeScale == defaultInGameTimeScale)
        {
            currentRunningTimeScale = value;
            Time.timeScale = currentRunningTimeScale;
        }
        defaultInGameTimeScale = value;
    }

    public void ResetGameTimeVariables()
    {
        DataSingleton.CurrentClockTime = 0f;
    }
    
    /// <summary>
    /// Locks the skills of Kami values 0..9 and clears defeated kami, boss level, dialogues, the
    /// stored clock and the skill paper flag.
    /// </summary>
    public void ResetAllGameRunVariables()
    {
        for (int i = 0; i < 10; i++)
        {
            SetTargetSkillUnlockedTo((DataSingleton.Kami)i, false);
        }

        DataSingleton.defeatedKamiList.Clear();
        DataSingleton.BossFightLevel = 0;
        DataSingleton.kamiAvailableDialogueList.Clear();
        ResetGameTimeVariables();
        PlayerIntroState.shouldActivateSkillPaper = false;
    }

    public void SetHudAlphaTo0()
    {
        inGameHUDcg.alpha = 0f;
    }

    /// <summary>
    /// Final victory: UI map, hidden HUD, pausing off, a sound at the main camera, then the event.
    /// </summary>
    public void InvokePlayerFinalVictoryEvent()
    {
        SwitchCurrentActionMapToUI();

        inGameHUDcg.alpha = 0f;
        gameCanBePaused = false;

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.saveSlotLoad, Camera.main.transform.position);

        playerFinalVictoryEvent.Invoke();
    }

    #region PlayerDefeat
    /// <summary>
    /// Called on player death: Steam defeat stat, audio fade, death presentation, retry accounting,
    /// then either a revive save or the end of the run. InvokePlayerDefeatEvent performs the scene
    /// change afterwards.
    /// </summary>
    public void PlayerDefeat()
    {
        #region SteamStatistics

        if (DataSingleton.Instance.SteamInitialized)
        {
            playerStaticRef.UpdateSkillUseStats();

            int targetDefeatStatCurrentValue = 0;
            string targetDefeatStatName = "";

            if (DataSingleton.Instance.CurrentKami != DataSingleton.Kami.TairaFinalBoss)
            {
                // The defeat stat is numbered by the fight being attempted, count + 1. Losing with
                // two kami defeated updates "_DEF_<kami>_3".
                if (SteamUserStats.GetStat("_DEF_" + DataSingleton.Instance.CurrentKami.ToString() + "_" + (DataSingleton.defeatedKamiList.Count + 1).ToString(),
                    out targetDefeatStatCurrentValue))
                {
                    targetDefeatStatName = "_DEF_" + DataSingleton.Instance.CurrentKami.ToString() + "_" + (DataSingleton.defeatedKamiList.Count + 1).ToString();
                }
            }
            else
            {
                TairaBossScript tairaBossScript = FindObjectOfType<TairaBossScript>(true);

                if (tairaBossScript != null)
                {
                    if (SteamUserStats.GetStat("_DEF_TAIRA_" + tairaBossScript.AbsorbedKami.ToString(), out targetDefeatStatCurrentValue))
                    {
                        targetDefeatStatName = "_DEF_TAIRA_" + tairaBossScript.AbsorbedKami.ToString();
                    }
                }
            }

            if (targetDefeatStatName != "")
            {
                if (SteamUserStats.SetStat(targetDefeatStatName, targetDefeatStatCurrentValue + 1))
                {
                    SteamUserStats.StoreStats();
                }
            }
        }
        #endregion

        AudioSingletonScript.Instance.FadeAllEventInstancesOnList();
        if (FindObjectOfType<FmodEventInstanceScript>() != null)
        {
            FindObjectOfType<FmodEventInstanceScript>().StartInbetweenAmbience();
        }

        // A level 10 or higher ORANGE fight without "cocoonWasEnergized" unlocks the skill of
        // every defeated kami that is missing from the list.
        if (DataSingleton.BossFightLevel >= 10 && DataSingleton.Instance.CurrentKami == DataSingleton.Kami.ORANGE
            && !GameData.currentGameDataDictionary.ContainsKey("cocoonWasEnergized"))
        {
            for (int i = 0; i < DataSingleton.defeatedKamiList.Count; i++)
            {
                if (!DataSingleton.unlockedSkillList.Contains(DataSingleton.defeatedKamiList[i]))
                {
                    DataSingleton.unlockedSkillList.Add(DataSingleton.defeatedKamiList[i]);
                }
            }
        }

        StopClockTimer();
        BossCanDie = false;
        gameCanBePaused = false;
        GameplayInputsAreActive = false;
        InputHandler.SetInputLeftToFalse();
        InputHandler.SetInputRightToFalse();
        ShouldUpdateClockDisplay = false;
        // The death camera's framing is set before the camera is enabled.
        ChangeDeathCameraYOffset(1.5f);
        deathCamera.SetActive(true);
        // Death shake at priority 99999, in unscaled time and with lerped intensity. The lock set
        // afterwards lets this shake play and blocks every later one.
        QueueShakeCamera(playerStaticRef.playerData.playerDeathScreenShakeIntensityAndDuration.x, playerStaticRef.playerData.playerDeathScreenShakeIntensityAndDuration.y, 99999, true, true);
        playerStaticRef.SetCanTakeHitTo(false);
        playerStaticRef.SetPlayerDetectBossCollisionTo(false);
        playerStaticRef.PlayerMaterialIsBlinking = false;
        inGameHUDcg.alpha = 0f;
        playerStaticRef.SetPlayerMaterialBlinkFadeTo(1f);
        // The player sprites move to the UI sorting layer, the main one at order 100, while the
        // black panel is shown.
        playerStaticRef.playerSpriteRenderer.sortingLayerName = "UI";
        playerStaticRef.playerSpriteRenderer.sortingOrder = 100;
        playerStaticRef.PlayerAddedSpriteRenderer.sortingLayerName = "UI";
        playerStaticRef.gameMaster.playerDeathBlackPanel.SetActive(true);
        ScreenShakeLock = true;

        // A non-Default fight with nothing defeated costs no retry. With 0 retries and one kami
        // defeated the count reaches -1, which ends the run below.
        if (DataSingleton.defeatedKamiList.Count > 0 || DataSingleton.CurrentGameMode == DataSingleton.GameMode.Default)
        {
            DataSingleton.NumberOfRetriesLeft--;
        }

        if(DataSingleton.CurrentGameMode != DataSingleton.GameMode.Default)
        {
            if (GameData.persistentGameDataDictionary.ContainsKey("totalCombatDefeats"))
            {
                GameData.persistentGameDataDictionary["totalCombatDefeats"] = (int.Parse(GameData.persistentGameDataDictionary["totalCombatDefeats"]) + 1).ToString();
            }
            else
            {
                GameData.persistentGameDataDictionary["totalCombatDefeats"] = "1";
            }

            #region RetriesAndRunCompletion
            // With retries left, the slot is saved for revival. Dying outside a boss fight sets
            // the hub-death save point, the floating head respawns at the save point index, and
            // "playerIsBeingRevived" is read by LoadCurrentSlotData.
            if (DataSingleton.NumberOfRetriesLeft >= 0)
            {
                if (GameData.currentGameDataDictionary.ContainsKey("rageQuit"))
                {
                    GameData.currentGameDataDictionary.Remove("rageQuit");
                }

                if (!IsFightingBoss)
                {
                    DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Statue_HubDeath;
                }

                GameData.currentGameDataDictionary["npcFloatingHeadState"] = FloatingHeadScript.FloatingHeadState.Revived.ToString();
                GameData.currentGameDataDictionary["npcFloatingHeadSpawn"] = ((int)DataSingleton.CurrentSavePointIndex).ToString();
                GameData.currentGameDataDictionary["playerIsBeingRevived"] = "1";

                SaveCurrentSlotData();
            }
            else
            {
                if (!GameData.persistentGameDataDictionary.ContainsKey("firstDeath"))
                {
                    GameData.persistentGameDataDictionary["firstDeath"] = "1";
                }

                CallSavePersistentData();

                // SaveCurrentSlotData does not run on this path, so the clock is written directly
                // before the "_0_" history entry, which also records the kami that won.
                GameData.currentGameDataDictionary["savedTime"] = ClockTime.ToString();

                SaveNewHistorySlotInPersistentData(GameData.currentGameDataDictionary["currentGameMode"], GameData.currentGameDataDictionary["savedTime"], GameData.currentGameDataDictionary["defeatedKamiList"], ((int)DataSingleton.Instance.CurrentKami).ToString());

                SaveScript.DeleteTargetSlotData(DataSingleton.CurrentSaveSlot);
            }
            #endregion
        }
    }

    /// <summary>
    /// Scene-change half of a defeat. It cancels player invokes and kills all tweens, then applies
    /// the same retry test as PlayerDefeat, where Default mode always revives.
    /// </summary>
    public void InvokePlayerDefeatEvent()
    {
        playerStaticRef.CancelAllInvokesInPlayerScript();
        DOTween.KillAll();

        GameplayInputsAreActive = false;
        isInGame = false;
        gameCanBePaused = false;

        if (DataSingleton.NumberOfRetriesLeft >= 0 || DataSingleton.CurrentGameMode == DataSingleton.GameMode.Default)
        {
            DataSingleton.PlayerIsBeingRevived = true;
            ReloadLastBossFight();
        }
        else
        {
            // The defeat screen is detached to the scene root before it is activated.
            FindObjectOfType<DefeatScreenScript>(true).transform.SetParent(null);
            FindObjectOfType<DefeatScreenScript>(true).gameObject.SetActive(true);
        }
    }
    #endregion


    #region PauseMethods
    /// <summary>
    /// Restores currentRunningTimeScale, so a slowdown interrupted by pausing resumes. It also
    /// restarts the clock from ClockTime, requests Gameplay and unpauses the SFX buses; the music
    /// bus is never paused here.
    /// </summary>
    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        if (shouldDisplayIngameHud)
        {
            inGameHUDcg.alpha = 1f;
        }
        Time.timeScale = currentRunningTimeScale;
        ResumeClockTimer();
        SwitchCurrentActionMapToGameplay();

        AudioSingletonScript.Instance.SetSfxBusIsPausedTo(false);
        AudioSingletonScript.Instance.SetSfxSpecialBusIsPausedTo(false);

        #region GamepadRumble
        // Rebuilds the pulse phase start from the elapsed rumblePulseTime.
        lastRumblePulseStartTime = Time.realtimeSinceStartup - rumblePulseTime;
        #endregion

        gameIsPaused = false;
    }
    /// <summary>
    /// Freezes time and the clock, shows the menu with its first button selected, requests the UI
    /// map and pauses the two SFX buses.
    /// </summary>
    public void Pause()
    {
        gameIsPaused = true;
        pauseMenuUI.SetActive(true);
        inGameHUDcg.alpha = 0f;
        Time.timeScale = 0f;

        buttonFirstSelectedOnPause.OnSelect(null);
        buttonFirstSelectedOnPause.Select();

        StopClockTimer();

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.pause, transform.position);
        SwitchCurrentActionMapToUI();

        AudioSingletonScript.Instance.SetSfxBusIsPausedTo(true);
        AudioSingletonScript.Instance.SetSfxSpecialBusIsPausedTo(true);
    }
    #endregion
    #region Saves
    /// <summary>
    /// Runs only outside Default mode and the raven demo. It writes every run value that
    /// LoadCurrentSlotData reads, joining lists with '@': defeated kami [3, 0, 5] become "3@0@5"
    /// and an empty list becomes "". It then writes the slot and the persistent data.
    /// </summary>
    public void SaveCurrentSlotData()
    {
        if (DataSingleton.CurrentGameMode != DataSingleton.GameMode.Default && !DataSingleton.Instance.ravenDemo)
        {
            GameData.currentGameDataDictionary["savePointIndex"] = ((int)DataSingleton.CurrentSavePointIndex).ToString();
            GameData.currentGameDataDictionary["tookHitList"] = DataSingleton.DamageTakenInCurrentRun.ToString();

            string storeString = "";

            for (int i = 0; i < DataSingleton.defeatedKamiList.Count; i++)
            {
                if (i == 0)
                {
                    storeString += ((int)DataSingleton.defeatedKamiList[i]).ToString();
                }
                else
                {
                    storeString += "@" + ((int)DataSingleton.defeatedKamiList[i]).ToString();
                }
            }

            GameData.currentGameDataDictionary["defeatedKamiList"] = storeString;

            storeString = "";

            for (int i = 0; i < DataSingleton.unlockedSkillList.Count; i++)
            {
                if (i == 0)
                {
                    storeString += ((int)DataSingleton.unlockedSkillList[i]).ToString();
                }
                else
                {
                    storeString += "@" + ((int)DataSingleton.unlockedSkillList[i]).ToString();
                }
            }

            GameData.currentGameDataDictionary["unlockedSkillList"] = storeString;

            storeString = "";

            for (int i = 0; i < DataSingleton.randomNpcUnlocks.Count; i++)
            {
                if (i == 0)
                {
                    storeString += DataSingleton.randomNpcUnlocks[i].ToString();
                }
                else
                {
                    storeString += "@" + DataSingleton.randomNpcUnlocks[i].ToString();
                }
            }

            GameData.currentGameDataDictionary["randomNpcUnlocksList"] = storeString;

            storeString = "";

            for (int i = 0; i < DataSingleton.kamiAvailableDialogueList.Count; i++)
            {
                if (i == 0)
                {
                    storeString += DataSingleton.kamiAvailableDialogueList[i];
                }
                else
                {
                    storeString += "@" + DataSingleton.kamiAvailableDialogueList[i];
                }
            }

            GameData.currentGameDataDictionary["kamiAvailableDialogueList"] = storeString;
            GameData.currentGameDataDictionary["savedTime"] = ClockTime.ToString();

            GameData.currentGameDataDictionary["retriesLeft"] = DataSingleton.NumberOfRetriesLeft.ToString();
            GameData.currentGameDataDictionary["currentGameMode"] = ((int)DataSingleton.CurrentGameMode).ToString();

            DataSingleton.Instance.SurgeSaveIcon();
            SaveScript.SaveDataOnCurrentSlot();
            // The save icon has already surged above, so this call skips it.
            CallSavePersistentData(false);
        }
    }

    /// <summary>
    /// Writes the persistent data, showing the save icon only when asked.
    /// </summary>
    public void CallSavePersistentData(bool showIcon)
    {
        if (showIcon)
        {
            DataSingleton.Instance.SurgeSaveIcon();
        }

        SaveScript.SaveDataOnPersistentSlot();
    }

    public void CallSavePersistentData()
    {
        DataSingleton.Instance.SurgeSaveIcon();
        SaveScript.SaveDataOnPersistentSlot();
    }

    /// <summary>
    /// Builds a loss entry: fields joined by '_', flag 0, and the death kami after the defeated
    /// list. Mode "1", time "93.5", defeated "3@0" and death "5" give "1_0_93.5_3@0@5". Entries are
    /// '#'-joined with the newest first.
    /// </summary>
    public void SaveNewHistorySlotInPersistentData(string gameMode, string runTime, string defeatedKamiArrayString, string deathKamiString)
    {
        List<string> tempList;
        string storeString;

        if (defeatedKamiArrayString == "")
        {
            storeString = gameMode + "_0_" + runTime + "_" + deathKamiString;
        }
        else
        {
            storeString = gameMode + "_0_" + runTime + "_" + defeatedKamiArrayString + "@" + deathKamiString;
        }

        if (GameData.persistentGameDataDictionary.ContainsKey("historySlotsList"))
        {
            
            tempList = GameData.persistentGameDataDictionary["historySlotsList"].Split(char.Parse("#")).ToList();
        }
        else
        {
            tempList = new List<string>();
        }
        
        tempList.Insert(0, storeString);

        storeString = "";

        // Keeps only the 10 newest entries.
        for (int i = 0; i < Mathf.Clamp(tempList.Count, 0, 10); i++)
        {
            if (i == 0)
            {
                storeString += tempList[i];
            }
            else
            {
                storeString += "#" + tempList[i];
            }
        }

        GameData.persistentGameDataDictionary["historySlotsList"] = storeString;
        CallSavePersistentData();

    }

    /// <summary>
    /// Builds a win entry with flag 1, adding "_SECRET" when the cocoon was energized. The list
    /// handling matches the loss overload.
    /// </summary>
    public void SaveNewHistorySlotInPersistentData(string gameMode, string runTime, string defeatedKamiArrayString, bool secretEnding)
    {
        List<string> tempList;
        string storeString;

        if (secretEnding)
        {
            storeString = gameMode + "_1_" + runTime + "_" + defeatedKamiArrayString + "_SECRET";
        }
        else
        {
            storeString = gameMode + "_1_" + runTime + "_" + defeatedKamiArrayString;
        }

        if (GameData.persistentGameDataDictionary.ContainsKey("historySlotsList"))
        {
            
            tempList = GameData.persistentGameDataDictionary["historySlotsList"].Split(char.Parse("#")).ToList();
        }
        else
        {
            tempList = new List<string>();
        }

        tempList.Insert(0, storeString);

        storeString = "";

        for (int i = 0; i < Mathf.Clamp(tempList.Count, 0, 10); i++)
        {
            if (i == 0)
            {
                storeString += tempList[i];
            }
            else
            {
                storeString += "#" + tempList[i];
            }
        }

        GameData.persistentGameDataDictionary["historySlotsList"] = storeString;

        CallSavePersistentData();
    }

    #endregion
    #region GameTimer
    /// <summary>
    /// With ClockTime 40 and real time 100, the start becomes 60, so the next Update reads 40 plus
    /// the time elapsed since.
    /// </summary>
    public void ResumeClockTimer()
    {
        clockStartTime = Time.realtimeSinceStartup - ClockTime;
        ClockRunning = true;
    }

    /// <summary>
    /// The clock stops advancing, and ClockTime keeps its last value.
    /// </summary>
    public void StopClockTimer()
    {
        ClockRunning = false;
    }
    #endregion

    #region InputMethods

    /// <summary>
    /// Only records the request; Update performs the switch.
    /// </summary>
    public void SwitchCurrentActionMapToUI()
    {
        actionMapShouldBeGameplay = false;
    }

    public void SwitchCurrentActionMapToGameplay()
    {
        actionMapShouldBeGameplay = true;
    }

    private void ActuallySwitchCurrentActionMapToUI()
    {
        PlayerInput.SwitchCurrentActionMap("UI");
        inputCooldownUntil = Time.unscaledTime + 0.05f; // 50ms cooldown
    }

    private void ActuallySwitchCurrentActionMapToGameplay()
    {
        PlayerInput.SwitchCurrentActionMap("Gameplay");
        inputCooldownUntil = Time.unscaledTime + 0.05f; // 50ms cooldown
    }

    /// <summary>
    /// True for 0.05 s after each real action map switch, so callers can ignore inputs carried
    /// across the switch.
    /// </summary>
    public bool InputBlocked()
    {
        return Time.unscaledTime < inputCooldownUntil;
    }
    #endregion
    #region Gamepad

    /// <summary>
    /// Accepted only when a gamepad exists, the current input type is gamepad, and the priority is
    /// at least the current one. Intensities are scaled by the rumble setting, so 0.8 at setting
    /// 0.5 gives 0.4, and Update applies them from the next frame.
    /// </summary>
    public void QueueGamepadRumbleConstant(float lowFrequency, float highFrequency, float duration, int priority)
    {
        if (Gamepad.current != null && InputHandler.currentPlayerInputType == InputHandler.PlayerInputType.gamepad
            && priority >= currentGamepadRumblePriority)
        {
            CurrentRumblePattern = RumblePattern.Constant;
            currentGamepadRumblePriority = priority;
            gamepadRumbleTotalDuration = duration;
            gamepadRumbleCounter = duration;
            currentGamepadRumbleIntensityVector.Set(lowFrequency * DataSingleton.GamepadRumbleIntensityMultiplier,
                highFrequency * DataSingleton.GamepadRumbleIntensityMultiplier);
            gamepadIsRumbling = true;
        }
    }

    /// <summary>
    /// Same acceptance rule. The motors start at once, in the on phase of the first pulse.
    /// </summary>
    public void QueueGamepadRumblePulses(float lowFrequency, float highFrequency,
        float pulseDuration, float pulseInterval, float duration, int priority)
    {
        if (Gamepad.current != null && InputHandler.currentPlayerInputType == InputHandler.PlayerInputType.gamepad
            && priority >= currentGamepadRumblePriority)
        {
            CurrentRumblePattern = RumblePattern.Pulses;
            currentGamepadRumblePriority = priority;
            gamepadRumbleCounter = duration;
            gamepadRumbleTotalDuration = duration;
            currentGamepadRumbleIntensityVector.Set(lowFrequency * DataSingleton.GamepadRumbleIntensityMultiplier,
                highFrequency * DataSingleton.GamepadRumbleIntensityMultiplier);
            ApplyGamepadRumbleSpeed(currentGamepadRumbleIntensityVector);
            gamepadIsRumbling = true;
            rumblePulseIsOn = true;
            rumblePulseTime = 0f;
            currentGamepadRumblePulseDuration = pulseDuration;
            currentGamepadRumblePulseInterval = pulseInterval;
            lastRumblePulseStartTime = Time.time;
        }
    }

    /// <summary>
    /// Same acceptance rule, with a default priority of 0. The current intensity starts at the
    /// scaled start values.
    /// </summary>
    public void QueueGamepadRumbleLinear(float startLowFrequency, float StartHighFrequency,
        float finalLowFrequency, float finalHighFrequency, float duration, int priority = 0)
    {
        if (Gamepad.current != null && InputHandler.currentPlayerInputType == InputHandler.PlayerInputType.gamepad
            && priority >= currentGamepadRumblePriority)
        {
            CurrentRumblePattern = RumblePattern.Linear;
            currentGamepadRumblePriority = priority;
            gamepadRumbleCounter = duration;
            gamepadRumbleTotalDuration = duration;
            gamepadIsRumbling = true;

            rumbleLinearStartIntensityVector.Set(startLowFrequency * DataSingleton.GamepadRumbleIntensityMultiplier,
                StartHighFrequency * DataSingleton.GamepadRumbleIntensityMultiplier);
            rumbleLinearFinalIntensityVector.Set(finalLowFrequency * DataSingleton.GamepadRumbleIntensityMultiplier,
                finalHighFrequency * DataSingleton.GamepadRumbleIntensityMultiplier);

            currentGamepadRumbleIntensityVector = rumbleLinearStartIntensityVector;
        }
    }

    /// <summary>
    /// Needs an equal or higher priority. Resetting the priority to 0 means the next request of any
    /// priority is accepted.
    /// </summary>
    public void StopCurrentGamepadRumble(int priority)
    {
        if (priority >= currentGamepadRumblePriority)
        {
            gamepadRumbleCounter = 0f;
            currentGamepadRumblePriority = 0;
            currentGamepadRumbleIntensityVector.Set(0f, 0f);

            StartCoroutine("ResetHapticsCoroutine");

            gamepadIsRumbling = false;
        }
    }

    /// <summary>
    /// Zeroes the motors, waits one frame, then resets haptics, checking each time that the gamepad
    /// is still connected.
    /// </summary>
    private IEnumerator ResetHapticsCoroutine()
    {
        if (Gamepad.current != null)
        {
            Gamepad.current.SetMotorSpeeds(0f, 0f);
        }
        yield return null;
        if (Gamepad.current != null)
        {
            Gamepad.current.ResetHaptics();
        }
    }
    #endregion

    #region MODE SET

    /// <summary>
    /// Casts the index straight to GameMode.
    /// </summary>
    public void SetGameModeTo(int gameModeIndex)
    {
        DataSingleton.CurrentGameMode = (DataSingleton.GameMode)gameModeIndex;
    }

    #endregion

    #region SceneMethods

    /// <summary>
    /// Default mode, and a demo skipping the Jade intro, reload the boss fight scene; other runs
    /// return to the hub scene.
    /// </summary>
    public void ReloadLastBossFight()
    {
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Default 
            || (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo && DataSingleton.SkipJadeDemoIntro))
        {
            LoadSceneByIndex(DataSingleton.BossFightSceneIndex);
        }
        else
        {
            // Death commentary is triggered unless the death happened in the hub, marked by the
            // Statue_HubDeath save point.
            KamiDialogueManagerScript.deathCommentaryTrigger = DataSingleton.CurrentSavePointIndex != DataSingleton.SavePointLocation.Statue_HubDeath;
            LoadSceneByIndex(DataSingleton.CurrentHubSceneIndex);
        }
    }

    public Scene CallGetActiveScene()
    {
        return SceneManager.GetActiveScene();
    }

    /// <summary>
    /// Same as LoadSceneByIndex but always allows the transition.
    /// </summary>
    public void DemoLoadScene(int index)
    {
        if (!loadingScene)
        {
            SceneManager.GetSceneByBuildIndex(index);

            allowSceneTransition = true;

            GenericLoadSceneLogic(index);
        }
    }

    /// <summary>
    /// The menu scene depends on the mode: one of two demo menus, or the main menu.
    /// </summary>
    public void LoadMainMenuScene()
    {
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo)
        {
            if(DataSingleton.Instance.ravenDemo)
            {
                LoadSceneByName("Raven Demo Main Menu");
            }
            else
            {
                LoadSceneByName("Demo Main Menu");
            }   
        }
        else
        {
            LoadSceneByName("Main Menu");
        }
    }

    public void LoadSceneByIndex(int index)
    {
        LoadSceneByIndex(index, true);
    }

    /// <summary>
    /// Passing false holds the new scene at 90% until allowSceneTransition becomes true.
    /// </summary>
    public void LoadSceneByIndex(int index, bool setAllowSceneTransitionTo)
    {
        if (!loadingScene)
        {
            SceneManager.GetSceneByBuildIndex(index);

            allowSceneTransition = setAllowSceneTransitionTo;

            GenericLoadSceneLogic(index);
        }
    }

    public void LoadSceneByName(string name)
    {
        LoadSceneByName(name, true);
    }

    /// <summary>
    /// Looks the name up in the build settings. An unknown name logs a message and loads the main
    /// menu instead.
    /// </summary>
    public void LoadSceneByName(string name, bool setAllowSceneTransitionTo)
    {
        if (!loadingScene)
        {
            if (SceneIndexFromName(name) != -1)
            {
                allowSceneTransition = setAllowSceneTransitionTo;
                
                GenericLoadSceneLogic(SceneIndexFromName(name));
            }
            else
            {
                Debug.Log("SCENE NOT FOUND");
                LoadMainMenuScene();
            }
        }
    }

    /// <summary>
    /// Returns a scene's file name without its folders and extension.
    /// </summary>
    private static string NameFromIndex(int buildIndex)
    {
        string path = SceneUtility.GetScenePathByBuildIndex(buildIndex);
        return Path.GetFileNameWithoutExtension(path);
    }

    /// <summary>
    /// Searches scenes in build order, returns the first whose file name matches, and -1 when none
    /// does.
    /// </summary>
    private int SceneIndexFromName(string sceneName)
    {
        for (var index = 0; index < SceneManager.sceneCountInBuildSettings; index++)
        {
            string testedScenePath = SceneUtility.GetScenePathByBuildIndex(index);
            string testedSceneName = Path.GetFileNameWithoutExtension(testedScenePath);
            if (testedSceneName == sceneName)
            {
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Shared load steps: stop the clock, block pausing, set the load guard, keep the clock, fade
    /// audio, kill tweens, disable input, then start the async load.
    /// </summary>
    private void GenericLoadSceneLogic(int index)
    {
        StopClockTimer();
        gameCanBePaused = false;
        loadingScene = true;

        // A ClockTime of 0, as in menus, leaves the stored clock untouched.
        if(ClockTime > 0f)
        {
            DataSingleton.CurrentClockTime = ClockTime;
        }

        #region AudioFadeOut
        AudioSingletonScript.Instance.FadeAllEventInstancesOnList();
        #endregion

        DOTween.KillAll();
        PlayerInput.DeactivateInput();

        StartCoroutine(LoadAsyncScene(index));
    }

    /// <summary>
    /// Frees unused assets and collects garbage, then loads with activation held. Unity keeps
    /// progress at 0.9 until activation is allowed, which happens here once transitions are allowed
    /// and every audio instance has stopped; the instances are released first.
    /// </summary>
    IEnumerator LoadAsyncScene(int index)
    {
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        sceneLoadOperation = SceneManager.LoadSceneAsync(index);

        sceneLoadOperation.allowSceneActivation = false;

        while (!sceneLoadOperation.isDone)
        {
            if (sceneLoadOperation.progress >= 0.9f)
            {


                if (allowSceneTransition && !sceneLoadOperation.allowSceneActivation && AudioSingletonScript.Instance.CheckIfAllEventInstancesStopped())
                {
                    AudioSingletonScript.Instance.ReleaseAllEventInstancesOnList();
                    sceneLoadOperation.allowSceneActivation = true;
                }
            }

            yield return null;
        }
    }

    public static int ReturnLoadedScene()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }
    #endregion
    #region Timescale/Screenshake
    /// <summary>
    /// A call with (0, 0.15) freezes the game for 0.15 real seconds, and Update ends the freeze
    /// through CheckSlowTimeScaleDuration. A second call restarts the window.
    /// </summary>
    public void SlowGameTimeScaleForDuration(float timeScale, float duration)
    {
        slowTimeStart = Time.realtimeSinceStartup;
        freezeGameCounter = duration;

        gameTimeScaleIsSlowed = true;
        currentRunningTimeScale = timeScale;
        Time.timeScale = timeScale;
    }

    /// <summary>
    /// Shake in scaled time with lerped intensity, accepted when the priority is at least the
    /// current one and no lock is set. Intensity is scaled by the setting, so 3 at half strength
    /// gives 1.5.
    /// </summary>
    public void QueueShakeCamera(float intensity, float duration, int priority = 0)
    {
        if (priority >= VirtualCameraScript.CurrentShakePriority && !ScreenShakeLock)
        {
            VirtualCameraScript.LerpShakeIntensityOverDuration = true;
            VirtualCameraScript.CurrentShakePriority = priority;
            VirtualCameraScript.UnscaledTimeShake = false;
            currentShakeIntensity = intensity * DataSingleton.ScreenShakeIntensityMultiplier;
            currentShakeDuration = duration;

            VirtualCameraScript.ShakeVirtualCamera(currentShakeIntensity, currentShakeDuration);
        }
    }

    /// <summary>
    /// Same as the short overload, but the caller chooses whether intensity lerps.
    /// </summary>
    public void QueueShakeCamera(float intensity, float duration, int priority, bool lerpIntensityOverDuration)
    {
        if (priority >= VirtualCameraScript.CurrentShakePriority && !ScreenShakeLock)
        {
            VirtualCameraScript.LerpShakeIntensityOverDuration = lerpIntensityOverDuration;
            VirtualCameraScript.CurrentShakePriority = priority;
            VirtualCameraScript.UnscaledTimeShake = false;
            currentShakeIntensity = intensity * DataSingleton.ScreenShakeIntensityMultiplier;
            currentShakeDuration = duration;

            VirtualCameraScript.ShakeVirtualCamera(currentShakeIntensity, currentShakeDuration);
        }
    }

    /// <summary>
    /// Also chooses whether the shake runs in unscaled time, which PlayerDefeat uses.
    /// </summary>
    public void QueueShakeCamera(float intensity, float duration, int priority, bool lerpIntensityOverDuration, bool unscaledTimeShake)
    {
        if (priority >= VirtualCameraScript.CurrentShakePriority && !ScreenShakeLock)
        {
            VirtualCameraScript.LerpShakeIntensityOverDuration = lerpIntensityOverDuration;
            VirtualCameraScript.CurrentShakePriority = priority;
            VirtualCameraScript.UnscaledTimeShake = unscaledTimeShake;
            currentShakeIntensity = intensity * DataSingleton.ScreenShakeIntensityMultiplier;
            currentShakeDuration = duration;

            VirtualCameraScript.ShakeVirtualCamera(currentShakeIntensity, currentShakeDuration);
        }
    }

    /// <summary>
    /// Never ends a slowdown while paused. It ends on the first unpaused frame after the window.
    /// </summary>
    public void CheckSlowTimeScaleDuration()
    {
        if (Time.realtimeSinceStartup > slowTimeStart + freezeGameCounter && !gameIsPaused)
        {
            ResetTimeScaleSlow();
        }
    }

    public void ResetTimeScaleSlow()
    {
        currentRunningTimeScale = defaultInGameTimeScale;
        Time.timeScale = currentRunningTimeScale;
        gameTimeScaleIsSlowed = false;
    }
    #endregion

    #region RunVariableSetters

    public void SetNumberOfRetriesLeftTo(int number)
    {
        DataSingleton.NumberOfRetriesLeft = number;
    }

    public void SetCurrentHubSceneIndex(int index)
    {
        DataSingleton.CurrentHubSceneIndex = index;
    }

    public void SetBossFightLevelTo(int level)
    {
        DataSingleton.BossFightLevel = level;
    }

    public void SetCurrentSaveSlotTo(int saveSlotNumber)
    {
        DataSingleton.CurrentSaveSlot = saveSlotNumber;
    }

    public void SetIsFightingBossTo(bool boolean)
    {
        IsFightingBoss = boolean;
    }

    /// <summary>
    /// Adding or removing is idempotent. The skill HUD refreshes only when the list actually
    /// changed and a player exists.
    /// </summary>
    public void SetTargetSkillUnlockedTo(DataSingleton.Kami skill, bool unlocked)
    {
        bool updatePlayerSkillsHud = false;

        if (unlocked && !DataSingleton.unlockedSkillList.Contains(skill))
        {
            DataSingleton.unlockedSkillList.Add(skill);
            updatePlayerSkillsHud = true;
        }
        else if (!unlocked && DataSingleton.unlockedSkillList.Contains(skill))
        {
            DataSingleton.unlockedSkillList.Remove(skill);
            updatePlayerSkillsHud = true;
        }

        if (updatePlayerSkillsHud && playerStaticRef != null)
        {
            FindObjectOfType<PlayerSkillsHudManagerScript>().UpdatePlayerSkills();
        }

    }
    #endregion

    #region Setters
    public void UpdateActualFramerate()
    {
        Application.targetFrameRate = FramerateInGame;
    }

    /// <summary>
    /// Shuts Steam down if it is running, then quits, both only once.
    /// </summary>
    public void QuitGame()
    {
        if (!isExitingGame)
        {
            if (DataSingleton.Instance.SteamInitialized)
            {
                SteamAPI.Shutdown();
            }

            isExitingGame = true;

            Application.Quit();
        }
    }

    public void SetIsInGameTo(bool boolean)
    {
        isInGame = boolean;
    }

    /// <summary>
    /// Static, so it finds the GameMaster through FindObjectOfType rather than gameMasterStaticRef.
    /// </summary>
    public static void UpdateClockAlphaValue()
    {
        if (!ShouldDisplayClock)
        {
            FindObjectOfType<GameMaster>().clockCanvasGroup.alpha = 0f;
        }
        else
        {
            FindObjectOfType<GameMaster>().clockCanvasGroup.alpha = 1f;
        }
    }

    #endregion

    #region TweenAnimations

    /// <summary>
    /// Moves the health bar, boss bar and clock together; by default it hides them.
    /// </summary>
    public void MoveAllHudElementsToPosition(bool onScreen = false)
    {
        MovePlayerHealthAndEnergyToPosition(onScreen);
        MoveBossHealthBarToPosition(onScreen);
        MoveClockToPosition(onScreen);
    }

    /// <summary>
    /// Same as the one-argument overload, but the boss bar is moved only when asked.
    /// </summary>
    public void MoveAllHudElementsToPosition(bool onScreen, bool moveBossBar)
    {
        MovePlayerHealthAndEnergyToPosition(onScreen);

        if (moveBossBar)
        {
            MoveBossHealthBarToPosition(onScreen);
        }

        MoveClockToPosition(onScreen);
    }

    /// <summary>
    /// Waits one frame, then corrects the main camera through gameMasterStaticRef.
    /// </summary>
    public IEnumerator CorrectAspectRatioCoroutine()
    {
        yield return null;
        gameMasterStaticRef.CorrectCameraAspectRatioTo16By9();
    }

    /// <summary>
    /// Exclusive fullscreen uses the full viewport. Otherwise it picks the nearer of 16:9 and 16:10
    /// and boxes the rest: 2560x1080 (2.37) maps to 16:9, ratio 1.333, rect x 0.125 width 0.75;
    /// 1280x1024 (1.25) maps to 16:10, ratio 0.781, rect y 0.109 height 0.781.
    /// </summary>
    public void CorrectCameraAspectRatioTo16By9(Camera cam)
    {
        if (Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen)
        {
            cam.rect = new Rect(0f, 0f, 1f, 1f);
        }
        else
        {
            float aspectRatio16x9 = 16f / 9f;
            float aspectRatio16x10 = 16f / 10f;
            float currentAspectRatio = (float)Screen.width / (float)Screen.height;

            // Determine the closest aspect ratio
            float targetAspectRatio;
            if (Mathf.Abs(currentAspectRatio - aspectRatio16x9) < Mathf.Abs(currentAspectRatio - aspectRatio16x10))
            {
                targetAspectRatio = aspectRatio16x9;
            }
            else
            {
                targetAspectRatio = aspectRatio16x10;
            }

            float deltaAspectRatio = currentAspectRatio / targetAspectRatio;

            if (deltaAspectRatio < 1f)
            {
                cam.rect = new Rect(0f, (1f - deltaAspectRatio) / 2f, 1f, deltaAspectRatio);
            }
            else
            {
                float num = 1f / deltaAspectRatio;
                cam.rect = new Rect((1f - num) / 2f, 0f, num, 1f);
            }
        }

        // Child cameras copy the parent camera's rect.
        foreach (Camera item in cam.GetComponentsInChildren<Camera>())
        {
            if (item != cam)
            {
                item.rect = cam.rect;
            }
        }
    }

    public void CorrectCameraAspectRatioTo16By9()
    {
        CorrectCameraAspectRatioTo16By9(Camera.main);
    }

    /// <summary>
    /// Slides the health bar out over 0.5 s, swaps between the petals HUD and the default HUD, then
    /// slides it back in over 0.5 s. Any earlier health bar tween is killed first.
    /// </summary>
    public void PetalsActivationHudChange(bool intoPetals)
    {
        if (playerHealthAndEnergyRect != null)
        {
            if (healthBarTween != null)
            {
                healthBarTween.Kill();
            }

            if (intoPetals)
            {
                healthBarTween = playerHealthAndEnergyRect.DOAnchorPosX(-770f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    FindObjectOfType<PlayerSkillsHudManagerScript>().SetPetalsHud();

                    healthBarTween = playerHealthAndEnergyRect.DOAnchorPosX(0f, 0.5f).SetEase(Ease.OutQuint).OnComplete(() =>
                    {
                        healthBarTween = null;
                    });
                });
            }
            else
            {
                healthBarTween = playerHealthAndEnergyRect.DOAnchorPosX(-770f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    FindObjectOfType<PlayerSkillsHudManagerScript>().SetDefaultHud();
                    playerStaticRef.PlayerHealth.UpdateAnimators();

                    healthBarTween = playerHealthAndEnergyRect.DOAnchorPosX(0f, 0.5f).SetEase(Ease.OutQuint).OnComplete(() =>
                    {
                        healthBarTween = null;
                    });
                });
            }
        }
    }

    /// <summary>
    /// A two-second OutQuint slide to 0 or -770, cancelling any running health bar tween.
    /// </summary>
    public void MovePlayerHealthAndEnergyToPosition(bool onScreen)
    {
        if (playerHealthAndEnergyRect != null)
        {
            float targetPos;
            if (onScreen)
            {
                targetPos = 0f;
            }
            else
            {
                targetPos = -770f;
            }

            if (healthBarTween != null)
            {
                healthBarTween.Kill();
            }
            healthBarTween = playerHealthAndEnergyRect.DOAnchorPosX(targetPos, 2f).SetEase(Ease.OutQuint).OnComplete(() => { healthBarTween = null; });
        }
    }

    /// <summary>
    /// A two-second OutCirc slide on Y to -422 or -560.
    /// </summary>
    public void MoveBossHealthBarToPosition(bool onScreen)
    {
        if (bossHealthBarRect != null)
        {
            float targetPos;
            if (onScreen)
            {
                targetPos = -422f;
            }
            else
            {
                targetPos = -560f;
            }

            if (bossBarTween != null)
            {
                bossBarTween.Kill();
            }
            bossBarTween = bossHealthBarRect.DOAnchorPosY(targetPos, 2f).SetEase(Ease.OutCirc).OnComplete(() => { bossBarTween = null; });
        }
    }

    /// <summary>
    /// A two-second OutQuint slide on X to 505 or 1220.
    /// </summary>
    public void MoveClockToPosition(bool onScreen)
    {
        if (clockRect != null)
        {
            float targetPos;
            if (onScreen)
            {
                targetPos = 505f;
            }
            else
            {
                targetPos = 1220f;
            }

            if (clockTween != null)
            {
                clockTween.Kill();
            }
            clockTween = clockRect.DOAnchorPosX(targetPos, 2f).SetEase(Ease.OutQuint).OnComplete(() => { clockTween = null; });
        }
    }

    /// <summary>
    /// Changes only the Y of the framing transposer's tracked offset and keeps X.
    /// </summary>
    public void ChangeDeathCameraYOffset(float offset)
    {
        if (deathCamera != null)
        {
            CinemachineFramingTransposer offsetFix = deathCamera.GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineFramingTransposer>();

            if (offsetFix != null)
            {
                Vector2 newVector = new Vector2(offsetFix.m_TrackedObjectOffset.x, offset);
                offsetFix.m_TrackedObjectOffset = newVector;
            }
        }
    }

    /// <summary>
    /// Does nothing when no volume is set. It throws NullReferenceException when the profile is
    /// missing or has no ColorAdjustments override.
    /// </summary>
    public void ChangeContrastIntensityTo(float intensity)
    {
        if (globalVolumeProfile != null)
        {
            VolumeProfile profile = globalVolumeProfile.profile;

            if (!profile) throw new System.NullReferenceException(nameof(VolumeProfile));

            if (!profile.TryGet(out colorAdjustments)) throw new System.NullReferenceException(nameof(colorAdjustments));

            colorAdjustments.contrast.value = intensity;
        }

    }

    /// <summary>
    /// Tweens the vignette from its current value over changeDuration, killing any earlier vignette
    /// tween. It throws like the contrast method when the profile or override is missing.
    /// </summary>
    public void ChangeVignetteIntensityTo(float intensity, float changeDuration)
    {
        if (globalVolumeProfile != null)
        {
            VolumeProfile profile = globalVolumeProfile.profile;

            if (!profile) throw new System.NullReferenceException(nameof(VolumeProfile));

            if (!profile.TryGet(out vignette)) throw new System.NullReferenceException(nameof(vignette));

            if (currentVignetteTween != null)
            {
                currentVignetteTween.Kill();
            }

            currentVignetteTween = DOTween.To(() => vignette.intensity.value, x => vignette.intensity.value = x, intensity, changeDuration).
                SetEase(Ease.OutSine).OnComplete(() => currentVignetteTween = null);
        }
    }
    #endregion

    #region Utilities

    /// <summary>
    /// Swaps time and value on each key, so (0.2, 0.8) becomes (0.8, 0.2). Tangents take AddKey's
    /// defaults.
    /// </summary>
    public static AnimationCurve ReturnInverseAnimationCurve(AnimationCurve animationCurve)
    {
        AnimationCurve inverseAnimationCurve = new AnimationCurve();

        for (int i = 0; i < animationCurve.length; i++)
        {
            Keyframe keyframe = new Keyframe(animationCurve.keys[i].value, animationCurve.keys[i].time);

            inverseAnimationCurve.AddKey(keyframe);
        }

        return inverseAnimationCurve;
    }

    /// <summary>
    /// Reads only the first target, so the list must not be empty.
    /// </summary>
    public static float ReturnDistanceBetweenEnemyTargetAnd(float positionX)
    {
        return Mathf.Abs(CurrentTargetForEnemiesList[0].position.x - positionX);
    }

    /// <summary>
    /// Returns the colour with its alpha replaced.
    /// </summary>
    public static Color ReturnColorWithTargetOpacity(Color color, float targetOpacity)
    {
        return new Color(color.r, color.g, color.b, targetOpacity);
    }
    #endregion

    #region EditorMethods
    /// <summary>
    /// Starts DeselectButton on this component.
    /// </summary>
    public void CallDeselectButtonCoroutine(Button button)
    {
        StartCoroutine(DeselectButton(button));
    }

    /// <summary>
    /// At the end of the frame it clears the selection and selects the button again.
    /// </summary>
    public IEnumerator DeselectButton(Button button)
    {
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(null);

        button.Select();
    }

    /// <summary>
    /// Localizes the key, removes whitespace around each '/', then splits: "Hi / there /bye"
    /// becomes ["Hi", "there", "bye"].
    /// </summary>
    public static string[] SeparateDialogueString(string fullString)
    {

        string cleanedString = Regex.Replace(TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(fullString), @"\s*/\s*", "/");

        string[] splittedDialogue = cleanedString.Split('/');

        return splittedDialogue;
    }
    #endregion

    #region YellowBossMethods
    public void SetYellowArenaSideLeft()
    {
        DataSingleton.YellowArenaRightSide = false;
    }

    public void SetYellowArenaSideRight()
    {
        DataSingleton.YellowArenaRightSide = true;
    }
    #endregion

    #region BlackPanelTransition

    /// <summary>
    /// Fires the "trigger" parameter on the death panel's child Animator.
    /// </summary>
    public void FadeBlackPanel()
    {
        playerDeathBlackPanel.GetComponentInChildren<Animator>().SetTrigger("trigger");
    }

    #endregion

    #region SteamMostUsedSkillsStat

    /// <summary>
    /// Adds this fight's usage to ten '@'-separated totals indexed by Kami 0..9. Stored "2@0@…"
    /// plus 3 uses of Kami 0 gives "5@0@…", and with no stored list, unused kami get "0". The usage
    /// dictionary is then cleared.
    /// </summary>
    public void UpdateMostUsedSkills()
    {
        string newUsageString = "";
        string debugResult = "";

        if (GameData.currentGameDataDictionary.ContainsKey("mostUsedSkillsList") && GameData.currentGameDataDictionary["mostUsedSkillsList"] != "")
        {
            string[] splittedArray = GameData.currentGameDataDictionary["mostUsedSkillsList"].Split(char.Parse("@"));

            for (int i = 0; i < 10; i++)
            {
                if (playerStaticRef.skillUsageDictionary.ContainsKey((DataSingleton.Kami)i))
                {
                    newUsageString += (playerStaticRef.skillUsageDictionary[(DataSingleton.Kami)i] + float.Parse(splittedArray[i])).ToString();
                    debugResult += ((DataSingleton.Kami)i).ToString() + ": " + (playerStaticRef.skillUsageDictionary[(DataSingleton.Kami)i] + float.Parse(splittedArray[i])).ToString() + " // ";
                }
                else
                {
                    newUsageString += splittedArray[i].ToString();
                    debugResult += ((DataSingleton.Kami)i).ToString() + ": " + splittedArray[i].ToString() + " // ";
                }

                if (i < 9)
                {
                    newUsageString += "@";
                }
            }
        }
        else
        {
            for (int i = 0; i < 10; i++)
            {
                if (playerStaticRef.skillUsageDictionary.ContainsKey((DataSingleton.Kami)i))
                {
                    newUsageString += playerStaticRef.skillUsageDictionary[(DataSingleton.Kami)i].ToString();
                    debugResult += ((DataSingleton.Kami)i).ToString() + ": " + playerStaticRef.skillUsageDictionary[(DataSingleton.Kami)i].ToString() + " // ";
                }
                else
                {
                    newUsageString += "0";
                    debugResult += ((DataSingleton.Kami)i).ToString() + ": 0 // ";
                }

                if (i < 9)
                {
                    newUsageString += "@";
                }
            }
        }

        GameData.currentGameDataDictionary["mostUsedSkillsList"] = newUsageString;

        playerStaticRef.skillUsageDictionary.Clear();
    }

    #endregion

    /// <summary>
    /// This class's only setter that opens pausing.
    /// </summary>
    public void SetGameCanBePausedTo(bool boolean)
    {
        gameCanBePaused = boolean;
    }

    #region StatisticsTracking

    /// <summary>
    /// Runs once across all saves. The first kami ever met bumps its Steam "_FIRST_" stat.
    /// </summary>
    public void KamiFirstMeet(DataSingleton.Kami kami)
    {
        if (!GameData.persistentGameDataDictionary.ContainsKey("metFirstKamiEver"))
        {
            GameData.persistentGameDataDictionary["metFirstKamiEver"] = "1";

            if (DataSingleton.Instance.SteamInitialized)
            {
                SteamUserStats.GetStat("_FIRST_" + kami.ToString(), out int firstKamiMeetStatValue);
                if (SteamUserStats.SetStat("_FIRST_" + kami.ToString(), firstKamiMeetStatValue + 1))
                {
                    SteamUserStats.StoreStats();
                }
            }
        }
    }

    #endregion

    #region AchievementMethods

    /// <summary>
    /// Sends every "ACHIEVEMENT_" key in persistent data to Steam when Steam reports it still
    /// locked.
    /// </summary>
    public void UpdateMissingAchievements()
    {
        if (DataSingleton.Instance.SteamInitialized)
        {
            foreach (string key in GameData.persistentGameDataDictionary.Keys)
            {
                if (key.Contains("ACHIEVEMENT_"))
                {
                    if (!CheckIfAchievementWasUnlockedInServer(key))
                    {
                        UnlockAchievement(key, false);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Returns false when Steam is not initialized.
    /// </summary>
    public bool CheckIfAchievementWasUnlockedInServer(string achievementString)
    {
        bool achievementIsUnlocked = false;

        if (DataSingleton.Instance.SteamInitialized)
        {
            SteamUserStats.GetAchievement(achievementString, out achievementIsUnlocked);
        }

        return achievementIsUnlocked;
    }

    /// <summary>
    /// With alsoWriteKey false the dictionary is left untouched, as UpdateMissingAchievements needs
    /// while enumerating its keys. Unlike the one-argument overload, it also runs in Demo mode.
    /// </summary>
    public void UnlockAchievement(string achievementString, bool alsoWriteKey)
    {
        if (alsoWriteKey && !GameData.persistentGameDataDictionary.ContainsKey(achievementString))
        {
            GameData.persistentGameDataDictionary[achievementString] = "1";
        }

        if (DataSingleton.Instance.SteamInitialized)
        {
            SteamUserStats.SetAchievement(achievementString);
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Does nothing in Demo mode. Otherwise it writes the key locally before notifying Steam, so
    /// the unlock stays recorded even without Steam.
    /// </summary>
    public void UnlockAchievement(string achievementString)
    {
        if (DataSingleton.CurrentGameMode != DataSingleton.GameMode.Demo)
        {
            if (!GameData.persistentGameDataDictionary.ContainsKey(achievementString))
            {
                GameData.persistentGameDataDictionary[achievementString] = "1";
            }

            if (DataSingleton.Instance.SteamInitialized)
            {
                SteamUserStats.SetAchievement(achievementString);
                SteamUserStats.StoreStats();
            }
        }
    }

    #endregion
}
