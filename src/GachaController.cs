/*
 * Gacha tab screen that goes back to the play tab on Escape and reports entering and leaving the
 * screen to two analytics services. Start creates empty lists before calling InitListPackGacha.
 * OnEnable and OnDisable pair the enter and exit calls, and the exit call also reports the tab
 * being switched to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GachaController : SingletonLayer<GachaController>
{
    [SerializeField]
    private GameObject prefItemPackGacha;
    [SerializeField]
    private GameObject listViewPack;


    private List<LootBox> listPack;
    private List<UIReward> listRewardBox;

    #region Unity Phase
    void Start()
    {
        listPack = new List<LootBox>();
        listRewardBox = new List<UIReward>();
        InitListPackGacha();
    }

    public override void Update()
    {
        base.Update();

        // Escape navigates only when none of the settings, announcement or user-info popups
        // exists, matched by their instantiated "(Clone)" names.
        if (Input.GetKeyDown(KeyCode.Escape) && GameObject.Find("Tab_Setting(Clone)") == null && GameObject.Find("PopupAnnouncement(Clone)") == null && GameObject.Find("PopupUserInfor(Clone)") == null)
        {
            UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_PLAY);
        }
    }
    #endregion

    private void InitListPackGacha()
    {

    }

    private void OnEnable()
    {
        AnalyticDataCollector.Instance.EnterGacha();
        AnalyticsManager.Instance.GachaEnter();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        AnalyticDataCollector.Instance.ExitGacha();
        AnalyticsManager.Instance.GachaExit(AnalyticDataCollector.Instance.GetTabDirectpoint(AnalyticDataCollector.Instance.nextTab));
    }
}
