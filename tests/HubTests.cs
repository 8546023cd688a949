// The hub: where a run starts (the statue, the intro, a save point), the in-between after a
// win, and the floating head at a revive; entering a kami's fight from its door.
using System;
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the hub scene through whole runs, frame by frame, and checks where the player starts,
/// which state they are in, and what the slot and persistent dictionaries hold afterwards. Each
/// test resets the game, seeds a run with slot values given as strings, loads the hub, and then
/// builds extra scene pieces through the load callback. Private fields are reached by name through
/// GameScene.Get, Scenes.Set or reflection. Input is simulated with keyboard presses, and RunUntil
/// waits are bounded; each wait's result is asserted. Every test ends by checking that the captured
/// log contains no "Exception".
/// </summary>
public class HubTests
{
    /// <summary>
    /// Callers pass `more` to add scene pieces once the player exists.
    /// </summary>
    static Player LoadHub(Action<Player> more = null)
    {
        // The caller gets a non-null player only if GameScene.Load has already run the callback
        // when it returns. Every caller uses the result straight away, so the tests depend on
        // that.
        Player player = null;
        GameScene.Load("Hub", () =>
        {
            player = GameScene.BuildGameplay(Vector3.zero);
            GameScene.BuildHub(player);
            more?.Invoke(player);
        });
        return player;
    }


    /// <summary>
    /// Reads the statue's private light array. The result is true only when every light's
    /// GameObject is active, and Array.TrueForAll also gives true for an empty array.
    /// </summary>
    static bool EyesLit(StatueIntroCameraScript statue) => Array.TrueForAll((FadeTextScript[])GameScene.Get(statue, "kamiEyesLights"), e => e.gameObject.activeSelf);

    /// <summary>
    /// The `is var` pattern always matches; it only binds the first VideoPlayer found so it can be
    /// null-checked. The clip is matched by URL suffix, so the folder part of the URL is ignored.
    /// </summary>
    static bool Playing(string clip) => UnityEngine.Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>() is var v && v != null && v.isPlaying && v.url.EndsWith(clip);

    [Fact]
    public void NewGameStartsAtTheStatueOrWithTheIntro()
    {
        // skipIntro set: the player sits at the statue while the camera comes down, and any
        // button stands them up.
        GameScene.Reset();
        // StartRun hands back the menu, so skipIntro can be written into persistent data before
        // the hub loads and reads it.
        var menu = GameScene.StartRun();
        // A fresh run starts with the intro still wanted; this flag is cleared only once the
        // player stands up.
        Assert.True(DataSingleton.ShouldPlayIntroIfNotSkipped);
        menu.GameData.persistentGameDataDictionary["skipIntro"] = "1";
        var player = LoadHub();
        Engine.Run(3);
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.Equal(player.IntroState, player.StateMachine.CurrentState);
        Assert.Null(UnityEngine.Object.FindObjectOfType<VideoPlayerScript>());
        // Starting at the statue means save point "0" and no current kami.
        Assert.Equal("0", GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["savePointIndex"]);
        Assert.Equal(DataSingleton.Kami.nullKami, DataSingleton.Instance.CurrentKami);
        // The stand-up prompt is locked at first and opens within 250 frames. A press made earlier
        // would not be tested here.
        Assert.False(PlayerIntroState.canPressAnyButtonToLeaveIntro);
        Engine.Run(250);
        Assert.True(PlayerIntroState.canPressAnyButtonToLeaveIntro);
        // E is held for a moment and then released, acting as the "any button" that stands the
        // player up.
        GameScene.Press(Key.E, 2);
        GameScene.Release(Key.E);
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 60));
        Assert.True(GameMaster.GameplayInputsAreActive);
        Assert.False(DataSingleton.ShouldPlayIntroIfNotSkipped);

        // Without it the intro plays: the first clip, the haiku, the statue where the player claps
        // (attack held), the knot clip, the kami eyes lighting up; then the player stands at the
        // statue and skipIntro is saved.
        GameScene.Reset();
        GameScene.StartRun();
        // BuildIntro is passed as the load callback, so the intro objects exist before the hub's
        // first frame.
        player = LoadHub(GameScene.BuildIntro);
        Assert.True(GameScene.RunUntil(() => Playing("Start Cutscene_v2.mp4"), 60));
        Assert.Equal(player.IntroState, player.StateMachine.CurrentState);
        var haiku = UnityEngine.Object.FindObjectOfType<HaikuScreenScript>(true);
        Assert.True(GameScene.RunUntil(() => haiku.isActiveAndEnabled, 120));
        // The press waits for the haiku's private input indicator, plus ten more frames, before it
        // is sent.
        Assert.True(GameScene.RunUntil(() => ((GameObject)GameScene.Get(haiku, "inputIndicatorObj")).activeSelf, 600));
        Engine.Run(10);
        GameScene.Press(Key.E, 2);
        GameScene.Release(Key.E);
        var statue = UnityEngine.Object.FindObjectOfType<StatueIntroCameraScript>();
        // isWaitingForClap is the statue's private flag for the moment the clap input is taken.
        Assert.True(GameScene.RunUntil(() => (bool)GameScene.Get(statue, "isWaitingForClap"), 300));
        Assert.Equal(Vector3.zero, player.transform.position);
        Engine.Run(30);
        // J stays held until the knot clip starts, then it is released.
        Keyboard.current[Key.J].Press();
        Assert.True(GameScene.RunUntil(() => Playing("Knot_Cutscene.mp4"), 300));
        Keyboard.current[Key.J].Release();
        // While the knot clip plays, the intro is not marked as skipped yet; that happens only
        // once the player stands, as checked below.
        Assert.False(GameMaster.ShouldSkipIntro);
        // The long limit of 60 × 30 frames covers the knot clip and the eye lights.
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 60 * 30));
        Assert.True(EyesLit(statue));
        Assert.Equal("1", GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["skipIntro"]);
        Assert.True(GameMaster.ShouldSkipIntro);
        Assert.True(GameMaster.GameplayInputsAreActive);
        Assert.Equal(Vector3.zero, player.transform.position);
        // Any exception logged at any point in either run fails the test.
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    [Fact]
    public void SavedSlotStartsAtItsSavePointAndARevivalBringsTheFloatingHead()
    {
        // A slot saved at the Yellow door (left side), after beating Red.
        GameScene.Reset();
        // The slot gives the save point "6", Red (index 0) as defeated and unlocked, and two
        // retries.
        GameScene.StartRun(2, DataSingleton.GameMode.Default, new Dictionary<string, string> { ["savePointIndex"] = "6", ["defeatedKamiList"] = "0", ["unlockedSkillList"] = "0", ["retriesLeft"] = "2" });
        Assert.False(DataSingleton.ShouldPlayIntroIfNotSkipped);
        var player = LoadHub();
        Engine.Run(3);
        // Both the spawn position and the facing come from the same index "6": the Yellow_Left
        // save point and entry 6 of the hub's facing array.
        Assert.Equal((Vector3)GameScene.SavePoint(DataSingleton.SavePointLocation.Yellow_Left), player.transform.position);
        Assert.Equal(HubLoadManagerScript.hubSpawnPointsPlayerFacingDirectionArray[6], player.FacingDirection);
        Assert.Equal("6", GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary["savePointIndex"]);
        // Loading turns the string "0" into RED in the static unlocked skill list.
        Assert.Contains(DataSingleton.Kami.RED, DataSingleton.unlockedSkillList);
        Assert.Null(UnityEngine.Object.FindObjectOfType<FloatingHeadScript>());
        // This slot makes the hub show its difficulty warning at load.
        Assert.True(((GameObject)GameScene.Get(UnityEngine.Object.FindObjectOfType<HubLoadManagerScript>(), "difficultyWarningObj")).activeSelf);
        GameScene.Press(Key.E, 2);
        GameScene.Release(Key.E);
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 60));

        // Revived after a death in the hub: the player waits hidden at the statue until the
        // floating head comes and brings them back.
        GameScene.Reset();
        // The revive flag, together with the floating head's saved state and spawn, sends the load
        // down the revive path.
        GameScene.StartRun(2, DataSingleton.GameMode.Default, new Dictionary<string, string>
        {
            ["savePointIndex"] = "12", ["defeatedKamiList"] = "0", ["unlockedSkillList"] = "0", ["retriesLeft"] = "1",
            ["playerIsBeingRevived"] = "1", ["npcFloatingHeadState"] = "Revived", ["npcFloatingHeadSpawn"] = "12",
        });
        Assert.True(DataSingleton.PlayerIsBeingRevived);
        player = LoadHub();
        Engine.Run(2);
        // While reviving, the player waits at Statue_HubDeath with the sprite hidden and inputs
        // off.
        Assert.Equal((Vector3)GameScene.SavePoint(DataSingleton.SavePointLocation.Statue_HubDeath), player.transform.position);
        Assert.False(player.playerSpriteRenderer.enabled);
        Assert.False(GameMaster.GameplayInputsAreActive);
        var head = UnityEngine.Object.FindObjectOfType<FloatingHeadScript>();
        Assert.NotNull(head);
        // The head is placed 1.5 right of and 1.5 above the Statue save point, not at the death
        // point.
        Assert.Equal((Vector3)GameScene.SavePoint(DataSingleton.SavePointLocation.Statue) + new Vector3(1.5f, 1.5f, 0f), head.transform.position);
        var slot = GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary;
        // Loading moves the head's saved state on to TellRetriesNumber and resets its spawn to
        // "0".
        Assert.Equal("TellRetriesNumber", slot["npcFloatingHeadState"]);
        Assert.Equal("0", slot["npcFloatingHeadSpawn"]);
        // Within 180 frames the revive ends. The sprite comes back, inputs come back, the flag and
        // its slot key are cleared, and the current save point becomes Statue.
        Assert.True(GameScene.RunUntil(() => player.playerSpriteRenderer.enabled, 180));
        Assert.True(GameMaster.GameplayInputsAreActive);
        Assert.False(DataSingleton.PlayerIsBeingRevived);
        Assert.False(slot.ContainsKey("playerIsBeingRevived"));
        Assert.Equal(DataSingleton.SavePointLocation.Statue, DataSingleton.CurrentSavePointIndex);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The in-between section of the hub: its corridor (InbetweenScript, started and ended by the
    // hub's wired events), a kami's place every 5 units back from x = 50, and the skill paper.
    static void BuildInbetween(Player player)
    {
        var hub = UnityEngine.Object.FindObjectOfType<HubLoadManagerScript>();
        var inbetween = Scenes.Make<InbetweenScript>("Inbetween");
        // The kami prefabs are looked up by enum name: i = 0 gives "InbetweenKamiRED", whose clone
        // is looked for later under Red's place.
        inbetween.inbetweenKamiObjs = new GameObject[10];
        for (int i = 0; i < 10; i++) inbetween.inbetweenKamiObjs[i] = GameScene.Prefab("InbetweenKami" + (DataSingleton.Kami)i);
        Scenes.Set(inbetween, "transitionWhitePanel", Scenes.Make<SpriteRenderer>("WhitePanel", inbetween.transform));
        var cam = Scenes.Make<CinemachineVirtualCamera>("InbetweenCamera", inbetween.transform);
        cam.gameObject.AddComponent<CinemachineFramingTransposer>();
        Scenes.Set(inbetween, "cinemachineVirtualCamera", cam);
        // The corridor starts inactive and is switched only by the hub's two events.
        // FindObjectOfType skips inactive objects, so after the end event the corridor counts as
        // gone.
        inbetween.gameObject.SetActive(false);
        hub.startInbetweenEvent.AddListener(() => inbetween.gameObject.SetActive(true));
        hub.endInbetweenEvent.AddListener(() => inbetween.gameObject.SetActive(false));

        var dialogue = UnityEngine.Object.FindObjectOfType<KamiDialogueManagerScript>();
        // The dialogue, hub and paper arrays all have ten entries, one per kami index.
        dialogue.kamiIconSpriteArray = new Sprite[10];
        dialogue.lineColorArray = new Color[10];
        hub.inbetweenKamiParentScripts = new InbetweenKamiParentScript[10];
        for (int i = 0; i < 10; i++)
        {
            var place = GameScene.Blank(Scenes.Make<InbetweenKamiParentScript>("InbetweenKamiPlace" + i));
            // Place i takes its x from the player data's point list at i + 1, so entry 0 of that
            // list is not used for a place. Each place sits at y = 2.
            place.transform.position = new Vector3(player.playerData.inbetweenPointsOfInterestPositions[i + 1], 2f, 0f);
            Scenes.Set(place, "kamiDialogueManagerScript", dialogue);
            // Both dialogue objects are hidden through their private fields at build time. Seeing
            // the main one active later therefore shows it was turned on while the player walked.
            foreach (var f in new[] { "mainDialogueObj", "secondaryDialogueObj" })
                ((GameObject)typeof(InbetweenKamiParentScript).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(place)).SetActive(false);
            hub.inbetweenKamiParentScripts[i] = place;
        }

        var paper = Scenes.Make<SkillPaperScript>("SkillPaper");
        var anim = paper.gameObject.AddComponent<Animator>();
        anim.runtimeAnimatorController = GameScene.Controller("SkillPaper");
        Scenes.Set(paper, "anim", anim);
        // The skill input text starts inactive under the paper. The ten input action references
        // are left null.
        Scenes.Set(paper, "skillMainInput", Scenes.Inactive(Scenes.Make<RebindTextUpdateScript>("SkillInput", paper.transform)));
        Scenes.Set(paper, "inputActionReferenceArray", new InputActionReference[10]);
        var icons = new GameObject[10];
        for (int i = 0; i < 10; i++) icons[i] = Scenes.Inactive(Scenes.Make<Transform>("Icon" + i, paper.transform)).gameObject;
        Scenes.Set(paper, "skillIconArray", icons);
        // Each text array gets ten empty strings so that any kami index can be looked up.
        foreach (var f in new[] { "skillTitleArray", "firstSkillDescriptionStringArray", "secondSkillDescriptionStringArray", "inputAuxTextArray" })
            Scenes.Set(paper, f, new string[] { "", "", "", "", "", "", "", "", "", "" });
        Scenes.Set(paper, "skillTitleColorArray", new Color[10]);
        GameScene.Blank(paper);
        // The paper stays inactive, and so cannot be found, until the hub shows it after the
        // player stands up.
        paper.gameObject.SetActive(false);
    }

    [Fact]
    public void AfterAWinTheInbetweenGrantsTheSkillAndReturnsToTheStatue()
    {
        // Saved after beating Red, at the in-between save point, before its skill is granted.
        GameScene.Reset();
        // Red is defeated but its skill is not yet unlocked, and the save point "11" puts the
        // player in the in-between.
        GameScene.StartRun(1, DataSingleton.GameMode.Default, new Dictionary<string, string> { ["savePointIndex"] = "11", ["defeatedKamiList"] = "0", ["unlockedSkillList"] = "", ["retriesLeft"] = "1" });
        var player = LoadHub(BuildInbetween);
        Engine.Run(3);
        // Starting here puts the player in the fox state at x = 46, with the corridor active and
        // no skills.
        Assert.Equal(player.FoxState, player.StateMachine.CurrentState);
        Assert.Equal(new Vector3(46f, 0f, 0f), player.transform.position);
        Assert.True(UnityEngine.Object.FindObjectOfType<InbetweenScript>() != null);
        Assert.Empty(DataSingleton.unlockedSkillList);

        // Walking right, Red waits at its place with its words.
        Keyboard.current[Key.D].Press();
        // Walking right past x = 50.5 takes the player beyond Red's place, which is index 0.
        Assert.True(GameScene.RunUntil(() => player.transform.position.x > 50.5f, 600));
        var place = UnityEngine.Object.FindObjectOfType<HubLoadManagerScript>().inbetweenKamiParentScripts[0];
        Assert.Contains(place.GetComponentsInChildren<Transform>(), t => t.name == "InbetweenKamiRED(Clone)");
        Assert.True(((GameObject)typeof(InbetweenKamiParentScript).GetField("mainDialogueObj", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(place)).activeSelf);

        // Running (dodge held) out of the corridor: the white fade, then the statue and the skill.
        Keyboard.current[Key.K].Press();
        // Holding the dodge key runs the player out of the corridor. The run ends in the intro
        // state at the statue.
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IntroState, 600));
        Keyboard.current[Key.K].Release();
        Keyboard.current[Key.D].Release();
        Assert.Equal((Vector3)GameScene.SavePoint(DataSingleton.SavePointLocation.Statue), player.transform.position);
        Assert.Contains(DataSingleton.Kami.RED, DataSingleton.unlockedSkillList);
        var saved = GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary;
        // Leaving records that Red's paper was seen and that the in-between was passed, and it
        // deactivates the corridor.
        Assert.Equal("1", saved["SAW_PAPER_RED"]);
        Assert.Equal("1", saved["skippedInbetween"]);
        Assert.Null(UnityEngine.Object.FindObjectOfType<InbetweenScript>());

        // Standing up shows the skill's paper; a button closes it and play goes on.
        Engine.Run(10);
        GameScene.Press(Key.E, 2);
        GameScene.Release(Key.E);
        // Standing up activates the skill paper, and gameplay inputs stay off while it is shown.
        Assert.True(GameScene.RunUntil(() => UnityEngine.Object.FindObjectOfType<SkillPaperScript>() != null, 60));
        Assert.False(GameMaster.GameplayInputsAreActive);
        // Seventy frames pass before the closing press.
        Engine.Run(70);
        GameScene.Press(Key.E, 2);
        GameScene.Release(Key.E);
        Assert.True(GameScene.RunUntil(() => GameMaster.GameplayInputsAreActive, 60));
        Assert.Null(UnityEngine.Object.FindObjectOfType<SkillPaperScript>());
        Assert.Equal(player.IdleState, player.StateMachine.CurrentState);
        Assert.DoesNotContain("Exception", GameScene.Log);

        // In hard mode there is no in-between: the hub grants the skill itself, at the statue.
        GameScene.Reset();
        // Hard mode with save point "0": the same Red win, but the hub grants the skill at load.
        GameScene.StartRun(1, DataSingleton.GameMode.HardMode, new Dictionary<string, string> { ["savePointIndex"] = "0", ["defeatedKamiList"] = "0", ["unlockedSkillList"] = "", ["retriesLeft"] = "1" });
        player = LoadHub(BuildInbetween);
        Engine.Run(3);
        Assert.Equal(player.IntroState, player.StateMachine.CurrentState);
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.Contains(DataSingleton.Kami.RED, DataSingleton.unlockedSkillList);
        Assert.Equal("1", GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["SAW_PAPER_RED"]);
        // Instead of the corridor, the static flag is set so that the paper shows once the player
        // stands.
        Assert.True(PlayerIntroState.shouldActivateSkillPaper);
        Assert.DoesNotContain("Exception", GameScene.Log);
    }

    // The fight loader (its animator from Data/Animators/KamiFightLoader.json) and a kami's door:
    // a trigger whose wired event loads that kami's fight (the Yellow doors set the arena side first).
    static KamiFightLoader BuildFightLoader()
    {
        var loader = Scenes.Make<KamiFightLoader>("KamiFightLoader");
        var anim = loader.gameObject.AddComponent<Animator>();
        anim.runtimeAnimatorController = GameScene.Controller("KamiFightLoader");
        Scenes.Set(loader, "anim", anim);
        Scenes.Set(loader, "gameMaster", UnityEngine.Object.FindObjectOfType<GameMaster>());
        // Ten gem sprites and ten inactive gem images are created, one per kami index.
        Scenes.Set(loader, "kamiGemSpriteArray", new Sprite[10]);
        var gems = new GameObject[10];
        for (int i = 0; i < 10; i++) gems[i] = Scenes.Inactive(Scenes.Make<Image>("Gem" + i, loader.transform)).gameObject;
        Scenes.Set(loader, "gemObjsArray", gems);
        // The loader gets an eleven-entry walk-direction array, every entry 1.
        Scenes.Set(loader, "playerWalkCutsceneDirections", new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
        // The loader stays inactive until a door's fight load brings it up, which the door test
        // checks.
        loader.gameObject.SetActive(false);
        return loader;
    }

    static void BuildDoor(DataSingleton.SavePointLocation point, UnityEngine.Events.UnityAction enter)
    {
        // Each door is a 1 × 3 trigger placed 3 units right of and 1.5 above its save point. A
        // player spawned there reaches it by walking right.
        var door = Scenes.Make<BoxCollider2D>("Door" + point);
        door.isTrigger = true;
        door.size = new Vector2(1f, 3f);
        door.transform.position = GameScene.SavePoint(point) + new Vector2(3f, 1.5f);
        // Entering the trigger fires TriggerAScript's event, which runs the given load action.
        door.gameObject.AddComponent<TriggerAScript>().evento.AddListener(enter);
    }

    // The hub with the fight loader and the Red and Yellow (right side) doors, from a slot saved
    // at a save point; the fights' scenes hold only what every gameplay scene does.
    static Player HubWithDoors(int savePoint)
    {
        GameScene.Reset();
        // No kami are defeated and no skills unlocked. The save point index picks which door lies
        // just to the right.
        GameScene.StartRun(0, DataSingleton.GameMode.Default, new Dictionary<string, string> { ["savePointIndex"] = savePoint.ToString(), ["defeatedKamiList"] = "", ["unlockedSkillList"] = "" });
        var player = LoadHub(p =>
        {
            var loader = BuildFightLoader();
            var gm = UnityEngine.Object.FindObjectOfType<GameMaster>();
            BuildDoor(DataSingleton.SavePointLocation.Red, () => loader.LoadKamiFight(0));
            // The Yellow door sets the arena's right side before loading fight 6, so the fight
            // starts from that side.
            BuildDoor(DataSingleton.SavePointLocation.Yellow_Right, () => { gm.SetYellowArenaSideRight(); loader.LoadKamiFight(6); });
        });
        // The current scene builder is saved before it is replaced. Scenes whose names start with
        // "Kami" get only the bare gameplay pieces, and any other name, the hub on return
        // included, goes to the saved builder.
        var hub = GameScene.Build;
        GameScene.Build = name => { if (name.StartsWith("Kami")) GameScene.BuildGameplay(Vector3.zero); else hub(name); };
        Engine.Run(3);
        GameScene.Press(Key.E, 2);
        GameScene.Release(Key.E);
        // The player is stood up out of the intro state, so the returned player can be walked at
        // once.
        Assert.True(GameScene.RunUntil(() => player.StateMachine.CurrentState == player.IdleState, 60));
        return player;
    }

    [Fact]
    public void AKamiDoorPlaysTheCinematicAndLoadsItsFight()
    {
        // Red's door: the player walks in on their own, the gems show, and "Kami - Red" loads.
        var player = HubWithDoors(1);
        Keyboard.current[Key.D].Press();
        // Once the trigger fires, the cinematic takes over and D is released. The player keeps
        // moving without input: over a unit in 20 frames.
        Assert.True(GameScene.RunUntil(() => player.CinematicActive, 120));
        Keyboard.current[Key.D].Release();
        Assert.False(GameMaster.GameplayInputsAreActive);
        Assert.True(UnityEngine.Object.FindObjectOfType<KamiFightLoader>() != null);
        float x = player.transform.position.x;
        Engine.Run(20);
        Assert.True(player.transform.position.x > x + 1f);
        Assert.True(GameScene.RunUntil(() => SceneManager.GetActiveScene().name == "Kami - Red", 300));

        // After the fight the energy ball's hit loads the hub by its index: back at the door.
        GameMaster.gameMasterStaticRef.LoadSceneByIndex(DataSingleton.CurrentHubSceneIndex);
        Assert.True(GameScene.RunUntil(() => SceneManager.GetActiveScene().name == "Hub", 300));
        Engine.Run(3);
        // Reloading the hub makes a new player, so the position is read from the static reference
        // and not the old local. The player lands at the Red save point.
        Assert.Equal((Vector3)GameScene.SavePoint(DataSingleton.SavePointLocation.Red), GameMaster.playerStaticRef.transform.position);

        // Yellow's right door: the arena's right side, walking left into it.
        player = HubWithDoors(7);
        Keyboard.current[Key.D].Press();
        Assert.True(GameScene.RunUntil(() => player.CinematicActive, 120));
        Keyboard.current[Key.D].Release();
        Assert.True(DataSingleton.YellowArenaRightSide);
        // Xinput of -1 means the cinematic walks the player left, into the right side of the
        // arena.
        Assert.Equal(-1, player.Xinput);
        Assert.True(GameScene.RunUntil(() => SceneManager.GetActiveScene().name == "Kami - Yellow", 300));
        Assert.DoesNotContain("Exception", GameScene.Log);
    }
}
