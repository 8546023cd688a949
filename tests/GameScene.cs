// What every gameplay scene's test needs: the engine reset, the run started from the menu as the
// program starts it, and the objects a gameplay scene holds (the player with its HUD, ground and
// walls, the camera), as the scene would hold them. Art is blank; prefabs are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameScene
{
    public const int GroundLayer = 8, PlayerLayer = 10, PlayerFeetLayer = 12, PlayerAttackLayer = 18, PlayerBossColliderLayer = 19;

    /// <summary>Builds the scene being loaded (by name); null leaves it to the host (menu scenes).</summary>
    public static Action<string> Build;
    static StringWriter s_Log;
    /// <summary>Everything the game logged since Reset (errors and exceptions included).</summary>
    public static string Log => s_Log.ToString();

    public static void Reset()
    {
        Engine.Reset();
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("game-tests-").FullName;
        Build = null;
        s_Prefabs = null;
        Engine.SetScenes(Scenes.BuildScenes, name => (Build ?? Scenes.Build)(name));
        // The layer matrix: the player's boss collider only meets the bosses' player colliders, and
        // the player's attacks don't meet the player's hurtbox.
        for (int l = 0; l < 32; l++) Physics2D.IgnoreLayerCollision(PlayerBossColliderLayer, l, l != PlayerBossColliderLayer);
        Physics2D.IgnoreLayerCollision(PlayerAttackLayer, PlayerLayer);
        s_Log = new StringWriter();
        Console.SetOut(s_Log);
    }

    /// <summary>
    /// The program's start: "Main Menu" (its GameMaster resets the run statics), then what the save
    /// slot button holds wired: the mode, the slot and its data, and the hub's scene index.
    /// <paramref name="savedSlot"/>: C: keys the slot file holds (written first, as an earlier run saved it).
    /// </summary>
    public static GameMaster StartRun(int slot = 0, DataSingleton.GameMode mode = DataSingleton.GameMode.Default, Dictionary<string, string> savedSlot = null)
    {
        SceneManager.LoadScene("Main Menu");
        Engine.Run(2);
        var gm = UnityEngine.Object.FindObjectOfType<GameMaster>();
        if (savedSlot != null) gm.SaveScript.SaveTargetDataOnTargetSlot(savedSlot, slot);
        gm.SetGameModeTo((int)mode);
        gm.SetCurrentSaveSlotTo(slot);
        gm.LoadCurrentSlotData(slot);
        gm.SetCurrentHubSceneIndex(Array.IndexOf(Scenes.BuildScenes, "Hub"));
        return gm;
    }

    /// <summary>
    /// Loads a scene whose objects <paramref name="build"/> makes (other scenes: Build as set); the
    /// prefabs made meanwhile then become assets, outside the scene.
    /// </summary>
    public static void Load(string scene, Action build)
    {
        var other = Build;
        Build = name =>
        {
            if (name != scene) { (other ?? Scenes.Build)(name); return; }
            build();
            if (s_Prefabs != null) Engine.MakeAsset(s_Prefabs.gameObject);
        };
        SceneManager.LoadScene(scene);
    }

    public static T LoadData<T>(string fileName) where T : ScriptableObject
    {
        var data = ScriptableObject.CreateInstance<T>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Scenes.DataPath(fileName)), data);
        return data;
    }

    public static RuntimeAnimatorController Controller(string name) =>
        RuntimeAnimatorController.FromJson(File.ReadAllText(Scenes.DataPath(Path.Combine("Animators", name + ".json"))));

    // ---- prefabs ----
    static Transform s_Prefabs;
    /// <summary>
    /// A blank prefab: an object under an inactive holder (its clones come out active), taken out of
    /// the scene as an asset when Load's build ends.
    /// </summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        if (s_Prefabs == null) s_Prefabs = Scenes.Inactive(Scenes.Make<Transform>("Prefabs"));
        var go = new GameObject(name);
        go.transform.SetParent(s_Prefabs, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>Gives every prefab field left empty (nested data classes too) a blank prefab.</summary>
    public static void FillPrefabs(object data)
    {
        foreach (var f in data.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            var v = f.GetValue(data);
            if (f.FieldType == typeof(GameObject) && (GameObject)v == null) f.SetValue(data, Prefab(f.Name));
            else if (v != null && f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.Assembly == data.GetType().Assembly)
                FillPrefabs(v);
        }
    }

    /// <summary>
    /// Gives a script's empty object fields (engine types only) blank children, and its empty curves
    /// a fade from 1 to 0 in 0.5 s.
    /// </summary>
    public static T Blank<T>(T script) where T : Component
    {
        foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            var ft = f.FieldType;
            if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || ft.Assembly != typeof(GameObject).Assembly) continue;
            if (ft == typeof(AnimationCurve) && ((AnimationCurve)f.GetValue(script)).length == 0)
                f.SetValue(script, new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f)));
            else if (ft == typeof(GameObject) && (GameObject)f.GetValue(script) == null)
                f.SetValue(script, Scenes.Make<Transform>(f.Name, script.transform).gameObject);
            else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && (Component)f.GetValue(script) == null)
                f.SetValue(script, Scenes.Make<Transform>(f.Name, script.transform).gameObject.AddComponent(ft));
        }
        return script;
    }

    // ---- what a gameplay scene holds ----
    public static PlayerData PlayerData { get; private set; }

    /// <summary>
    /// The player as the scene holds it (its position is at its feet): tagged PlayerTag on the
    /// hurtbox layer, with a trigger hurtbox, a solid feet collider (layer 12) and the boss collider
    /// (layer 19), the ground, front and ledge checks, the attack hitbox its animations turn on
    /// (layer 18), its Animator with the controller of Data/Animators/Player.json, PlayerData with
    /// blank prefabs; and the HUD it finds (health, energy bar, skills). Build it after GameMaster.
    /// </summary>
    public static Player BuildPlayer(Vector3 position)
    {
        PlayerData = LoadData<PlayerData>("PlayerData.json");
        FillPrefabs(PlayerData);
        // GREEN's companion, which the skills HUD reads once the skill is unlocked.
        var frog = PlayerData.playerRegenerationData.regenerationObj;
        var frogCollider = frog.AddComponent<BoxCollider2D>();
        frogCollider.isTrigger = true;
        var frogAnimator = frog.AddComponent<Animator>();
        frogAnimator.runtimeAnimatorController = Controller("PlayerGreenSkill");
        var frogScript = frog.AddComponent<PlayerGreenSkillScript>();
        Scenes.Set(frogScript, "thisCollider", frogCollider);
        Scenes.Set(frogScript, "animator", frogAnimator);
        Blank(frogScript);

        var go = new GameObject("Player") { tag = "PlayerTag", layer = PlayerLayer };
        go.transform.position = position;
        var rb = go.AddComponent<Rigidbody2D>();
        var hurtbox = go.AddComponent<BoxCollider2D>();
        hurtbox.size = new Vector2(0.6f, 1.6f);
        hurtbox.offset = new Vector2(0f, 0.8f);
        hurtbox.isTrigger = true;
        var sprite = go.AddComponent<SpriteRenderer>();
        var anim = go.AddComponent<Animator>();
        anim.runtimeAnimatorController = Controller("Player");
        var player = go.AddComponent<Player>();
        player.rb = rb;
        player.anim = anim;
        player.playerSpriteRenderer = sprite;
        player.playerData = PlayerData;
        player.fmodEventsData = AudioSingletonScript.Instance.fmodEventsData;

        var feet = Scenes.Make<BoxCollider2D>("FeetCollider", go.transform);
        feet.gameObject.layer = PlayerFeetLayer;
        feet.size = new Vector2(0.6f, 1.6f);
        feet.offset = new Vector2(0f, 0.8f);
        player.playerGroundCollider = feet;
        var boss = Scenes.Make<BoxCollider2D>("BossCollider", go.transform);
        boss.gameObject.layer = PlayerBossColliderLayer;
        boss.size = new Vector2(0.6f, 1.6f);
        boss.offset = new Vector2(0f, 0.8f);
        boss.gameObject.AddComponent<PlayerBossColliderScript>();
        player.playerBossCollider = boss;

        player.groundCheck = Point("GroundCheck", go, 0f, 0f);
        player.frontCheck = Point("FrontCheck", go, 0.25f, 0.5f);
        player.ledgeCheck = Point("LedgeCheck", go, 0.25f, 1.5f);
        player.playerPositionVirtual = Point("PositionVirtual", go, 0f, 0.8f);
        player.playerCameraFollowTransform = Point("CameraFollow", go, 0f, 1f);
        player.auxTransform = Point("Aux", go, 0.5f, 0.8f);
        player.PlayerAddedSpriteRenderer = Scenes.Make<SpriteRenderer>("AddedSprite", go.transform);
        foreach (var name in new[] { "hurtGlow", "petalsHudOverlay", "foliageShaderEmitters", "RedMarkOnEnemyHUD", "RedMarkOnEnemy", "bossCamera" })
            Scenes.Set(player, name, Scenes.Inactive(Scenes.Make<Transform>(name, go.transform)).gameObject);

        // The attack's hitbox, on only while an attack animation's active frames play.
        var hitbox = Scenes.Make<BoxCollider2D>("AttackHitbox", go.transform);
        hitbox.gameObject.layer = PlayerAttackLayer;
        hitbox.isTrigger = true;
        hitbox.size = new Vector2(1.4f, 1.4f);
        hitbox.offset = new Vector2(0.8f, 0.8f);
        hitbox.gameObject.AddComponent<PlayerHitboxScript>();
        hitbox.gameObject.SetActive(false);

        // The HUD the player and GameMaster find.
        var hud = Scenes.Make<RectTransform>("PlayerHud");
        var skills = Blank(Scenes.Make<PlayerSkillsHudManagerScript>("SkillsHud", hud.transform));
        Scenes.Set(skills, "chargedAttackBackArray", new[] { Scenes.Make<Image>("CyanBack", skills.transform), Scenes.Make<Image>("PurpleBack", skills.transform) });
        Scenes.Set(skills, "blueGemCooldownSprites", new Sprite[PlayerData.playerSpearData.spearMaxChargesAmount + 1]);
        var health = Scenes.Make<PlayerHealth>("Health", hud.transform);
        health.hudManager = skills;
        var energy = Blank(Scenes.Make<EnergyBar>("EnergyBar", hud.transform));
        Scenes.Set(energy, "playerData", PlayerData);
        Scenes.Set(energy, "player", player);
        return player;
    }

    static Transform Point(string name, GameObject parent, float x, float y)
    {
        var t = Scenes.Make<Transform>(name, parent.transform);
        t.localPosition = new Vector3(x, y, 0f);
        return t;
    }

    /// <summary>A solid box on the ground layer (floors, walls, ledges), centred at <paramref name="center"/>.</summary>
    public static BoxCollider2D BuildGround(Vector2 center, Vector2 size, string name = "Ground")
    {
        var box = Scenes.Make<BoxCollider2D>(name);
        box.gameObject.layer = GroundLayer;
        box.transform.position = center;
        box.size = size;
        return box;
    }

    /// <summary>
    /// The main camera (with its Cinemachine brain) and the virtual camera following the player,
    /// tagged VirtualCameraTag, with its framing and noise components and VirtualCameraScript.
    /// </summary>
    public static VirtualCameraScript BuildCamera(Transform follow)
    {
        var cam = Scenes.Make<Camera>("Main Camera");
        cam.gameObject.tag = "MainCamera";
        cam.gameObject.AddComponent<CinemachineBrain>();
        var v = new GameObject("Virtual Camera") { tag = "VirtualCameraTag" };
        v.SetActive(false);
        var vcam = v.AddComponent<CinemachineVirtualCamera>();
        vcam.Follow = follow;
        v.AddComponent<CinemachineFramingTransposer>();
        v.AddComponent<CinemachineBasicMultiChannelPerlin>();
        var script = v.AddComponent<VirtualCameraScript>();
        Scenes.Set(script, "cinemachineVirtualCamera", vcam);
        v.SetActive(true);
        return script;
    }

    /// <summary>
    /// What every gameplay scene holds besides its own objects: GameMaster, the music manager, the
    /// kami dialogue box, the camera, the player (at <paramref name="playerPosition"/>) and a floor
    /// whose top is at y = 0.
    /// </summary>
    public static Player BuildGameplay(Vector3 playerPosition)
    {
        Scenes.BuildGameMaster();
        Scenes.Make<MusicManagerScript>("MusicManager");
        Blank(Scenes.Make<KamiDialogueManagerScript>("KamiDialogueManager"));
        var player = BuildPlayer(playerPosition);
        BuildCamera(player.playerCameraFollowTransform);
        BuildGround(new Vector2(0f, -5f), new Vector2(200f, 10f), "Floor");
        return player;
    }

    /// <summary>A fade script with its curve (0 to 1 in 1 s), as the scene's fades have one.</summary>
    public static FadeTextScript Fade(string name, Transform parent = null)
    {
        var fade = Scenes.Make<FadeTextScript>(name, parent);
        Scenes.Set(fade, "curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
        return fade;
    }

    /// <summary>Save point positions of the hub: the statue at x = 0, kami i at x = 12 i, a hub death (12) at x = -3.</summary>
    public static Vector2 SavePoint(DataSingleton.SavePointLocation point) =>
        point == DataSingleton.SavePointLocation.Statue_HubDeath ? new Vector2(-3f, 0f) : new Vector2(12f * (int)point, 0f);

    /// <summary>
    /// What "Hub" holds for its loading (after BuildGameplay): HubLoadManagerScript with its save
    /// points, the statue intro camera, the intro cutscene player (inactive), the fades, the keep's
    /// ambience, and the floating head with its spawner. The player enters sitting, as in the hub.
    /// </summary>
    public static HubLoadManagerScript BuildHub(Player player)
    {
        player.playerShouldEnterSceneSitting = true;
        var hub = Scenes.Make<HubLoadManagerScript>("HubLoadManager");
        hub.kamiInfinityKnotSavePositionsArray = new Vector2[14];
        for (int i = 0; i < 14; i++) hub.kamiInfinityKnotSavePositionsArray[i] = SavePoint((DataSingleton.SavePointLocation)i);
        Scenes.Set(hub, "musicManager", UnityEngine.Object.FindObjectOfType<MusicManagerScript>());
        Scenes.Set(hub, "fmodEventsData", AudioSingletonScript.Instance.fmodEventsData);
        Scenes.Set(hub, "statueCamera", Scenes.Inactive(Scenes.Make<Transform>("StatueCamera")).gameObject);
        Scenes.Set(hub, "difficultyWarningObj", Scenes.Inactive(Scenes.Make<Transform>("DifficultyWarning")).gameObject);
        hub.centralKeepAmbience = Scenes.Inactive(Scenes.Make<FmodEventInstanceScript>("CentralKeepAmbience"));
        hub.backBlackOverlay = Fade("BackBlackOverlay");
        hub.fogsFadeScript = Fade("Fogs");

        var statue = Blank(Scenes.Make<StatueIntroCameraScript>("StatueIntroCamera"));
        var hover = Scenes.Inactive(Scenes.Make<CinemachineVirtualCamera>("HoverCamera", statue.transform));
        hover.gameObject.AddComponent<CinemachineFramingTransposer>();
        statue.hoverCamera = hover.gameObject;
        var z = Scenes.Make<ChangeZposScript>("Statues", statue.transform);
        z.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        Scenes.Set(statue, "statuesZPosScript", z);
        foreach (var f in new[] { "defaultStatueCamera", "statueZoomOutObj", "basicTutorialInputsObj", "firstCutsceneEnabledObjs", "clapInputTutorialObj" })
            ((GameObject)typeof(StatueIntroCameraScript).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(statue)).SetActive(false);
        hub.statueHoverIntroObj = statue;

        // The intro cutscene: the video player of the two cutscene clips, and the haiku between them.
        var cutscene = Scenes.Make<Transform>("CutscenePlayer").gameObject;
        var video = Blank(cutscene.AddComponent<VideoPlayerScript>());
        Scenes.Set(video, "hubLoadManager", hub);
        Scenes.Set(video, "statueKnotFireLoopSound", Scenes.Make<FmodEventInstanceScript>("StatueKnotFire", cutscene.transform));
        foreach (var f in new[] { "haikuObj", "skipBlackPanel" })
            ((GameObject)typeof(VideoPlayerScript).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(video)).SetActive(false);
        cutscene.SetActive(false);
        Scenes.Set(hub, "cutscenePlayerObj", cutscene);

        BuildFloatingHead();
        return hub;
    }

    /// <summary>
    /// The floating head (inactive until spawned; its animator from Data/Animators/FloatingHead.json)
    /// and its spawner, with a spawn position per save point.
    /// </summary>
    public static FloatingHeadScript BuildFloatingHead()
    {
        var head = Scenes.Make<FloatingHeadScript>("FloatingHead");
        var anim = head.gameObject.AddComponent<Animator>();
        anim.runtimeAnimatorController = Controller("FloatingHead");
        Scenes.Set(head, "bodyAnimator", anim);
        Blank(head);
        Scenes.Set(head, "npcCollider", head.gameObject.AddComponent<BoxCollider2D>());
        var trigger = Scenes.Make<BoxCollider2D>("DialogueTrigger", head.transform);
        trigger.isTrigger = true;
        Scenes.Set(head, "dialogueTrigger", trigger);
        Scenes.Set(head, "NpcDialogueBoxFadeTextScript", Fade("DialogueBox", head.transform));
        Scenes.Set(head, "smallTalkDialoguePerDefeatedKamiCount", new int[11]);
        head.gameObject.SetActive(false);
        var spawner = Scenes.Make<FloatingHeadSpawnerScript>("FloatingHeadSpawner");
        Scenes.Set(spawner, "floatingHead", head);
        var positions = new Vector3[14];
        for (int i = 0; i < 14; i++) positions[i] = SavePoint((DataSingleton.SavePointLocation)i) + new Vector2(1.5f, 1.5f);
        Scenes.Set(spawner, "spawnPositions", positions);
        return head;
    }

    // ---- driving ----
    public static void Press(UnityEngine.InputSystem.Key key, int frames = 1)
    {
        UnityEngine.InputSystem.Keyboard.current[key].Press();
        Engine.Run(frames);
    }
    public static void Release(UnityEngine.InputSystem.Key key, int frames = 1)
    {
        UnityEngine.InputSystem.Keyboard.current[key].Release();
        Engine.Run(frames);
    }
    /// <summary>Steps until <paramref name="done"/> holds (true) or <paramref name="max"/> frames pass (false).</summary>
    public static bool RunUntil(Func<bool> done, int max = 600)
    {
        for (int i = 0; i < max; i++)
        {
            if (done()) return true;
            Engine.Step();
        }
        return done();
    }

    // The intro besides the hub's cutscene player: the haiku (a button after its lines ends it,
    // wired to the cutscene's end), the black panel after the second clip (wired the same way),
    // the statue's kami eyes, knot fires (their flame goes out on the fade of Data/Animators/KnotFire.json) and
    // camera, and the clap's particles.
    public static void BuildIntro(Player player)
    {
        var video = UnityEngine.Object.FindObjectOfType<VideoPlayerScript>(true);
        var haiku = Blank(((GameObject)Get(video, "haikuObj")).AddComponent<HaikuScreenScript>());
        foreach (var f in new[] { "haikuText1", "haikuText2", "haikuText3" })
            Scenes.Set(haiku, f, Scenes.Make<TMPro.TextMeshProUGUI>(f, haiku.transform));
        Scenes.Set(haiku, "gameMaster", UnityEngine.Object.FindObjectOfType<GameMaster>());
        var indicator = (GameObject)Get(haiku, "inputIndicatorObj");
        indicator.SetActive(false);
        indicator.AddComponent<AnyButtonEventScript>().anyButtonEvent.AddListener(haiku.HaikuButtonPressed);
        haiku.transitionToHubSceneEvent.AddListener(video.FinishCutscene);
        var panel = ((GameObject)Get(video, "skipBlackPanel")).AddComponent<CallEventScript>();
        Scenes.Set(panel, "delayedEventDelay", 0.5f);
        panel.delayedEvent.AddListener(video.FinishCutscene);

        var statue = UnityEngine.Object.FindObjectOfType<StatueIntroCameraScript>();
        var statueCam = (GameObject)Get(statue, "defaultStatueCamera");
        var vcam = statueCam.AddComponent<CinemachineVirtualCamera>();
        vcam.Follow = player.playerCameraFollowTransform;
        statueCam.AddComponent<CinemachineBasicMultiChannelPerlin>();
        Scenes.Set(statueCam.AddComponent<VirtualCameraScript>(), "cinemachineVirtualCamera", vcam);
        var eyes = new FadeTextScript[10];
        var fires = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            eyes[i] = Scenes.Inactive(Fade("KamiEyes" + i, statue.transform));
            var fire = Scenes.Make<Animator>("KnotFire" + i, statue.transform);
            Scenes.Make<Transform>("Flame", fire.transform);
            fire.runtimeAnimatorController = Controller("KnotFire");
            fires[i] = fire.gameObject;
        }
        Scenes.Set(statue, "kamiEyesLights", eyes);
        Scenes.Set(statue, "kamiEyesLightOrderArray", new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 });
        Scenes.Set(statue, "knotFires", fires);
        Blank(player.playerData.clapParticlesObj.AddComponent<PlayerClapParticlesScript>());
    }

    public static object Get(object target, string field) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
