/*
 * Runs the out-of-game quest screen, which has a daily tab and a weekly tab. Start wires the two
 * tab buttons found under the object named g_tabs_quest and builds one ItemQuest row per quest in
 * GameData.Instance.questKeeper. It then opens a tab. Later refreshes come from OnEnable, the
 * CHANGE_LANG event and RemoveItemAt, and all of them go through UpdateUI. The row lists keep the
 * same index order as questKeeper.listDailyQuest and listWeekQuest, while on-screen order changes
 * only through sibling indexes, so a row's list position and its screen position can differ.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IQuestMNG : SingletonLayer<IQuestMNG>
{
    [SerializeField]
    private GameObject g_dailyQuest;
    [SerializeField]
    private GameObject g_weekQuest;
    [SerializeField]
    private GameObject listViewDailyQuest;
    [SerializeField]
    private GameObject listViewWeeQuest;
    [SerializeField]
    private GameObject prefabItemQuest;
    [SerializeField]
    private Text txtNotiEmtry;
    [SerializeField]
    private Tooltip toolTip;
    private Button btnDailyQuest;
    private Button btnWeekQuest;
    public QUEST_TAB curTab;
    private List<ItemQuest> listItemWeeklyQuest;
    private List<ItemQuest> listItemDailyQuest;
    private GameObject g_Tab;
    private GameObject itemAds;
    private bool isContentLoaded;

    public static IQuestMNG Instance => instance;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    private void Start()
    {
        // The tab bar is found by name at runtime. Child 0 must be the daily button and child 1
        // the weekly one.
        g_Tab = GameObject.Find("g_tabs_quest");
        listItemDailyQuest = new List<ItemQuest>();
        listItemWeeklyQuest = new List<ItemQuest>();
        btnDailyQuest = g_Tab.transform.GetChild(0).GetComponent<Button>();
        btnDailyQuest.onClick.AddListener(delegate
        {
            SwitchTab_OnClick(btnDailyQuest);
        });
        btnWeekQuest = g_Tab.transform.GetChild(1).GetComponent<Button>();
        btnWeekQuest.onClick.AddListener(delegate
        {
            SwitchTab_OnClick(btnWeekQuest);
        });
        EventDispatcher.Instance.RegisterListener(EventID.CHANGE_LANG, delegate
        {
            UpdateUI();
        });
        txtNotiEmtry.gameObject.SetActive(value: false);
        // The screen opens on the weekly tab when hasFinishWeelyQuest is set, and on daily
        // otherwise. This runs before LoadContentView, so viewed flags and the empty notice are
        // set from quest data before any row exists.
        if (CheckLiveTime.Instance.hasFinishWeelyQuest)
        {
            SwitchTab_OnClick(btnWeekQuest);
        }
        else
        {
            SwitchTab_OnClick(btnDailyQuest);
        }
        LoadContentView();
        if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_QUEST))
        {
            TutorialUnlock.Instance.EndTutUnlockQuest();
        }
        // Replaces the serialized reference with a copy parented to this screen. The
        // SwitchTab_OnClick calls above still hid the serialized object; every later tooltip call
        // uses the copy.
        toolTip = UnityEngine.Object.Instantiate(toolTip.gameObject, base.transform).GetComponent<Tooltip>();
        toolTip.gameObject.SetActive(value: false);
        // Set last because Unity runs OnEnable before Start on the first activation. Until this is
        // true, OnEnable skips its tab switch and refresh, since the buttons and rows do not exist
        // yet.
        isContentLoaded = true;
    }

    public override void Update()
    {
        base.Update();
        // Escape returns to the play tab only when none of the settings, announcement or user-info
        // popups is found by its clone name.
        if (Input.GetKeyDown(KeyCode.Escape) && GameObject.Find("Tab_Setting(Clone)") == null && GameObject.Find("PopupAnnouncement(Clone)") == null && GameObject.Find("PopupUserInfor(Clone)") == null)
        {
            UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_PLAY);
        }
    }

    private void OnEnable()
    {
        if (isContentLoaded)
        {
            if (CheckLiveTime.Instance.hasFinishWeelyQuest)
            {
                SwitchTab_OnClick(btnWeekQuest);
            }
            else
            {
                SwitchTab_OnClick(btnDailyQuest);
            }
            UpdateUI();
        }
        AnalyticDataCollector.Instance.QuestEnter();
        AnalyticsManager.Instance.QuestEnter(AnalyticDataCollector.Instance.GetTabDirectpoint(AnalyticDataCollector.Instance.lastTab));
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        AnalyticDataCollector.Instance.QuestExit();
        AnalyticsManager.Instance.QuestExit(AnalyticDataCollector.Instance.GetTabDirectpoint(AnalyticDataCollector.Instance.nextTab));
    }

    public void ShowToolTipNotActiveQuest(Vector3 pos, string strContentTip)
    {
        // Shows the tooltip copy at pos, drawn on top, with a hide delay of 2. It also hides by
        // itself and on a touch outside it.
        toolTip.Show(pos);
        toolTip.SetDelayHide(2f);
        toolTip.SetHightest();
        toolTip.SetContent(strContentTip);
        toolTip.SetHideSelf();
        toolTip.SetHideTouchOut();
    }

    /// <summary>
    /// Any Button other than the two tab buttons only hides the tooltip and plays the click sound.
    /// </summary>
    public void SwitchTab_OnClick(Button pSender)
    {
        if (pSender == btnDailyQuest)
        {
            // The chosen panel fades in through its UIFader and the other panel is deactivated at
            // once. The active tab's button is made non-interactable.
            g_dailyQuest.GetComponent<UIFader>().FadeIn();
            g_weekQuest.SetActive(value: false);
            btnDailyQuest.interactable = false;
            btnWeekQuest.interactable = true;
            curTab = QUEST_TAB.TAB_DAILY;
            // Viewed flags are set before ShowNotiFinishQuest is called. The empty notice is
            // checked after curTab changes, because it reads curTab.
            SetViewedFinishDailyQuest();
            CheckLiveTime.Instance.ShowNotiFinishQuest();
            CheckEmtryAndShowNoti();
        }
        else if (pSender == btnWeekQuest)
        {
            g_dailyQuest.SetActive(value: false);
            g_weekQuest.GetComponent<UIFader>().FadeIn();
            btnDailyQuest.interactable = true;
            btnWeekQuest.interactable = false;
            curTab = QUEST_TAB.TAB_WEEKLY;
            SetViewedFinishWeeklyQuest();
            CheckLiveTime.Instance.ShowNotiFinishQuest();
            CheckEmtryAndShowNoti();
        }
        toolTip.gameObject.SetActive(value: false);
        OutGameSound.Instance.PlaySoundClickButton();
    }

    /// <summary>
    /// Called once from Start. Each row's idItem is its quest's index in the questKeeper list, and
    /// RemoveItemAt depends on that. Ad visibility and sorting run after both lists are built.
    /// </summary>
    private void LoadContentView()
    {
        for (int i = 0; i < GameData.Instance.questKeeper.listDailyQuest.Count; i++)
        {
            IQuest quest = GameData.Instance.questKeeper.listDailyQuest[i];
            GameObject gameObject = UnityEngine.Object.Instantiate(prefabItemQuest, listViewDailyQuest.transform);
            ItemQuest component = gameObject.GetComponent<ItemQuest>();
            component.SetContentView(quest);
            component.quest_type = QUEST_TAB.TAB_DAILY;
            component.idItem = i;
            listItemDailyQuest.Add(component);
        }
        for (int j = 0; j < GameData.Instance.questKeeper.listWeekQuest.Count; j++)
        {
            IQuest quest2 = GameData.Instance.questKeeper.listWeekQuest[j];
            GameObject gameObject2 = UnityEngine.Object.Instantiate(prefabItemQuest, listViewWeeQuest.transform);
            ItemQuest component2 = gameObject2.GetComponent<ItemQuest>();
            component2.SetContentView(quest2);
            component2.quest_type = QUEST_TAB.TAB_WEEKLY;
            component2.idItem = j;
            listItemWeeklyQuest.Add(component2);
        }
        SetQuestAds();
        SortBottomEndQuest();
    }

    /// <summary>
    /// Calls CheckStatus on each quest and then redraws the row at the same index. The data list
    /// must be at least as long as the row list. idItem is reassigned so indexes stay correct after
    /// a removal: removing index 1 of 3 makes the row that was at 2 report 1.
    /// </summary>
    public void UpdateUI()
    {
        // These lists are null until Start runs, so a CHANGE_LANG event that arrives earlier is
        // ignored.
        if (listItemDailyQuest != null && listItemWeeklyQuest != null)
        {
            for (int i = 0; i < listItemDailyQuest.Count; i++)
            {
                ItemQuest itemQuest = listItemDailyQuest[i];
                IQuest quest = GameData.Instance.questKeeper.listDailyQuest[i];
                quest.CheckStatus();
                itemQuest.SetContentView(quest);
                itemQuest.idItem = i;
            }
            for (int j = 0; j < listItemWeeklyQuest.Count; j++)
            {
                ItemQuest itemQuest2 = listItemWeeklyQuest[j];
                IQuest quest2 = GameData.Instance.questKeeper.listWeekQuest[j];
                quest2.CheckStatus();
                itemQuest2.SetContentView(quest2);
                itemQuest2.idItem = j;
            }
            SetQuestAds();
            if (curTab.Equals(QUEST_TAB.TAB_DAILY))
            {
                SetViewedFinishDailyQuest();
            }
            else
            {
                SetViewedFinishWeeklyQuest();
            }
            SortBottomEndQuest();
            CheckLiveTime.Instance.ShowNotiFinishQuest();
            CheckEmtryAndShowNoti();
        }
    }

    /// <summary>
    /// Moves each row whose quest is not isFinishAll to position num, keeping their relative order,
    /// so finished rows sink to the bottom. Example: [A finished, B open, C open] becomes [B, A, C]
    /// and then [B, C, A]. Each move shifts only the finished rows between num and i, so the loop
    /// still reaches every child. Nothing is sorted while this object is inactive.
    /// </summary>
    private void SortBottomEndQuest()
    {
        if (base.gameObject.activeSelf)
        {
            int num = 0;
            for (int i = 0; i < listViewDailyQuest.transform.childCount; i++)
            {
                ItemQuest component = listViewDailyQuest.transform.GetChild(i).GetComponent<ItemQuest>();
                if (!component.Quest.isFinishAll)
                {
                    listViewDailyQuest.transform.GetChild(i).SetSiblingIndex(num);
                    num++;
                }
            }
            num = 0;
            for (int j = 0; j < listViewWeeQuest.transform.childCount; j++)
            {
                ItemQuest component2 = listViewWeeQuest.transform.GetChild(j).GetComponent<ItemQuest>();
                if (!component2.Quest.isFinishAll)
                {
                    listViewWeeQuest.transform.GetChild(j).SetSiblingIndex(num);
                    num++;
                }
            }
        }
    }

    /// <summary>
    /// Shows a fixed English message only when the current tab's quest list is empty, and hides it
    /// otherwise. If questKeeper is null the notice is left unchanged.
    /// </summary>
    private void CheckEmtryAndShowNoti()
    {
        if (GameData.Instance.questKeeper == null)
        {
            return;
        }
        if (GameData.Instance.questKeeper.listDailyQuest.Count == 0 && curTab == QUEST_TAB.TAB_DAILY)
        {
            txtNotiEmtry.gameObject.SetActive(value: true);
            txtNotiEmtry.text = "You finished all quests today";
        }
        else if (GameData.Instance.questKeeper.listWeekQuest.Count == 0 && curTab == QUEST_TAB.TAB_WEEKLY)
        {
            txtNotiEmtry.gameObject.SetActive(value: true);
            txtNotiEmtry.text = "You finished all quests this week";
        }
        else
        {
            txtNotiEmtry.gameObject.SetActive(value: false);
        }
    }

    /// <summary>
    /// id is the row's idItem. The data entry, the row object and the list slot are removed
    /// together so the lists keep matching indexes. An id that is out of range does nothing. On
    /// success, UpdateUI re-indexes the remaining rows and the quests are saved.
    /// </summary>
    public void RemoveItemAt(int id, QUEST_TAB quest_type)
    {
        bool flag = false;
        if (quest_type == QUEST_TAB.TAB_DAILY)
        {
            if (id < GameData.Instance.questKeeper.listDailyQuest.Count)
            {
                GameData.Instance.questKeeper.RemoveDailyQuest(id);
                // Destroy takes effect at the end of the frame. The row leaves the list
                // immediately, so UpdateUI skips it, but it stays a child of the list view until
                // the frame ends.
                UnityEngine.Object.Destroy(listItemDailyQuest[id].gameObject);
                listItemDailyQuest.RemoveAt(id);
                flag = true;
            }
        }
        else if (quest_type == QUEST_TAB.TAB_WEEKLY && id < GameData.Instance.questKeeper.listWeekQuest.Count)
        {
            GameData.Instance.questKeeper.RemoveWeeklyQuest(id);
            UnityEngine.Object.Destroy(listItemWeeklyQuest[id].gameObject);
            listItemWeeklyQuest.RemoveAt(id);
            flag = true;
        }
        if (flag)
        {
            UpdateUI();
            GameData.Instance.questKeeper.SaveQuest();
        }
    }

    /// <summary>
    /// Only daily rows whose condition is VIDEO_ADS are touched. When a video ad is ready they are
    /// shown. Otherwise they are hidden once GetLastTimeWatchAdsQuest() reaches 3 and shown below
    /// that.
    /// </summary>
    private void SetQuestAds()
    {
        if (!base.gameObject.activeSelf)
        {
            return;
        }
        if (AdsManager.Instance.VideoAdsReady())
        {
            for (int i = 0; i < listViewDailyQuest.transform.childCount; i++)
            {
                Transform child = listViewDailyQuest.transform.GetChild(i);
                if (child.GetComponent<ItemQuest>().Quest.strCondition.Equals(QUEST_ADS.VIDEO_ADS.ToString()))
                {
                    child.gameObject.SetActive(value: true);
                }
            }
            return;
        }
        for (int j = 0; j < listViewDailyQuest.transform.childCount; j++)
        {
            Transform child2 = listViewDailyQuest.transform.GetChild(j);
            if (child2.GetComponent<ItemQuest>().Quest.strCondition.Equals(QUEST_ADS.VIDEO_ADS.ToString()))
            {
                if (GameData.Instance.dataKeeper.GetLastTimeWatchAdsQuest() >= 3f)
                {
                    child2.gameObject.SetActive(value: false);
                }
                else
                {
                    child2.gameObject.SetActive(value: true);
                }
            }
        }
    }

    /// <summary>
    /// Marks daily quests as seen in three cases: any finished quest, a VIDEO_ADS quest when an ad
    /// is ready and the watch value is at least 3, and every LOGIN quest. The flag is only ever set
    /// here, never cleared.
    /// </summary>
    private void SetViewedFinishDailyQuest()
    {
        for (int i = 0; i < GameData.Instance.questKeeper.listDailyQuest.Count; i++)
        {
            IQuest quest = GameData.Instance.questKeeper.listDailyQuest[i];
            if (quest.isFinish)
            {
                quest.questFinishViewed = true;
            }
            if (quest.strCondition.Equals(QUEST_ADS.VIDEO_ADS.ToString()) && AdsManager.Instance.VideoAdsReady() && GameData.Instance.dataKeeper.GetLastTimeWatchAdsQuest() >= 3f)
            {
                quest.questFinishViewed = true;
            }
            if (quest.strCondition.Equals(QUEST_LOGIN.LOGIN.ToString()))
            {
                quest.questFinishViewed = true;
            }
        }
    }

    /// <summary>
    /// Weekly quests are marked as seen only when finished.
    /// </summary>
    private void SetViewedFinishWeeklyQuest()
    {
        for (int i = 0; i < GameData.Instance.questKeeper.listWeekQuest.Count; i++)
        {
            IQuest quest = GameData.Instance.questKeeper.listWeekQuest[i];
            if (quest.isFinish)
            {
                quest.questFinishViewed = true;
            }
        }
    }

    public Text TextToolTip => toolTip.TextContent;
}
