using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// What each scene holds: its root objects, with the serialized values that the start needs.
/// </summary>
public static class Scenes
{
    public const string First = "LoadingApp";

    public static void Register()
    {
        Engine.RegisterScene(First, LoadingApp);
        Engine.RegisterScene("LoadingScene", () => Loading(false));
        Engine.RegisterScene("HomeScene", Home);
    }

    static GameObject Root(string name, params Type[] components)
    {
        return new GameObject(name, components);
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
        GameObject go = new GameObject("LoadingController");
        go.SetActive(false);
        LoadingController loading = go.AddComponent<LoadingController>();
        Engine.SetField(loading, "isLoadingApp", app);
        Engine.SetField(loading, "listTip", new List<string> { "txt_tip_loading_1", "txt_tip_loading_2", "txt_tip_loading_3" });
        go.SetActive(true);
    }

    static void Home()
    {
        Common();
        GameObject layers = Root("LayerManager", typeof(LayerManager));
        new GameObject("UIHomeController", typeof(UIHomeController)).transform.SetParent(layers.transform, false);
        Root("UINavigatorController", typeof(UINavigatorController));
    }
}
