// Jobs J14 (high score / tries texts), J15 (demo mode) and J16 (achievements and stats).
using System.IO;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;
using Kami = DataSingleton.Kami;

public class DemoTests
{
    static TMP_Text Text<T>(string json) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var text = go.AddComponent<TextMeshProUGUI>();
        var script = go.AddComponent<T>();
        JsonUtility.FromJsonOverwrite(json, script);
        Scenes.Set(script, typeof(T) == typeof(HighScoreScript) ? "highScoreText" : "numberOfTries", text);
        go.SetActive(true);
        return text;
    }

    // J14: both texts show what their C: keys hold, and "n/a" / "0" when nothing is saved.
    [Fact]
    public void HighScoreAndTriesShowTheirKeys()
    {
        GameScene.Reset();
        var data = new GameObject("Persistent").AddComponent<GameData>();
        data.currentGameDataDictionary["bestTimeLevel_red4"] = "01:23";
        data.currentGameDataDictionary["bestTimeLevel_cyan7"] = "02:00";
        data.currentGameDataDictionary["numberOfTries_red4"] = "3";
        DataSingleton.BossFightLevel = 7;

        var saved = Text<HighScoreScript>("{\"bossColor\":\"red\",\"bossLevel\":4}");
        var unsaved = Text<HighScoreScript>("{\"bossColor\":\"red\",\"bossLevel\":5}");
        var byFightLevel = Text<HighScoreScript>("{\"bossColor\":\"cyan\",\"bossLevel\":4,\"shouldConsiderBossFightLevel\":true}");
        var tries = Text<NumberOfTriesTextScript>("{\"bossColor\":\"red\",\"bossLevel\":4}");
        var noTries = Text<NumberOfTriesTextScript>("{\"bossColor\":\"red\",\"bossLevel\":5}");
        Engine.Step();

        Assert.Equal("01:23", saved.text);
        Assert.Equal("n/a", unsaved.text);
        Assert.Equal("02:00", byFightLevel.text);
        Assert.Equal("3 (lv.2)", tries.text);
        Assert.Equal("0 (lv.2)", noTries.text);
    }

    static GameMaster Gm => GameMaster.gameMasterStaticRef;
    static string SaveFile(string name) => Path.Combine(Engine.PersistentDataPath, name);
    static bool SteamHas(string achievement) => SteamUserStats.GetAchievement(achievement, out bool on) && on;
    static int Stat(string name) { SteamUserStats.GetStat(name, out int v); return v; }

    // J15: the demo menu gives Demo mode and 4 bosses; the demo hub's objects and gates; wins save
    // .demodata, give 1 then 2 retries, record no achievement or currency; the head takes the
    // player to Jade (and so does continuing the saved run), and the fourth win ends the run.
    [Fact]
    public void DemoRunFromTheDemoMenu()
    {
        GameScene.Reset();
        DemoScene.StartRun("Demo Main Menu");
        Assert.Equal((DataSingleton.GameMode.Demo, 4, 0), (DataSingleton.CurrentGameMode, DataSingleton.TotalNumberOfBossesForVictory, DataSingleton.CurrentSaveSlot));
        Assert.True(File.Exists(SaveFile("persistent.demodata")));
        Assert.True(DemoScene.Find("DemoSign").activeSelf);
        Assert.False(DemoScene.Find("FullGameDoor").activeSelf);
        Assert.NotEqual(Color.black, DemoScene.Find("GateRED").GetComponent<SpriteRenderer>().color);

        // Up inside the RED gate: the level for 0 defeats, the load screen, then the fight.
        Keyboard.current[Key.W].Press();
        Assert.True(GameScene.RunUntil(() => DemoScene.Find("GateRED/LoadScreen").activeSelf, 120));
        Assert.True(DemoScene.Find("GateRED/PopUp").activeSelf);
        Assert.Equal(DemoScene.GateLevels[0], DataSingleton.BossFightLevel);
        DemoScene.LoadedScene("Kami - Red");
        Keyboard.current[Key.W].Release();

        DemoScene.Win(Kami.RED);
        Assert.Equal(1, DataSingleton.NumberOfRetriesLeft);
        Assert.True(File.Exists(SaveFile("current0.demodata")));
        foreach (var (kami, retries) in new[] { (Kami.CYAN, 3), (Kami.ORANGE, 5) })
        {
            Gm.LoadSceneByName(KamiFightLoader.kamiSceneNameArray[(int)kami]);
            DemoScene.LoadedScene(KamiFightLoader.kamiSceneNameArray[(int)kami]);
            DemoScene.Win(kami);
            Assert.Equal(retries, DataSingleton.NumberOfRetriesLeft);
        }
        var slot = Gm.SaveScript.ReturnSavedSlotData(0);
        Assert.Equal(("0@1@2", "5", "3"), (slot["defeatedKamiList"], slot["retriesLeft"], slot["currentGameMode"]));
        Assert.DoesNotContain(Gm.GameData.persistentGameDataDictionary.Keys, k => k.StartsWith("ACHIEVEMENT_") || k == "npcSummonCurrency");
        Assert.False(SteamHas("ACHIEVEMENT_RED"));
        Assert.False(File.Exists(SaveFile("current0.gureidata")) || File.Exists(SaveFile("persistent.gureidata")));

        // Back in the hub, entered at the statue (the inbetween section the fox runs through after
        // a win is not built here): the RED gate is closed and ignores the player, JADE's is open,
        // and the head waits to grab the player for the last fight.
        DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Statue;
        Gm.LoadSceneByName("Demo Hub");
        DemoScene.LoadedScene("Demo Hub");
        Engine.Run(2);
        Assert.Equal(Color.black, DemoScene.Find("GateRED").GetComponent<SpriteRenderer>().color);
        Assert.NotEqual(Color.black, DemoScene.Find("GateJADE").GetComponent<SpriteRenderer>().color);
        Keyboard.current[Key.W].Press();
        Engine.Run(30);
        Keyboard.current[Key.W].Release();
        Assert.False(DemoScene.Find("GateRED/PopUp").activeSelf || DemoScene.Find("GateRED/LoadScreen").activeSelf);
        Assert.Equal("Demo Hub", SceneManager.GetActiveScene().name);
        var head = Object.FindObjectOfType<InbetweenFloatingHead>();
        Assert.True(head.GetComponentInChildren<Animator>().GetBool("grab"));
        Assert.True(DemoScene.Find("catchPlayerTrigger").activeSelf);
        // Its grab animation's events.
        head.SetCatchLayerFront();
        head.DisablePlayerSprite();
        head.FlyAway();
        DemoScene.LoadedScene("Kami - Jade");

        // Quitting here and continuing the saved run (3 wins) goes straight to the Jade fight.
        string saves = Engine.PersistentDataPath;
        GameScene.Reset();
        Engine.PersistentDataPath = saves;
        DemoScene.StartRun("Demo Main Menu", false, "Kami - Jade");
        Assert.True(DataSingleton.SkipJadeDemoIntro && DataSingleton.PlayerIsBeingRevived);
        bool victory = false;
        Gm.playerFinalVictoryEvent.AddListener(() => victory = true);
        DemoScene.Win(Kami.JADE);
        Assert.True(victory);
        Assert.Equal(7, DataSingleton.NumberOfRetriesLeft);
        Assert.StartsWith("3_1_", Gm.GameData.persistentGameDataDictionary["historySlotsList"]);
        Assert.EndsWith("_0@1@2@4", Gm.GameData.persistentGameDataDictionary["historySlotsList"]);
        Assert.False(File.Exists(SaveFile("current0.demodata")));
        Assert.True(!GameScene.Log.Contains("Exception"), GameScene.Log);
    }

    // J15, raven demo: one boss at level 10 with five skills given, no slot saved, no history.
    [Fact]
    public void RavenDemoWinsOneBossWithoutSaving()
    {
        GameScene.Reset();
        DemoScene.StartRun("Raven Demo Main Menu");
        Assert.Equal((DataSingleton.GameMode.Demo, 1, true), (DataSingleton.CurrentGameMode, DataSingleton.TotalNumberOfBossesForVictory, DataSingleton.Instance.ravenDemo));
        Assert.Equal(10, DataSingleton.BossFightLevel);
        Assert.Equal(new[] { Kami.ORANGE, Kami.CYAN, Kami.RED, Kami.YELLOW, Kami.BLUE }, DataSingleton.unlockedSkillList);

        Gm.LoadSceneByName("Kami - Red");
        DemoScene.LoadedScene("Kami - Red");
        bool victory = false;
        Gm.playerFinalVictoryEvent.AddListener(() => victory = true);
        DemoScene.Win(Kami.RED);
        Assert.True(victory);
        Assert.False(File.Exists(SaveFile("current0.demodata")));
        Assert.DoesNotContain(Gm.GameData.persistentGameDataDictionary.Keys, k => k.StartsWith("ACHIEVEMENT_") || k == "historySlotsList");
        Assert.False(SteamHas("ACHIEVEMENT_RED_10"));
        Assert.True(!GameScene.Log.Contains("Exception"), GameScene.Log);
    }

    // J16: an unlock writes the P: key and reaches Steam; a win sets the victory, first-win and
    // skill stats and the kami's achievements; a loss sets the defeat stat; the next boot sends
    // the saved achievements again.
    [Fact]
    public void AchievementsAndStatsReachSteam()
    {
        GameScene.Reset();
        var gm = GameScene.StartRun(0, DataSingleton.GameMode.NormalMode);
        gm.UnlockAchievement("ACHIEVEMENT_WEASELS");
        Assert.Equal("1", gm.GameData.persistentGameDataDictionary["ACHIEVEMENT_WEASELS"]);
        Assert.True(SteamHas("ACHIEVEMENT_WEASELS"));

        GameScene.Load("Kami - Red", () => GameScene.BuildGameplay(Vector3.zero));
        Engine.Run(3);
        Gm.SetBossFightLevelTo(10);
        Player.scytheUseCount = 3; // three scythe casts in the fight, as PlayerScytheState counts them
        DemoScene.Win(Kami.RED);
        Assert.True(SteamHas("ACHIEVEMENT_RED") && SteamHas("ACHIEVEMENT_RED_10"));
        Assert.Equal((1, 1, 3), (Stat("_VIC_RED_1"), Stat("_FIRST_1"), Stat("_SKILL_RED")));

        GameScene.Load("Kami - Cyan", () => GameScene.BuildGameplay(Vector3.zero));
        Engine.Run(3);
        DataSingleton.Instance.CurrentKami = Kami.CYAN;
        Gm.PlayerDefeat();
        Assert.Equal(1, Stat("_DEF_CYAN_2"));

        // The next launch, on a Steam that lost them: the saved achievements are sent again.
        string saves = Engine.PersistentDataPath;
        GameScene.Reset();
        Engine.PersistentDataPath = saves;
        SceneManager.LoadScene("Main Menu");
        Engine.Run(3);
        Assert.True(SteamHas("ACHIEVEMENT_WEASELS") && SteamHas("ACHIEVEMENT_RED") && SteamHas("ACHIEVEMENT_RED_10"));
        Assert.True(!GameScene.Log.Contains("Exception"), GameScene.Log);
    }
}
