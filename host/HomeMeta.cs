using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The canvas that claimed quest rewards fly out on, and the quest screen's daily and weekly
    /// tab buttons in the header (the navigator takes them as its g_tabs_quest).
    /// </summary>
    static partial void HomeMeta(GameObject layers)
    {
        Root("UICanvas", typeof(Canvas));
        Transform tabs = Root("g_tabs_quest").transform;
        Root("btn_tab_daily_quest", typeof(Button)).transform.SetParent(tabs, false);
        Root("btn_tab_weekly_quest", typeof(Button)).transform.SetParent(tabs, false);
    }
}
