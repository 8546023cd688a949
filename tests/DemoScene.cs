// What the "Demo Hub" holds for the demo job: the gameplay objects and the hub's loader
// (GameScene.BuildHub) with the intro (cutscene clips, haiku, the statue's eyes and knot fires),
// the statue's infinity knot, the in-between corridor with the floating head that grabs the player
// before the last fight, DemoObjectsManager with a demo-only sign and a full-game door, and the
// DemoGateScript boss gates (blank art, a trigger box, the input pop-up and the load screen); the
// fight scenes (no boss); and the menu clicks.
using System;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public static class DemoScene
{
    public static readonly int[] GateLevels = { 1, 4, 7, 9 };

    /// <summary>Builds the demo hub (gates for RED at x = 5 and JADE at x = -5) and the fight scenes.</summary>
    public static void UseDemoScenes()
    {
        GameScene.Build = name =>
        {
            if (name == "Demo Hub") BuildHub();
            else if (name.StartsWith("Kami")) Fight((DataSingleton.Kami)Array.IndexOf(KamiFightLoader.kamiSceneNameArray, name));
            else Scenes.Build(name);
        };
    }

    /// <summary>A fight scene without its boss, but with what the boss's Awake sets: the kami and the save point.</summary>
    static void Fight(DataSingleton.Kami kami)
    {
        GameScene.BuildGameplay(Vector3.zero);
        DataSingleton.Instance.CurrentKami = kami;
        DataSingleton.CurrentSavePointIndex = Enum.Parse<DataSingleton.SavePointLocation>(kami.ToString(), true);
    }

    static void BuildHub()
    {
        var player = GameScene.BuildGameplay(Vector3.zero);
        GameScene.BuildHub(player);
        GameScene.BuildIntro(player);
        BuildInbetween(player);
        var manager = Scenes.Make<DemoObjectsManager>("DemoObjectsManager");
        Scenes.Set(manager, "objsToActivateIfDemo", new[] { Scenes.Inactive(Scenes.Make<Transform>("DemoSign")).gameObject });
        Scenes.Set(manager, "objsToDeactivateIfDemo", new[] { Scenes.Make<Transform>("FullGameDoor").gameObject });
        Gate(DataSingleton.Kami.RED, 5f);
        Gate(DataSingleton.Kami.JADE, -5f);
        // The statue's knot: a fire per kami value (WHITE included), as the code indexes it.
        var knot = Scenes.Make<InfinityKnotScript>("StatueKnot");
        Scenes.Set(knot, "statueInfinityKnot", true);
        knot.fireballObjArray = new GameObject[(int)DataSingleton.Kami.WHITE + 1];
        for (int i = 0; i < knot.fireballObjArray.Length; i++) knot.fireballObjArray[i] = Scenes.Make<Transform>("StatueFire" + i, knot.transform).gameObject;
    }


    // The in-between corridor (InbetweenScript, started and ended by the hub's wired events), a
    // kami's place every 5 units back from x = 50, and at its end (x = 56) the floating head: the
    // player entering its catch trigger sets off the grab animation (Data/Animators/InbetweenFloatingHead.json).
    static void BuildInbetween(Player player)
    {
        var hub = UnityEngine.Object.FindObjectOfType<HubLoadManagerScript>();
        var inbetween = Scenes.Make<InbetweenScript>("Inbetween");
        inbetween.inbetweenKamiObjs = new GameObject[10];
        for (int i = 0; i < 10; i++) inbetween.inbetweenKamiObjs[i] = GameScene.Prefab("InbetweenKami" + (DataSingleton.Kami)i);
        Scenes.Set(inbetween, "transitionWhitePanel", Scenes.Make<SpriteRenderer>("WhitePanel", inbetween.transform));
        var cam = Scenes.Make<CinemachineVirtualCamera>("InbetweenCamera", inbetween.transform);
        cam.gameObject.AddComponent<CinemachineFramingTransposer>();
        Scenes.Set(inbetween, "cinemachineVirtualCamera", cam);
        hub.startInbetweenEvent.AddListener(() => inbetween.gameObject.SetActive(true));
        hub.endInbetweenEvent.AddListener(() => inbetween.gameObject.SetActive(false));
        var dialogue = UnityEngine.Object.FindObjectOfType<KamiDialogueManagerScript>();
        dialogue.kamiIconSpriteArray = new Sprite[10];
        dialogue.lineColorArray = new Color[10];
        hub.inbetweenKamiParentScripts = new InbetweenKamiParentScript[10];
        for (int i = 0; i < 10; i++)
        {
            var place = GameScene.Blank(Scenes.Make<InbetweenKamiParentScript>("InbetweenKamiPlace" + i));
            place.transform.position = new Vector3(player.playerData.inbetweenPointsOfInterestPositions[i + 1], 2f, 0f);
            Scenes.Set(place, "kamiDialogueManagerScript", dialogue);
            foreach (var f in new[] { "mainDialogueObj", "secondaryDialogueObj" }) ((GameObject)GameScene.Get(place, f)).SetActive(false);
            hub.inbetweenKamiParentScripts[i] = place;
        }

        var head = Scenes.Make<InbetweenFloatingHead>("InbetweenFloatingHead", inbetween.transform);
        head.transform.position = new Vector3(56f, 0f, 0f);
        var anim = head.gameObject.AddComponent<Animator>();
        anim.runtimeAnimatorController = GameScene.Controller("InbetweenFloatingHead");
        Scenes.Set(head, "anim", anim);
        var catchTrigger = Scenes.Make<BoxCollider2D>("catchPlayerTrigger", head.transform);
        catchTrigger.isTrigger = true;
        catchTrigger.size = new Vector2(1f, 3f);
        catchTrigger.offset = new Vector2(0f, 1.5f);
        catchTrigger.gameObject.AddComponent<TriggerAScript>().evento.AddListener(head.SetTrigger);
        Scenes.Set(head, "catchPlayerTrigger", catchTrigger.gameObject);
        GameScene.Blank(head);
        inbetween.gameObject.SetActive(false);
    }

    static void Gate(DataSingleton.Kami kami, float x)
    {
        var gate = Scenes.Make<DemoGateScript>("Gate" + kami);
        gate.transform.position = new Vector3(x, 1f, 0f);
        gate.gameObject.AddComponent<SpriteRenderer>();
        var box = gate.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1f, 2f);
        box.isTrigger = true;
        var popUp = Scenes.Inactive(Scenes.Make<PopUpScript>("PopUp", gate.transform));
        Scenes.Set(popUp, "curve", new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(1f, 0f)));
        Scenes.Set(gate, "inputObj", popUp);
        Scenes.Set(gate, "loadScreen", Scenes.Inactive(Scenes.Make<Transform>("LoadScreen", gate.transform)).gameObject);
        Scenes.Set(gate, "bossFightLevelsArray", GateLevels);
        Scenes.Set(gate, "kamiIndex", (int)kami);
        Scenes.Set(gate, "sceneToLoad", Array.IndexOf(Scenes.BuildScenes, KamiFightLoader.kamiSceneNameArray[(int)kami]));
    }

    /// <summary>The object by name, or by "Parent/Child".</summary>
    public static GameObject Find(string name)
    {
        string[] path = name.Split('/');
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>(true))
            if (t.name == path[path.Length - 1] && (path.Length == 1 || (t.parent != null && t.parent.name == path[0]))) return t.gameObject;
        throw new ArgumentException("no object " + name);
    }

    /// <summary>Submits the button, as the UI input module does.</summary>
    public static void Click(string name)
    {
        var target = Find(name);
        Assert.True(target.activeInHierarchy, name + " is not shown");
        foreach (var handler in target.GetComponents<ISubmitHandler>()) handler.OnSubmit(new BaseEventData(EventSystem.current));
        Engine.Run(2);
    }

    /// <summary>Starts the program at the menu, passes the boot warning (first launch) and starts slot 0's run.</summary>
    public static void StartRun(string menu, bool firstLaunch = true, string firstScene = "Demo Hub")
    {
        UseDemoScenes();
        SceneManager.LoadScene(menu);
        Engine.Run(60);
        if (firstLaunch)
        {
            GameScene.Press(UnityEngine.InputSystem.Key.Enter);
            GameScene.Release(UnityEngine.InputSystem.Key.Enter, 2);
        }
        Click("Play");
        Click("Slot0Button");
        LoadedScene(firstScene);
    }

    public static void LoadedScene(string name) =>
        Assert.True(GameScene.RunUntil(() => SceneManager.GetActiveScene().name == name, 600), "not loaded: " + name + "\n" + GameScene.Log);

    /// <summary>The boss dies: its death state calls TriggerBossDeath, then the effects run.</summary>
    public static void Win(DataSingleton.Kami kami)
    {
        DataSingleton.Instance.CurrentKami = kami;
        GameMaster.gameMasterStaticRef.TriggerBossDeath(Vector2.zero);
        Engine.Run(120);
    }
}
