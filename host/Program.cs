using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: does what Unity does when the game is launched. It creates the first scene's objects
/// (the persistent singletons that no script creates itself, and the app's LoadingController),
/// registers what each other scene holds, runs the frame loop and reads the player's taps as typed
/// lines on standard input (see TypedInput). End of input quits, as closing the app does.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (Environment.GetEnvironmentVariable("GAME_DATA_PATH") == null)
        {
            Application.persistentDataPath = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SpaceShooter");
        }
        Console.WriteLine("Data folder: " + Application.persistentDataPath);
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.First);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            TypedInput.Run(line);
        }
        Engine.Quit();
    }
}
