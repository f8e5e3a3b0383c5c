using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The home screen: the navigator and the layers of its tabs.</summary>
    static void Home()
    {
        Common();
        GameObject layers = Root("LayerManager", typeof(LayerManager));
        // The home layer waits inactive: the navigator shows the tab that the player comes back to.
        GameObject home = Root("UIHomeController");
        home.SetActive(false);
        home.AddComponent<UIHomeController>();
        home.transform.SetParent(layers.transform, false);
        HomeUpgrades(layers);
        HomeShop(layers);
        HomeMeta(layers);
        HomeCampaign(layers);
        GameObject navigator = Root("UINavigatorController");
        navigator.SetActive(false);
        List<Button> tabs = new List<Button>();
        foreach (TAB_TYPE tab in Enum.GetValues(typeof(TAB_TYPE)))
        {
            GameObject button = Root(tab.ToString(), typeof(Button), typeof(ButtonPressed));
            button.transform.SetParent(navigator.transform, false);
            button.GetComponent<ButtonPressed>().tabType = tab;
            tabs.Add(button.GetComponent<Button>());
        }
        GameObject.Find("g_tabs_quest").transform.SetParent(navigator.transform, false);
        Engine.SetField(navigator.AddComponent<UINavigatorController>(), "listTabs", tabs);
        Engine.SetField(navigator.GetComponent<UINavigatorController>(), "btnTabShop", tabs[(int)TAB_TYPE.TAB_SHOP]);
        Engine.SetField(navigator.GetComponent<UINavigatorController>(), "btnTabGacha", tabs[(int)TAB_TYPE.TAB_GACHA]);
        navigator.SetActive(true);
    }

    /// <summary>Parts of the home scene for the upgrade, pilot training and evolve screens.</summary>
    static partial void HomeUpgrades(GameObject layers);

    /// <summary>Parts of the home scene for the gacha, loot box and shop screens.</summary>
    static partial void HomeShop(GameObject layers);

    /// <summary>Parts of the home scene for quests, daily gifts, settings and the popups.</summary>
    static partial void HomeMeta(GameObject layers);

    /// <summary>Parts of the home scene for the campaign's level map.</summary>
    static partial void HomeCampaign(GameObject layers);
}
