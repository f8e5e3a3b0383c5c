/*
 * A quest screen whose two tabs are found under the object named g_tabs; Start replaces the
 * serialized button references with them. Start reads daily and weekly quest info from QuestMNG
 * and opens the first tab. Every tab switch calls LoadContentView, which instantiates one prefab
 * row per entry in a list. The isLoadDailyQuest and isLoadWeekyQuest flags make sure each list is
 * built at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestController : SingletonLayer<UIQuestController>
{
    [SerializeField]
    private Button btn_tab_quest1;

    [SerializeField]
    private Button btn_tab_quest2;

    private Text lb_comming_soon;

    [SerializeField]
    private GameObject g_quest1;

    [SerializeField]
    private GameObject g_quest2;

    [SerializeField]
    private GameObject g_tab;

    private List<IQuestInfor> listDailyQuest;

    private List<IQuestInfor> listWeeklyQuest;

    private QUEST_TAB curTab;

    private bool isLoadDailyQuest;

    private bool isLoadWeekyQuest;

    private List<ItemQuest> listItemDailyQuest;

    private List<ItemQuest> listItemWeeklyQuest;

    [SerializeField]
    private GameObject prefabItem;

    [SerializeField]
    private GameObject listViewDailyQuest;

    [SerializeField]
    private GameObject listViewWeeklyQuest;

    public override void Awake()
    {
        base.Awake();
        // Created in Awake so the row lists exist before any switch; Start then replaces the two
        // quest-info lists with QuestMNG's.
        listDailyQuest = new List<IQuestInfor>();
        listWeeklyQuest = new List<IQuestInfor>();
        listItemDailyQuest = new List<ItemQuest>();
        listItemWeeklyQuest = new List<ItemQuest>();
    }

    private void Start()
    {
        g_tab = GameObject.Find("g_tabs");
        btn_tab_quest1 = g_tab.transform.GetChild(0).GetComponent<Button>();
        btn_tab_quest1.onClick.AddListener(delegate
        {
            SwitchTab_OnClick(btn_tab_quest1);
        });
        btn_tab_quest2 = g_tab.transform.GetChild(1).GetComponent<Button>();
        btn_tab_quest2.onClick.AddListener(delegate
        {
            SwitchTab_OnClick(btn_tab_quest2);
        });
        EventDispatcher.Instance.RegisterListener(EventID.UpdateQuest, UpdateQuest);
        listDailyQuest = QuestMNG.Instance.GetListDailyQuest();
        listWeeklyQuest = QuestMNG.Instance.GetListWeeklyQuest();
        // Opening the screen this way also plays the click sound and builds the daily rows.
        SwitchTab_OnClick(btn_tab_quest1);
        if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_QUEST))
        {
            TutorialUnlock.Instance.EndTutUnlockQuest();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The shared tab bar is hidden whenever this screen is disabled.
        g_tab.SetActive(value: false);
    }

    private void LoadContentView()
    {
        // The else branch runs whenever this condition fails. That includes the daily tab after
        // its rows are built, in which case the weekly rows are built on the first such call.
        if (curTab == QUEST_TAB.TAB_DAILY && !isLoadDailyQuest)
        {
            ItemQuest component;
            foreach (IQuestInfor item in listDailyQuest)
            {
                GameObject itemView = UnityEngine.Object.Instantiate(prefabItem, listViewDailyQuest.transform);
                component = itemView.GetComponent<ItemQuest>();
                listItemDailyQuest.Add(component);
            }
            // Set after the loop so later switches add no duplicate rows.
            isLoadDailyQuest = true;
        }
        else if (!isLoadWeekyQuest)
        {
            ItemQuest component;
            foreach (IQuestInfor item2 in listWeeklyQuest)
            {
                GameObject itemView = UnityEngine.Object.Instantiate(prefabItem, listViewWeeklyQuest.transform);
                component = itemView.GetComponent<ItemQuest>();
                listItemWeeklyQuest.Add(component);
            }
            isLoadWeekyQuest = true;
        }
    }

    public void SwitchTab_OnClick(Button pSender)
    {
        if (pSender == btn_tab_quest1)
        {
            g_quest1.SetActive(value: true);
            g_quest2.SetActive(value: false);
            btn_tab_quest1.interactable = false;
            btn_tab_quest2.interactable = true;
            curTab = QUEST_TAB.TAB_DAILY;
        }
        else if (pSender == btn_tab_quest2)
        {
            g_quest1.SetActive(value: false);
            g_quest2.SetActive(value: true);
            btn_tab_quest1.interactable = true;
            btn_tab_quest2.interactable = false;
            curTab = QUEST_TAB.TAB_WEEKLY;
        }
        LoadContentView();
        OutGameSound.Instance.PlaySoundClickButton();
    }

    public void UpdateQuest(object obj)
    {
    }
}
