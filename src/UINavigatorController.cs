/*
 * Runs the home screen's bottom tab bar and top header. It keeps the gold and ruby labels in step
 * with the player data, restyles tab buttons, opens each tab's screen layer through LayerManager,
 * and locks tabs until the player's progression level reaches them. Awake publishes the static
 * instance and subscribes to dispatcher events that toggle badges and refresh currency. Start
 * restores the last tab or the level map, wires the tab buttons, applies tutorial and lock state
 * and seeds a popup sequence. Update then steps through that sequence using
 * Static.indexShowPopupOnHome. Currency gains are counted up by a coroutine, with curGold and
 * curCrystal as the last values synced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tab buttons are expected to carry a ButtonPressed component and a fixed child layout. Child 0 is
/// the icon Image, child 1 is shown only while the tab is selected, and child 3 is the lock overlay
/// that LockTab indexes without checking the child count.
/// </summary>
public class UINavigatorController : MonoBehaviour
{
    /// <summary>
    /// The add-gold and add-ruby buttons are shown only when the shop progression is unlocked, as
    /// decided once in SetFirstInit.
    /// </summary>
    [SerializeField]
    private Button btnAddGold,
        btnAddRuby,
        btnGacha;

    /// <summary>
    /// Every write to these labels goes through Static.FormatNumberAddChar with "," as the
    /// separator, passing 999999999 as the third argument for gold and 999999 for ruby.
    /// </summary>
    [SerializeField]
    private Text lb_gold,
        lb_ruby;
    
    /// <summary>
    /// SwitchTab, LockTab, UnlockTab, GetPosTab and SwitchToPlay all look tabs up here by
    /// ButtonPressed.tabType. The first match wins, so each tab type should appear once.
    /// </summary>
    [SerializeField]
    private List<Button> listTabs;

    /// <summary>
    /// Header groups: the SetHeader methods show at most one of them and SetHeaderDefault hides all
    /// three. Children 0 and 1 of g_tab_level_map carry BuffTooltip components wired in Start, and
    /// child 1 is also the anchor for the endless-mode tooltip.
    /// </summary>
    [SerializeField]
    public GameObject g_tabs_quest, g_tab_level_map, g_tab_shop;

    [SerializeField]
    public GameObject listViewTab;

    /// <summary>
    /// Shown on the play tab and after returning from the level map. Hidden by SetHeaderDefault and
    /// by the level map header.
    /// </summary>
    [SerializeField]
    public GameObject BuffControl;

    [SerializeField]
    public GameObject prefabToolTip;

    /// <summary>
    /// Created lazily from prefabToolTip under this transform on first use, then reactivated and
    /// reused by both tooltip methods.
    /// </summary>
    private GameObject toolTip;

    /// <summary>
    /// Only the alpha of this image changes: 1 for the quest, level map and shop headers, 0 for the
    /// default header. Each header method returns early if it is null.
    /// </summary>
    [SerializeField]
    private Image imgHeader;

    /// <summary>
    /// Badge images start hidden in Start and are toggled later by the dispatcher event handlers.
    /// </summary>
    [SerializeField]
    private Image
        img_noti_quest,
        img_noti_upgrade,
        img_noti_shop,
        img_noti_gacha;

    /// <summary>
    /// Icon pairs per tab type. SetTabActive and SetTabInActive pick the sprite by the tab's
    /// ButtonPressed.tabType.
    /// </summary>
    [SerializeField]
    private Sprite
        spIconTabShopActive,
        spIconTabShopInActive,
        spIconTabUpgradeActive,
        spIconTabUpgradeInActive,
        spIconTabPlayActive,
        spIconTabPlayInActive,
        spIconTabQuestActive,
        spIconTabQuestInActive,
        spIconTabGachaActive,
        spIconTabGachaInActive;

    [SerializeField]
    private Sprite spTabActive,
        spTabInActive;

    /// <summary>
    /// The button's parent object is what gets toggled. It is visible only in the level map view,
    /// where it takes the avatar's place.
    /// </summary>
    [SerializeField]
    private Button btnBack;
    /// <summary>
    /// Shown on the default header and hidden in the level map view. SetFirstInit replaces its
    /// sprite with the avatar callback's result when that result is not null.
    /// </summary>
    public Image img_ava;

    /// <summary>
    /// Selected tabs are widened to 149 and unselected tabs narrowed to 110, with height kept from
    /// the current sizeDelta.
    /// </summary>
    private const float WIDTH_TAB_LARGE = 149f;
    private const float WIDTH_TAB_SMALL = 110f;
    /// <summary>
    /// The last currency values the labels were synced to. UpdateUI measures gains against them,
    /// and they are refreshed only in SetFirstInit and at the end of StartEffCountChangeMoney.
    /// </summary>
    private float curGold, curCrystal;
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one that static callers
    /// reach.
    /// </summary>
    public static UINavigatorController instance;

    private bool hasTutUnlock = false;
    /// <summary>
    /// The update flags allow one running count coroutine per currency. isShowPopupTraingLicense
    /// makes the trading license popup start at most once between Start calls.
    /// </summary>
    private bool isUpdateGold = false,
        isUpdateCrystal = false,
        isShowPopupTraingLicense = false;

    #region Relax
    /// <summary>
    /// btnTabShop is the target of ShowPackFromHomeOnClick. btnTabGacha is auto-selected in Update
    /// when a free supply box flag is raised.
    /// </summary>
    [SerializeField] Button btnTabShop,btnTabGacha;
    /// <summary>
    /// A latch so that the still-set free box flag switches to the gacha tab once, not on every
    /// frame. Start clears it.
    /// </summary>
    bool gachaIsActive = false;
    #endregion

    /// <summary>
    /// Subscriptions are made in Awake so they exist before Start asks CheckLiveTime to show
    /// notifications. UpdateGoldAndRuby goes straight to UpdateUI, which ignores its payload.
    /// </summary>
    protected virtual void Awake()
    {
        instance = this;
        EventDispatcher.Instance.RegisterListener(EventID.UpdateGoldAndRuby, UpdateUI);
        EventDispatcher.Instance.RegisterListener(
            EventID.HasFinishQuest,
            (obj) =>
            {
                NotiFinishQuest(obj);
            }
        );
        EventDispatcher.Instance.RegisterListener(
            EventID.NOTI_CAN_EVOLVE,
            (obj) =>
            {
                NotiCanEvolve(obj);
            }
        );

        EventDispatcher.Instance.RegisterListener(
            EventID.NOTI_FREE_SUPPLY_BOX,
            (obj) =>
            {
                NotiHasFreeSupplyBox(obj);
            }
        );

        UILocalization.Instance.GetSceneUIText();
    }

    /// <summary>
    /// Order matters here. Badges and the back button are hidden before SetFirstInit, which may
    /// show the back button again through SwitchToPlay. SetFirstInit syncs curGold and curCrystal
    /// to the data, so the following UpdateUI(null) sees zero deltas and only rewrites the labels.
    /// </summary>
    protected virtual void Start()
    {
        if (g_tabs_quest != null)
            g_tabs_quest.SetActive(false);
        img_noti_quest.gameObject.SetActive(false);
        img_noti_upgrade.gameObject.SetActive(false);
        img_noti_shop.gameObject.SetActive(false);
        img_noti_gacha.gameObject.SetActive(false);
        img_noti_quest.gameObject.SetActive(false);
        btnBack.transform.parent.gameObject.SetActive(false);
        img_ava.gameObject.SetActive(true);

        SetFirstInit();
        UpdateUI(null);

        // Buttons are wired before CheckTutorial, whose LockTab calls attach the disabled-press
        // tooltip to the same ButtonPressed components.
        SetHandlerButton();
        CheckTutorial();

        CheckLiveTime.Instance.ShowNotiFinishQuest();
        CheckLiveTime.Instance.ShowNotiCanEvolve();
        CheckLiveTime.Instance.ShowNotiWatchAdsGacha();
        // Index 0 has no case in Update, so the popup chain stays idle unless it is moved to 1
        // below. The daily gift check runs once per session, guarded by isDailyGiftShowed, and is
        // skipped while the upgrade tutorial is pending.
        Static.indexShowPopupOnHome = 0;
        if (
            !CheckLiveTime.Instance.isDailyGiftShowed
            && !CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP)
        )
        {
            // When a daily gift is due, only the gift popup is queued and the index stays 0.
            // Otherwise index 1 starts the license and offer chain in Update.
            if (GameData.Instance.questKeeper.isHasDailyGift)
            {
                StartCoroutine(ShowPopupDailyGift());
                Static.indexShowPopupOnHome = 0;
            }
            else
            {
                Static.indexShowPopupOnHome = 1;
            }
            CheckLiveTime.Instance.isDailyGiftShowed = true;
        }

        // Child 1 of the level map header shows the endless lock tooltip through its first
        // delegate. Child 0 (second delegate) and this object's child 0 (first delegate) just
        // broadcast NOTI_HIDE_TOOL_TIP.
        g_tab_level_map.transform.GetChild(1).GetComponent<BuffTooltip>().SetDelegateEvent(ShowToolTipLockEndless);
        g_tab_level_map.transform.GetChild(0).GetComponent<BuffTooltip>().SetDelegateEvent(null, (id) => {
            EventDispatcher.Instance.PostEvent(EventID.NOTI_HIDE_TOOL_TIP);
        });

        transform.GetChild(0).GetComponent<BuffTooltip>().SetDelegateEvent((id) => {
            EventDispatcher.Instance.PostEvent(EventID.NOTI_HIDE_TOOL_TIP);
        },null);
        isShowPopupTraingLicense = false;

        gachaIsActive = false;
    }

    void Update()
    {
        #region Check Time Active Gacha
        // Static.isFreeClassicSupplyBoxFromNoti is not cleared here, so gachaIsActive prevents
        // calling SwitchTab_OnClick every frame after the first.
        if (!gachaIsActive)
            if (Static.isFreeClassicSupplyBoxFromNoti)
            {
                gachaIsActive = true;
                SwitchTab_OnClick(btnTabGacha);
            }
        #endregion
        // A small state machine. Frame A at index 1 with bonus days above 0 starts the license
        // coroutine and sets the flag. Frame B sees the flag and moves to 2. Later frames at 2
        // offer the session-start popup once. The license coroutine waits 0.5 s, so the offer can
        // be created before the license popup appears.
        switch (Static.indexShowPopupOnHome)
        {
            case 1:
                if (!isShowPopupTraingLicense && GameData.Instance.dataKeeper.NumberDayBonusSubscriptionPack() > 0)
                {
                    Static.indexShowPopupOnHome = 1;
                    isShowPopupTraingLicense = true;
                    StartCoroutine(ShowPopupRecevedTradingLicense());
                }
                else
                {
                    Static.indexShowPopupOnHome = 2;
                }
                break;
            case 2:
                // The session-start offer is skipped while a back-to-main offer is pending, and
                // its flag is cleared so it is shown once. The index stays 2.
                if (Static.canShowPopupCustomOfferSessionStart && !Static.canShowPopupCustomOfferBackToMain)
                {
                    Static.canShowPopupCustomOfferSessionStart = false;
                    var popup = LayerManager.CreateLayer<PopupCustomOfferController>();
                    popup.Show(LAYER_TYPE.POPUP);
                    popup.ShowPopupCustomOffer(ScreenOffer.START);
                }
                break;
        }

        // The back-to-main offer takes priority each frame. Setting the index to 3, which has no
        // case, ends the chain.
        if (Static.canShowPopupCustomOfferBackToMain)
        {
            Static.canShowPopupCustomOfferBackToMain = false;
            var popup = LayerManager.CreateLayer<PopupCustomOfferController>();
            popup.Show(LAYER_TYPE.POPUP);
            popup.ShowPopupCustomOffer(ScreenOffer.BACK_TO_MAIN_MENU);
            Static.indexShowPopupOnHome = 3;
        }
    }

    /// <summary>
    /// After a 0.5 s delay the popup opens only while the daily gift day is below 15. For example,
    /// day 14 shows it and day 15 does not.
    /// </summary>
    IEnumerator ShowPopupDailyGift()
    {
        yield return new WaitForSeconds(0.5f);
        int curDay = GameData.Instance.dataKeeper.GetCurDayDailyGift();
        if (curDay < 15)
        {
            var popUp = LayerManager.CreateLayer<PopupDailyGift>();
            popUp.Show(LAYER_TYPE.POPUP);
        }
    }

    IEnumerator ShowPopupRecevedTradingLicense()
    {
        isShowPopupTraingLicense = true;
        yield return new WaitForSeconds(0.5f);
        var popUp = LayerManager.CreateLayer<TradingLicensePopup>();
        popUp.Show(LAYER_TYPE.POPUP);
    }

    /// <summary>
    /// Puts the navigator in its first state. This covers the add-button visibility, the starting
    /// tab or level map, and the currency labels and their synced values.
    /// </summary>
    void SetFirstInit()
    {
        if (
            UIConfig.Instance
                .GetUnlockConfig()
                .CheckAbleUnlockProgression(
                    UNLOCK_PROGRESS.UNLOCK_SHOP,
                    GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression()
                )
        )
        {
            btnAddRuby.gameObject.SetActive(true);
            btnAddGold.gameObject.SetActive(true);
        }
        else
        {
            btnAddRuby.gameObject.SetActive(false);
            btnAddGold.gameObject.SetActive(false);
        }

        ShipInfo curShip = UIPlayerInfor.Instance.CurrentChosenShip;

        // Coming back to the level map passes isFromInGame = true, so the play tab is reselected
        // even if curTab already says TAB_PLAY. Otherwise the stored curTab is reopened through
        // ShowFirstTab.
        if (UIPlayerInfor.Instance.IsAtlevelMap)
        {
            SwitchToPlay(UIPlayerInfor.Instance.CurModePlay, true);
        }
        else
        {
            ShowFirstTab();
        }

        // The sync happens before any later UpdateUI, so deltas measure only changes made after
        // this point.
        curGold = GameData.Instance.dataKeeper.Gold;
        curCrystal = GameData.Instance.dataKeeper.Crystal;
        lb_gold.text = Static.FormatNumberAddChar(GameData.Instance.dataKeeper.Gold, ",", 999999999);
        lb_ruby.text = Static.FormatNumberAddChar(GameData.Instance.dataKeeper.Crystal, ",", 999999);
        FBManager.Instance.GetAvatar(
            (av) =>
            {
                if (av != null)
                {
                    img_ava.sprite = av;
                }
            },
            false
        );
    }

    /// <summary>
    /// Public, so it can be run again after progression changes. The if/else chain starts at most
    /// one tutorial, in priority order: upgrade, shop, gacha, then the play-tab check. The four
    /// lock checks that follow run independently. The play tab is never locked here.
    /// </summary>
    public void CheckTutorial()
    {
        if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP))
        {
            TutorialUnlock.Instance.ShowTutUpgradeInHome();
        }
        else if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_SHOP))
        {
            TutorialUnlock.Instance.ShowTutUnlockShop();
        }
        else if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_GACHA))
        {
            TutorialUnlock.Instance.ShowTutUnlockGacha();
        }
        else if (TabPlayMode.Instance != null)
        {
            // The play-mode tutorial check runs only when a TabPlayMode instance exists, a
            // non-home mode is active and the play tab is current.
            if (!UIPlayerInfor.Instance.CurModePlay.Equals(MODE_PLAY.HOME))
            {
                if (UIPlayerInfor.Instance.curTab.Equals(TAB_TYPE.TAB_PLAY))
                {
                    TabPlayMode.Instance.CheckTutUnlock();
                }
            }
        }

        // The progression level is read once and compared against each tab's configured unlock
        // level.
        int curLevelUnlockProgress =
            GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression();
        if (
            UIConfig.Instance
                .GetUnlockConfig()
                .CheckAbleUnlockProgression(
                    UNLOCK_PROGRESS.UNLOCK_SHOP,
                    curLevelUnlockProgress
                )
        )
        {
            UnlockTab(TAB_TYPE.TAB_SHOP);
        }
        else
        {
            LockTab(TAB_TYPE.TAB_SHOP);
        }

        if (
            UIConfig.Instance
                .GetUnlockConfig()
                .CheckAbleUnlockProgression(
                    UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP,
                    curLevelUnlockProgress
                )
        )
        {
            UnlockTab(TAB_TYPE.TAB_UPGRADE);
        }
        else
        {
            LockTab(TAB_TYPE.TAB_UPGRADE);
        }
        if (
            UIConfig.Instance
                .GetUnlockConfig()
                .CheckAbleUnlockProgression(
                    UNLOCK_PROGRESS.UNLOCK_QUEST,
                    curLevelUnlockProgress
                )
        )
        {
            UnlockTab(TAB_TYPE.TAB_QUEST);
        }
        else
        {
            LockTab(TAB_TYPE.TAB_QUEST);
        }

        if (
            UIConfig.Instance
                .GetUnlockConfig()
                .CheckAbleUnlockProgression(
                    UNLOCK_PROGRESS.UNLOCK_GACHA,
                    curLevelUnlockProgress
                )
        )
        {
            UnlockTab(TAB_TYPE.TAB_GACHA);
        }
        else
        {
            LockTab(TAB_TYPE.TAB_GACHA);
        }
    }

    /// <summary>
    /// The payload must be a boxed bool. The cast makes the badge visible exactly when it is true.
    /// </summary>
    void NotiHasFreeSupplyBox(object obj)
    {
        img_noti_gacha.gameObject.SetActive((bool)obj);
    }

    /// <summary>
    /// A null payload is treated as false. The daily and weekly sub-badges ignore the payload and
    /// follow CheckLiveTime's own flags. They use child 1 of children 0 and 1 of g_tabs_quest.
    /// </summary>
    void NotiFinishQuest(object obj)
    {
        bool hasNoti = false;
        if (obj == null)
        {
            hasNoti = false;
        }
        else
        {
            hasNoti = (bool)obj;
        }
        img_noti_quest.gameObject.SetActive(hasNoti);
        if (CheckLiveTime.Instance.hasFinishDailyQuest)
        {
            g_tabs_quest.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            g_tabs_quest.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        }

        if (CheckLiveTime.Instance.hasFinishWeelyQuest)
        {
            g_tabs_quest.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            g_tabs_quest.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The payload is ignored. The upgrade badge mirrors CheckLiveTime.canUnlockOrEvolve at the
    /// moment the event arrives.
    /// </summary>
    void NotiCanEvolve(object obj)
    {
        if (CheckLiveTime.Instance.canUnlockOrEvolve)
        {
            img_noti_upgrade.gameObject.SetActive(true);
        }
        else
        {
            img_noti_upgrade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each tab's button-up event routes the pressed Button to SwitchTab_OnClick, so every entry in
    /// listTabs needs a ButtonPressed component.
    /// </summary>
    void SetHandlerButton()
    {
        for (int i = 0; i < listTabs.Count; i++)
        {
            ButtonPressed btnPresssed = listTabs[i].GetComponent<ButtonPressed>();
            btnPresssed.SetEventButtonUp(SwitchTab_OnClick);
        }
    }

    /// <summary>
    /// Both analytics fields are set to the restored tab, so the first real switch records this tab
    /// as lastTab.
    /// </summary>
    protected virtual void ShowFirstTab()
    {
        SwitchTab(UIPlayerInfor.Instance.curTab);
        AnalyticDataCollector.Instance.lastTab = UIPlayerInfor.Instance.curTab;
        AnalyticDataCollector.Instance.nextTab = UIPlayerInfor.Instance.curTab;
    }

    public void QuickOpenGacha()
    {
        SwitchTab(TAB_TYPE.TAB_GACHA);
    }

    /// <summary>
    /// SetHeaderDefault runs first because it hides every header group and BuffControl. The quest,
    /// shop and play cases then bring back only what they need. lastTab takes the previous nextTab
    /// before nextTab becomes the pressed tab. Each case creates that tab's layer on the
    /// BELOW_NAVIGATOR layer and records curTab.
    /// </summary>
    protected virtual void SwitchTab_OnClick(Button pSender)
    {
        SetHeaderDefault();
        ShowTabSelected(pSender);
        ButtonPressed btnPressed = pSender.GetComponent<ButtonPressed>();
        AnalyticDataCollector.Instance.lastTab = AnalyticDataCollector.Instance.nextTab;
        AnalyticDataCollector.Instance.nextTab = btnPressed.tabType;
        switch (btnPressed.tabType)
        {
            case TAB_TYPE.TAB_GACHA:
                LayerManager.CreateLayer<LootBoxController>().Show(LAYER_TYPE.BELOW_NAVIGATOR);
                UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_GACHA;
                break;
            case TAB_TYPE.TAB_PLAY:
                if (BuffControl != null)
                {
                    BuffControl.SetActive(true);
                }
                LayerManager.CreateLayer<UIHomeController>().Show(LAYER_TYPE.BELOW_NAVIGATOR);
                UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_PLAY;
                break;
            case TAB_TYPE.TAB_QUEST:
                SetHeaderForQuest();
                LayerManager.CreateLayer<IQuestMNG>().Show(LAYER_TYPE.BELOW_NAVIGATOR);
                UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_QUEST;
                break;
            case TAB_TYPE.TAB_SHOP:
                SetHeaderShop();
                LayerManager.CreateLayer<ShopCrystalSupplyController>().Show(LAYER_TYPE.BELOW_NAVIGATOR);
                UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_SHOP;
                break;
            case TAB_TYPE.TAB_UPGRADE:
                LayerManager.CreateLayer<UIUpgradeController>().Show(LAYER_TYPE.BELOW_NAVIGATOR);
                UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_UPGRADE;
                break;
        }
        TutorialUnlock.Instance.UpdateSiblingToolTip();
        OutGameSound.Instance.PlaySoundClickButton();
    }

    /// <summary>
    /// Opens the shop through btnTabShop without setting ShopCrystalSupplyController.mTypeTabShop
    /// first, unlike the add-currency handlers.
    /// </summary>
    public void ShowPackFromHomeOnClick()
    {
        SwitchTab_OnClick(btnTabShop);
    }

    /// <summary>
    /// The matching button is styled as selected and every other tab as unselected. If the button
    /// is not in listTabs, all tabs end up unselected.
    /// </summary>
    private void ShowTabSelected(Button btn)
    {
        foreach (var btnTab in listTabs)
        {
            if (btnTab.Equals(btn))
            {
                SetTabActive(btnTab.gameObject);
            }
            else
            {
                SetTabInActive(btnTab.gameObject);
            }
        }
    }

    /// <summary>
    /// Opening the profile popup also broadcasts NOTI_HIDE_TOOL_TIP so any open tooltip closes.
    /// </summary>
    public void ShowPlayerInfor_OnClick()
    {
        OutGameSound.Instance.PlaySoundClickButton();
        var popup = LayerManager.CreateLayer<PopupUserInfor>();
        popup.Show(LAYER_TYPE.POPUP);
        EventDispatcher.Instance.PostEvent(EventID.NOTI_HIDE_TOOL_TIP);
    }

    /// <summary>
    /// This does nothing until the shop is unlocked. If the shop is not the current tab, the static
    /// mTypeTabShop is set to 1 before SwitchTab creates the shop layer. If the shop is already
    /// current, SetActiveTab(1) is called on the existing instance.
    /// </summary>
    public void AddGold_OnClick()
    {
        if (
            UIConfig.Instance
                .GetUnlockConfig()
                .CheckAbleUnlockProgression(
                    UNLOCK_PROGRESS.UNLOCK_SHOP,
                    GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression()
                )
        )
        {
            if (UIPlayerInfor.Instance.curTab != TAB_TYPE.TAB_SHOP)
            {
                ShopCrystalSupplyController.mTypeTabShop = 1;
                SwitchTab(TAB_TYPE.TAB_SHOP);
            }
            else
            {
                SingletonLayer<ShopCrystalSupplyController>.GetInstance().SetActiveTab(1);
            }
        }
    }

    /// <summary>
    /// This mirrors AddGold_OnClick with page index 0 instead of 1.
    /// </summary>
    public void AddRuby_OnClick()
    {
        if (
            UIConfig.Instance
                .GetUnlockConfig()
                .CheckAbleUnlockProgression(
                    UNLOCK_PROGRESS.UNLOCK_SHOP,
                    GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression()
                )
        )
        {
            if (UIPlayerInfor.Instance.curTab != TAB_TYPE.TAB_SHOP)
            {
                ShopCrystalSupplyController.mTypeTabShop = 0;

                SwitchTab(TAB_TYPE.TAB_SHOP);
            }
            else
            {
                SingletonLayer<ShopCrystalSupplyController>.GetInstance().SetActiveTab(0);
            }
        }
    }

    /// <summary>
    /// Finds the first tab of the given type and runs the full click path on it. If no tab matches,
    /// nothing happens.
    /// </summary>
    public void SwitchTab(TAB_TYPE type)
    {
        for (int i = 0; i < listTabs.Count; i++)
        {
            var btn = listTabs[i];
            ButtonPressed btnPresssed = listTabs[i].GetComponent<ButtonPressed>();
            if (btnPresssed.tabType == type)
            {
                //switch tab
                SwitchTab_OnClick(btn);
                ShowTabSelected(btn);
                break;
            }
        }
    }

    /// <summary>
    /// Styles a tab as selected. The icon becomes fully opaque and is raised to y = 25 with x kept,
    /// child 1 is shown, and the width becomes 149. The button is made non-interactable, so
    /// pressing the current tab again does nothing.
    /// </summary>
    private void SetTabActive(GameObject objTab)
    {
        Vector2 pos = objTab.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        Vector2 size = objTab.GetComponent<RectTransform>().sizeDelta;

        objTab.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        objTab.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(
            pos.x,
            25f
        );
        objTab.transform.GetChild(1).gameObject.SetActive(true);
        objTab.GetComponent<RectTransform>().sizeDelta = new Vector2(WIDTH_TAB_LARGE, size.y);
        objTab.GetComponent<Button>().interactable = false;
        ButtonPressed btnType = objTab.GetComponent<ButtonPressed>();
        objTab.GetComponent<Image>().sprite = spTabActive;
        switch (btnType.tabType)
        {
            case TAB_TYPE.TAB_SHOP:
                objTab.transform.GetChild(0).GetComponent<Image>().sprite =
                    spIconTabShopActive;
                break;
            case TAB_TYPE.TAB_UPGRADE:
                objTab.transform.GetChild(0).GetComponent<Image>().sprite =
                    spIconTabUpgradeActive;
                break;
            case TAB_TYPE.TAB_PLAY:
                objTab.transform.GetChild(0).GetComponent<Image>().sprite = spIconTabPlayActive;
                break;
            case TAB_TYPE.TAB_QUEST:
                objTab.transform.GetChild(0).GetComponent<Image>().sprite = spIconTabQuestActive;
                break;
            case TAB_TYPE.TAB_GACHA:
                objTab.transform.GetChild(0).GetComponent<Image>().sprite = spIconTabGachaActive;
                break;
        }
        // SetNativeSize resizes the icon to the chosen sprite's pixel size, since active and
        // inactive sprites can differ.
        objTab.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
    }

    /// <summary>
    /// Styles a tab as unselected. Locked tabs (notActive) get a 0.3-alpha icon and others are
    /// fully opaque. The icon goes back to (0, 0) and the width to 110. Interactable is restored,
    /// but LockTab's Button.enabled = false stays in place for locked tabs.
    /// </summary>
    private void SetTabInActive(GameObject objTab)
    {
        Vector2 pos = objTab.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        Vector2 size = objTab.GetComponent<RectTransform>().sizeDelta;
        if (objTab.GetComponent<ButtonPressed>().notActive)
        {
            objTab
                .transform.GetChild(0)
                .GetComponent<Image>()
                .color = new Color(1f, 1f, 1f, 0.3f);
        }
        else
        {
            objTab.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        objTab.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(
            0f,
            0f
        );
        objTab.transform.GetChild(1).gameObject.SetActive(false);
        objTab.GetComponent<RectTransform>().sizeDelta = new Vector2(WIDTH_TAB_SMALL, size.y);
        objTab.GetComponent<Button>().interactable = true;
        ButtonPressed btnType = objTab.GetComponent<ButtonPressed>();
        objTab.GetComponent<Image>().sprite = spTabInActive;
        switch (btnType.tabType)
        {
            case TAB_TYPE.TAB_SHOP:
                objTab.transform.GetChild(0).GetComponent<Image>().sprite =
                    spIconTabShopInActive;
                break;
            case TAB_TYPE.TAB_UPGRADE:
                objTab.transform.GetChild(0).GetComponent<Image>().sprite =
                    spIconTabUpgradeInActive;
                break;
            case TAB_TYPE.TAB_PLAY:
                objTab.transform.GetChild(0).GetComponent<Image>().sprite =
                    spIconTabPlayInActive;
                break;
            case TAB_TYPE.TAB_QUEST:
                objTab.transform.GetChild(0).GetComponent<Image>().sprite =
                    spIconTabQuestInActive;
                break;
            case TAB_TYPE.TAB_GACHA:
                objTab.transform.GetChild(0).GetComponent<Image>().sprite =
                    spIconTabGachaInActive;
                break;
        }
        objTab.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
    }

    /// <summary>
    /// Computes each currency's gain against the last synced value. For example, with curGold =
    /// 1000 and Gold = 1100 the delta is 100 and a count runs. A positive delta while a count is
    /// already running is ignored, and that count's final sync writes the newest value. A zero or
    /// negative delta writes the label directly without updating curGold or curCrystal.
    /// </summary>
    public void UpdateUI(object obj)
    {
        float deltaGold = GameData.Instance.dataKeeper.Gold - curGold;
        float deltaCrystal = GameData.Instance.dataKeeper.Crystal - curCrystal;

        if (deltaGold > 0)
        {
            if (!isUpdateGold)
            {
                isUpdateGold = true;
                StartCoroutine(StartEffCountChangeMoney(deltaGold, true));
            }
        }
        else
        {
            lb_gold.text = Static.FormatNumberAddChar(
                GameData.Instance.dataKeeper.Gold,
                ",",
                999999999
            );
        }

        if (deltaCrystal > 0)
        {
            if (!isUpdateCrystal)
            {
                isUpdateCrystal = true;
                StartCoroutine(StartEffCountChangeMoney(deltaCrystal, false));
            }
        }
        else
        {
            lb_ruby.text = Static.FormatNumberAddChar(
                GameData.Instance.dataKeeper.Crystal,
                ",",
                999999
            );
        }
    }

    /// <summary>
    /// Counts up in five steps of deltaMoney / 5, one every 0.05 s, clamped to the target read at
    /// the start. For example, a gain of 100 shows +20 per step over about 0.25 s. A per-step value
    /// below 5, meaning a total gain below 25, skips the animation. Each step pulses the label to
    /// 1.1 scale and back.
    /// </summary>
    IEnumerator StartEffCountChangeMoney(float deltaMoney, bool isGold)
    {
        float numCount = 5;
        float targetMoney = isGold
            ? GameData.Instance.dataKeeper.Gold
            : GameData.Instance.dataKeeper.Crystal;
        float curMoney = isGold ? curGold : curCrystal;
        float delta = deltaMoney / numCount;
        float timeEff = 0.05f;
        if (delta >= numCount)
        {
            do
            {
                curMoney = curMoney + delta;
                if (curMoney < 0)
                {
                    curMoney = 0;
                }
                else if (delta > 0 && curMoney > targetMoney)
                {
                    curMoney = targetMoney;
                }

                if (isGold)
                {
                    lb_gold.text = Static.FormatNumberAddChar((int)curMoney, ",", 999999999);
                    lb_gold.transform.DOScale(new Vector3(1.1f, 1.1f, 1), timeEff / 2f).OnComplete(
                        () =>
                        {
                            lb_gold.transform.DOScale(new Vector3(1, 1, 1), timeEff / 1.5f);
                        }
                    );
                }
                else
                {
                    lb_ruby.text = Static.FormatNumberAddChar((int)curMoney, ",", 999999);
                    lb_ruby.transform.DOScale(new Vector3(1.1f, 1.1f, 1), timeEff / 2f).OnComplete(
                        () =>
                        {
                            lb_ruby.transform.DOScale(new Vector3(1, 1, 1), timeEff / 2f);
                        }
                    );
                }
                yield return new WaitForSeconds(timeEff);
                numCount--;
            } while (numCount > 0);
        }

        // Clearing the flag lets the next UpdateUI start a new count for this currency.
        if (isGold)
        {
            isUpdateGold = false;
        }
        else
        {
            isUpdateCrystal = false;
        }

        // The end of either currency's count resyncs both values and rewrites both labels. This
        // can snap the other label to its final value while its own count is still running.
        curGold = GameData.Instance.dataKeeper.Gold;
        curCrystal = GameData.Instance.dataKeeper.Crystal;
        lb_gold.text = Static.FormatNumberAddChar(
            GameData.Instance.dataKeeper.Gold,
            ",",
            999999999
        );
        lb_ruby.text = Static.FormatNumberAddChar(
            GameData.Instance.dataKeeper.Crystal,
            ",",
            999999
        );
    }

    /// <summary>
    /// Opens the settings popup and broadcasts NOTI_HIDE_TOOL_TIP so any open tooltip closes.
    /// </summary>
    public void Setting_OnClick()
    {
        SingletonLayer<UISettingController>.GetInstance().Show(LAYER_TYPE.POPUP);

        OutGameSound.Instance.PlaySoundClickButton();
        EventDispatcher.Instance.PostEvent(EventID.NOTI_HIDE_TOOL_TIP);
    }

    /// <summary>
    /// Makes the header background opaque while keeping its colour, shows only the quest group, and
    /// returns early if imgHeader or g_tabs_quest is missing.
    /// </summary>
    private void SetHeaderForQuest()
    {
        if (imgHeader == null || g_tabs_quest == null)
        {
            return;
        }

        imgHeader.color = new Color(imgHeader.color.r, imgHeader.color.g, imgHeader.color.b, 1f);

        g_tabs_quest.SetActive(true);
        g_tab_level_map.SetActive(false);

        g_tab_shop.SetActive(false);
    }

    /// <summary>
    /// Besides showing only the level map group, this swaps the avatar for the back button and
    /// hides BuffControl.
    /// </summary>
    private void SetHeaderForLevelMap()
    {
        if (imgHeader == null || g_tabs_quest == null)
        {
            return;
        }
        imgHeader.color = new Color(imgHeader.color.r, imgHeader.color.g, imgHeader.color.b, 1f);

        g_tabs_quest.SetActive(false);
        g_tab_level_map.SetActive(true);

        g_tab_shop.SetActive(false);

        btnBack.transform.parent.gameObject.SetActive(true);
        img_ava.gameObject.SetActive(false);
        BuffControl.SetActive(false);
    }

    /// <summary>
    /// Makes the header opaque and shows only the shop group.
    /// </summary>
    private void SetHeaderShop()
    {
        if (imgHeader == null || g_tabs_quest == null)
        {
            return;
        }

        imgHeader.color = new Color(imgHeader.color.r, imgHeader.color.g, imgHeader.color.b, 1f);

        g_tabs_quest.SetActive(false);
        g_tab_level_map.SetActive(false);

        g_tab_shop.SetActive(true);
    }

    /// <summary>
    /// Alpha 0 hides the header background while its colour is kept. This state is the reverse of
    /// the level map header: avatar visible, back button hidden.
    /// </summary>
    public void SetHeaderDefault()
    {
        if (imgHeader == null || g_tabs_quest == null)
        {
            return;
        }

        imgHeader.color = new Color(imgHeader.color.r, imgHeader.color.g, imgHeader.color.b, 0f);

        g_tabs_quest.SetActive(false);
        g_tab_level_map.SetActive(false);

        g_tab_shop.SetActive(false);

        if (BuffControl != null)
        {
            BuffControl.SetActive(false);
        }

        img_ava.gameObject.SetActive(true);
        btnBack.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies to every tab of the given type. Setting notActive makes SetTabInActive keep the icon
    /// dimmed. Child 3 (the lock overlay) is shown and the Button component is disabled. Presses on
    /// the disabled tab are routed to ShowToolTipLockTab instead.
    /// </summary>
    public void LockTab(TAB_TYPE tab)
    {
        foreach (var but in listTabs)
        {
            ButtonPressed buttonPressed = but.GetComponent<ButtonPressed>();
            if (buttonPressed.tabType == tab)
            {
                buttonPressed.notActive = true;
                buttonPressed.transform.GetChild(3).gameObject.SetActive(true);
                buttonPressed
                    .transform.GetChild(0)
                    .GetComponent<Image>()
                    .color = new Color(1f, 1f, 1f, 0.3f);
                but.GetComponent<Button>().enabled = false;
                buttonPressed.SetEventButtonDisable(ShowToolTipLockTab);
            }
        }
    }

    /// <summary>
    /// The null checks let this run on partially set-up lists. The lock overlay is hidden only when
    /// the tab has at least four children.
    /// </summary>
    public void UnlockTab(TAB_TYPE tab)
    {
        foreach (var but in listTabs)
        {
            if (but != null)
            {
                ButtonPressed buttonPressed = but.GetComponent<ButtonPressed>();
                if (buttonPressed != null)
                {
                    if (buttonPressed.tabType == tab)
                    {
                        buttonPressed.notActive = false;
                        buttonPressed
                            .transform.GetChild(0)
                            .GetComponent<Image>()
                            .color = new Color(1f, 1f, 1f, 1f);
                        but.GetComponent<Button>().enabled = true;
                        if (buttonPressed.transform.childCount >= 4)
                        {
                            buttonPressed.transform.GetChild(3).gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the world position of the first tab of that type, or the zero vector when none
    /// matches.
    /// </summary>
    private Vector3 GetPosTab(TAB_TYPE tab)
    {
        foreach (var but in listTabs)
        {
            ButtonPressed buttonPressed = but.GetComponent<ButtonPressed>();
            if (buttonPressed.tabType == tab)
            {
                return buttonPressed.transform.position;
            }
        }
        return new Vector3();
    }

    /// <summary>
    /// Reuses the single tooltip object and sets it to hide itself, hide on an outside touch, and
    /// hide after a delay of 2. It is shown 2 world units above the tab. TAB_PLAY has no case, so
    /// the tooltip keeps whatever content it last had.
    /// </summary>
    private void ShowToolTipLockTab(TAB_TYPE type)
    {
        if (toolTip == null)
        {
            toolTip = Instantiate(prefabToolTip, transform);
        }
        else
        {
            toolTip.SetActive(true);
        }
        Tooltip tool_tip = toolTip.GetComponent<Tooltip>();
        tool_tip.SetHideSelf();
        tool_tip.SetHideTouchOut();
        tool_tip.SetDelayHide(2);
        Vector3 pos = GetPosTab(type);
        tool_tip.Show(new Vector3(pos.x, pos.y + 2, 0));
        switch (type)
        {
            case TAB_TYPE.TAB_SHOP:
                tool_tip.SetContent(
                    GetToolTipContentProgression(
                        UNLOCK_PROGRESS.UNLOCK_SHOP,
                        tool_tip.TextContent
                    )
                );
                break;
            case TAB_TYPE.TAB_UPGRADE:
                tool_tip.SetContent(
                    GetToolTipContentProgression(
                        UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP,
                        tool_tip.TextContent
                    )
                );
                break;
            case TAB_TYPE.TAB_GACHA:
                tool_tip.SetContent(
                    GetToolTipContentProgression(
                        UNLOCK_PROGRESS.UNLOCK_GACHA,
                        tool_tip.TextContent
                    )
                );
                break;
            case TAB_TYPE.TAB_QUEST:
                tool_tip.SetContent(
                    GetToolTipContentProgression(
                        UNLOCK_PROGRESS.UNLOCK_QUEST,
                        tool_tip.TextContent
                    )
                );
                break;
        }
    }

    /// <summary>
    /// The id argument is ignored. Once endless mode is unlocked, no tooltip is shown. Otherwise it
    /// appears 1.5 world units below child 1 of the level map header.
    /// </summary>
    void ShowToolTipLockEndless(int id)
    {
        if(CheckLiveTime.Instance.IsUnlockProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS)){
            return;
        }
        if (toolTip == null)
        {
            toolTip = Instantiate(prefabToolTip, transform);
        }
        else
        {
            toolTip.SetActive(true);
        }
        Tooltip tool_tip = toolTip.GetComponent<Tooltip>();
        tool_tip.SetHideSelf();
        tool_tip.SetHideTouchOut();
        tool_tip.SetDelayHide(2);
        tool_tip.SetContent(
            GetToolTipContentProgression(
                UNLOCK_PROGRESS.UNLOCK_ENDLESS,
                tool_tip.TextContent
            )
        );
        Vector3 pos = g_tab_level_map.transform.GetChild(1).position;
        tool_tip.Show(new Vector3(pos.x, pos.y - 1.5f, 0));
    }

    public void SetViewLevelMap()
    {
        SetHeaderForLevelMap();
    }

    /// <summary>
    /// Leaves the level map for home by switching mode to HOME and reopening UIHomeController.
    /// curTab is left as it was. The exit is reported to both analytics collectors.
    /// </summary>
    public void BackMenu_OnClick()
    {
        btnBack.transform.parent.gameObject.SetActive(false);
        img_ava.gameObject.SetActive(true);
        SetHeaderDefault();
        BuffControl.SetActive(true);
        UIPlayerInfor.Instance.CurModePlay = MODE_PLAY.HOME;
        LayerManager.CreateLayer<UIHomeController>().Show(LAYER_TYPE.BELOW_NAVIGATOR);

        AnalyticDataCollector.Instance.ExitMap();
        AnalyticsManager.Instance.ExitMap();
        EventDispatcher.Instance.PostEvent(EventID.NOTI_HIDE_TOOL_TIP);
    }

    /// <summary>
    /// The play tab is reselected unless it is already current. isFromInGame forces the
    /// reselection. Only the tab visuals change here: SwitchTab_OnClick is not called, so the
    /// analytics tab fields are not touched. The level map header, mode and TabPlayMode layer are
    /// then set up every time.
    /// </summary>
    public void SwitchToPlay(MODE_PLAY mode, bool isFromInGame = false)
    {
        if (UIPlayerInfor.Instance.curTab != TAB_TYPE.TAB_PLAY || isFromInGame)
        {
            for (int i = 0; i < listTabs.Count; i++)
            {
                var btn = listTabs[i];
                ButtonPressed btnPresssed = listTabs[i].GetComponent<ButtonPressed>();
                if (btnPresssed.tabType.Equals(TAB_TYPE.TAB_PLAY))
                {
                    UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_PLAY;
                    ShowTabSelected(btn);
                    break;
                }
            }
        }

        SetViewLevelMap();
        UIPlayerInfor.Instance.CurModePlay = mode;
        LayerManager.CreateLayer<TabPlayMode>().Show(LAYER_TYPE.BELOW_NAVIGATOR);
        EventDispatcher.Instance.PostEvent(EventID.NOTI_HIDE_TOOL_TIP);
    }

    /// <summary>
    /// Static so other screens can build lock messages. The localized "txt_tut_unlock_at" template,
    /// looked up with the given Text, is filled with the feature's localized name as argument 0 and
    /// its configured unlock level as argument 1. An unlisted progress value returns an empty
    /// string.
    /// </summary>
    public static string GetToolTipContentProgression(UNLOCK_PROGRESS unlock_pro, Text text)
    {
        string tool_tip = string.Empty;
        switch (unlock_pro)
        {
            case UNLOCK_PROGRESS.UNLOCK_SHOP:
                tool_tip = string.Format(
                    UILocalization.Instance.GetLocalizedValue("txt_tut_unlock_at", text),
                    UILocalization.Instance.GetLocalizedValue("txt_tab_shop"),
                    UIConfig.Instance
                        .GetUnlockConfig()
                        .GetLevelUnlockProgress(UNLOCK_PROGRESS.UNLOCK_SHOP)
                );
                break;
            case UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP:
                tool_tip = string.Format(
                    UILocalization.Instance.GetLocalizedValue("txt_tut_unlock_at", text),
                    UILocalization.Instance.GetLocalizedValue("txt_tab_upgrade"),
                    UIConfig.Instance
                        .GetUnlockConfig()
                        .GetLevelUnlockProgress(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP)
                );
                break;
            case UNLOCK_PROGRESS.UNLOCK_GACHA:
                tool_tip = string.Format(
                    UILocalization.Instance.GetLocalizedValue("txt_tut_unlock_at", text),
                    UILocalization.Instance.GetLocalizedValue("txt_tab_gacha"),
                    UIConfig.Instance
                        .GetUnlockConfig()
                        .GetLevelUnlockProgress(UNLOCK_PROGRESS.UNLOCK_GACHA)
                );
                break;
            case UNLOCK_PROGRESS.UNLOCK_QUEST:
                tool_tip = string.Format(
                    UILocalization.Instance.GetLocalizedValue("txt_tut_unlock_at", text),
                    UILocalization.Instance.GetLocalizedValue("txt_tab_quest"),
                    UIConfig.Instance
                        .GetUnlockConfig()
                        .GetLevelUnlockProgress(UNLOCK_PROGRESS.UNLOCK_QUEST)
                );
                break;
            case UNLOCK_PROGRESS.UNLOCK_ENDLESS:
                tool_tip = string.Format(
                    UILocalization.Instance.GetLocalizedValue("txt_tut_unlock_at", text),
                    UILocalization.Instance.GetLocalizedValue("lb_title_endless"),
                    UIConfig.Instance
                        .GetUnlockConfig()
                        .GetLevelUnlockProgress(UNLOCK_PROGRESS.UNLOCK_ENDLESS)
                );
                break;
        }
        return tool_tip;
    }
}
