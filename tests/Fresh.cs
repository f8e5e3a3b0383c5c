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
    static System.Collections.Generic.Dictionary<System.Reflection.FieldInfo, object> statics;

    /// <summary>
    /// Each test is a fresh launch: the engine starts over and the game's static fields get back
    /// the values they had at the first launch, as a new process would give them.
    /// </summary>
    public static string World()
    {
        Engine.Reset();
        // Each test's run repeats: the same draws at each launch.
        Random.InitState(1);
        if (statics == null)
        {
            statics = new System.Collections.Generic.Dictionary<System.Reflection.FieldInfo, object>();
            foreach (System.Type type in typeof(GameData).Assembly.GetTypes())
            {
                if (!type.ContainsGenericParameters)
                {
                    foreach (System.Reflection.FieldInfo f in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsLiteral && !f.IsInitOnly)
                        {
                            statics[f] = f.GetValue(null);
                        }
                    }
                }
            }
        }
        foreach (System.Collections.Generic.KeyValuePair<System.Reflection.FieldInfo, object> pair in statics)
        {
            pair.Key.SetValue(null, pair.Value);
        }
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.IO.Path.GetRandomFileName());
        System.IO.Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        return folder;
    }

    /// <summary>Launches the game as the host does and runs it until the home screen is up.</summary>
    static void Start()
    {
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.First);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomeScene", 60f));
        Engine.RunFor(2f);
    }

    public static string Home()
    {
        string folder = World();
        Start();
        return folder;
    }

    /// <summary>The player's next launch in the same data folder, after this one quits (and saves); the home screen is up.</summary>
    public static void Relaunch()
    {
        string folder = Application.persistentDataPath;
        Engine.Quit();
        World();
        Application.persistentDataPath = folder;
        Start();
    }

    /// <summary>A returning player's launch: the last one had won up to that level and seen every unlock's notice.</summary>
    public static void Returning(int level)
    {
        Home();
        Keeper.SetCurrentLevelUnlock(level);
        SeeEveryUnlock();
        Relaunch();
    }

    /// <summary>Every unlock's first notice already seen, as by a returning player.</summary>
    public static void SeeEveryUnlock()
    {
        foreach (UNLOCK_PROGRESS unlock in System.Enum.GetValues(typeof(UNLOCK_PROGRESS)))
        {
            Keeper.SetFirstTimeProgression(unlock.ToString());
        }
    }

    public static DataKeeper Keeper
    {
        get { return GameData.Instance.dataKeeper; }
    }

    public static ShipController Ship
    {
        get { return GameController.Instance.PlayerShip; }
    }

    public static T Live<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    public static T Field<T>(object target, string field)
    {
        return (T)Engine.GetField(target, field);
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
