/*
 * Sets up the hub scene on Start. It either hands control to the intro cutscene or places the
 * player at the saved hub section. In hard mode it may then unlock the latest defeated kami's
 * skill, and it may show a difficulty warning. LoadTargetHubSection flips the player to the facing
 * stored for the section, moves them to the section's position, loads music and, outside the
 * in-between, records the save index. It then tells every HubObjectsLoadScript and
 * ChangeObjectStateIfKamiDefeated in the scene, inactive ones included, to toggle their objects.
 * UnloadHub repeats that toggle pass with section 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HubLoadManagerScript : MonoBehaviour
{
    public Vector2[] kamiInfinityKnotSavePositionsArray;
    public UnityEvent startInbetweenEvent;
    public UnityEvent endInbetweenEvent;

    public InbetweenKamiParentScript[] inbetweenKamiParentScripts;

    [SerializeField] private MusicManagerScript musicManager;
    [SerializeField] private FmodEventsData fmodEventsData;

    [SerializeField] private GameObject statueCamera;
    [SerializeField] private GameObject difficultyWarningObj;
    [SerializeField] private GameObject cutscenePlayerObj;
    [SerializeField] public FmodEventInstanceScript centralKeepAmbience;
    [SerializeField] public StatueIntroCameraScript statueHoverIntroObj;
    [SerializeField] public FadeTextScript backBlackOverlay;
    [SerializeField] public FadeTextScript fogsFadeScript;

    /// <summary>
    /// Indexed by the SavePointLocation cast to int and compared with the player's FacingDirection
    /// to decide whether to flip.
    /// </summary>
    public static int[] hubSpawnPointsPlayerFacingDirectionArray = new int[] { 1, -1, 1, 1, -1, 1, 1, -1, 1, 1, -1, 1, 1, -1 };

    /// <summary>
    /// Cleared on every hub Start.
    /// </summary>
    public static List<string> kamiThatAlreadyCommentedNpc = new List<string>();

    private void Start()
    {
        kamiThatAlreadyCommentedNpc.Clear();

        // The intro cutscene runs only when it is pending, not skipped and the player is not being
        // revived; otherwise the saved section loads at once.
        if (DataSingleton.ShouldPlayIntroIfNotSkipped && !GameMaster.ShouldSkipIntro && !DataSingleton.PlayerIsBeingRevived)
        {
            fogsFadeScript.enabled = true;
            backBlackOverlay.SetDontPlayAutomatically(true);
            cutscenePlayerObj.SetActive(true);
        }
        else
        {
            fogsFadeScript.enabled = false;
            LoadTargetHubSection(DataSingleton.CurrentSavePointIndex);

            // Section 0 and Statue_HubDeath also enable the central keep ambience; the statue
            // camera cutscene then plays only when the player is not being revived.
            if (DataSingleton.CurrentSavePointIndex == 0 || DataSingleton.CurrentSavePointIndex == DataSingleton.SavePointLocation.Statue_HubDeath)
            {
                centralKeepAmbience.gameObject.SetActive(true);

                if (!DataSingleton.PlayerIsBeingRevived)
                {
                    statueHoverIntroObj.StatueCameraCutscene(false);
                }
            }
            else
            {
                PlayerIntroState.canPressAnyButtonToLeaveIntro = true;
            }
        }

        // Cleared after either branch, so a later Start will not play the intro unless the flag is
        // set again.
        DataSingleton.ShouldPlayIntroIfNotSkipped = false;

        // When the intro did not play, the Inbetween section has already been loaded above before
        // this event fires.
        if (DataSingleton.CurrentSavePointIndex == DataSingleton.SavePointLocation.Inbetween)
        {
            StartInbetween();
        }

        // In hard mode, before the cocoonWasEnergized flag exists, the latest kami's skill is
        // unlocked when fewer skills than defeats are recorded. Example: 3 kami defeated and 2
        // skills unlocked unlocks the skill of the last entry in defeatedKamiList.
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode && !GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("cocoonWasEnergized")
            && DataSingleton.defeatedKamiList.Count > 0 && DataSingleton.unlockedSkillList.Count < DataSingleton.defeatedKamiList.Count)
        {
            GameMaster.gameMasterStaticRef.SetTargetSkillUnlockedTo(DataSingleton.defeatedKamiList[DataSingleton.defeatedKamiList.Count - 1], true);
            // The key is SAW_PAPER_ plus the kami value's ToString(); writing it to persistent
            // data means the skill paper is requested only the first time.
            string skillPaperFlagId = ("SAW_PAPER_" + DataSingleton.defeatedKamiList[DataSingleton.defeatedKamiList.Count - 1].ToString());

            if (!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey(skillPaperFlagId))
            {
                PlayerIntroState.shouldActivateSkillPaper = true;
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[skillPaperFlagId] = "1";
            }
        }

        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.nullKami;
        KamiDialogueManagerScript.kamiTextOnRightSide = true;

        // The warning appears after at least one defeat until the dynamicDifficultyWarning key
        // exists in persistent data.
        if (DataSingleton.defeatedKamiList.Count > 0 && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("dynamicDifficultyWarning"))
        {
            difficultyWarningObj.SetActive(true);
        }
    }

    public void LoadTargetHubSection(DataSingleton.SavePointLocation hubSectionIndex)
    {
        // FindObjectOfType without arguments searches only active objects, so an active Player
        // must be present.
        var player = FindObjectOfType<Player>();

        if (player.FacingDirection != hubSpawnPointsPlayerFacingDirectionArray[(int)hubSectionIndex])
        {
            player.Flip();
        }

        Vector2 spawnPosition = new Vector2(0, 0);

        if (hubSectionIndex == DataSingleton.SavePointLocation.Inbetween)
        {
            // The X position is the point of interest indexed by the defeated-kami count, minus a
            // fixed start distance, and Y comes from entry 0. Example: with 2 defeats, X =
            // inbetweenPointsOfInterestPositions[2] - inbetweenStartDistanceFromPointOfInterest.
            // This branch writes no save index.
            spawnPosition.Set(player.playerData.inbetweenPointsOfInterestPositions[DataSingleton.defeatedKamiList.Count] - player.playerData.inbetweenStartDistanceFromPointOfInterest, kamiInfinityKnotSavePositionsArray[0].y);
            musicManager.LoadMusic(fmodEventsData.inbetweenMusic, true);
        }
        else
        {
            // The floating head spawns only when the cutscene object is inactive.
            if (!cutscenePlayerObj.activeSelf)
            {
                FindObjectOfType<FloatingHeadSpawnerScript>().SpawnFloatingHead();
            }

            // Statue_HubDeath uses position entry 12 with the statue camera on, then counts as
            // Statue for the object toggles below.
            if (hubSectionIndex == DataSingleton.SavePointLocation.Statue_HubDeath)
            {
                spawnPosition = kamiInfinityKnotSavePositionsArray[12];
                hubSectionIndex = DataSingleton.SavePointLocation.Statue;
                statueCamera.SetActive(true);
            }
            else
            {
                spawnPosition = kamiInfinityKnotSavePositionsArray[(int)hubSectionIndex];
            }

            musicManager.LoadMusic(fmodEventsData.hubMusic, DataSingleton.PlayerIsBeingRevived);

            // This stores CurrentSavePointIndex, not the possibly remapped hubSectionIndex.
            GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["savePointIndex"] = ((int)DataSingleton.CurrentSavePointIndex).ToString();
        }

        player.transform.position = spawnPosition;

        if (player.greenSkillScript != null)
        {
            // Moves the green skill object straight to its target, since the player has just been
            // teleported.
            player.greenSkillScript.GoToTargetPosInstantly();
        }

        // The true argument includes inactive objects, which these scripts need because they
        // toggle their own GameObjects on and off.
        HubObjectsLoadScript[] hubObjectsScripts = FindObjectsOfType<HubObjectsLoadScript>(true);
        foreach (var currentHubObjectsScript in hubObjectsScripts)
        {
            currentHubObjectsScript.ChangeObjectState((int)hubSectionIndex);
        }

        ChangeObjectStateIfKamiDefeated[] changeObjectScriptsArray = FindObjectsOfType<ChangeObjectStateIfKamiDefeated>(true);
        foreach (var currentChangeObjectScript in changeObjectScriptsArray)
        {
            currentChangeObjectScript.ChangeObjectStateIfTargetKamiDefeated();
        }
    }

    /// <summary>
    /// Runs the same toggle passes with section 0; because the scripts toggle rather than set
    /// state, the result depends on the state left by earlier passes.
    /// </summary>
    public void UnloadHub()
    {
        HubObjectsLoadScript[] hubObjectsScripts = FindObjectsOfType<HubObjectsLoadScript>(true);
        foreach (var currentHubObjectsScript in hubObjectsScripts)
        {
            currentHubObjectsScript.ChangeObjectState(0);
        }

        ChangeObjectStateIfKamiDefeated[] changeObjectScriptsArray = FindObjectsOfType<ChangeObjectStateIfKamiDefeated>(true);
        foreach (var currentChangeObjectScript in changeObjectScriptsArray)
        {
            currentChangeObjectScript.ChangeObjectStateIfTargetKamiDefeated();
        }
    }

    public void StartInbetween()
    {
        startInbetweenEvent.Invoke();
    }

    public void EndInbetween()
    {
        // Returns the player to save position entry 0 before the floating head spawns and hub
        // music loads.
        GameMaster.playerStaticRef.transform.position = kamiInfinityKnotSavePositionsArray[0];

        FindObjectOfType<FloatingHeadSpawnerScript>().SpawnFloatingHead();

        musicManager.LoadMusic(fmodEventsData.hubMusic);

        endInbetweenEvent.Invoke();
    }

    /// <summary>
    /// Casts the integer to SavePointLocation; for example, 0 stores the enum member whose value is
    /// 0.
    /// </summary>
    public void SetCurrentSavePointIndexTo(int savePointIndex)
    {
        DataSingleton.CurrentSavePointIndex = (DataSingleton.SavePointLocation)savePointIndex;
    }
}
