using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine and an empty persistent data folder for each test; Home starts the game as the
/// host does and runs it until the home screen is up.
/// </summary>
public static class Fresh
{
    public static string World()
    {
        Engine.Reset();
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.IO.Path.GetRandomFileName());
        System.IO.Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        return folder;
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.First);
    }

    public static string Home()
    {
        string folder = World();
        Start();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomeScene", 60f));
        Engine.RunFor(2f);
        return folder;
    }

    /// <summary>Taps and waits as typed on the host's input.</summary>
    public static void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            TypedInput.Run(line);
        }
    }
}
