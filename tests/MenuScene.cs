// Drives the "Main Menu" scene that host/ builds: boots it on a fresh save folder, writes saves
// through the game's own SaveScript, restarts the program, clicks, presses, and collects the log.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public abstract class MenuScene : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected MenuScene()
    {
        Console.SetOut(log);
        Engine.Reset();
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("menu-").FullName;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
    }

    protected static GameMaster Gm => GameMaster.gameMasterStaticRef;
    protected static Dictionary<string, string> P => Gm.GameData.persistentGameDataDictionary;

    /// <summary>Starts the program at the scene, as a launch does, and runs a few frames.</summary>
    protected static void Start(string scene = "Main Menu")
    {
        Engine.Reset();
        Engine.SetScenes(Scenes.BuildScenes, Scenes.Build);
        SceneManager.LoadScene(scene);
        Engine.Run(3);
    }

    /// <summary>
    /// Writes a persistent save (the boot warning already acknowledged unless asked) and slot saves
    /// with the game's SaveScript, then restarts the program on them.
    /// </summary>
    protected static void StartWithSaves(Dictionary<string, string> persistent, params (int slot, Dictionary<string, string> data)[] slots)
    {
        Start();
        if (!persistent.ContainsKey("saveIconWarning")) persistent["saveIconWarning"] = "1";
        Gm.GameData.persistentGameDataDictionary = persistent;
        Gm.SaveScript.SaveDataOnPersistentSlot();
        foreach (var (slot, data) in slots) Gm.SaveScript.SaveTargetDataOnTargetSlot(data, slot);
        Start();
    }

    protected static GameObject Find(string name)
    {
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>(true)) if (t.name == name) return t.gameObject;
        throw new ArgumentException("no object " + name);
    }

    protected static string TextOf(string name, string parent = null) =>
        (parent == null ? Find(name) : Child(parent, name)).GetComponent<TMP_Text>().text;

    protected static GameObject Child(string parent, string name)
    {
        foreach (var c in Find(parent).GetComponentsInChildren<Transform>(true)) if (c.name == name) return c.gameObject;
        throw new ArgumentException("no object " + name);
    }

    /// <summary>Submits the button, as the UI input module does, and runs the given frames.</summary>
    protected static void Click(string name, int frames = 2)
    {
        var target = Find(name);
        Assert.True(target.activeInHierarchy, name + " is not shown");
        foreach (var handler in target.GetComponents<ISubmitHandler>()) handler.OnSubmit(new BaseEventData(EventSystem.current));
        Engine.Run(frames);
    }

    protected static void Press(Key key, int holdFrames = 1)
    {
        Keyboard.current[key].Press();
        Engine.Run(holdFrames);
        Keyboard.current[key].Release();
        Engine.Run(1);
    }

    protected static void Seconds(float seconds) => Engine.Run((int)(seconds * 60f));

    protected static string SlotFile(int slot) => Path.Combine(Engine.PersistentDataPath, "current" + slot + ".gureidata");
    protected static string PersistentFile => Path.Combine(Engine.PersistentDataPath, "persistent.gureidata");

    protected static Dictionary<string, string> Dict(params string[] pairs)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < pairs.Length; i += 2) d[pairs[i]] = pairs[i + 1];
        return d;
    }

    /// <summary>The engine logs exceptions thrown by scripts and goes on: none may have happened.</summary>
    protected void AssertNoExceptions() => Assert.DoesNotContain("Exception", log.ToString());
}
