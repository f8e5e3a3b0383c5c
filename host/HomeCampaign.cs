using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The play tab, placed in the home scene unopened: the campaign tab with its level map, one
    /// button a level (its children: the stars, the ring); and the endless tab with its six reward slots.
    /// </summary>
    static partial void HomeCampaign(GameObject layers)
    {
        GameObject tab = Child(layers, "TabPlayMode");
        tab.SetActive(false);
        GameObject campaign = Child(tab, "tab_Campaign");
        GameObject map = Child(campaign, "levelMap");
        for (int level = 1; level <= 12; level++)
        {
            Child(map, "Level" + level, typeof(Button), typeof(Image));
        }
        campaign.AddComponent<UICampaignController>();
        GameObject endless = Child(tab, "tab_endLess");
        GameObject rewards = Child(endless, "listViewReward");
        for (int i = 0; i < 6; i++)
        {
            Child(rewards, "reward" + i);
        }
        endless.AddComponent<UIEndLessController>();
        tab.AddComponent<TabPlayMode>();
    }

    /// <summary>A scene object under another.</summary>
    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = Root(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
