// The summon economy, the hub NPCs and the minigames, driven through the frame loop and
// the keyboard stand-in. Each test builds the Hub objects its NPC or minigame needs.
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class NpcTests
{
    static Player s_Player;
    static GameMaster s_Gm;

    /// <summary>A Normal-mode run on slot 0 from the menu, its save data seeded by <paramref name="save"/>.</summary>
    static void Run(Action<GameData> save = null)
    {
        GameScene.Reset();
        GameScene.StartRun(0, DataSingleton.GameMode.NormalMode);
        save?.Invoke(UnityEngine.Object.FindObjectOfType<GameData>());
    }

    /// <summary>Loads the Hub holding the gameplay objects and what <paramref name="build"/> makes.</summary>
    static void Hub(Action build)
    {
        GameScene.Load("Hub", () =>
        {
            s_Player = GameScene.BuildGameplay(Vector3.zero);
            var clap = GameScene.Prefab("ClapParticles");
            GameScene.Blank(clap.AddComponent<PlayerClapParticlesScript>());
            GameScene.PlayerData.clapParticlesObj = clap;
            build();
        });
        Engine.Run(3);
        s_Gm = GameMaster.gameMasterStaticRef;
        // What the hub's loader (HubLoadManagerScript, not built here) does once it has loaded.
        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.nullKami;
        GameMaster.GameplayInputsAreActive = true;
    }

    static string P(string key) => s_Gm.GameData.persistentGameDataDictionary.TryGetValue(key, out var v) ? v : null;

    /// <summary>Presses interact once the line on screen is fully shown (a press mid-line only reveals it).</summary>
    static void Advance(GenericNpcScript npc)
    {
        var text = NpcScene.Get<TMPro.TMP_Text>(npc, "targetDialogueTextToChange");
        Assert.True(GameScene.RunUntil(() => text.maxVisibleCharacters >= text.text.Length));
        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
    }

    // A win earns the currency; the NPC home spends it on a summon sphere; the player's clap at
    // the sphere summons the NPC, and talking it through advances its state and unlocks its achievement.
    [Fact]
    public void WinEarnsCurrencySphereSummonsNpcWhoTalksAndAdvances()
    {
        Run();
        GameScene.Load("Kami - Red", () => GameScene.BuildGameplay(Vector3.zero));
        Engine.Run(3);
        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.RED;
        GameMaster.gameMasterStaticRef.TriggerBossDeath(Vector2.zero);
        Assert.Equal("1", GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]);

        // The home's summon check runs as the hub loads (wired on its start).
        OldLadyScript lady = null;
        Hub(() => lady = NpcScene.Npc<OldLadyScript>(new Vector3(0f, 1f, 0f), new[] { "NPC_LADY_TALK", "NPC_LADY_ANGRY", "NPC_LADY_AFTER", "NPC_LADY_FAN" },
            npc => { NpcScene.Sphere(npc, npc.ActivateNpc); npc.gameObject.AddComponent<CallEventScript>().onStartEvent.AddListener(npc.SpawnNpcSphereIfPossible); }));
        var sphere = NpcScene.Get<GameObject>(lady, "inactiveNpcObj");
        Assert.Null(P("npcSummonCurrency"));
        Assert.Equal("0", P("npcLadyState"));
        Assert.True(sphere.activeSelf);
        Engine.Run(70);
        Assert.Same(sphere.GetComponent<NpcSummonSphere>(), InputHandler.CurrentInteractive);

        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
        var active = NpcScene.Get<GameObject>(lady, "activeNpcObj");
        Assert.True(GameScene.RunUntil(() => active.activeSelf, 120));
        Assert.Equal("1", P("npcLadyState"));
        Assert.True(GameScene.RunUntil(() => !sphere.activeSelf && InputHandler.CurrentInteractive == (IInteractive)lady, 180));

        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
        var text = NpcScene.Get<TMPro.TMP_Text>(lady, "targetDialogueTextToChange");
        Assert.Equal("Oh, a visitor.", text.text);
        Advance(lady);
        Assert.Equal("My fan flew off in the storm.", text.text);
        for (int line = 2; line <= 7; line++) Advance(lady);
        Engine.Run(2);
        Assert.Equal("3", P("npcLadyState"));
        Assert.Equal("1", P("ACHIEVEMENT_LADY"));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // In Default mode the hub tops the currency up to one summon every frame (no win needed):
    // the first visit's summon checks find none yet; on the next visit the first home's check
    // spends it and the second finds none; a frame later it is back for the visit after.
    [Fact]
    public void DefaultModeTopsUpCurrencyEveryFrame()
    {
        GameScene.Reset();
        GameScene.StartRun(0, DataSingleton.GameMode.Default);
        DrunkardScript drunkard = null;
        GiantScript giant = null;
        Action home = () =>
        {
            drunkard = NpcScene.Npc<DrunkardScript>(new Vector3(-10f, 1f, 0f), new[] { "NPC_LADY_AFTER" },
                npc => npc.gameObject.AddComponent<CallEventScript>().onStartEvent.AddListener(npc.SpawnNpcSphereIfPossible));
            giant = NpcScene.Npc<GiantScript>(new Vector3(10f, 1f, 0f), null,
                npc => npc.gameObject.AddComponent<CallEventScript>().onStartEvent.AddListener(npc.SpawnNpcSphereIfPossible));
        };
        Hub(home);
        Assert.Equal("1", P("npcSummonCurrency"));
        Assert.Null(P("npcDrunkardState"));
        Assert.Null(P("npcGiantState"));

        Hub(home);
        Assert.Equal("0", P("npcDrunkardState"));
        Assert.True(NpcScene.Get<GameObject>(drunkard, "inactiveNpcObj").activeSelf);
        Assert.Null(P("npcGiantState"));
        Assert.Equal("1", P("npcSummonCurrency"));

        Hub(home);
        Assert.Equal("0", P("npcGiantState"));
        Assert.True(NpcScene.Get<GameObject>(giant, "inactiveNpcObj").activeSelf);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Fishing: the spot by the pond starts the tanuki's minigame; a bite is answered with the
    // interact key, and holding it narrows the net around the fish. Pulling to one side lets the
    // fish escape (nothing saved); a catch lights its lantern, and the last fish gives the
    // achievement and the tanuki's fixed-lanterns state.
    [Fact]
    public void FishingFailsThenCatchesLastFishAndFixesLanterns()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcTanukiState"] = "2";
            data.persistentGameDataDictionary["npcTanukiLanternList"] = "0@1";
        });
        TanukiScript tanuki = null;
        Hub(() =>
        {
            tanuki = NpcScene.Tanuki(new Vector3(8f, 1f, 0f), 2, "{\"totalFishArray\":[{\"x\":2,\"y\":1,\"z\":1},{\"x\":2,\"y\":1,\"z\":1}],"
                + "\"minAndMaxCalmDuration\":{\"x\":0.5,\"y\":0.5},\"catchObjChildrenMinPosition\":1,\"fishMinAndMaxLocalPositionX\":{\"x\":-0.05,\"y\":0.05},"
                + "\"fishCaughBallUpPosTweenDuration\":0.2,\"fishCaughBallAirWaitTime\":0.1,\"fishCaughBallLanternTweenSpeed\":0.05,"
                + "\"catchSizeLightReductionCurve\":{\"keys\":[{\"time\":0,\"value\":0},{\"time\":1,\"value\":1}]}}");
            NpcScene.Spot(new Vector3(3f, 1f, 0f), new Vector2(1f, 2f), tanuki.FishingMinigame);
        });
        var fishing = NpcScene.Get<FishingMinigameScript>(tanuki, "fishingMinigameScript");
        fishing.transform.position = new Vector3(3f, 0.8f, 0f);
        var fishAnim = NpcScene.Get<Animator>(fishing, "playerFishingAnimator");

        Keyboard.current[Key.D].Press();
        Assert.True(GameScene.RunUntil(() => fishing.PlayerIsFishing, 120));
        GameScene.Release(Key.D);
        Assert.False(GameMaster.GameplayInputsAreActive);
        Assert.Equal(new[] { 1 }, fishing.availableFishList);

        // A bite, then pulling right: the net's left edge sweeps past the fish.
        Assert.True(GameScene.RunUntil(() => fishAnim.GetInteger("fishingModifier") == (int)FishingMinigameScript.PlayerFishingModifier.prompt, 120));
        Keyboard.current[Key.E].Press();
        Keyboard.current[Key.D].Press();
        Assert.True(GameScene.RunUntil(() => fishAnim.GetInteger("fishingModifier") == (int)FishingMinigameScript.PlayerFishingModifier.lose, 180));
        GameScene.Release(Key.E);
        GameScene.Release(Key.D);
        Assert.Equal("0@1", P("npcTanukiLanternList"));
        Assert.Equal("2", P("npcTanukiState"));

        // The next bite, pulled straight: the net closes on the fish.
        Assert.True(GameScene.RunUntil(() => fishAnim.GetInteger("fishingModifier") == (int)FishingMinigameScript.PlayerFishingModifier.prompt, 180));
        Keyboard.current[Key.E].Press();
        Assert.True(GameScene.RunUntil(() => fishAnim.GetInteger("fishingModifier") == (int)FishingMinigameScript.PlayerFishingModifier.win, 180));
        GameScene.Release(Key.E);
        Assert.Equal("0@0", P("npcTanukiLanternList"));
        Assert.Equal("3", P("npcTanukiState"));
        Assert.Equal("1", P("ACHIEVEMENT_TANUKI"));
        Assert.Empty(fishing.availableFishList);

        // The caught fish flies to its lantern, then the minigame closes and hands control back.
        Assert.True(GameScene.RunUntil(() => !fishing.gameObject.activeSelf, 300));
        Assert.False(tanuki.tanukiMarksOnSpawn[1].gameObject.activeSelf);
        Assert.False(fishing.PlayerIsFishing);
        Assert.True(GameMaster.GameplayInputsAreActive);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Fishing's quit path, timed by the fishing animator's events: the rod throw (its sound and
    // splash) opens the quit window; the interact key then only reels in and throws again, and the
    // jump key reels in and ends the minigame with nothing saved.
    [Fact]
    public void FishingRodThrowOpensQuitWindowAndJumpQuits()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcTanukiState"] = "2";
            data.persistentGameDataDictionary["npcTanukiLanternList"] = "1";
        });
        TanukiScript tanuki = null;
        Hub(() =>
        {
            tanuki = NpcScene.Tanuki(new Vector3(8f, 1f, 0f), 1, "{\"totalFishArray\":[{\"x\":2,\"y\":1,\"z\":1}],\"minAndMaxCalmDuration\":{\"x\":60,\"y\":60},"
                + "\"soundRodThrow\":{\"Path\":\"event:/SFX/Npc/RodThrow\"}}");
            NpcScene.Spot(new Vector3(3f, 1f, 0f), new Vector2(1f, 2f), tanuki.FishingMinigame);
        });
        var fishing = NpcScene.Get<FishingMinigameScript>(tanuki, "fishingMinigameScript");
        var anim = NpcScene.Get<Animator>(fishing, "playerFishingAnimator");
        var splash = NpcScene.Get<GameObject>(fishing, "throwSplashEffects");
        Func<bool> canQuit = () => NpcScene.Get<bool>(fishing, "canQuit");
        Keyboard.current[Key.D].Press();
        Assert.True(GameScene.RunUntil(() => fishing.PlayerIsFishing, 120));
        GameScene.Release(Key.D);
        Assert.True(GameScene.RunUntil(canQuit, 90));
        Assert.True(splash.activeSelf);
        Assert.Single(FMODUnity.RuntimeManager.PlayedEvents.FindAll(e => e == "event:/SFX/Npc/RodThrow"));

        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
        Assert.False(canQuit());
        Assert.Equal((int)FishingMinigameScript.PlayerFishingModifier.lose, anim.GetInteger("fishingModifier"));
        Assert.True(GameScene.RunUntil(canQuit, 120));
        Assert.True(fishing.PlayerIsFishing);
        Assert.Equal(2, FMODUnity.RuntimeManager.PlayedEvents.FindAll(e => e == "event:/SFX/Npc/RodThrow").Count);

        GameScene.Press(Key.Space);
        GameScene.Release(Key.Space);
        Assert.True(GameScene.RunUntil(() => !fishing.gameObject.activeSelf, 120));
        Assert.False(fishing.PlayerIsFishing);
        Assert.False(splash.activeSelf);
        Assert.True(GameMaster.GameplayInputsAreActive);
        Assert.Equal("1", P("npcTanukiLanternList"));
        Assert.Equal("2", P("npcTanukiState"));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The priestess's targets: a target shows only while its entry of P:oldPriestTargetsList
    // is "1"; a bow arrow breaks it and saves the list. With all six broken the priestess, on the
    // next visit, tells so and her tanuki prank ends her quest with the achievement.
    [Fact]
    public void BowBreaksLastPriestessTargetThenHerPrankCompletesQuest()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcTanukiState"] = "1";
            data.persistentGameDataDictionary["npcOldPriestState"] = "2";
            data.persistentGameDataDictionary["oldPriestTargetsList"] = "1@0@0@0@0@0";
            DataSingleton.unlockedSkillList.Add(DataSingleton.Kami.CYAN);
        });
        OldPriestScript priestess = null;
        OldPriestTarget standing = null, broken = null;
        Action home = () =>
        {
            NpcScene.Arrow(GameScene.PlayerData);
            priestess = NpcScene.Npc<OldPriestScript>(new Vector3(0f, 1f, 0f), NpcScene.PriestessKeys,
                npc => Scenes.Set(npc, "spriteRenderer", new[] { Scenes.Make<SpriteRenderer>("Sprite", npc.transform) }));
            standing = NpcScene.Target(0, new Vector3(4f, 1f, 0f));
            broken = NpcScene.Target(1, new Vector3(6f, 1f, 0f));
        };
        Hub(home);
        var text = NpcScene.Get<TMPro.TMP_Text>(priestess, "targetDialogueTextToChange");
        Assert.True(NpcScene.Get<GameObject>(standing, "targetSpriteObj").activeSelf);
        Assert.False(NpcScene.Get<GameObject>(broken, "targetSpriteObj").activeSelf);
        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
        Assert.Equal("Some targets still stand.", text.text);
        Advance(priestess);

        // Holding the attack charges the bow; letting go shoots.
        GameScene.Press(Key.J, 70);
        GameScene.Release(Key.J);
        Assert.True(GameScene.RunUntil(() => P("oldPriestTargetsList") == "0@0@0@0@0@0", 120));
        Assert.False(NpcScene.Get<GameObject>(standing, "targetSpriteObj").activeSelf);

        Hub(home);
        text = NpcScene.Get<TMPro.TMP_Text>(priestess, "targetDialogueTextToChange");
        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
        Assert.Equal("All six! Well shot.", text.text);
        Advance(priestess);
        Engine.Run(2);
        Assert.Equal("Ha! It was me all along!", text.text);
        Assert.Equal("3", P("npcOldPriestState"));
        Assert.Equal("1", P("ACHIEVEMENT_PRIESTESS"));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    /// <summary>
    /// Waits for the next wind blade to come within 0.1 s of the player, then (when <paramref name="parry"/>) raises the
    /// shield toward it: up for a blade from above, else turning to its side.
    /// </summary>
    static void MeetNextBlade(bool parry)
    {
        WindWeaselsProjectile blade = null;
        Assert.True(GameScene.RunUntil(() =>
        {
            foreach (var b in UnityEngine.Object.FindObjectsOfType<WindWeaselsProjectile>())
                if (!NpcScene.Get<bool>(b, "isFading") && !NpcScene.Get<GameObject>(b, "parryEffects").activeSelf) blade = b;
            if (blade == null) return false;
            Bounds a = blade.GetComponent<Collider2D>().bounds, p = s_Player.GetComponent<Collider2D>().bounds;
            float gap = Mathf.Max(Mathf.Abs(a.center.x - p.center.x) - a.extents.x - p.extents.x, Mathf.Abs(a.center.y - p.center.y) - a.extents.y - p.extents.y);
            // A blade from above flies turned upright (0.4 x 1).
            if (Mathf.Abs(blade.GetComponent<Rigidbody2D>().velocity.x) < 0.1f) gap = a.center.y - p.center.y - 0.5f - p.extents.y;
            return gap < 0.8f;
        }, 600));
        if (!parry) return;
        var side = blade.transform.position.y > s_Player.transform.position.y + 1f ? Key.W : blade.transform.position.x < s_Player.transform.position.x ? Key.A : Key.D;
        Keyboard.current[side].Press();
        GameScene.Press(Key.L, 20);
        Keyboard.current[side].Release();
        GameScene.Release(Key.L, 30);
    }

    // The parry minigame: at the weasels' spot the wind blades come from both sides and above;
    // parrying the streak wins the achievement and the record; afterwards the run is endless with
    // the score board, and a blade that lands ends it, keeping the better record.
    [Fact]
    public void ParryMinigameWinsStreakThenEndlessRunKeepsRecord()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcWeaselsState"] = "2";
            DataSingleton.unlockedSkillList.Add(DataSingleton.Kami.ORANGE);
        });
        WindWeaselsScript weasels = null;
        Action home = () =>
        {
            weasels = NpcScene.Weasels(new Vector3(-8f, 1f, 0f), new Vector3(3f, 0.8f, 0f),
                "{\"singleWeaselGroundHeight\":0.8,\"minigameDelayForFirstAttack\":1,\"minigameStreakToWin\":2,\"projectileSpeed\":8,\"projectileDamage\":1}");
            NpcScene.Spot(new Vector3(3f, 1f, 0f), new Vector2(1f, 2f), () => weasels.ParryMinigame());
        };
        Hub(home);
        Keyboard.current[Key.D].Press();
        Assert.True(GameScene.RunUntil(() => weasels.minigameActive, 120));
        GameScene.Release(Key.D);

        MeetNextBlade(true);
        MeetNextBlade(true);
        Assert.False(weasels.minigameActive);
        Assert.Equal("2", P("minigameRecordParry"));
        Assert.Equal("3", P("npcWeaselsState"));
        Assert.Equal("1", P("ACHIEVEMENT_WEASELS"));

        Hub(home);
        Keyboard.current[Key.D].Press();
        Assert.True(GameScene.RunUntil(() => weasels.minigameActive, 120));
        GameScene.Release(Key.D);
        var board = UnityEngine.Object.FindObjectOfType<MinigameScoreUI>();
        Assert.Equal("2", NpcScene.Get<TMPro.TMP_Text>(board, "bestStreakText").text);
        for (int i = 0; i < 3; i++) MeetNextBlade(true);
        Engine.Run(5);
        Assert.Equal("3", NpcScene.Get<TMPro.TMP_Text>(board, "currentStreakText").text);
        MeetNextBlade(false);
        Assert.True(GameScene.RunUntil(() => !weasels.minigameActive, 60));
        Assert.Equal("3", P("minigameRecordParry"));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The cocoon: with a full set of skills, holding the attack at the caterpillar's cocoon
    // sends the skills one by one into it; letting go early gives them all back, holding through
    // the charge energizes the cocoon (C:cocoonWasEnergized) and the skills stay given.
    [Fact]
    public void CocoonSacrificeGivesBackSkillsWhenCutShortAndTakesThemWhenCharged()
    {
        var skills = new[] { DataSingleton.Kami.RED, DataSingleton.Kami.CYAN, DataSingleton.Kami.ORANGE, DataSingleton.Kami.PURPLE, DataSingleton.Kami.JADE,
            DataSingleton.Kami.BLUE, DataSingleton.Kami.YELLOW, DataSingleton.Kami.PINK, DataSingleton.Kami.BROWN };
        Run(data =>
        {
            data.persistentGameDataDictionary["npcCaterpillarState"] = "5";
            DataSingleton.unlockedSkillList.AddRange(skills);
        });
        CaterpillarScript caterpillar = null;
        Hub(() =>
        {
            NpcScene.Decoy(GameScene.PlayerData);
            caterpillar = NpcScene.Caterpillar(new Vector3(0f, 1f, 0f));
        });
        Engine.Run(10);
        Assert.Same(caterpillar, InputHandler.CurrentInteractive);
        Assert.True(NpcScene.Get<FadeTextScript>(caterpillar, "sacrificeWarning").gameObject.activeSelf);

        // The first press swings the sword; from idle, the held attack charges the sacrifice.
        GameScene.Press(Key.J, 120);
        Assert.False(GameMaster.GameplayInputsAreActive);
        Assert.True(DataSingleton.unlockedSkillList.Count < skills.Length);
        GameScene.Release(Key.J, 60);
        Assert.Equal(skills.Length, DataSingleton.unlockedSkillList.Count);
        Assert.True(GameMaster.GameplayInputsAreActive);
        Assert.False(s_Gm.GameData.currentGameDataDictionary.ContainsKey("cocoonWasEnergized"));

        GameScene.Press(Key.J, 330);
        GameScene.Release(Key.J, 60);
        Assert.Empty(DataSingleton.unlockedSkillList);
        Assert.Equal("1", s_Gm.GameData.currentGameDataDictionary["cocoonWasEnergized"]);
        foreach (var kami in skills) Assert.True(NpcScene.Get<GameObject[]>(caterpillar, "cocoonKamiBalls")[(int)kami].activeSelf);
        Assert.True(GameMaster.GameplayInputsAreActive);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // NPCs with their own rules: the priestess comes only after the tanuki, the pillar man
    // never once the orange kami is beaten, and the training dummy's sphere needs no currency (a
    // kami met is enough) and drops any currency saved. The old lady, skipped through too often,
    // gets angry, shuts her doors and blacks out the screen.
    [Fact]
    public void NpcsOwnSummonRulesAndAngryOldLady()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcSummonCurrency"] = "1";
            data.persistentGameDataDictionary["metFirstKamiEver"] = "1";
            data.persistentGameDataDictionary["npcLadyState"] = "1";
            DataSingleton.defeatedKamiList.Add(DataSingleton.Kami.ORANGE);
        });
        OldPriestScript priestess = null;
        PillarManScript pillarMan = null;
        DummyScript dummy = null;
        OldLadyScript lady = null;
        LadyDoorsScript doors = null;
        Hub(() =>
        {
            priestess = NpcScene.Npc<OldPriestScript>(new Vector3(-20f, 1f, 0f), NpcScene.PriestessKeys,
                npc => Scenes.Set(npc, "spriteRenderer", new[] { Scenes.Make<SpriteRenderer>("Sprite", npc.transform) }));
            pillarMan = NpcScene.Npc<PillarManScript>(new Vector3(-30f, 1f, 0f), new[] { "NPC_PILLARMAN" });
            dummy = NpcScene.Dummy(new Vector3(-40f, 1f, 0f));
            lady = NpcScene.Npc<OldLadyScript>(new Vector3(0f, 1f, 0f), new[] { "NPC_LADY_TALK", "NPC_LADY_ANGRY", "NPC_LADY_AFTER", "NPC_LADY_FAN" });
            doors = NpcScene.Fill(Scenes.Make<LadyDoorsScript>("LadyDoors"));
        });
        priestess.SpawnNpcSphereIfPossible();
        pillarMan.SpawnNpcSphereIfPossible();
        Assert.Null(P("npcOldPriestState"));
        Assert.Null(P("npcPillarmanState"));
        Assert.Equal("0", P("npcDummyState"));
        Assert.Null(P("npcSummonCurrency"));
        Assert.True(NpcScene.Get<GameObject>(dummy, "inactiveNpcObj").activeSelf);

        // The lady's first talk, every line cut short: the sixth skip angers her.
        Assert.True(GameScene.RunUntil(() => InputHandler.CurrentInteractive == (IInteractive)lady, 120));
        var text = NpcScene.Get<TMPro.TMP_Text>(lady, "targetDialogueTextToChange");
        for (int i = 0; i < 14 && text.text != "How rude! Out of my house!"; i++)
        {
            GameScene.Press(Key.E);
            GameScene.Release(Key.E);
        }
        Assert.Equal("How rude! Out of my house!", text.text);
        Advance(lady);
        Advance(lady);
        Engine.Run(2);
        Assert.True(NpcScene.Get<GameObject>(doors, "doorsShutObj").activeSelf);
        Assert.True(NpcScene.Get<GameObject>(lady, "blackSquare").activeSelf);
        Assert.False(NpcScene.Get<BoxCollider2D>(lady, "npcDialogueTrigger").enabled);
        Assert.Equal("1", P("npcLadyState"));
        Assert.Null(P("ACHIEVEMENT_LADY"));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The tutorial foe: its dodge pop-up shows from the start; dodging its three teleporting
    // attacks brings the drop from above, the attack pop-up in place of the dodge one, and its
    // vulnerable time, after which it attacks again; in the next one the player's hits kill it.
    [Fact]
    public void TutorialEnemyTeachesDodgeThenAttack()
    {
        Run();
        TutorialEnemyScript enemy = null;
        PopUpScript dodge = null, attack = null;
        int deaths = 0;
        Hub(() =>
        {
            enemy = NpcScene.TutorialEnemy(new Vector3(4f, 0.8f, 0f), "{\"idleDelay\":1,\"vulnerableTotalTime\":3,\"attackSpeed\":10,\"maxHealth\":2,"
                + "\"attackCurve\":{\"keys\":[{\"time\":0,\"value\":1},{\"time\":0.25,\"value\":1}]}}", out dodge, out attack);
            enemy.enemyDeathEvent.AddListener(() => deaths++);
        });
        var anim = enemy.GetComponent<Animator>();
        Assert.True(dodge.gameObject.activeSelf);

        // Two combos in a row: the vulnerable time ends and the foe attacks again.
        for (int combo = 0; combo < 2; combo++)
        {
            for (int n = 0; n < 3; n++)
            {
                Assert.True(GameScene.RunUntil(() => anim.GetBool("attack" + n) && (n == 0 || !anim.GetBool("attack" + (n - 1))), 480));
                GameScene.Press(Key.K);
                GameScene.Release(Key.K);
            }
            Assert.True(GameScene.RunUntil(() => attack.gameObject.activeSelf, 120));
            Assert.False(enemy.PlayerWasHit);
            Assert.True(GameScene.RunUntil(() => !dodge.gameObject.activeSelf, 120));
            Assert.True(GameScene.RunUntil(() => anim.GetBool("vulnerable"), 120));
        }

        for (int i = 0; i < 6 && deaths == 0; i++)
        {
            // Turns to face the foe, then swings.
            int side = enemy.transform.position.x < s_Player.transform.position.x ? -1 : 1;
            if (side != s_Player.FacingDirection)
            {
                var turn = side < 0 ? Key.A : Key.D;
                GameScene.Press(turn);
                GameScene.Release(turn);
            }
            GameScene.Press(Key.J, 2);
            GameScene.Release(Key.J, 25);
        }
        Assert.True(deaths > 0);
        Assert.True(GameScene.RunUntil(() => enemy == null, 60));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The training dummy fight: each strong enough blow makes the dummy strike back; at 1
    // health its golden hand grabs the player and the monster shows; its next blow would kill, but
    // the pink gem's borrowed time frees the player, whose hits on the monster's body beat it: the
    // dummy is left headless (P:npcDummyState 3) with its achievement.
    [Fact]
    public void TrainingDummyStrikesBackGrabsAndFallsToBorrowedTime()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcDummyState"] = "1";
            DataSingleton.unlockedSkillList.Add(DataSingleton.Kami.PINK);
        });
        DummyScript dummy = null;
        Hub(() => dummy = NpcScene.Dummy(new Vector3(1.2f, 0.8f, 0f),
            "{\"dummyAttackHurtTotal\":1,\"grabGroundHeight\":0,\"grabMoveDuration\":0.5,\"grabFinalOffsets\":{\"x\":-1,\"y\":0},\"realDummyMaxHealth\":2,\"handAttackStartCooldown\":5,\"verticalAtkGroundHeight\":0}"));
        var health = s_Player.PlayerHealth;
        int start = health.PlayerCurrentHealth, lowest = start;
        bool grabbed = false, borrowed = false;
        Action<int> watch = frames => GameScene.RunUntil(() =>
        {
            lowest = Mathf.Min(lowest, health.PlayerCurrentHealth);
            grabbed |= dummy.currentState == DummyScript.DummyState.monster;
            borrowed |= s_Player.PetalsBorrowedTimeIsActive;
            return false;
        }, frames);
        for (int i = 0; i < 60 && dummy.currentState != DummyScript.DummyState.headless; i++)
        {
            int side = dummy.transform.position.x < s_Player.transform.position.x ? -1 : 1;
            if (side != s_Player.FacingDirection || Mathf.Abs(dummy.transform.position.x - s_Player.transform.position.x) > 1.4f)
            {
                var walk = side < 0 ? Key.A : Key.D;
                Keyboard.current[walk].Press();
                watch(3);
                Keyboard.current[walk].Release();
            }
            Keyboard.current[Key.J].Press();
            watch(2);
            Keyboard.current[Key.J].Release();
            watch(30);
        }
        Assert.Equal(1, lowest);
        Assert.True(grabbed);
        Assert.True(borrowed);
        Assert.Equal(DummyScript.DummyState.headless, dummy.currentState);
        Assert.Equal("3", P("npcDummyState"));
        Assert.Equal("1", P("ACHIEVEMENT_DUMMY"));
        Assert.False(s_Player.PetalsBorrowedTimeIsActive);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // Talks that move an NPC on: the tanuki's first two talks open his fishing spot
    // (P:npcTanukiState 2), and each talk with the caterpillar sends it on to its next spot
    // (P:npcCaterpillarState).
    [Fact]
    public void TalksMoveTanukiAndCaterpillarOn()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcTanukiState"] = "1";
            data.persistentGameDataDictionary["npcTanukiLanternList"] = "1@1";
        });
        TanukiScript tanuki = null;
        CaterpillarScript caterpillar = null;
        Hub(() =>
        {
            tanuki = NpcScene.Tanuki(new Vector3(0f, 1f, 0f), 2, "{}");
            Scenes.Set(tanuki, "npcDialogueStringKeyArray", new[] { "NPC_TANUKI_HELLO", "NPC_TANUKI_LANTERNS" });
            Scenes.Set(tanuki, "defaultTanukiPosX", 0f);
            caterpillar = NpcScene.Caterpillar(new Vector3(-10f, 1f, 0f));
            Scenes.Set(caterpillar, "npcDialogueStringKeyArray", new[] { "NPC_CATERPILLAR_SPOT_1" });
        });
        var shadow = NpcScene.Get<MinigameShadow>(tanuki, "minigameShadow");
        Assert.True(GameScene.RunUntil(() => InputHandler.CurrentInteractive == (IInteractive)tanuki, 60));
        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
        Advance(tanuki);
        Engine.Run(2);
        Assert.Equal("1", P("npcTanukiState"));
        Assert.False(shadow.gameObject.activeSelf);
        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
        Assert.Equal("My lanterns went dark.", NpcScene.Get<TMPro.TMP_Text>(tanuki, "targetDialogueTextToChange").text);
        Advance(tanuki);
        Advance(tanuki);
        Engine.Run(2);
        Assert.Equal("2", P("npcTanukiState"));
        Assert.True(shadow.gameObject.activeSelf);

        Keyboard.current[Key.A].Press();
        Assert.True(GameScene.RunUntil(() => InputHandler.CurrentInteractive == (IInteractive)caterpillar, 120));
        GameScene.Release(Key.A, 30);
        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
        Assert.Equal("Mmh... the grass is sweeter over there.", NpcScene.Get<TMPro.TMP_Text>(caterpillar, "targetDialogueTextToChange").text);
        Advance(caterpillar);
        Engine.Run(2);
        Assert.Equal("1", P("npcCaterpillarState"));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // NPCs won over by the player's skills: crouching with the frog (GREEN) by the wasted
    // drunkard heals him instead of the player, who is at full health, sobering him; a yellow
    // dash (the blink) near the peeking giant blinds him, saved as his eyepatch.
    [Fact]
    public void FrogHealsDrunkardAndBlinkBlindsGiant()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcDrunkardState"] = "1";
            data.persistentGameDataDictionary["npcGiantState"] = "1";
            DataSingleton.unlockedSkillList.AddRange(new[] { DataSingleton.Kami.GREEN, DataSingleton.Kami.YELLOW });
        });
        GiantScript giant = null;
        Hub(() =>
        {
            GameScene.Blank(GameScene.PlayerData.playerFlashData.blinkOrbObj.AddComponent<PlayerYellowOrbScript>());
            NpcScene.Npc<DrunkardScript>(new Vector3(1f, 1f, 0f), new[] { "NPC_LADY_AFTER" });
            giant = NpcScene.Npc<GiantScript>(new Vector3(3f, 3f, 0f), null);
        });
        int health = s_Player.PlayerHealth.PlayerCurrentHealth;
        Keyboard.current[Key.S].Press();
        Assert.True(GameScene.RunUntil(() => P("npcDrunkardState") == "2", 60 * 5));
        Keyboard.current[Key.S].Release();
        Assert.Equal("1", P("ACHIEVEMENT_DRUNKARD"));
        Assert.Equal(health, s_Player.PlayerHealth.PlayerCurrentHealth);
        Assert.False(DrunkardScript.frogShouldHealDrunkard);
        Engine.Run(30);
        Assert.Equal("1", P("npcGiantState"));

        GameScene.Press(Key.Space);
        GameScene.Release(Key.Space, 10);
        GameScene.Press(Key.K);
        GameScene.Release(Key.K);
        Assert.Equal(s_Player.DashState, s_Player.StateMachine.CurrentState);
        Assert.True(GameScene.RunUntil(() => P("npcGiantState") == "3", 60));
        Assert.Equal("1", P("ACHIEVEMENT_GIANT"));
        Assert.Equal(GiantScript.GiantState.blinded, NpcScene.Get<GiantScript.GiantState>(giant, "currentState"));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The purple decoy splits what NPCs watch: the eyes in the wall each follow the nearest
    // of player and decoy, so with the decoy left of the left door and the player right of the
    // right one both doors slide open (the tanuki behind them: P:npcWallEyesState saved empty);
    // the fan man, facing the decoy, lets the player walk round to his back and knock his fan off.
    [Fact]
    public void DecoyOpensWallEyesDoorsAndLetsPlayerReachBackFan()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcWallEyesState"] = "1";
            data.persistentGameDataDictionary["npcBackFanState"] = "1";
            DataSingleton.unlockedSkillList.Add(DataSingleton.Kami.PURPLE);
        });
        WallEyesParentScript eyes = null;
        BackFanScript fan = null;
        Hub(() =>
        {
            NpcScene.Decoy(GameScene.PlayerData);
            eyes = NpcScene.WallEyes(new Vector3(-1.5f, 1f, 0f));
            fan = NpcScene.BackFan(new Vector3(-4.5f, 0f, 0f));
        });
        GameScene.Press(Key.A);
        GameScene.Release(Key.A, 10);
        Engine.Run(30);
        Assert.True(NpcScene.Get<bool>(eyes, "rightDoorOpen"));
        Assert.False(NpcScene.Get<bool>(eyes, "leftDoorOpen"));

        GameScene.Press(Key.J, 75);
        GameScene.Release(Key.J);
        Assert.True(GameScene.RunUntil(() => P("npcWallEyesState") == "3", 120));
        Assert.Equal("1", P("ACHIEVEMENT_EYES"));
        Assert.True(NpcScene.Get<Animator>(eyes, "tanukiAnim").gameObject.activeSelf);

        Keyboard.current[Key.A].Press();
        Assert.True(GameScene.RunUntil(() => s_Player.transform.position.x <= -6f, 120));
        GameScene.Release(Key.A, 10);
        Assert.Equal(1, NpcScene.Get<int>(fan, "facingDirection"));
        GameScene.Press(Key.D);
        GameScene.Release(Key.D, 10);
        GameScene.Press(Key.J);
        GameScene.Release(Key.J, 20);
        Assert.Equal("2", P("npcBackFanState"));
        Assert.Equal("1", P("ACHIEVEMENT_FAN"));
        Assert.False(NpcScene.Get<BackFanHurtbox>(fan, "backFanHurtbox").gameObject.activeSelf);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The owl boy, talked to before (post first talk), turns into the owl at his shadow; the
    // owl follows the player, and led to an ascension spot it flies up, leaving his coat there
    // (P:npcOwlBoyState for that spot) with the achievement.
    [Fact]
    public void OwlFollowsPlayerToAscensionSpot()
    {
        Run(data => data.persistentGameDataDictionary["npcOwlBoyState"] = "2");
        OwlBoyScript boy = null;
        Hub(() => boy = NpcScene.OwlBoy(new Vector3(-4f, 0f, 0f), new Vector3(6f, 1f, 0f)));
        var owl = NpcScene.Get<OwlBoyFollowScript>(boy, "owlFollowObj");
        Assert.False(owl.gameObject.activeSelf);
        Keyboard.current[Key.A].Press();
        Assert.True(GameScene.RunUntil(() => NpcScene.Get<Animator>(boy, "anim").GetBool("transformation"), 120));
        GameScene.Release(Key.A);
        Assert.True(GameScene.RunUntil(() => owl.gameObject.activeSelf, 120));
        Assert.True(GameScene.RunUntil(() => OwlBoyFollowScript.startedToFollow, 60));
        Keyboard.current[Key.D].Press();
        Assert.True(GameScene.RunUntil(() => P("npcOwlBoyState") == "4", 240));
        GameScene.Release(Key.D);
        Assert.Equal("1", P("ACHIEVEMENT_OWL"));
        Assert.False(OwlBoyFollowScript.startedToFollow);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The hat ghost, done scaring (saved jumpscare), can be spooked back: coming up to him
    // plays his spookable moment, and a slam (BROWN) landing by him then frightens him
    // (P:npcShunobonState spooked) with the achievement.
    [Fact]
    public void SlamBySpookableHatGhostScaresHim()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcShunobonState"] = "1";
            DataSingleton.unlockedSkillList.Add(DataSingleton.Kami.BROWN);
        });
        ShunobonScript ghost = null;
        Hub(() => ghost = NpcScene.Shunobon(new Vector3(3f, 0f, 0f)));
        Keyboard.current[Key.D].Press();
        Assert.True(GameScene.RunUntil(() => !NpcScene.Get<GameObject>(ghost, "spookedTriggerObj").activeSelf, 120));
        GameScene.Release(Key.D);
        Assert.True(GameScene.RunUntil(() => NpcScene.Get<bool>(ghost, "canBeSpooked"), 60));
        GameScene.Press(Key.Space);
        GameScene.Release(Key.Space, 20);
        Keyboard.current[Key.S].Press();
        GameScene.Press(Key.Space);
        GameScene.Release(Key.Space);
        Assert.True(GameScene.RunUntil(() => P("npcShunobonState") == "2", 120));
        Keyboard.current[Key.S].Release();
        Assert.Equal("1", P("ACHIEVEMENT_SCARE"));
        Assert.False(NpcScene.Get<bool>(ghost, "canBeSpooked"));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The moon rabbit falls only to jade: once the player is hurt, the basic attack throws a
    // jade projectile (JADE) whose touch fells him (P:npcMoonRabbitState post_achievement, with
    // the achievement); his last words close by themselves and the moon shows.
    [Fact]
    public void JadeProjectileFellsMoonRabbit()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcMoonRabbitState"] = "1";
            DataSingleton.unlockedSkillList.Add(DataSingleton.Kami.JADE);
        });
        MoonRabbitScript rabbit = null;
        Hub(() => rabbit = NpcScene.MoonRabbit(new Vector3(4f, 0f, 0f)));
        // A hit taken in the hub (as from any of its dangers) readies the jade.
        s_Player.TakeHit(1, -1, HitEffectsScript.HitEffect.None);
        Assert.True(GameScene.RunUntil(() => s_Player.StateMachine.CurrentState == s_Player.HurtState, 10));
        Assert.True(GameScene.RunUntil(() => s_Player.StateMachine.CurrentState == s_Player.IdleState, 120));
        GameScene.Press(Key.J);
        GameScene.Release(Key.J);
        Assert.True(GameScene.RunUntil(() => P("npcMoonRabbitState") == "2", 120));
        Assert.Equal("1", P("ACHIEVEMENT_RABBIT"));
        var text = NpcScene.Get<TMPro.TMP_Text>(rabbit, "targetDialogueTextToChange");
        Assert.True(GameScene.RunUntil(() => text.text == "The moon... calls me home.", 120));
        var moon = NpcScene.Get<FadeTextScript>(rabbit, "moonSprite");
        Assert.True(GameScene.RunUntil(() => moon.gameObject.activeSelf, 300));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The busy runner: standing past the end of his run, the player strikes him each time he
    // comes to turn; every hit speeds him up (a stack) and sends him off the player's way, and
    // enough stacks before he can run into the player make him fall, saved as his exercise.
    [Fact]
    public void HitsAtTheTurnSpeedRunnerUpUntilHeFalls()
    {
        Run(data => data.persistentGameDataDictionary["npcIsogashiState"] = "1");
        IsogashiScript runner = null;
        Hub(() => runner = NpcScene.Runner(new Vector3(-3f, 0f, 0f), "{\"runMinAndMaxX\":{\"x\":-6,\"y\":-0.5},\"stacksToFall\":3}"));
        int health = s_Player.PlayerHealth.PlayerCurrentHealth, most = 0;
        for (int i = 0; i < 12 && P("npcIsogashiState") == "1"; i++)
        {
            // Back to the spot past his turn (each swing steps forward), facing his way.
            if (s_Player.transform.position.x < 0.6f)
            {
                Keyboard.current[Key.D].Press();
                Assert.True(GameScene.RunUntil(() => s_Player.transform.position.x >= 0.8f, 60));
                GameScene.Release(Key.D, 10);
                GameScene.Press(Key.A);
                GameScene.Release(Key.A, 10);
            }
            Assert.True(GameScene.RunUntil(() => runner.FacingDirection == 1
                && runner.transform.position.x >= -1.1f - Mathf.Abs(runner.GetComponent<Rigidbody2D>().velocity.x) * 0.06f, 240));
            GameScene.Press(Key.J);
            GameScene.Release(Key.J, 20);
            most = Mathf.Max(most, runner.CurrentStacks);
        }
        Assert.Equal("3", P("npcIsogashiState"));
        Assert.Equal("1", P("ACHIEVEMENT_RUNNER"));
        Assert.Equal(2, most);
        Assert.Equal(health, s_Player.PlayerHealth.PlayerCurrentHealth);
        Assert.Equal(Vector2.zero, runner.GetComponent<Rigidbody2D>().velocity);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The lion statues: the sword only makes the lone right statue flinch; the spear's thrust
    // (BLUE) pushes it along to its mate, and the pair reunited (P:npcLionStatuesState together)
    // gives the achievement and starts their emoji talk.
    [Fact]
    public void SpearPushesLionStatueBackToItsMate()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcLionStatuesState"] = "1";
            DataSingleton.unlockedSkillList.Add(DataSingleton.Kami.BLUE);
        });
        StatuesParentScript statues = null;
        Hub(() => statues = NpcScene.Statues(-6f));
        var right = NpcScene.Get<StatuesSingleScript[]>(statues, "statuesSingle")[1];
        float apart = right.transform.position.x;
        Keyboard.current[Key.A].Press();
        Assert.True(GameScene.RunUntil(() => s_Player.transform.position.x <= apart + 1.6f, 120));
        GameScene.Release(Key.A);
        Assert.True(GameScene.RunUntil(() => s_Player.StateMachine.CurrentState == s_Player.IdleState, 60));
        GameScene.Press(Key.J);
        GameScene.Release(Key.J, 30);
        Assert.True(right.HasTakenHit);
        Assert.Equal(apart, right.transform.position.x);

        Keyboard.current[Key.S].Press();
        Engine.Run(5);
        GameScene.Press(Key.J);
        GameScene.Release(Key.J);
        Keyboard.current[Key.S].Release();
        Assert.True(GameScene.RunUntil(() => P("npcLionStatuesState") == "2", 120));
        Assert.Equal(statues.pushLimitLeft.position.x, right.transform.position.x);
        Assert.Equal("1", P("ACHIEVEMENT_STATUES"));
        Assert.True(GameScene.RunUntil(() => NpcScene.Get<SpriteRenderer>(right, "emojiSpriteRenderer").gameObject.activeSelf, 60));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The vengeful spirit surges by the player and strikes; a dodge roll through its strike
    // readies the red scythe, whose hit on it starts the execution; the execution's blow frees
    // it (P:npcVengefulSpiritState ascended) with its achievement.
    [Fact]
    public void DodgedSpiritStrikeReadiesScytheWhoseExecutionFreesIt()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcVengefulSpiritState"] = "1";
            DataSingleton.unlockedSkillList.Add(DataSingleton.Kami.RED);
        });
        VengefulSpiritScript spirit = null;
        Hub(() => spirit = NpcScene.VengefulSpirit(new Vector3(2.5f, 0f, 0f),
            "{\"lookingTimeToAttack\":1,\"playerInRangeTimeToSurge\":0.2,\"delayToSurgeAfterDisappear\":0.2}"));
        int health = s_Player.PlayerHealth.PlayerCurrentHealth;
        Keyboard.current[Key.D].Press();
        Assert.True(GameScene.RunUntil(() => s_Player.transform.position.x >= 1.6f, 120));
        GameScene.Release(Key.D);
        Assert.True(GameScene.RunUntil(() => NpcScene.Get<bool>(spirit, "isAttacking"), 240));
        Engine.Run(26);
        GameScene.Press(Key.K);
        GameScene.Release(Key.K);
        Assert.True(GameScene.RunUntil(() => s_Player.PlayerHasScytheReady, 60));
        Assert.Equal(health, s_Player.PlayerHealth.PlayerCurrentHealth);
        Assert.True(GameScene.RunUntil(() => s_Player.StateMachine.CurrentState == s_Player.IdleState, 60));
        // Back within the scythe's reach, facing the spirit.
        Keyboard.current[Key.A].Press();
        Assert.True(GameScene.RunUntil(() => s_Player.transform.position.x <= spirit.transform.position.x + 1.2f, 120));
        GameScene.Release(Key.A);
        GameScene.Press(Key.J);
        GameScene.Release(Key.J);
        Assert.Equal(s_Player.ScytheState, s_Player.StateMachine.CurrentState);
        // The execution freezes time; its blow comes once the freeze (30 s) has run out.
        Assert.True(GameScene.RunUntil(() => BossRedExecutionMarkScript.currentExecutionState == BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted, 30));
        Assert.False(GameMaster.GameplayInputsAreActive);
        Assert.True(GameScene.RunUntil(() => P("npcVengefulSpiritState") == "2", 60 * 32));
        Assert.Equal("1", P("ACHIEVEMENT_GRUDGE"));
        Assert.True(NpcScene.Get<GameObject>(spirit, "deathParticles").activeSelf);
        Assert.True(GameMaster.GameplayInputsAreActive);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The pillar man, summoned before the orange kami fell (saved annoyed), is peaceful once
    // it has fallen; talking his peaceful talk through gives his achievement, saved as 3.
    [Fact]
    public void PillarManAtPeaceAfterOrangeKamiGivesAchievement()
    {
        Run(data =>
        {
            data.persistentGameDataDictionary["npcPillarmanState"] = "1";
            DataSingleton.defeatedKamiList.Add(DataSingleton.Kami.ORANGE);
        });
        PillarManScript pillarMan = null;
        Hub(() => pillarMan = NpcScene.Npc<PillarManScript>(new Vector3(1f, 1f, 0f), new[] { "NPC_LADY_AFTER", "NPC_PILLARMAN_PEACEFUL" }, npc =>
        {
            Scenes.Set(npc, "spriteRenderer", Scenes.Make<SpriteRenderer>("Sprite", Scenes.Make<Transform>("Body", npc.transform)));
            Scenes.Set(npc, "alternateLocations", new Vector4[1]);
            foreach (var field in new[] { "alternateLocationsTriggerOffsets", "alternateLocationsDialogueInput", "alternateLocationsDialogueBox" })
                Scenes.Set(npc, field, new Vector2[1]);
            Scenes.Set(npc, "alternateLocationsLayer", new[] { "Default" });
        }));
        Assert.True(GameScene.RunUntil(() => InputHandler.CurrentInteractive == (IInteractive)pillarMan, 60));
        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
        var text = NpcScene.Get<TMPro.TMP_Text>(pillarMan, "targetDialogueTextToChange");
        Assert.Equal("Fine, the orange one is gone.", text.text);
        Advance(pillarMan);
        Advance(pillarMan);
        Engine.Run(2);
        Assert.Equal("3", P("npcPillarmanState"));
        Assert.Equal("1", P("ACHIEVEMENT_PILLARMAN"));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The dog (there in Normal mode): interacting walks the player to its side to pet it; the
    // pet ends with the dog's bark and its achievement.
    [Fact]
    public void PettingTheDogUnlocksItsAchievement()
    {
        Run();
        DogScript dog = null;
        Hub(() =>
        {
            dog = NpcScene.Npc<DogScript>(new Vector3(3f, 0.8f, 0f), null, npc =>
            {
                var anim = npc.gameObject.AddComponent<Animator>();
                anim.runtimeAnimatorController = GameScene.Controller("NpcDog");
                Scenes.Set(npc, "anim", anim);
                Scenes.Set(npc, "interactionTrigger", npc.GetComponent<BoxCollider2D>());
            });
        });
        Keyboard.current[Key.D].Press();
        // The dog gets up as the player comes close.
        Assert.True(GameScene.RunUntil(() => InputHandler.CurrentInteractive == (IInteractive)dog && NpcScene.Get<DogScript.DogState>(dog, "currentState") == DogScript.DogState.up, 120));
        GameScene.Release(Key.D);
        Assert.True(GameScene.RunUntil(() => s_Player.StateMachine.CurrentState == s_Player.IdleState, 60));
        GameScene.Press(Key.E);
        GameScene.Release(Key.E);
        Assert.False(GameMaster.GameplayInputsAreActive);
        Assert.True(GameScene.RunUntil(() => P("ACHIEVEMENT_DOG") == "1", 300));
        Assert.True(GameMaster.GameplayInputsAreActive);
        Assert.True(Mathf.Abs(s_Player.transform.position.x - (dog.transform.position.x - 0.62f)) < 0.1f);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }
}
