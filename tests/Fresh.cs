using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine and an empty persistent data folder for each test.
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
}
