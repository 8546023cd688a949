// The short example that plays the engine's part: it hands the engine stand-in the build's scene
// list and what the menu scenes hold, then runs the frame loop until the game quits or the frame
// count given on the command line is reached.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string firstScene = Scenes.BuildScenes[0];
        int frames = int.MaxValue;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--frames") frames = int.Parse(args[++i]);
            else firstScene = args[i];
        }

        Engine.Reset();
        Engine.SetScenes(Scenes.BuildScenes, Scenes.Build);
        SceneManager.LoadScene(firstScene);
        int frame = 0;
        while (frame < frames && !Engine.QuitRequested)
        {
            Engine.Step();
            frame++;
        }
        Console.WriteLine($"Host: ran {frame} frames, active scene \"{SceneManager.GetActiveScene().name}\"");
        return 0;
    }
}
