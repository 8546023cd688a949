// What the "Demo Hub" holds for the demo job: the gameplay objects, DemoObjectsManager with a
// demo-only sign and a full-game door, the DemoGateScript boss gates (blank art, a trigger box, the
// input pop-up and the load screen) and the inbetween floating head; the fight scenes (no boss);
// and the menu clicks.
using System;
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
        GameScene.BuildGameplay(new Vector3(5f, 0f, 0f));
        var manager = Scenes.Make<DemoObjectsManager>("DemoObjectsManager");
        Scenes.Set(manager, "objsToActivateIfDemo", new[] { Scenes.Inactive(Scenes.Make<Transform>("DemoSign")).gameObject });
        Scenes.Set(manager, "objsToDeactivateIfDemo", new[] { Scenes.Make<Transform>("FullGameDoor").gameObject });
        Gate(DataSingleton.Kami.RED, 5f);
        Gate(DataSingleton.Kami.JADE, -5f);
        var head = GameScene.Blank(Scenes.Make<InbetweenFloatingHead>("InbetweenFloatingHead"));
        head.transform.position = new Vector3(20f, 2f, 0f);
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
