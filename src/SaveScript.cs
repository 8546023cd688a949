/*
 * Keeps game settings and progress on disk as string-to-string dictionaries, and at start-up picks
 * the game mode, language and screen resolution. Awake chooses the one active instance and sets
 * the game mode from the scene name. Start then sets a platform language, loads localization and
 * the persistent dictionary into GameData, and may force a 16:9 or 16:10 fullscreen resolution.
 * Every save and load uses one format: a pair count, then key and value strings, each passed
 * through the same XOR routine. The game mode set in Awake also picks the file extension, so demo
 * and full-game saves sit in separate files.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine.SceneManagement;
using UnityEngine.Rendering.Universal;
using Steamworks;
using System;
using System.Linq;

/// <summary>
/// Script that saves and loads game data. Always attach on persistent objects and make sure it's the first thing to load.
/// </summary>
[RequireComponent(typeof(GameData))]
public class SaveScript : MonoBehaviour
{
   /// <summary>
   /// ReturnCurrentSavefileExtention returns the demo extension only in Demo mode and this one in
   /// every other mode, Debug included.
   /// </summary>
   public const string SAVEFILE_EXTENTION = ".gureidata";
   public const string DEMO_SAVEFILE_EXTENTION = ".demodata";
   public const string TESTS_SAVEFILE_EXTENTION = ".testdata";
   
   /// <summary>
   /// Keys into GameData's string dictionaries; renaming one leaves values already on disk stored
   /// under the old key, where lookups no longer find them.
   /// </summary>
   public const string DEFAULT_SELECTED_SLOT = "defaultSelectedSlot";
   public const string MET_FIRST_KAMI_EVER = "metFirstKamiEver";
   public const string SKIPPED_INBETWEEN = "skippedInbetween";
   public const string ACHIEVEMENT_RED = "ACHIEVEMENT_RED";
   public const string ACHIEVEMENT_CYAN = "ACHIEVEMENT_CYAN";
   public const string ACHIEVEMENT_ORANGE = "ACHIEVEMENT_ORANGE";
   public const string ACHIEVEMENT_PURPLE = "ACHIEVEMENT_PURPLE";
   public const string ACHIEVEMENT_JADE = "ACHIEVEMENT_JADE";
   public const string ACHIEVEMENT_BLUE = "ACHIEVEMENT_BLUE";
   public const string ACHIEVEMENT_YELLOW = "ACHIEVEMENT_YELLOW";
   public const string ACHIEVEMENT_PINK = "ACHIEVEMENT_PINK";
   public const string ACHIEVEMENT_BROWN = "ACHIEVEMENT_BROWN";
   public const string ACHIEVEMENT_GREEN = "ACHIEVEMENT_GREEN";
   public const string BUILD_ARCHETYPE = "buildArchetype";
   public const string SAVE_ICON_WARNING = "saveIconWarning";
   public const string FIRST_DEATH = "firstDeath";
   public const string MET_FLOATING_HEAD = "metFloatingHead";
   public const string DYNAMIC_DIFFICULTY_WARNING = "dynamicDifficultyWarning";
   public const string FRAMERATE_TARGET = "targetFramerate";
   public const string VSYNC_COUNT = "vSyncCount";
   public const string DISPLAY_CLOCK = "displayClock";
   public const string SCREEN_SHAKE_INTENSITY = "screenShakeIntensity";
   public const string CONTROLLER_SHAKE_INTENSITY = "controllerShakeIntensity";
   public const string SKIP_INTRO = "skipIntro";
   public const string VOLUME_MASTER = "volumeMaster";
   public const string VOLUME_MUSIC = "volumeMusic";
   public const string VOLUME_EFFECTS = "volumeEffects";
   public const string CURRENT_LANGUAGE = "currentLanguage";
   public const string HISTORY_SLOTS_LIST = "historySlotsList";
   public const string DEATH_MODE_LOCK_LIST = "deathModeLockList";

   public const string TOTAL_COMBAT_DEFEATS = "totalCombatDefeats";
   
   public const string KAMI_BANISHED_DIALOGUE_LIST = "kamiBanishedDialogueList";
   public const string FISH_CAPTURED_LIST = "fishCapturedList";
   public const string WEASELS_BEST_TIME = "weaselsBestTime";
   public const string SKIPPING_ROPE_RECORD = "skippingRopeRecord";
   public const string NPC_CATERPILLAR_STATE = "npcCaterpillarState";
   public const string NPC_DUMMY_STATE = "npcDummyState";
   public const string NPC_SHUNOBON_STATE = "npcShunobonState";
   public const string NPC_ISOGASHI_STATE = "npcIsogashiState";
   public const string NPC_WEASELS_STATE = "npcWeaselsState";
   public const string NPC_LITTLEGIRL_STATE = "npcLittleGirlState";
   public const string MINIGAME_RECORD_ROPE = "minigameRecordRope";
   public const string MINIGAME_RECORD_PARRY = "minigameRecordParry";
   public const string NPC_LION_STATUES_STATE = "npcLionStatuesState";
   public const string NPC_BACKFAN_STATE = "npcBackFanState";
   
   public const string NPC_WALLEYES_STATE = "npcWallEyesState";
   public const string NPC_OWLBOY_STATE = "npcOwlBoyState";
   public const string NPC_PILLARMAN_STATE = "npcPillarmanState";
   public const string NPC_TANUKI_STATE = "npcTanukiState";
   public const string NPC_TANUKI_LANTERN_LIST = "npcTanukiLanternList";
   public const string NPC_DRUNKARD_STATE = "npcDrunkardState";
   public const string NPC_OLDPRIEST_STATE = "npcOldPriestState";
   public const string NPC_OLDPRIEST_TARGETS_LIST = "oldPriestTargetsList";
   public const string NPC_MOONRABBIT_STATE = "npcMoonRabbitState";
   public const string NPC_LADY_STATE = "npcLadyState";
   public const string NPC_VENGEFULSPIRIT_STATE = "npcVengefulSpiritState";
   public const string NPC_GIANT_STATE = "npcGiantState";
   public const string NPC_FLOATINGHEAD_STATE = "npcFloatingHeadState";
   public const string NPC_FLOATINGHEAD_SPAWN = "npcFloatingHeadSpawn";
   public const string NPC_SUMMON_CURRENCY = "npcSummonCurrency";
   //Current Slot Save
   public const string CURRENT_GAME_MODE = "currentGameMode";
   public const string PLAYER_BEING_REVIVED = "playerIsBeingRevived";
   public const string DEFEATED_KAMI_LIST = "defeatedKamiList";
   public const string UNLOCKED_SKILL_LIST = "unlockedSkillList";
   public const string RANDOM_NPC_UNLOCKS_LIST = "randomNpcUnlocksList";
   public const string TOTAL_DAMAGE_TAKEN = "tookHitList";
   public const string RAGE_QUIT = "rageQuit";
   public const string SAVED_TIME = "savedTime";
   public const string SAVE_POINT_INDEX = "savePointIndex";
   public const string RETRIES_LEFT = "retriesLeft";
   public const string KAMI_AVAILABLE_DIALOGUE_LIST = "kamiAvailableDialogueList";
   public const string USED_ANY_SKILL = "usedAnySkill";
   public const string LAST_KAMI_ATTEMPT = "lastKamiAttempt";

   public const string COCOON_ENERGIZED = "cocoonWasEnergized";
   public const string DOG_SPAWNED = "npcDogState";
   public const string COVER_OPENED = "coverWasOpened";
   public const string FILE_DATA = "fileData";

   public const string MOST_USED_SKILLS_LIST = "mostUsedSkillsList";
   
   /// <summary>
   /// Set only on the instance whose DataSingleton is DataSingleton.Instance, so Start does nothing
   /// on any other copy of this component.
   /// </summary>
   bool activeSaveScript = false;
   public GameData GameData { get; private set; }

   void Awake()
   {
      // Any duplicate object carrying these components skips all setup, leaving the game mode and
      // boss count to the singleton's instance.
      if (GetComponent<DataSingleton>() == DataSingleton.Instance)
      {
         activeSaveScript = true;
         GameData = GetComponent<GameData>();

         // The demo check must come first: a "Demo Main Menu" scene name also contains "Main Menu"
         // and would otherwise be treated as the full game.
         if (SceneManager.GetActiveScene().name.Contains("Demo Main Menu"))
         {
            DataSingleton.CurrentGameMode = DataSingleton.GameMode.Demo;
            // One boss is enough for victory when the ravenDemo flag is set, four otherwise; the
            // full game uses 999, and any other scene runs as Debug with one.
            if (DataSingleton.Instance.ravenDemo)
            {
               DataSingleton.TotalNumberOfBossesForVictory = 1;
            }
            else
            {
               DataSingleton.TotalNumberOfBossesForVictory = 4;
            }
         }
         else if (SceneManager.GetActiveScene().name.Contains("Main Menu"))
         {
            DataSingleton.CurrentGameMode = DataSingleton.GameMode.Default;
            DataSingleton.TotalNumberOfBossesForVictory = 999;
         }
         else
         {
            DataSingleton.CurrentGameMode = DataSingleton.GameMode.Debug;
            DataSingleton.TotalNumberOfBossesForVictory = 1;
         }
      }
   }

   void Start ()
   {
      if (activeSaveScript)
      {
         // The platform language is only a default; LoadData then replaces it with any language
         // stored in the persistent dictionary, and the text refresh runs after that.
         DataSingleton.CurrentLanguage = ReturnUserPlatformLanguageIfPossible();
         LocalizationData._LoadLocalizationData();

         LoadData();
         
         //16/9 || 16/10
         float target = 16f/9f;
         // Screens within 0.01 of either ratio are left alone; for example 1920x1080 gives 1.7778
         // and matches 16:9, while 2560x1080 gives 2.370 and triggers the search.
         float target2 = 16f/10f;
         float screenRatio = (float)Screen.width / (float)Screen.height;
         if (Mathf.Abs(screenRatio - target) > 0.01f && Mathf.Abs(screenRatio - target2) > 0.01f)
         {
            Resolution[] resolutions = VideoMenuScript.RemoveDuplicatesKeepHighestRefresh(Screen.resolutions);
            if (resolutions != null)
            {
               float tolerance = 0.01f;
               bool foundTarget = false;
               // Walks from the end of the deduplicated list toward the front and takes the first
               // 16:9 entry, switching to fullscreen-window mode at its refresh rate.
               for (int j = resolutions.Length - 1; j > 0; j--)
               {
                  if (Mathf.Abs((float)resolutions[j].width / (float)resolutions[j].height - (target)) < tolerance)
                  {
                     foundTarget = true;
                     Screen.SetResolution(resolutions[j].width, resolutions[j].height, FullScreenMode.FullScreenWindow, resolutions[j].refreshRateRatio);
                     StartCoroutine(GameMaster.gameMasterStaticRef.CorrectAspectRatioCoroutine());
                     break;
                  }
               }
               // Only when no 16:9 mode exists does the same scan look for a 16:10 one; if neither
               // is found the resolution stays as it is.
               if (!foundTarget)
               {
                  for (int l = resolutions.Length - 1; l > 0; l--)
                  {
                     if (Mathf.Abs((float)resolutions[l].width / (float)resolutions[l].height - (target2)) < tolerance)
                     {
                        Screen.SetResolution(resolutions[l].width, resolutions[l].height, FullScreenMode.FullScreenWindow, resolutions[l].refreshRateRatio);
                        StartCoroutine(GameMaster.gameMasterStaticRef.CorrectAspectRatioCoroutine());
                        break;
                     }
                  }
               }
            }
         }
      }
   }

   /// <summary>
   /// Game mode decides the file set, so this has to run after Awake has set CurrentGameMode, or
   /// reads and writes go to the wrong files.
   /// </summary>
   static string ReturnCurrentSavefileExtention()
   {
      if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo)
      {
         return DEMO_SAVEFILE_EXTENTION;
      }
      else
      {
         return SAVEFILE_EXTENTION;
      }
   }
   
   /// <summary>
   /// Maps the Steam client language, when Steam is initialized, to a localization code; languages
   /// outside the switch, such as "english", fall through to the operating system language, and
   /// anything still unmatched becomes "en".
   /// </summary>
   string ReturnUserPlatformLanguageIfPossible ()
   {
      if (DataSingleton.Instance.SteamInitialized)
      {
         string steamLanguage = SteamApps.GetCurrentGameLanguage();
         switch (steamLanguage)
         {
            // Both Portuguese variants share "pt-br", and both Spanish variants share "es".
            case "brazilian":
               return "pt-br";
            case "portuguese":
               return "pt-br";
            case "japanese":
               return "ja";
            case "schinese":
               return "zh";
            case "tchinese":
               return "zh-tw";
            case "latam":
               return "es";
            case "spanish":
               return "es";
            case "russian":
               return "ru";
            case "french":
               return "fr";
         }
      }
      
      if (Application.systemLanguage == SystemLanguage.Portuguese)
      {
         return "pt-br";
      }
      
      if (Application.systemLanguage == SystemLanguage.Japanese)
      {
         return "ja";
      }

      if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
      {
         return "zh";
      }
      
      if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
      {
         return "zh-tw";
      }

      if (Application.systemLanguage == SystemLanguage.Spanish)
      {
         return "es";
      } 
      
      if (Application.systemLanguage == SystemLanguage.Russian)
      {
         return "ru";
      }

      if (Application.systemLanguage == SystemLanguage.French)
      {
         return "fr";
      }

      return "en";
   }

   /// <summary>
   /// The language refresh runs after the stored language has been applied, so on-screen texts
   /// match the saved choice and not only the detected one.
   /// </summary>
   void LoadData ()
   {
      LoadPersistentData();

      if (GameData.persistentGameDataDictionary.ContainsKey(CURRENT_LANGUAGE))
      {
         DataSingleton.CurrentLanguage = GameData.persistentGameDataDictionary[CURRENT_LANGUAGE];
      }

      LanguageScript languageScript = FindObjectOfType<LanguageScript>();
      if (languageScript != null)
      {
         languageScript.UpdateAllTexts();
      }

      // Achievements are only checked outside the MainMenus and Demo modes.
      if (DataSingleton.CurrentGameMode != DataSingleton.GameMode.MainMenus &&
          DataSingleton.CurrentGameMode != DataSingleton.GameMode.Demo)
      {
         GameMaster.gameMasterStaticRef.UpdateMissingAchievements();
      }
   }

   /// <summary>
   /// Writes any dictionary to a numbered slot; slot 2 in Demo mode becomes "current2.demodata",
   /// and in other modes "current2.gureidata".
   /// </summary>
   public void SaveTargetDataOnTargetSlot(Dictionary<string,string> dataDictionary, int slotNumber)
   {
      string savefileName = "current" + slotNumber + ReturnCurrentSavefileExtention();
      SerializeDictionary(dataDictionary, savefileName);
   }
   
   public void SaveDataOnCurrentSlot ()
   {
      string savefileName = "current" + DataSingleton.CurrentSaveSlot + ReturnCurrentSavefileExtention();
      SerializeDictionary(GameData.currentGameDataDictionary, savefileName);
   }

   /// <summary>
   /// The persistent file holds data that does not belong to one slot and is shared across slots,
   /// read back by LoadPersistentData.
   /// </summary>
   public void SaveDataOnPersistentSlot()
   {
      string filename = "persistent" + ReturnCurrentSavefileExtention();
      SerializeDictionary(GameData.persistentGameDataDictionary, filename);
   }

   /// <summary>
   /// WriteAllBytes replaces the whole file, so each save is a full snapshot of the dictionary and
   /// never an append.
   /// </summary>
   void SerializeDictionary(Dictionary<string, string> dictionary, string filename)
   {
      string path = Path.Combine(Application.persistentDataPath, filename);
      
      byte[] dictionaryBytes = SerializeToBytes(dictionary);
      File.WriteAllBytes(path, dictionaryBytes);
   }

    /// <summary>
    /// Layout: a 32-bit pair count, then for each pair the transformed key and the transformed
    /// value as length-prefixed strings; Deserialize reads exactly this order.
    /// </summary>
    byte[] SerializeToBytes(Dictionary<string, string> dictionary)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        using (BinaryWriter BnWriter = new BinaryWriter(memoryStream))
        {
            BnWriter.Write(dictionary.Count); // number of pairs to deserialize
            foreach (var pair in dictionary)
            {
                // The same keyword must be used here and in Deserialize, because XOR only restores
                // the text when applied again with the same key characters.
                BnWriter.Write(EncryptDecyrpt(pair.Key, "SAVE_KEY_PLACEHOLDER"));
                BnWriter.Write(EncryptDecyrpt(pair.Value, "SAVE_KEY_PLACEHOLDER"));
            }
            // Flush moves any buffered bytes into the memory stream before ToArray copies them,
            // and the copy is taken while both objects are still open.
            BnWriter.Flush();

            return memoryStream.ToArray();
        }
    }

    /// <summary>
    /// Rebuilds the dictionary by reading the count and then that many key/value string pairs,
    /// reversing the transform on each; a truncated file makes the reader throw, and Add throws if
    /// two keys repeat.
    /// </summary>
    Dictionary<string, string> Deserialize(Stream stream)
    {
        // The reader is not disposed here; the caller's using block closes the stream.
        var BnReader = new BinaryReader(stream);
        int count = BnReader.ReadInt32();
        var dictionary = new Dictionary<string, string>(count);
        for (int n = 0; n < count; n++)
        {
            var key = EncryptDecyrpt(BnReader.ReadString(), "SAVE_KEY_PLACEHOLDER");
            var value = EncryptDecyrpt(BnReader.ReadString(), "SAVE_KEY_PLACEHOLDER");
            dictionary.Add(key, value);
        }
        return dictionary;
    }

    /// <summary>
    /// A missing file leaves GameData's existing persistent dictionary untouched; when the file
    /// exists, the loaded dictionary replaces it completely and is not merged.
    /// </summary>
    void LoadPersistentData()
   {
      var path = Path.Combine(Application.persistentDataPath, "persistent" + ReturnCurrentSavefileExtention());

      if (File.Exists(path))
      {
         //  use FileStream for reading to not allow write access
         Dictionary<string, string> deserializedDictionary;
         using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
         {
            deserializedDictionary = Deserialize(stream);
         }
        GameData.persistentGameDataDictionary = deserializedDictionary;
      }
   }

   /// <summary>
   /// Returns null when the slot file does not exist, so callers must check for null before reading
   /// keys.
   /// </summary>
   public Dictionary<string, string> ReturnSavedSlotData(int slotNumber)
   {
      Dictionary<string, string> deserializedDictionary = null;
      var path = Path.Combine(Application.persistentDataPath, "current" + slotNumber + ReturnCurrentSavefileExtention());
      if (File.Exists(path))
      {
         using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
         {
            deserializedDictionary = Deserialize(stream);
         }
         return deserializedDictionary;
      }

      return null;
   }

   /// <summary>
   /// Deletes only the file for the current game mode's extension; a demo slot and a full-game slot
   /// with the same number are separate files.
   /// </summary>
   public static void DeleteTargetSlotData(int targetSlot)
   {
      var path = Path.Combine(Application.persistentDataPath, "current" + targetSlot + ReturnCurrentSavefileExtention());
      if (File.Exists(path))
      {
         File.Delete(path);
      }
   }

   public static void DeletePersistentData()
   {
      var path = Path.Combine(Application.persistentDataPath, "persistent" + ReturnCurrentSavefileExtention());
      if (File.Exists(path))
      {
         File.Delete(path);
      }
   }

   /// <summary>
   /// XORs each character with the keyword character at the same position modulo its length, so one
   /// call encodes and a second call with the same keyword decodes; for example 'a' (0x61) XOR 'K'
   /// (0x4B) gives 0x2A, and 0x2A XOR 'K' gives 0x61 again.
   /// </summary>
   public static string EncryptDecyrpt(string data, string keyword)
   {
      // Null or empty data and a null or empty keyword come back unchanged, which also avoids a
      // modulo by zero in the loop.
      if (string.IsNullOrEmpty(data) || string.IsNullOrEmpty(keyword))
      {
         return data;
      }

      var dataArray = data.ToCharArray();
      for (var i = 0; i < dataArray.Length; i++)
      {
         dataArray[i] = (char)(dataArray[i] ^ keyword[i % keyword.Length]);
      }

      return new string(dataArray);
   }

   void OnDestroy()
   {
   }
}
