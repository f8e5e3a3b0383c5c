using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What each scene holds: its root objects, with the serialized values that the start needs.
/// </summary>
public static partial class Scenes
{
    public const string First = "LoadingApp";

    public static void Register()
    {
        Engine.RegisterScene(First, LoadingApp);
        Engine.RegisterScene("LoadingScene", () => Loading(false));
        Engine.RegisterScene("HomeScene", Home);
        // Loaded only by the older quest screens (UIQuest) and an unused FaderScene step: the home
        // scene holds the level map (SCREEN_NAME.LEVELMAP loads HomeScene too).
        Engine.RegisterScene("LevelMap", Home);
        Engine.RegisterScene("SceneInGame", InGame);
        Engine.RegisterScene("SceneEndless", Endless);
        Engine.RegisterScene("SceneTestShip", TestShip);
    }

    static GameObject Root(string name, params Type[] components)
    {
        return Engine.SceneObject(name, components);
    }

    /// <summary>Every scene has a camera and an event system.</summary>
    static void Common()
    {
        Root("Main Camera", typeof(Camera)).tag = "MainCamera";
        Root("EventSystem", typeof(EventSystem));
    }

    static void LoadingApp()
    {
        Common();
        // The persistent singletons; GameData before AssetLoader, whose Awake wakes it.
        foreach (Type t in new[] { typeof(GameData), typeof(AssetLoader), typeof(FaderScene), typeof(SoundManager),
            typeof(OutGameSound), typeof(InGameSound), typeof(Purchaser), typeof(AdsManager), typeof(AnalyticsManager),
            typeof(AnalyticDataCollector), typeof(FBManager), typeof(SyncDataManager), typeof(CheckLiveTime),
            typeof(UIPlayerInfor), typeof(QuestMNG), typeof(PopupManager), typeof(NotificationManager) })
        {
            Root(t.Name, t);
        }
        Loading(true);
    }

    static void Loading(bool app)
    {
        if (!app)
        {
            Common();
        }
        GameObject go = Root("LoadingController");
        go.SetActive(false);
        LoadingController loading = go.AddComponent<LoadingController>();
        Engine.SetField(loading, "isLoadingApp", app);
        Engine.SetField(loading, "listTip", new List<string> { "txt_tip_loading_1", "txt_tip_loading_2", "txt_tip_loading_3" });
        go.SetActive(true);
    }
}
