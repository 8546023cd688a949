// The high score and tries texts, the demo mode, and the achievements and stats.
using System.IO;
using System.Linq;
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

    // Both texts show what their C: keys hold, and "n/a" / "0" when nothing is saved.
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

    static bool Playing(string clip) => Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>() is var v && v != null && v.isPlaying && v.url.EndsWith(clip);
    static bool[] FiresOn() => System.Array.ConvertAll(Object.FindObjectOfType<InfinityKnotScript>().fireballObjArray, f => f.activeSelf);

    // The demo menu gives Demo mode and 4 bosses; the new game's intro leaves only the statue's
    // first three knot fires lit, and the statue's knot only the RED, BLUE and WHITE fires; the demo
    // hub's objects and gates; wins save .demodata, give 1 then 2 retries, record no achievement or
    // currency; with one boss left the in-between's floating head grabs the running fox and takes
    // the player to Jade (and so does continuing the saved run); the fourth win ends the run.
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
        var flames = System.Array.ConvertAll(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, i => DemoScene.Find("KnotFire" + i + "/Flame"));
        Assert.Equal(new[] { true, false, false, false, false, true, false, false, false, false, false, false, true }, FiresOn());

        // The intro: the first clip, the haiku, the clap (attack held), the knot clip, the eyes.
        Assert.True(GameScene.RunUntil(() => Playing("Start Cutscene_v2.mp4"), 60));
        Assert.True(GameScene.RunUntil(() => DemoScene.Find("inputIndicatorObj").activeSelf, 900));
        Engine.Run(10);
        GameScene.Press(Key.E, 2);
        GameScene.Release(Key.E);
        var player = Object.FindObjectOfType<Player>();
        Assert.True(GameScene.RunUntil(() => player.anim.GetInteger("introModifier") == 2, 300));
        Engine.Run(30);
        Keyboard.current[Key.J].Press();
        Assert.True(GameScene.RunUntil(() => Playing("Knot_Cutscene.mp4"), 300));
        Keyboard.current[Key.J].Release();
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 60 * 30));
        Assert.Equal(new[] { true, true, true, false, false, false, false, false, false, false }, System.Array.ConvertAll(flames, f => f.activeSelf));

        // Right and up inside the RED gate: the level for 0 defeats, the load screen, then the fight.
        Keyboard.current[Key.D].Press();
        Assert.True(GameScene.RunUntil(() => player.transform.position.x > 4.8f, 120));
        Keyboard.current[Key.D].Release();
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
        Assert.Equal(("0@1@2", "5", "3", "11"), (slot["defeatedKamiList"], slot["retriesLeft"], slot["currentGameMode"], slot["savePointIndex"]));
        Assert.DoesNotContain(Gm.GameData.persistentGameDataDictionary.Keys, k => k.StartsWith("ACHIEVEMENT_") || k == "npcSummonCurrency");
        Assert.False(SteamHas("ACHIEVEMENT_RED"));
        Assert.False(File.Exists(SaveFile("current0.gureidata")) || File.Exists(SaveFile("persistent.gureidata")));

        // Back to the hub (the wired DemoLoadScene), at the in-between: the RED gate is closed,
        // JADE's open, the statue's knot has lost RED's fire, and the floating head waits at the
        // corridor's end to grab the player.
        Gm.DemoLoadScene(System.Array.IndexOf(Scenes.BuildScenes, "Demo Hub"));
        DemoScene.LoadedScene("Demo Hub");
        Engine.Run(2);
        player = Object.FindObjectOfType<Player>();
        Assert.Equal(player.FoxState, player.StateMachine.CurrentState);
        Assert.Equal(Color.black, DemoScene.Find("GateRED").GetComponent<SpriteRenderer>().color);
        Assert.NotEqual(Color.black, DemoScene.Find("GateJADE").GetComponent<SpriteRenderer>().color);
        Assert.Equal(new[] { false, false, false, false, false, true, false, false, false, false, false, false, true }, FiresOn());
        var head = Object.FindObjectOfType<InbetweenFloatingHead>();
        Assert.True(head.GetComponent<Animator>().GetBool("grab"));
        Assert.True(DemoScene.Find("catchPlayerTrigger").activeSelf);

        // The fox runs (dodge held) past the three kami without leaving the corridor, into the
        // head, which holds the player, hides them and flies off to the Jade fight.
        Keyboard.current[Key.D].Press();
        Keyboard.current[Key.K].Press();
        Assert.True(GameScene.RunUntil(() => !player.playerSpriteRenderer.enabled, 600));
        Keyboard.current[Key.K].Release();
        Keyboard.current[Key.D].Release();
        Assert.False(player.InbetweenScript.IsExitingInbetween);
        Assert.False(GameMaster.GameplayInputsAreActive);
        Assert.Equal(3, Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("InbetweenKami") && t.name.EndsWith("(Clone)")));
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

    // The raven demo: one boss at level 10 with five skills given, no slot saved, no history.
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

    // An unlock writes the P: key and reaches Steam; meeting the first kami ever counts its
    // _FIRST_<KAMI> stat (once per profile); a win sets the victory, first-win and skill stats and the
    // kami's achievements; a loss sets the defeat stat; MASTERY needs the 10th hard-mode win at level
    // 10; the next boot sends the saved achievements again.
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
        Gm.KamiFirstMeet(Kami.RED); // as the boss's Start does
        Assert.Equal(("1", 1), (Gm.GameData.persistentGameDataDictionary["metFirstKamiEver"], Stat("_FIRST_RED")));
        Gm.SetBossFightLevelTo(10);
        Player.scytheUseCount = 3; // three scythe casts in the fight, as PlayerScytheState counts them
        DemoScene.Win(Kami.RED);
        Assert.True(SteamHas("ACHIEVEMENT_RED") && SteamHas("ACHIEVEMENT_RED_10"));
        Assert.Equal((1, 1, 3), (Stat("_VIC_RED_1"), Stat("_FIRST_1"), Stat("_SKILL_RED")));
        Assert.False(SteamHas("ACHIEVEMENT_MASTERY"));

        GameScene.Load("Kami - Cyan", () => GameScene.BuildGameplay(Vector3.zero));
        Engine.Run(3);
        Gm.KamiFirstMeet(Kami.CYAN);
        Assert.Equal(0, Stat("_FIRST_CYAN"));
        DataSingleton.Instance.CurrentKami = Kami.CYAN;
        Gm.PlayerDefeat();
        Assert.Equal(1, Stat("_DEF_CYAN_2"));

        // A hard-mode run with nine kami beaten wins the tenth at level 10.
        GameScene.StartRun(1, DataSingleton.GameMode.HardMode, new System.Collections.Generic.Dictionary<string, string> { ["defeatedKamiList"] = "0@1@2@3@4@5@6@7@8", ["retriesLeft"] = "3" });
        GameScene.Load("Kami - Green", () => GameScene.BuildGameplay(Vector3.zero));
        Engine.Run(3);
        Gm.SetBossFightLevelTo(10);
        DemoScene.Win(Kami.GREEN);
        Assert.Equal("1", Gm.GameData.persistentGameDataDictionary["ACHIEVEMENT_MASTERY"]);
        Assert.True(SteamHas("ACHIEVEMENT_MASTERY") && SteamHas("ACHIEVEMENT_GREEN_10"));

        // The next launch, on a Steam that lost them: the saved achievements are sent again.
        string saves = Engine.PersistentDataPath;
        GameScene.Reset();
        Engine.PersistentDataPath = saves;
        SceneManager.LoadScene("Main Menu");
        Engine.Run(3);
        Assert.True(SteamHas("ACHIEVEMENT_WEASELS") && SteamHas("ACHIEVEMENT_RED") && SteamHas("ACHIEVEMENT_RED_10") && SteamHas("ACHIEVEMENT_MASTERY"));
        Assert.True(!GameScene.Log.Contains("Exception"), GameScene.Log);
    }
}
