// Jobs J12 (summon economy and hub NPCs) and J13 (minigames), driven through the frame loop and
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
            s_Player = GameScene.BuildGameplay(new Vector3(0f, 0.8f, 0f));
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

    // J12: a win earns the currency; the NPC home spends it on a summon sphere; the player's clap at
    // the sphere summons the NPC, and talking it through advances its state and unlocks its achievement.
    [Fact]
    public void WinEarnsCurrencySphereSummonsNpcWhoTalksAndAdvances()
    {
        Run();
        GameScene.Load("Kami - Red", () => GameScene.BuildGameplay(new Vector3(0f, 0.8f, 0f)));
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

    // J13 fishing: the spot by the pond starts the tanuki's minigame; a bite is answered with the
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

    // J12/J13 the priestess's targets: a target shows only while its entry of P:oldPriestTargetsList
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

    // J13 parry minigame: at the weasels' spot the wind blades come from both sides and above;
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

    // J13 the cocoon: with a full set of skills, holding the attack at the caterpillar's cocoon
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
        Hub(() => caterpillar = NpcScene.Caterpillar(new Vector3(0f, 1f, 0f)));
        Engine.Run(10);
        Assert.Same(caterpillar, InputHandler.CurrentInteractive);
        Assert.True(NpcScene.Get<FadeTextScript>(caterpillar, "sacrificeWarning").gameObject.activeSelf);

        // The first press swings the sword; from idle, the held attack charges the sacrifice.
        GameScene.Press(Key.J, 120);
        Assert.False(GameMaster.GameplayInputsAreActive);
        Assert.True(DataSingleton.unlockedSkillList.Count < skills.Length);
        GameScene.Release(Key.J, 60);
        Assert.Equal(skills.Length, DataSingleton.unlockedSkillList.Count);
        Assert.False(s_Gm.GameData.currentGameDataDictionary.ContainsKey("cocoonWasEnergized"));

        GameScene.Press(Key.J, 330);
        GameScene.Release(Key.J, 60);
        Assert.Empty(DataSingleton.unlockedSkillList);
        Assert.Equal("1", s_Gm.GameData.currentGameDataDictionary["cocoonWasEnergized"]);
        foreach (var kami in skills) Assert.True(NpcScene.Get<GameObject[]>(caterpillar, "cocoonKamiBalls")[(int)kami].activeSelf);
        Assert.True(GameMaster.GameplayInputsAreActive);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // J12 NPCs with their own rules: the priestess comes only after the tanuki, the pillar man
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

    // J13 the tutorial foe: its dodge pop-up shows from the start; dodging its three teleporting
    // attacks brings the drop from above, the attack pop-up in place of the dodge one, and its
    // vulnerable time, in which the player's hits kill it.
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

        for (int n = 0; n < 3; n++)
        {
            Assert.True(GameScene.RunUntil(() => anim.GetBool("attack" + n), 240));
            GameScene.Press(Key.K);
            GameScene.Release(Key.K);
        }
        Assert.True(GameScene.RunUntil(() => attack.gameObject.activeSelf, 120));
        Assert.False(enemy.PlayerWasHit);
        Assert.True(GameScene.RunUntil(() => !dodge.gameObject.activeSelf, 120));
        Assert.True(GameScene.RunUntil(() => anim.GetBool("vulnerable"), 120));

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

    // J12/J13 the training dummy fight: each strong enough blow makes the dummy strike back; at 1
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

    // J12 talks that move an NPC on: the tanuki's first two talks open his fishing spot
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

    // J12 the dog (there in Normal mode): interacting walks the player to its side to pet it; the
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
