// The pause menu (surrender, save-and-quit), death (retries, defeat screen) and the end (final
// fight, ending, credits, haiku and boss dialogue screens).
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static EndingsScene;

public class EndingsTests
{
    const DataSingleton.GameMode Run = DataSingleton.GameMode.NormalMode;
    static readonly int HubIndex = System.Array.IndexOf(Scenes.BuildScenes, "Hub");

    static string Log => GameScene.Log;

    static void Tap(Key key)
    {
        GameScene.Press(key);
        GameScene.Release(key);
    }

    static GameObject Find(string name)
    {
        foreach (var t in Object.FindObjectsOfType<Transform>(true)) if (t.name == name) return t.gameObject;
        return null;
    }

    static bool SlotSaved(int slot) => File.Exists(Path.Combine(Engine.PersistentDataPath, "current" + slot + ".gureidata"));

    /// <summary>A run with the ten kami defeated, <paramref name="last"/> the tenth (the skills of
    /// the first nine granted in their in-betweens; the tenth leads straight here) and the slot
    /// saved as the tenth kill leaves it enters "Pseudo Kami - Taira"; returns once the fight starts.</summary>
    static TairaBossScript EnterTaira(int slot, bool cocoon, out GameMaster gm, DataSingleton.Kami last = DataSingleton.Kami.GREEN)
    {
        gm = GameScene.StartRun(slot, Run);
        for (int i = 0; i < 10; i++)
        {
            var kami = i == 9 ? last : (DataSingleton.Kami)(i < (int)last ? i : i + 1);
            DataSingleton.defeatedKamiList.Add(kami);
            if (i < 9) gm.SetTargetSkillUnlockedTo(kami, true);
        }
        if (cocoon) gm.GameData.currentGameDataDictionary["cocoonWasEnergized"] = "1";
        gm.SaveCurrentSlotData();
        Assert.True(SlotSaved(slot));
        TairaBossScript boss = null;
        GameScene.Load("Pseudo Kami - Taira", () => boss = BuildTaira());
        Assert.True(GameScene.RunUntil(() => boss != null && boss.bossCanAttack, 1300), Log);
        Assert.Equal(DataSingleton.Kami.TairaFinalBoss, DataSingleton.Instance.CurrentKami);
        return boss;
    }

    /// <summary>The first phase's last hit: the hands smash, the face powers up absorbing the
    /// last kami defeated, and the second phase starts.</summary>
    static void PowerUp(TairaBossScript boss, DataSingleton.Kami kami)
    {
        boss.handArray[0].TakeHit(boss.tairaData.bossHealthFirstPhase, 1, HitEffectsScript.HitEffect.None, Find("AttackHitbox").GetComponent<Collider2D>());
        Assert.False(boss.bossCanAttack);
        Assert.True(GameScene.RunUntil(() => boss.bossCanAttack, 600), Log);
        Assert.Equal(kami, boss.AbsorbedKami);
    }

    /// <summary>Brings Taira down through the hands' hit path: the first phase, the power up that
    /// absorbs the last kami, the second phase; then the player walks into the energy ball.</summary>
    static void KillTaira(TairaBossScript boss)
    {
        var attacker = Find("AttackHitbox").GetComponent<Collider2D>();
        var hands = boss.handArray;
        // A basic attack (smash or sweep) comes and the hand goes back to rest.
        Assert.True(GameScene.RunUntil(() => hands[0].isAttacking || hands[1].isAttacking, 300), Log);
        var basic = hands[0].isAttacking ? hands[0] : hands[1];
        Assert.Contains(basic.currentState, new[] { TairaHandScript.TairaHandState.smash, TairaHandScript.TairaHandState.sweep });
        Assert.True(GameScene.RunUntil(() => !basic.isAttacking && basic.currentState == TairaHandScript.TairaHandState.idle, 300), Log);
        // The first phase's own attack, once its cooldown is over: a knife cast by a hand, shot at
        // the player, then the hand goes back to rest and the knives fade.
        Assert.True(GameScene.RunUntil(() => System.Array.Exists(hands, h => h.currentState == TairaHandScript.TairaHandState.knives), 3000), Log);
        Assert.True(GameScene.RunUntil(() => boss.knivesParent.gameObject.activeSelf, 300), Log);
        Assert.True(GameScene.RunUntil(() => !boss.knivesParent.gameObject.activeSelf && !hands[0].isAttacking && !hands[1].isAttacking, 900), Log);
        PowerUp(boss, DataSingleton.Kami.GREEN);
        Assert.Equal(boss.tairaData.bossHealthSecondPhase, boss.BossCurrentHealth);
        // The absorbed kami's own attack: GREEN's warrior or vines, cast from the pool, then back to rest.
        var green = new[] { TairaHandScript.TairaHandState.green_warrior, TairaHandScript.TairaHandState.green_vines };
        Assert.True(GameScene.RunUntil(() => System.Array.Exists(hands, h => System.Array.IndexOf(green, h.currentState) >= 0), 1500), Log);
        var caster = System.Array.Find(hands, h => System.Array.IndexOf(green, h.currentState) >= 0);
        var attack = caster.currentState == green[0] ? "greenWarriorObj" : "greenVineObj";
        Assert.True(GameScene.RunUntil(() => boss.genericRefsToDeactivateLater.Exists(o => o.name.StartsWith(attack) && o.activeSelf), 300), Log);
        Assert.True(GameScene.RunUntil(() => !caster.isAttacking, 600), Log);
        boss.handArray[1].TakeHit(boss.tairaData.bossHealthSecondPhase, -1, HitEffectsScript.HitEffect.None, attacker);
        Assert.False(SlotSaved(DataSingleton.CurrentSaveSlot));
        Assert.True(GameScene.RunUntil(() => Object.FindObjectOfType<KamiEnergyBallScript>() != null, 700), Log);
        Assert.Empty(DataSingleton.unlockedSkillList);
        var ending = Object.FindObjectOfType<EndingVideoPlayer>(true);
        GameScene.Press(Key.D);
        Assert.True(GameScene.RunUntil(() => ending.gameObject.activeSelf, 900), Log);
        GameScene.Release(Key.D);
    }

    // After the tenth kami, Taira falls (first phase, power up absorbing the last kami, second
    // phase); its death records the run's win (history, slot deleted), the energy ball clears the
    // skills, the player walks into it and the ending C:cocoonWasEnergized picks plays: HONOR,
    // then the credits (first ending only) and the menu; with the cocoon, ACCEPTANCE and a
    // "_SECRET" win, no credits, the menu; the player dying there plays INSURGENT.
    [Fact]
    public void TairaFallsAndTheEndingTheCocoonPicksPlays()
    {
        GameScene.Reset();
        var boss = EnterTaira(1, false, out var gm);
        KillTaira(boss);
        var data = gm.GameData.persistentGameDataDictionary;
        Assert.Matches("^" + (int)Run + "_1_[0-9.]+_0@1@2@3@4@5@6@7@8@9@11$", data["historySlotsList"]);
        Assert.True(GameScene.RunUntil(() => Find("Credits").activeSelf, 300), Log);
        Assert.True(Find("FlairHonor").activeSelf);
        Assert.True(data.ContainsKey("ACHIEVEMENT_HONOR"));
        Assert.True(GameScene.RunUntil(() => Active == "Main Menu", 600), Log);

        boss = EnterTaira(2, true, out gm);
        KillTaira(boss);
        data = gm.GameData.persistentGameDataDictionary;
        Assert.EndsWith("_SECRET", data["historySlotsList"].Split('#')[0]);
        Assert.True(GameScene.RunUntil(() => data.ContainsKey("ACHIEVEMENT_ACCEPTANCE"), 300), Log);
        Assert.False(Find("Credits").activeSelf);
        Assert.True(GameScene.RunUntil(() => Active == "Main Menu", 400), Log);

        boss = EnterTaira(3, false, out gm);
        var player = GameMaster.playerStaticRef;
        player.TakeHit(99, 1, HitEffectsScript.HitEffect.None, boss.handArray[0].GetComponent<Collider2D>());
        // With PINK's skill the fatal hit starts the petals' borrowed time; death comes when it runs out.
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.DeathState, 1200), Log);
        Assert.True(GameScene.RunUntil(() => Object.FindObjectOfType<EndingVideoPlayer>() != null, 300), Log);
        Assert.False(SlotSaved(3));
        Assert.Matches("^" + (int)Run + "_0_[0-9.]+_0@1@2@3@4@5@6@7@8@9@11#", data["historySlotsList"]);
        Assert.True(GameScene.RunUntil(() => data.ContainsKey("ACHIEVEMENT_INSURGENT"), 300), Log);
        Assert.True(GameScene.RunUntil(() => Active == "Main Menu", 400), Log);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Each hand state of a kami's attacks and the pooled attack its cast brings out.
    static readonly Dictionary<TairaHandScript.TairaHandState, string> AttackPrefabs = new()
    {
        [TairaHandScript.TairaHandState.red_projectile] = "redProjectileObj", [TairaHandScript.TairaHandState.red_execution] = "redExecutionRainObj",
        [TairaHandScript.TairaHandState.cyan_arrows] = "cyanArrowObj", [TairaHandScript.TairaHandState.orange_meteors] = "orangeMeteorObj",
        [TairaHandScript.TairaHandState.purple_summon] = "purpleSummonObj", [TairaHandScript.TairaHandState.purple_bombs] = "purpleBombObj",
        [TairaHandScript.TairaHandState.jade_comets] = "jadeCometObj", [TairaHandScript.TairaHandState.blue_cut] = "blueCutObj",
        [TairaHandScript.TairaHandState.blue_spear] = "blueSpearObj", [TairaHandScript.TairaHandState.yellow_mandalas] = "yellowMandalaObj",
        [TairaHandScript.TairaHandState.yellow_mirror] = "yellowMirrorObj", [TairaHandScript.TairaHandState.yellow_sword] = "yellowSwordObj",
        [TairaHandScript.TairaHandState.yellow_jewels] = "yellowJewelObj", [TairaHandScript.TairaHandState.pink_bullets] = "pinkBulletObj",
        [TairaHandScript.TairaHandState.pink_shuriken] = "pinkBulletObj", [TairaHandScript.TairaHandState.brown_startDust] = "brownFirstSweepParticlesObj",
        [TairaHandScript.TairaHandState.brown_monolith] = "brownMonolithObj",
    };

    // Taira: whichever kami fell last, the power up absorbs it and Taira takes up its attacks
    // (hand states named after it): the first one it picks brings its pooled attack out, the hand
    // goes back to rest and the attack goes back to the pool.
    [Fact]
    public void TairaAbsorbsEachKamiAndCastsItsAttacks()
    {
        for (var kami = DataSingleton.Kami.RED; kami < DataSingleton.Kami.GREEN; kami++)
        {
            GameScene.Reset();
            var boss = EnterTaira(0, false, out _, kami);
            // The player stays out of harm's way (untouchable, as in a dodge) while Taira attacks.
            GameMaster.playerStaticRef.SetCanTakeHitTo(false);
            PowerUp(boss, kami);
            TairaHandScript hand = null;
            string prefix = kami.ToString().ToLower() + "_";
            Assert.True(GameScene.RunUntil(() => (hand = System.Array.Find(boss.handArray, h => h.currentState.ToString().StartsWith(prefix))) != null, 3000), kami + Log);
            var prefab = AttackPrefabs[hand.currentState];
            GameObject attack = null;
            Assert.True(GameScene.RunUntil(() => (attack = boss.genericRefsToDeactivateLater.Find(o => o.name.StartsWith(prefab) && o.activeSelf)) != null, 900), kami + " " + prefab + Log);
            Assert.True(GameScene.RunUntil(() => !hand.isAttacking && hand.currentState == TairaHandScript.TairaHandState.idle, 1800), kami + " " + hand.currentState + Log);
            // A summoned foe stays until the player strikes it down.
            attack.GetComponentInChildren<IDamageable>()?.TakeHit(999f, 1, HitEffectsScript.HitEffect.None, Find("AttackHitbox").GetComponent<Collider2D>());
            Assert.True(GameScene.RunUntil(() => boss.objectPool.Contains(attack), 1200), kami + " " + prefab + " not back in the pool");
            // The second phase's last hit (under ORANGE the buckler guards a resting hand, so the
            // hit waits for a smash or sweep). Under PINK Taira feigns death and fires its waves
            // of bullets first. Then Taira dies and leaves the energy ball.
            Assert.True(GameScene.RunUntil(() => (hand = System.Array.Find(boss.handArray, h => h.CanTakeHit)) != null, 1800), kami + Log);
            hand.TakeHit(boss.BossCurrentHealth, 1, HitEffectsScript.HitEffect.None, Find("AttackHitbox").GetComponent<Collider2D>());
            Assert.Equal(kami == DataSingleton.Kami.PINK, boss.PinkFakeDeath);
            if (boss.PinkFakeDeath)
            {
                Assert.True(GameScene.RunUntil(() => Object.FindObjectsOfType<TairaPinkBullet>().Length >= 6, 300), Log);
                Assert.True(GameMaster.BossCanDie);
            }
            Assert.True(GameScene.RunUntil(() => Object.FindObjectOfType<KamiEnergyBallScript>() != null, 3000), kami + Log);
            Assert.Empty(DataSingleton.unlockedSkillList);
            Assert.False(Log.Contains("Exception"), kami + Log);
        }
    }

    // Under YELLOW the relics come in a set order; the jewels, when they come next, are cast by
    // the hand on the player's side of the arena, whichever hand's turn it is.
    [Fact]
    public void TairaCastsTheJewelsFromThePlayersSide()
    {
        GameScene.Reset();
        var boss = EnterTaira(0, false, out _, DataSingleton.Kami.YELLOW);
        GameMaster.playerStaticRef.SetCanTakeHitTo(false);
        PowerUp(boss, DataSingleton.Kami.YELLOW);
        var relics = NpcScene.Get<System.Collections.IList>(boss, "yellowRelicAttacksList");
        for (int i = 0; i < relics.Count; i++) if (relics[i].ToString() == "jewels") (relics[i], relics[1]) = (relics[1], relics[i]);
        for (int cast = 0; cast < 4; cast++)
        {
            Scenes.Set(boss, "yellowRelicAttackCurrentIndex", 0);
            TairaHandScript hand = null;
            Assert.True(GameScene.RunUntil(() => (hand = System.Array.Find(boss.handArray, h => h.currentState == TairaHandScript.TairaHandState.yellow_jewels)) != null, 1800), Log);
            Assert.Equal(GameMaster.CurrentTargetForEnemiesList[0].position.x > 0 ? 1 : 0, System.Array.IndexOf(boss.handArray, hand));
            Assert.True(GameScene.RunUntil(() => !hand.isAttacking, 1200), Log);
        }
        Assert.False(Log.Contains("Exception"), Log);
    }

    /// <summary>What "Hub" and "Kami - Cyan" hold here: a gameplay scene with the pause menu,
    /// the death screens and, in the hub, the deaths rock.</summary>
    static void BuildPauseScenes()
    {
        GameScene.Build = name =>
        {
            if (name != "Hub" && name != "Kami - Cyan") { Scenes.Build(name); return; }
            GameScene.BuildGameplay(new Vector3(0f, 1f, 0f));
            BuildPauseMenu(Object.FindObjectOfType<GameMaster>(), out _);
            BuildDeathScreens();
            if (name == "Hub") BuildDeathsRock(new Vector2(3f, 1f));
        };
    }

    static PauseMenuScript Menu => Object.FindObjectOfType<PauseMenuScript>(true);
    static SaveNQuitButtonScript Button => Object.FindObjectOfType<SaveNQuitButtonScript>(true);

    /// <summary>Once the scene has loaded: what the fight's boss sets on Awake (after
    /// GameMaster's), and the inputs on as the scene's start (or the head's revive) leaves them.</summary>
    static void Started()
    {
        Engine.Run(3);
        if (Active != "Hub")
        {
            DataSingleton.Instance.CurrentKami = DataSingleton.Kami.CYAN;
            GameMaster.IsFightingBoss = true;
            DataSingleton.BossFightSceneIndex = GameMaster.ReturnLoadedScene();
        }
        GameMaster.playerStaticRef.ResumeClockAndInputs();
        Engine.Run(10);
    }

    static void Enter(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Started();
    }

    static bool Paused(bool paused)
    {
        FMODUnity.RuntimeManager.GetBus("bus:/SFX").getPaused(out bool sfx);
        FMODUnity.RuntimeManager.GetBus("bus:/SFX Special").getPaused(out bool special);
        return GameMaster.gameIsPaused == paused && sfx == paused && special == paused && GameMaster.ClockRunning == !paused
            && Time.timeScale == (paused ? 0f : 1f) && GameMaster.gameMasterStaticRef.pauseMenuUI.activeSelf == paused;
    }

    // The pause input pauses (time scale 0, clock stopped, SFX buses paused) and resumes; the
    // skill browser moves through the defeated kami, previewing unlocked skills only; outside a
    // fight the save-and-quit button (wired to PauseMenuScript.SavePlayerPositionAndQuitToScene(0))
    // grants the defeated kami's skills, saves the slot and loads the menu.
    [Fact]
    public void PauseBrowsesSkillsResumesAndSavesAndQuits()
    {
        GameScene.Reset();
        var gm = GameScene.StartRun(2, Run);
        foreach (var kami in new[] { DataSingleton.Kami.RED, DataSingleton.Kami.CYAN, DataSingleton.Kami.ORANGE }) DataSingleton.defeatedKamiList.Add(kami);
        gm.SetTargetSkillUnlockedTo(DataSingleton.Kami.RED, true);
        gm.SetTargetSkillUnlockedTo(DataSingleton.Kami.CYAN, true);
        BuildPauseScenes();
        Enter("Hub");
        var menu = Menu;
        var button = Button;
        button.saveNQuitEvent.AddListener(() => menu.SavePlayerPositionAndQuitToScene(0));
        gm = GameMaster.gameMasterStaticRef;
        Assert.True(Paused(false));

        Tap(Key.Escape);
        Assert.True(Paused(true), Log);
        float clock = gm.ClockTime;
        Engine.Run(30);
        Assert.Equal(clock, gm.ClockTime);
        Assert.True(Find("SkillsButton").activeSelf);

        menu.CallEnterSkillSelection();
        Assert.Equal(2, PauseKnotScript.selectedSkillIndex);
        Assert.Equal(Find("SkillIcon2").transform.position, Find("SelectedSkillIndicator").transform.position);
        Assert.Null(menu.videoPlayer.url);
        menu.CallSelectUpSkill();
        Assert.Equal(0, PauseKnotScript.selectedSkillIndex);
        Assert.EndsWith("RED_Skill.mp4", menu.videoPlayer.url);
        Assert.True(Find("SkillInput0").activeSelf);
        Engine.Run(5);
        Assert.True(menu.videoPlayer.isPlaying);
        menu.CallSelectDownSkill();
        menu.CallSelectDownSkill();
        Assert.Equal(1, PauseKnotScript.selectedSkillIndex);
        Assert.EndsWith("CYAN_Skill.mp4", menu.videoPlayer.url);
        menu.CallLeaveSkillSelection();
        Assert.False(Find("SelectedSkillIndicator").activeSelf);

        Tap(Key.Escape);
        Assert.True(Paused(false), Log);
        Engine.Run(30);
        Assert.True(gm.ClockTime > clock);

        Tap(Key.Escape);
        Assert.True(Paused(true));
        button.ButtonClicked();
        Assert.Contains(DataSingleton.Kami.ORANGE, DataSingleton.unlockedSkillList);
        var slot = gm.SaveScript.ReturnSavedSlotData(2);
        Assert.Equal("0@1@2", slot["unlockedSkillList"]);
        Assert.Equal("0@1@2", slot["defeatedKamiList"]);
        Assert.True(GameScene.RunUntil(() => Active == "Main Menu", 300), Log);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    /// <summary>In a fight, the pause menu's button is the surrender: wired to resume the game
    /// and set the player's health to 0, the player's own death path does the rest.</summary>
    static void Surrender()
    {
        Enter("Kami - Cyan");
        var menu = Menu;
        var button = Button;
        button.surrenderEvent.AddListener(menu.CallResumeGame);
        button.surrenderEvent.AddListener(() => GameMaster.playerStaticRef.PlayerHealth.SetPlayerHealth(0));
        Tap(Key.Escape);
        Assert.True(Paused(true), Log);
        button.ButtonClicked();
        Assert.True(Paused(false), Log);
        Engine.Step();
        Assert.Equal(GameMaster.playerStaticRef.DeathState, GameMaster.playerStaticRef.StateMachine.CurrentState);
    }

    /// <summary>Talks to the hub's deaths rock and returns its line.</summary>
    static string RockLine()
    {
        GameScene.Press(Key.D);
        Assert.True(GameScene.RunUntil(() => InputHandler.CurrentInteractive is DeathsRockScript, 120), Log);
        GameScene.Release(Key.D);
        Tap(Key.E);
        Engine.Run(60);
        return Find("RockText").GetComponent<TMPro.TMP_Text>().text;
    }

    // In Default mode a death reloads the fight. In a run, each death (here by surrendering
    // in the pause menu) spends a retry, counts P:totalCombatDefeats, shows the retries ring and
    // revives in the hub, where the deaths rock tells the count; with no retry left the loss goes
    // to history, the slot is deleted and the defeat screen's gems play, then any key loads the menu.
    [Fact]
    public void DeathsSpendRetriesThenTheDefeatScreenReturnsToTheMenu()
    {
        GameScene.Reset();
        var gm = GameScene.StartRun(0, DataSingleton.GameMode.Default);
        BuildPauseScenes();
        Surrender();
        var dead = GameMaster.playerStaticRef;
        Assert.True(GameScene.RunUntil(() => GameMaster.playerStaticRef != dead && Active == "Kami - Cyan", 600), Log);
        Assert.True(DataSingleton.PlayerIsBeingRevived);
        Assert.False(gm.GameData.persistentGameDataDictionary.ContainsKey("totalCombatDefeats"));

        gm = GameScene.StartRun(1, Run);
        DataSingleton.defeatedKamiList.Add(DataSingleton.Kami.RED);
        gm.SetNumberOfRetriesLeftTo(2);
        gm.SaveCurrentSlotData();
        var data = gm.GameData.persistentGameDataDictionary;
        for (int death = 1; death <= 2; death++)
        {
            Surrender();
            Assert.Equal(2 - death, DataSingleton.NumberOfRetriesLeft);
            Assert.Equal(death.ToString(), data["totalCombatDefeats"]);
            var slot = gm.SaveScript.ReturnSavedSlotData(1);
            Assert.Equal((2 - death).ToString(), slot["retriesLeft"]);
            Assert.Equal("1", slot["playerIsBeingRevived"]);
            Assert.Equal("Revived", slot["npcFloatingHeadState"]);
            Assert.True(GameScene.RunUntil(() => Find("DeathRetries").activeSelf, 300), Log);
            // The ring swaps to the new count (the last-chance line at zero) before the hub loads.
            var number = Find("RetriesNumber").GetComponent<TMPro.TMP_Text>();
            string shown = null;
            Assert.True(GameScene.RunUntil(() => { if (number) shown = number.text; return Active == "Hub"; }, 600), Log);
            Assert.Equal(death == 1 ? "1" : "Last chance", shown);
            Started();
            Assert.Equal(death == 1 ? "A first fall." : "2 falls.", RockLine());
        }

        Surrender();
        Assert.False(SlotSaved(1));
        Assert.Equal("1", data["firstDeath"]);
        Assert.Equal("3", data["totalCombatDefeats"]);
        Assert.Matches("^" + (int)Run + "_0_[0-9.]+_0@1$", data["historySlotsList"]);
        var defeat = Find("DefeatScreen");
        Assert.True(GameScene.RunUntil(() => defeat.activeSelf, 300), Log);
        Assert.True(GameScene.RunUntil(() => Find("PressAnyKey").activeSelf, 300), Log);
        Assert.True(Find("KamiIcon0").activeSelf && Find("KamiIcon1").activeSelf && !Find("KamiIcon2").activeSelf);
        Engine.Run(100);
        Tap(Key.K);
        Assert.True(GameScene.RunUntil(() => Active == "Main Menu", 300), Log);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    static FloatingHeadScript Head => Object.FindObjectOfType<FloatingHeadScript>();

    /// <summary>Presses the interact key through the head's talk (the first press shows the
    /// whole line, the next one ends it).</summary>
    static void TalkThrough()
    {
        for (int i = 0; i < 4 && InputHandler.CurrentInteractive is FloatingHeadScript; i++)
        {
            Engine.Run(30);
            Tap(Key.E);
        }
        Engine.Run(10);
    }

    // The tenth kami's death (TriggerBossDeath, as its death state calls it) saves the run at
    // Taira's save point and leaves the level-10 energy ball; it floats off, grows and lowers, and
    // the floating head it spawns absorbs it, meets the player, and after the two ending talks
    // (the player pointing the sword between them) opens its coat and takes the player to Taira.
    [Fact]
    public void TheTenthKamiBallAndTheFloatingHeadTakeThePlayerToTaira()
    {
        GameScene.Reset();
        var gm = GameScene.StartRun(1, Run);
        for (int i = 0; i < 9; i++) DataSingleton.defeatedKamiList.Add((DataSingleton.Kami)i);
        gm.SaveCurrentSlotData();
        TairaBossScript boss = null;
        GameScene.Build = name =>
        {
            if (name == "Kami - Green") BuildTenthKamiScene();
            else if (name == "Pseudo Kami - Taira") boss = BuildTaira();
            else Scenes.Build(name);
        };
        UnityEngine.SceneManagement.SceneManager.LoadScene("Kami - Green");
        Engine.Run(3);
        // What the fight sets: its boss's Awake, the intro's end, the fight's start.
        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.GREEN;
        DataSingleton.BossFightLevel = 10;
        GameMaster.IsFightingBoss = true;
        GameMaster.playerStaticRef.ResumeClockAndInputs();
        GameMaster.BossCanDie = true;
        gm = GameMaster.gameMasterStaticRef;

        gm.TriggerBossDeath(new Vector2(5f, 2f));
        Assert.Equal(10, DataSingleton.defeatedKamiList.Count);
        var slot = gm.SaveScript.ReturnSavedSlotData(1);
        Assert.Equal(((int)DataSingleton.SavePointLocation.Taira).ToString(), slot["savePointIndex"]);
        Assert.Equal("0", slot["retriesLeft"]);
        Assert.True(gm.GameData.persistentGameDataDictionary.ContainsKey("ACHIEVEMENT_GREEN_10"));
        Assert.True(GameScene.RunUntil(() => Object.FindObjectOfType<KamiEnergyBallScript>() != null, 300), Log);
        var ball = Object.FindObjectOfType<KamiEnergyBallScript>();
        Assert.True(GameScene.RunUntil(() => Head != null, 1500), Log);
        Assert.True(GameScene.RunUntil(() => !ball.gameObject.activeSelf, 600), Log);

        GameScene.Press(Key.D);
        Assert.True(GameScene.RunUntil(() => !GameMaster.GameplayInputsAreActive, 900), Log);
        GameScene.Release(Key.D);
        Assert.True(GameScene.RunUntil(() => InputHandler.CurrentInteractive is FloatingHeadScript, 300), Log);
        TalkThrough();
        var player = GameMaster.playerStaticRef;
        Assert.Equal(player.IntroState, player.StateMachine.CurrentState);
        // The player's sword-point animation (its third event) brings the second talk.
        Assert.True(GameScene.RunUntil(() => InputHandler.CurrentInteractive is FloatingHeadScript, 300), Log);
        TalkThrough();
        Assert.True(GameScene.RunUntil(() => boss != null && Active == "Pseudo Kami - Taira", 600), Log);
        Assert.True(GameScene.RunUntil(() => boss.bossCanAttack, 1300), Log);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The haiku screen shows its three lines and goes on to the hub on a key press; the boss
    // dialogue screen goes on to the hub after its line (both events wired to the hub load).
    [Fact]
    public void HaikuAndBossDialogueGoOnToTheHub()
    {
        GameScene.Reset();
        var gm = GameScene.StartRun(0, Run);
        HaikuScreenScript haiku = null;
        GameScene.Load("Kami - Red", () =>
        {
            GameScene.BuildGameplay(Vector3.zero);
            var master = Object.FindObjectOfType<GameMaster>();
            var screen = Scenes.Inactive(Scenes.Make<Transform>("Haiku"));
            haiku = screen.gameObject.AddComponent<HaikuScreenScript>();
            Scenes.Set(haiku, "gameMaster", master);
            Scenes.Set(haiku, "haikuText1", Text("Line1", screen));
            Scenes.Set(haiku, "haikuText2", Text("Line2", screen));
            Scenes.Set(haiku, "haikuText3", Text("Line3", screen));
            Scenes.Set(haiku, "dilateCurve", Curve(0.5f));
            Scenes.Set(haiku, "backgroundFadeCurve", Curve(0.5f));
            Scenes.Set(haiku, "backgroundImage", Child<UnityEngine.UI.Image>("Background", screen));
            Scenes.Set(haiku, "inputIndicatorObj", Child<Transform>("Input", screen, false).gameObject);
            // The screen's key press: an any-button listener wired to HaikuButtonPressed.
            screen.gameObject.AddComponent<AnyButtonEventScript>().anyButtonEvent.AddListener(haiku.HaikuButtonPressed);
            haiku.transitionToHubSceneEvent.AddListener(() => master.LoadSceneByIndex(HubIndex));
        });
        Engine.Step();
        haiku.gameObject.SetActive(true);
        Engine.Run(60);
        Assert.False(Find("Input").activeSelf);
        Engine.Run(60);
        Assert.True(Find("Input").activeSelf);
        Tap(Key.Space);
        Assert.True(GameScene.RunUntil(() => Active == "Hub", 300), Log);

        BossDialogueScript dialogue = null;
        GameScene.Load("Kami - Cyan", () =>
        {
            GameScene.BuildGameplay(Vector3.zero);
            var master = Object.FindObjectOfType<GameMaster>();
            var box = Scenes.Inactive(Scenes.Make<Transform>("BossDialogue"));
            dialogue = box.gameObject.AddComponent<BossDialogueScript>();
            Scenes.Set(dialogue, "DialogueBoxText", Text("Line", box));
            Scenes.Set(dialogue, "gameMaster", master);
            Scenes.Set(dialogue, "dilateCurve", Curve(0.5f));
            Scenes.Set(dialogue, "backgroundFadeCurve", Curve(0.5f));
            Scenes.Set(dialogue, "backgroundImage", Child<UnityEngine.UI.Image>("Background", box));
            box.gameObject.AddComponent<AnyButtonEventScript>().anyButtonEvent.AddListener(dialogue.DialogueBoxButtonPressed);
            dialogue.unlockSkillAndReturnToHub.AddListener(() => master.LoadSceneByIndex(HubIndex));
            dialogue.showVictoryScreen.AddListener(master.InvokePlayerFinalVictoryEvent);
        });
        Engine.Step();
        dialogue.gameObject.SetActive(true);
        Engine.Run(90);
        Assert.Equal("cool transition", Find("Line").GetComponent<TMPro.TMP_Text>().text);
        Tap(Key.Space);
        Assert.True(GameScene.RunUntil(() => Active == "Hub", 300), Log);
        Assert.DoesNotContain("Exception", Log);
    }
}
