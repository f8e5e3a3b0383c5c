/*
 * Switches the map screen between the campaign and endless tabs, keeping UIPlayerInfor.CurModePlay
 * equal to the tab shown. Start plays the home track and records the map entry. It then looks up
 * any unassigned tab buttons by name, applies the endless lock, runs the tutorial checks and opens
 * the tab for the stored mode. Later enables repeat the lock, tutorial and tab steps, while
 * disabling records the map exit and resets the tutorial. The class exposes its own static
 * Instance, set in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TabPlayMode : SingletonLayer<TabPlayMode>
{
    [SerializeField] private GameObject tab_endLess, tab_Campaign;
    [SerializeField] private Button btnTabEndless, btnTabCampaign;
    [SerializeField] private Text lb_level_start_endless;
    /// <summary>
    /// Unity calls OnEnable before the first Start, so this flag keeps OnEnable from redoing setup
    /// until Start has found the buttons.
    /// </summary>
    private bool isContentLoaded;
    private static TabPlayMode mInstance = null;
    void Start()
    {
        OutGameSound.Instance.PlaySoundTrackHome();
        AnalyticDataCollector.Instance.EnterMap();
        AnalyticsManager.Instance.EnterMap();
        UIPlayerInfor.Instance.IsAtlevelMap = false;
        if (btnTabCampaign == null)
        {
            // Click listeners are added only in this lookup path, not for buttons already
            // assigned.
            btnTabCampaign = GameObject.Find("btn_Campaign").GetComponent<Button>();
            btnTabCampaign.onClick.AddListener(SetTabCampaign);
        }
        if (btnTabEndless == null)
        {
            btnTabEndless = GameObject.Find("btn_Endless").GetComponent<Button>();
            btnTabEndless.onClick.AddListener(SetTabEndLess);
        }

        SetUnlockEndless();
        
        CheckTutUnlock();

        SwitchTab(UIPlayerInfor.Instance.CurModePlay);
        
        isContentLoaded = true;
    }

    public static TabPlayMode Instance
    {
        get { return mInstance; }
    }

    public override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    private void OnEnable()
    {
        if (isContentLoaded)
        {
            SetUnlockEndless();
            CheckTutUnlock();
            SwitchTab(UIPlayerInfor.Instance.CurModePlay);
        }
    }

    protected override void OnDisable()
    {
        AnalyticDataCollector.Instance.ExitMap();
        AnalyticsManager.Instance.ExitMap();
        TutorialUnlock.Instance.ResetTut();
    }

    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            var tab_Setting = GameObject.Find("Tab_Setting(Clone)");
            var popupAnnouncement = GameObject.Find("PopupAnnouncement(Clone)");
            var popupUserInfo = GameObject.Find("PopupUserInfor(Clone)");
            var popup_level_booster = GameObject.Find("Popup_level_booster(Clone)");
            // Escape returns to the play tab only when none of these four windows is open.
            if (tab_Setting == null && popupAnnouncement == null && popupUserInfo == null && popup_level_booster == null)
            {
                UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_PLAY);
            }
        }
    }

    public void CheckTutUnlock()
    {
        // While the endless unlock tutorial is due and the upgrade one is not, being in endless
        // mode ends it and any other mode shows it in place. When it is not due, a new ship starts
        // its own tutorial only the first time.
        if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS))
        {
            if (!CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP))
            {
                if (UIPlayerInfor.Instance.CurModePlay.Equals(MODE_PLAY.ENDLESS))
                {
                    TutorialUnlock.Instance.EndTutUnlockEndless();
                }
                else
                {
                    TutorialUnlock.Instance.ShowTutUnlockEndlessInMode();
                }
            }

        }
        else if(GameData.Instance.dataKeeper.IsHasNewShip())
        {
            if (GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.HAS_NEW_SHIP.ToString()))
            {
                TutorialUnlock.Instance.ShowTutHasNewShip();
            }

        }

    }

    private void SetUnlockEndless()
    {
        if (!UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS, GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression()))
        {
            // The Button component itself is disabled, and child 1 is shown as the locked marker.
            btnTabEndless.enabled = false;
            btnTabEndless.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            btnTabEndless.enabled = true;
            btnTabEndless.transform.GetChild(1).gameObject.SetActive(false);
        }
    }
    
    public void SetTabCampaign()
    {
        tab_Campaign.SetActive(true);
        tab_endLess.SetActive(false);
        UIPlayerInfor.Instance.CurModePlay = MODE_PLAY.CAMPAIGN;
        SetViewTabModePlay();
        OutGameSound.Instance.PlaySoundClickButton();
    }

    public void SetTabEndLess()
    {
        tab_Campaign.SetActive(false);
        tab_endLess.SetActive(true);
        UIPlayerInfor.Instance.CurModePlay = MODE_PLAY.ENDLESS;
        SetViewTabModePlay();
        // Opening the endless tab closes its unlock tutorial if that is on screen.
        if (TutorialUnlock.isTutEndlessShowing)
        {
            TutorialUnlock.Instance.EndTutUnlockEndless();
        }

        OutGameSound.Instance.PlaySoundClickButton();
    }

    private void SetViewTabModePlay()
    {
        // The tab for the current mode is made non-interactable so it cannot be pressed again,
        // while the other tab stays pressable.
        switch (UIPlayerInfor.Instance.CurModePlay)
        {
            case MODE_PLAY.CAMPAIGN:
                btnTabCampaign.interactable = false;
                btnTabEndless.interactable = true;
                break;
            
            case MODE_PLAY.ENDLESS:
                btnTabCampaign.interactable = true;
                btnTabEndless.interactable = false;
                break;
        }
        
    }
    
    private void SwitchTab(MODE_PLAY mode)
    {
        switch (mode)
        {
            case MODE_PLAY.CAMPAIGN:
                SetTabCampaign();
                break;
            
            case MODE_PLAY.ENDLESS:
                SetTabEndLess();
                break;
            
            // Any other mode falls back to campaign, which also writes CAMPAIGN back to
            // CurModePlay.
            default:
                SetTabCampaign();
                break;
        }
    }
}
