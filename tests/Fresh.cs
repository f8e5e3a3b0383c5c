using System.IO;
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
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        return folder;
    }
}
