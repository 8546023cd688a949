/*
 * Holds game-wide state in static fields that other scripts read and write across scene loads,
 * plus one persistent instance that does per-frame work. Awake keeps the first instance, creates
 * the static lists and starts Steam, while any later copy destroys its own GameObject. Update runs
 * only on the kept instance and fades a save icon along a curve each time SurgeSaveIcon restarts
 * its clock. The pause and focus callbacks suspend and resume the FMOD mixer.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using UnityEngine.InputSystem;
using Steamworks;
using UnityEngine.UI;
using TMPro;

public class DataSingleton : MonoBehaviour {

    public static int CurrentHubSceneIndex {get; set;}
    public static int TotalNumberOfBossesForVictory {get; set;}

    public static DataSingleton Instance {get; set;}

    /// <summary>
    /// Recreated empty by the first instance's Awake; other scripts use its Count as a progress
    /// index, for boss level selection and for object toggles.
    /// </summary>
    public static List<Kami> defeatedKamiList;

    public static List<Kami> unlockedSkillList;

    public static bool ShouldPlayIntroIfNotSkipped {get; set;}

    public static int NumberOfRetriesLeft {get; set;}

    public static List<string> kamiAvailableDialogueList;//used to stop npcs from repeating themselves after the player leaves a scene

    public static GameMode CurrentGameMode {get; set;}

    public static SavePointLocation CurrentSavePointIndex {get; set;}

    public static bool PlayerIsBeingRevived {get; set;}

    public static bool SkipJadeDemoIntro {get; set;}

    public static bool ShouldActivateUiDoor {get; set;}

    public static int BossFightLevel {get; set;}

    public static int BossFightSceneIndex {get; set;}

    public static int DamageTakenInCurrentRun {get; set;}

    public static bool YellowArenaRightSide {get; set;}

    public static int CurrentSaveSlot {get; set;}//0-based

    public static float ScreenShakeIntensityMultiplier {get; set;}

    public static float GamepadRumbleIntensityMultiplier {get; set;}

    public static string CurrentLanguage {get; set;} = "en";

    public static float CurrentClockTime {get; set;}

    public static float MasterVolume {get; set;}

    public static float MusicVolume {get; set;}

    public static float EffectsVolume {get; set;}

    public static float CurrentScreenContrast {get; set;}

    /// <summary>
    /// This is an instance property, unlike most state here, so it is reached through Instance; it
    /// starts as nullKami.
    /// </summary>
    public Kami LastKamiFightAttempt {get; set;} = Kami.nullKami;

    public static bool ShouldPlayDemoTrailer {get; set;}

    public Kami CurrentKami {get; set;} //this is only for defeat screen 

    // Skills given up together at the cocoon; their balls (0.6 s, then one every 0.5 s) all spawn
    // within CaterpillarScript's 5 s charge.
    public const int MAX_EQUIPED_SKILLS = 9;

    public static int[] kamiDifficultyGroupArray = new int[10]{1,1,1,2,2,2,3,3,3,3};//each kami has a difficulty of 1, 2, or 3

    public bool SteamInitialized {get; set;}

    public static List<int> randomNpcUnlocks;

    private SaveIconScript currentSaveIcon;
    /// <summary>
    /// Time of the curve's last key, read in Start; the icon shows while less time than this has
    /// passed since saveIconStartTime.
    /// </summary>
    private float saveIconCurveDuration;
    /// <summary>
    /// Stays 0 until SurgeSaveIcon runs, so the icon also plays right after startup if the first
    /// Update comes before the curve ends.
    /// </summary>
    private float saveIconStartTime;
    [SerializeField] private AnimationCurve saveIconCurve;

    public static bool BootComplete {get; set;}
    [SerializeField] private float bootDuration = 4f;
    /// <summary>
    /// Measured from Awake, not from when BootComplete was cleared, so clearing it once
    /// bootDuration has passed lets Update set it back on the next frame.
    /// </summary>
    private float bootTime;

    [SerializeField] public bool ravenDemo;

    public string UserId {get; private set;}

    private void Awake() {

        if (Instance != null && Instance != this) {
            
            Destroy(gameObject);
        }
        else {

            Instance = this;
            bootTime = Time.realtimeSinceStartup;
            // The static lists are created only here, so they survive scene loads and stay null
            // until this Awake has run.
            defeatedKamiList = new List<Kami>();   
            unlockedSkillList = new List<Kami>();
            kamiAvailableDialogueList = new List<string>();
            randomNpcUnlocks = new List<int>();
            CurrentGameMode = GameMode.Debug;
            // Set true at once, so the bootDuration check in Update only matters if other code
            // clears it.
            BootComplete = true;
            SkipJadeDemoIntro = false;
            ControllerMissingWarning.noValidControllersInScheme = false;
            InputHandler.currentPlayerInputType = InputHandler.PlayerInputType.none;
            // When Init fails, stats are not requested and UserId stays null.
            SteamInitialized = SteamAPI.Init();

            if (SteamInitialized) {

                SteamUserStats.RequestCurrentStats();
                UserId = SteamUser.GetSteamID().ToString();
            }
        }
        DontDestroyOnLoad(gameObject);
    }

    private void Start() {

        if (Instance == this) {

            // Needs at least one key: with an empty curve the index is -1 and the access throws.
            saveIconCurveDuration = saveIconCurve.keys[saveIconCurve.keys.Length - 1].time;
        }
    }

    private void Update() {

        if (Instance == this) {

            if (!BootComplete && (Time.realtimeSinceStartup - bootTime >= bootDuration)) {

                BootComplete = true;
            }

            if (currentSaveIcon==null) {//only happens once

                // Passing true also finds inactive objects, and the icon is inactive whenever no
                // fade is running.
                currentSaveIcon = FindObjectOfType<SaveIconScript>(true);
            }

            // Real time ignores Time.timeScale, so the fade still runs when the game is frozen at
            // timeScale 0. Example: a curve ending at 2 s and surged at 10 s stays active until 12
            // s, with opacity curve(0.5) at 10.5 s.
            float workFloat = Time.realtimeSinceStartup - saveIconStartTime;
            
            if (workFloat < saveIconCurveDuration) {

                if (!currentSaveIcon.gameObject.activeSelf) {

                    currentSaveIcon.gameObject.SetActive(true);
                }

                currentSaveIcon.image.color = GameMaster.ReturnColorWithTargetOpacity(currentSaveIcon.image.color, saveIconCurve.Evaluate(workFloat));
            }
            else {

                if (currentSaveIcon.gameObject.activeSelf) {

                    currentSaveIcon.gameObject.SetActive(false);
                }
            }
        }
    }
    
    /// <summary>
    /// This function causes the screen save icon to fade in and out
    /// </summary>
    public void SurgeSaveIcon() {

        saveIconStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Suspends FMOD mixing while the app is paused and resumes it on return; losing and regaining
    /// focus is handled the same way.
    /// </summary>
    private void OnApplicationPause(bool paused) {

        if (paused) {
            
            RuntimeManager.CoreSystem.mixerSuspend();
        }
        else {
            
            RuntimeManager.CoreSystem.mixerResume();
        }
    }

    private void OnApplicationFocus(bool hasFocus) {

        if (!hasFocus) {
            
            RuntimeManager.CoreSystem.mixerSuspend();
        }
        else {
            
            RuntimeManager.CoreSystem.mixerResume();
        }
    }

    // ALL counts the ten colour kami (RED to GREEN) and bounds loops over them; WHITE is named only
    // by the demo's knot filter and matches no colour kami.
    public enum Kami {RED, CYAN, ORANGE, PURPLE, JADE, BLUE, YELLOW, PINK, BROWN, GREEN, nullKami, TairaFinalBoss, WHITE, ALL = 10};

    /// <summary>
    /// Normal is an alias for NormalMode, so the two names are the same value.
    /// </summary>
    public enum GameMode {Debug, Default, HardMode, Demo, MainMenus, NormalMode, BossRush, WORLD_TOUR, Normal = NormalMode};

    public enum SavePointLocation { Statue, Red, Cyan, Orange, Purple, Jade, Yellow_Left, Yellow_Right, Pink, Brown, Green, Inbetween, Statue_HubDeath, Blue, Taira};
}
