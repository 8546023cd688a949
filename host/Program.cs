// The short example that plays the engine's part: it hands the engine stand-in the build's scene
// list and what the menu scenes hold, then runs the frame loop, applying typed commands, until the
// game quits or the frame count given on the command line is reached. The game's log goes to the
// console.
//   Host [scene] [--frames N] [--commands FILE] [--save-dir DIR]
// Commands, one a line, from FILE or from standard input when it is redirected ('#' starts a comment;
// while standard input has no line ready, the game runs on a frame every 1/60 s of real time):
//   wait N          run N frames
//   press KEY       press and release (released after one frame)
//   hold KEY        press and keep held
//   release KEY     release
//   click NAME      submit the UI button on the GameObject named NAME
//   quit            end the program
// KEY is a keyboard key by its Key name (Enter, Space, W, DownArrow...) or a gamepad control as
// pad.<control> (pad.buttonSouth, pad.startButton, pad.dpad.down...). At the end of the input the
// loop keeps running until the frame limit or until the game quits.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;

public static class Program
{
    static int frame, frames = int.MaxValue;

    public static int Main(string[] args)
    {
        string firstScene = Scenes.BuildScenes[0];
        TextReader commands = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--frames") frames = int.Parse(args[++i]);
            else if (args[i] == "--commands") commands = File.OpenText(args[++i]);
            else if (args[i] == "--save-dir") Engine.PersistentDataPath = args[++i];
            else firstScene = args[i];
        }
        BlockingCollection<string> typed = null;
        if (commands == null && Console.IsInputRedirected)
        {
            typed = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.In.ReadLine()) != null) typed.Add(l); typed.CompleteAdding(); }) { IsBackground = true }.Start();
        }

        Directory.CreateDirectory(Engine.PersistentDataPath);
        Engine.Reset();
        Engine.SetScenes(Scenes.BuildScenes, Scenes.Build);
        SceneManager.LoadScene(firstScene);

        while (!Done())
        {
            string line = null;
            if (commands != null) line = commands.ReadLine();
            else if (typed != null && !typed.TryTake(out line, 16) && !typed.IsCompleted) { Step(); continue; }
            if (line == null) break;
            string[] words = line.Split('#')[0].Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (words[0])
                {
                    case "wait": Run(int.Parse(arg)); break;
                    case "press": Control(arg).Press(); Run(1); Control(arg).Release(); break;
                    case "hold": Control(arg).Press(); break;
                    case "release": Control(arg).Release(); break;
                    case "click": Click(arg); break;
                    case "quit": Engine.QuitRequested = true; break;
                    default: Console.WriteLine("Host: unknown command \"" + words[0] + "\""); break;
                }
            }
            catch (Exception e) when (!(e is IOException)) { Console.WriteLine("Host: " + e.Message); }
        }
        while (!Done()) Step();
        Console.WriteLine($"Host: ran {frame} frames, active scene \"{SceneManager.GetActiveScene().name}\"");
        return 0;
    }

    static bool Done() => frame >= frames || Engine.QuitRequested;

    static void Step()
    {
        Engine.Step();
        frame++;
    }

    static void Run(int n)
    {
        for (int i = 0; i < n && !Done(); i++) Step();
    }

    static ButtonControl Control(string name)
    {
        if (!name.StartsWith("pad.")) return Keyboard.current[Enum.Parse<Key>(name, true)];
        object control = Gamepad.current ?? InputSystem.AddDevice<Gamepad>();
        foreach (var part in name.Substring(4).Split('.'))
            control = control.GetType().GetProperty(part)?.GetValue(control) ?? throw new ArgumentException("no gamepad control " + name);
        return (ButtonControl)control;
    }

    static void Click(string name)
    {
        GameObject target = null;
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>()) if (t.name == name) target = t.gameObject;
        if (target == null) throw new ArgumentException("no active object named " + name);
        foreach (var handler in target.GetComponents<ISubmitHandler>()) handler.OnSubmit(new BaseEventData(EventSystem.current));
    }
}
