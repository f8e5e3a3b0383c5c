/*
 * Runs a loot-box screen where the player picks one of three boxes (classic, tempest, proximo) by
 * swiping or with arrows, then opens one or five boxes using free supply credits, a rewarded
 * video, or crystals. UpdateUI reads the stored counters and sets the shared flags and button
 * states, and SelectBox_OnClick reapplies those flags to whichever box is chosen. Every open
 * follows the same order: roll items with GenItemLootBox, grant them with AddReward, refresh with
 * UpdateUI, then show a result popup. Rolls draw from a shuffled rarity pool that Start builds, so
 * Start must run before any box is opened.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.Events;

public class LootBoxController : SingletonLayer<LootBoxController>
{
    /// <summary>
    /// Cooldown before another rewarded ad is offered. It is compared against
    /// GetLastTimeWatchAdsGacha, and the countdown converts the difference with hours * 60 * 60.
    /// </summary>
    public static float timeResetFreeBox = 6f; //(gio)
    [SerializeField]
    Button btnOpen1Box, btnOpen5Box, btnWatchAds, btnNextBox, btnPreBox;
    [SerializeField]
    Text txt_box_name, txt_title_free_time, txt_remain_free_time, txt_1_free_box, txt_5_free_box;
    [SerializeField]
    Sprite spTempestShip, spProximoShip, spAsk;
    [SerializeField]
    Image imgEpicFocus;
    [SerializeField]
    GameObject popupDetail, listViewBox, leftBox, midBox, rightBox, g_buy1Box, g_buy5Box;
    [SerializeField]
    ScrollSnapRect swipeBox;

    /// <summary>
    /// Box currently on screen. It decides whether free credits and ads apply, which only happens
    /// for CLASSIC_BOX, and what an epic roll becomes.
    /// </summary>
    BOX_TYPE curBoxType;

    /// <summary>
    /// Page index of the selected box: 0 classic, 1 tempest, 2 proximo. It also indexes the swipe
    /// pages and the children of listViewBox, so all three orders must match.
    /// </summary>
    int curIdBox;
    /// <summary>
    /// Handle to the running countdown, kept so UpdateUI can stop the old one before starting
    /// another and avoid two loops writing the timer label.
    /// </summary>
    Coroutine corCondown;
    /// <summary>
    /// Scratch list that each GenItemLootBox call clears and refills with the latest roll.
    /// </summary>
    List<UIReward> listRewardBox;
    /// <summary>
    /// Crystal prices for one box and for five. They are cast to int only when reported to
    /// analytics.
    /// </summary>
    float reqCrystalOpen1Box = 5;
    float reqCrystalOpen5Box = 22;
    /// <summary>
    /// Set by UpdateUI from the stored credit count. SelectBox_OnClick and Open1Box_OnClick read it
    /// later without querying the data again.
    /// </summary>
    bool isFree;
    bool isWatchAds;
    /// <summary>
    /// Becomes true at the end of Start. In Unity, OnEnable runs before Start on the first
    /// activation, so this skips OnEnable's refresh until Start has done its own.
    /// </summary>
    bool isContentLoaded;
    /// <summary>
    /// The arrow buttons change boxes only while this is true. In this class it is only ever set to
    /// true, in Start.
    /// </summary>
    bool canChangeShip;

    /// <summary>
    /// Written by SetFree, and reset to false at the top of every UpdateUI.
    /// </summary>
    bool canOpen1FreeBox;
    bool canOpen5FreeBox;
    /// <summary>
    /// True when the crystal balance read in the last UpdateUI is below the matching price.
    /// </summary>
    bool notEnought1Box;
    bool notEnought5Box;
    /// <summary>
    /// Rarity pool of 100 slots filled by MixArrTypeBox. Each roll picks one slot at random.
    /// </summary>
    ITEM_TYPE[] arrItemType;
    #region
    public static LootBoxController Instance
    {
        get
        {
            return SingletonLayer<LootBoxController>.instance;
        }
    }

    public bool IsFree { get => isFree; }
    public bool CanOpen1FreeBox { get => canOpen1FreeBox; }
    public bool CanOpen5FreeBox { get => canOpen5FreeBox; }
    #endregion

    /// <summary>
    /// Stores this component as the singleton after the base setup has run.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    /// <summary>
    /// The order matters here. The reward list and the default box come first, then the pool is
    /// built, then UpdateUI sets the flags, and only then does SelectBox_OnClick(0) apply those
    /// flags and animate the first box.
    /// </summary>
    void Start()
    {
        listRewardBox = new List<UIReward>();
        curBoxType = BOX_TYPE.CLASSIC_BOX;
        MixArrTypeBox();
        UpdateUI();
        swipeBox.SetContent();
        // Swipes go through the same selection path as the arrow buttons.
        swipeBox.CallBackSwipe = SelectBox_OnClick;
        SelectBox_OnClick(0);
        isContentLoaded = true;
        canChangeShip = true;
        if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_GACHA))
        {
            TutorialUnlock.Instance.EndTutUnlockGacha();
        }
        
    }
   
    /// <summary>
    /// Each time the screen is shown it refreshes the state and subscribes to language changes. The
    /// subscription and the analytics enter call are paired with matching calls in OnDisable.
    /// </summary>
    void OnEnable()
    {
        if (CheckLiveTime.Instance.IsWatchAdsGacha())
        {
            GameData.Instance.dataKeeper.SetViewedNotiAdsSupplyBox();
            CheckLiveTime.Instance.ShowNotiWatchAdsGacha();
        }

        if(isContentLoaded)
        {
            UpdateUI();
        }
        EventDispatcher.Instance.RegisterListener(EventID.CHANGE_LANG, UpdateLocalization);
        AnalyticDataCollector.Instance.EnterGacha();
        AnalyticsManager.Instance.GachaEnter();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventDispatcher.Instance.RemoveListener(EventID.CHANGE_LANG, UpdateLocalization);

        AnalyticDataCollector.Instance.ExitGacha();
        AnalyticsManager.Instance.GachaExit(AnalyticDataCollector.Instance.GetTabDirectpoint(AnalyticDataCollector.Instance.nextTab));
    }

    /// <summary>
    /// Re-selects the current box, because SelectBox_OnClick is where the localized box name is
    /// written.
    /// </summary>
    void UpdateLocalization(object obj)
    {
        SelectBox_OnClick(curIdBox);
    }

    /// <summary>
    /// Escape closes the detail popup if it is open, and otherwise returns to the play tab.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored while any of these popups is in the scene. They are found by their
            // instantiated names with the "(Clone)" suffix.
            if (GameObject.Find("Tab_Setting(Clone)") == null && GameObject.Find("PopupAnnouncement(Clone)") == null
                && GameObject.Find("PopupUserInfor(Clone)") == null && GameObject.Find("PopupOpenBox(Clone)") == null
                && GameObject.Find("PopupOpen5Boxes(Clone)") == null)
            {
                if (popupDetail.activeSelf)
                {
                    popupDetail.SetActive(false);
                }
                else
                {
                    UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_PLAY);
                }
            }
        }
    }

    /// <summary>
    /// Picks one of three states: free credits, ad available, or buy with crystals. It sets the
    /// flags and buttons to match, then recomputes whether each price is affordable.
    /// </summary>
    void UpdateUI()
    {
        if (Static.isFreeClassicSupplyBoxFromNoti)
        {
            Static.isFreeClassicSupplyBoxFromNoti = false;
        }
        // Both flags are cleared first, so every path that does not call SetFree leaves them
        // false.
        canOpen1FreeBox = false;
        canOpen5FreeBox = false;
        // At least one stored supply credit means the boxes are free. Only the classic box shows
        // the free labels.
        if (GameData.Instance.dataKeeper.GetNumberSupplyBox() > 0)
        { // Neu free 
            isFree = true;
            isWatchAds = false;
            if (curBoxType.Equals(BOX_TYPE.CLASSIC_BOX))
            {
                SetFree();
            }
            else
            {
                SetNotFree();
            }
            btnWatchAds.gameObject.SetActive(false);
            btnOpen1Box.gameObject.SetActive(true);
            txt_title_free_time.gameObject.SetActive(false);
            txt_remain_free_time.gameObject.SetActive(false);
        }
        else if (CheckLiveTime.Instance.IsWatchAdsGacha() && AdsManager.Instance.VideoAdsReady())
        {
            //=0:nếu vẫn còn time thì xem quảng cáo k thì mở lootbox thường 
            isFree = false;
            isWatchAds = true;
            txt_title_free_time.gameObject.SetActive(false);
            txt_remain_free_time.gameObject.SetActive(false);
            SetNotFree();

            // Only the classic box can be opened by watching an ad. The other boxes keep the buy
            // button even while a video is ready.
            if (curBoxType.Equals(BOX_TYPE.CLASSIC_BOX))
            {
                AnalyticsManager.Instance.ShowAdsGacha();
                btnWatchAds.gameObject.SetActive(true);
                btnOpen1Box.gameObject.SetActive(false);
            }
            else
            {
                btnWatchAds.gameObject.SetActive(false);
                btnOpen1Box.gameObject.SetActive(true);
            }
        }
        else
        { // Ko Free, ko xem Ads -> mua box
            isFree = false;
            isWatchAds = false;
            btnWatchAds.gameObject.SetActive(false);
            btnOpen1Box.gameObject.SetActive(true);
            SetNotFree();
            // Time left before the next ad. For example, a stored value of 4.5 gives 6 - 4.5 =
            // 1.5, which is above 0, so the countdown labels appear and the coroutine starts.
            float hoursLeft = timeResetFreeBox - GameData.Instance.dataKeeper.GetLastTimeWatchAdsGacha();
            if (hoursLeft > 0)
            {
                txt_title_free_time.gameObject.SetActive(true);
                txt_remain_free_time.gameObject.SetActive(true);
                if (corCondown != null)
                {
                    StopCoroutine(corCondown);
                }
                // Unity cannot start a coroutine on an inactive object, so the countdown is only
                // started while this screen is active.
                if (gameObject.activeSelf)
                {
                    corCondown = StartCoroutine(StartCountTimeAds());
                }
            }
            else
            {
                txt_title_free_time.gameObject.SetActive(false);
                txt_remain_free_time.gameObject.SetActive(false);
            }

        }

        // The open handlers read these flags instead of the balance, which is why each open calls
        // UpdateUI after changing crystals.
        float crystal = GameData.Instance.dataKeeper.Crystal;
        if (crystal >= reqCrystalOpen1Box)
        {
            notEnought1Box = false;
        }
        else
        {
            notEnought1Box = true;
        }

        if (crystal >= reqCrystalOpen5Box)
        {
            notEnought5Box = false;
        }
        else
        {
            notEnought5Box = true;
        }
    }

    /// <summary>
    /// Updates the remaining-time label once per second. For example, 1.5 hours becomes 5400
    /// seconds for FormatTime. At zero or below it calls UpdateUI once and ends. A value above
    /// timeResetFreeBox leaves the label unchanged and keeps looping.
    /// </summary>
    IEnumerator StartCountTimeAds()
    {
        bool isFinish = false;
        do
        {
            float hours = timeResetFreeBox - GameData.Instance.dataKeeper.GetLastTimeWatchAdsGacha();
            if (hours <= timeResetFreeBox && hours > 0)
            {
                txt_remain_free_time.text = Static.FormatTime((int)(hours * 60 * 60));
            }
            else if (hours <= 0)
            {
                isFinish = true;
                UpdateUI();
            }
            yield return new WaitForSeconds(1f);
        } while (!isFinish);


    }

    /// <summary>
    /// Rolls three items per box, so sumBox 5 gives 15 rolls. Each roll picks a random pool slot,
    /// which gives odds of 15% epic, 50% common and 35% rare. At most two epics are kept per call.
    /// Epics on the tempest or proximo box become one piece of that ship. Every item is a new
    /// UIReward copy, so setting itemType does not touch the config entries.
    /// </summary>
    public void GenItemLootBox(int sumBox)
    {
        listRewardBox.Clear();
        bool isEpic;
        bool isRare;
        bool isCommon;
        int countEpic = 0;
        for (int i = 0; i < 3 * sumBox; i++)
        {
            isEpic = false;
            isRare = false;
            isCommon = false;
            int indexRandomList = UnityEngine.Random.Range(0, arrItemType.Length);
            ITEM_TYPE itemType = arrItemType[indexRandomList];
            // This empty list is always replaced in one of the cases, because MixArrTypeBox fills
            // all 100 slots with these three rarities.
            List<UIReward> lootBoxItemList = new List<UIReward>();
            switch (itemType)
            {
                case ITEM_TYPE.COMMON:
                    lootBoxItemList = UIConfig.Instance.GetLootBoxConfig().GetLootBoxCommon();
                    isCommon = true;
                    break;
                case ITEM_TYPE.RARE:
                    lootBoxItemList = UIConfig.Instance.GetLootBoxConfig().GetLootBoxRare();
                    isRare = true;
                    break;
                case ITEM_TYPE.EPIC:
                    isEpic = true;
                    countEpic++;
                    // The third epic rolled in a call and every one after it is downgraded to a
                    // common item. For example, five boxes can yield at most 2 epics out of 15
                    // items.
                    if (countEpic > 2)
                    {
                        lootBoxItemList = UIConfig.Instance.GetLootBoxConfig().GetLootBoxCommon();
                        isEpic = false;
                        isCommon = true;
                    }
                    else
                    {
                        lootBoxItemList = UIConfig.Instance.GetLootBoxConfig().GetLootBoxEpic();
                    }
                    break;
            }
            if (isEpic)
            {
                if (curBoxType.Equals(BOX_TYPE.PROXIMO_BOX))
                {
                    UIReward itemProximoSkin = new UIReward(ITEM_NAME.PROXIMO_PIECES, 1);
                    itemProximoSkin.itemType = ITEM_TYPE.EPIC;
                    listRewardBox.Add(itemProximoSkin);
                }
                else if (curBoxType.Equals(BOX_TYPE.TEMPEST_BOX))
                {
                    UIReward itemTempestSkin = new UIReward(ITEM_NAME.TEMPEST_PIECES, 1);
                    itemTempestSkin.itemType = ITEM_TYPE.EPIC;
                    listRewardBox.Add(itemTempestSkin);
                }
                else
                {
                    // Picks a random entry from the rarity's config list. An empty list would give
                    // index 0 and throw.
                    UIReward uIReward = lootBoxItemList[UnityEngine.Random.Range(0, lootBoxItemList.Count)];
                    UIReward epicItem = new UIReward(uIReward.itemReward, uIReward.sumReward);
                    epicItem.itemType = ITEM_TYPE.EPIC;
                    listRewardBox.Add(epicItem);
                }
            }
            else
            {
                UIReward uIReward = lootBoxItemList[UnityEngine.Random.Range(0, lootBoxItemList.Count)];
                UIReward rolledItem = new UIReward(uIReward.itemReward, uIReward.sumReward);
                if (isRare)
                {
                    rolledItem.itemType = ITEM_TYPE.RARE;
                }
                else
                {
                    rolledItem.itemType = ITEM_TYPE.COMMON;
                }
                listRewardBox.Add(rolledItem);
            }
        }

        // Reports each item to analytics with a 1 in its rarity column. The amount is also passed
        // when the item is a small gold or small crystal reward.
        for (int j = 0; j < listRewardBox.Count; j++)
        {
            UIReward itemReward = listRewardBox[j];
            switch (itemReward.itemType)
            {
                case ITEM_TYPE.COMMON:
                    AnalyticDataCollector.Instance.GachaGetItem(1, 0, 0,
                        (itemReward.itemReward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT) ? (int)itemReward.sumReward : 0),
                        (itemReward.itemReward.Equals(ITEM_NAME.CRYSTAL_SMALL_AMOUNT) ? (int)itemReward.sumReward : 0));
                    break;
                case ITEM_TYPE.RARE:
                    AnalyticDataCollector.Instance.GachaGetItem(0, 1, 0,
                        (itemReward.itemReward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT) ? (int)itemReward.sumReward : 0),
                        (itemReward.itemReward.Equals(ITEM_NAME.CRYSTAL_SMALL_AMOUNT) ? (int)itemReward.sumReward : 0));
                    break;
                case ITEM_TYPE.EPIC:
                    AnalyticDataCollector.Instance.GachaGetItem(0, 0, 1,
                        (itemReward.itemReward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT) ? (int)itemReward.sumReward : 0),
                        (itemReward.itemReward.Equals(ITEM_NAME.CRYSTAL_SMALL_AMOUNT) ? (int)itemReward.sumReward : 0));
                    break;
            }
        }

    }

    /// <summary>
    /// Fills 15 epic, 50 common and 35 rare slots, then shuffles them by swapping. Swapping keeps
    /// these exact counts. The hard-coded 100 in the shuffle has to stay equal to the array length.
    /// </summary>
    void MixArrTypeBox() //Tra ve mang lon nhat 100 phan tu tong cong
    {
        int common = 50; //So luong vat pham thuoc gia tri Common
        int rare = 35; //So luong vat pham thuoc gia tri Rare
        int epic = 15; //So luong vat pham thuoc gia tri Epic
        arrItemType = new ITEM_TYPE[100]; 
        
        for (int i = 0; i < epic; i++)
        {
            arrItemType[i] = ITEM_TYPE.EPIC;
        }
        for (int i = epic; i < common + epic; i++)
        {
            arrItemType[i] = ITEM_TYPE.COMMON;
        }
        for (int i = common + epic; i < common + rare + epic; i++)
        {
            arrItemType[i] = ITEM_TYPE.RARE;
        }

        for (int i = 0; i < 2; i++) //Chay 2 lan de mang dc xao tron
        {
            for (int j = 0; j < arrItemType.Length; j++)
            {
                int indexRandom = UnityEngine.Random.Range(0, 100); // Số ngẫu nhiên từ 0 - 99 = arrItemType.Length
                ITEM_TYPE tempType = arrItemType[j];
                ITEM_TYPE otherType = arrItemType[indexRandom];
                arrItemType[indexRandom] = tempType;
                arrItemType[j] = otherType;
            }
        }
    }

    /// <summary>
    /// Maps id 0, 1 or 2 to a box, updates its sprite and localized name, and hides the arrow at
    /// either end. It then reapplies the button state from the flags last set by UpdateUI. An
    /// unknown id leaves the box unchanged but still runs the rest.
    /// </summary>
    public void SelectBox_OnClick(int id)
    {
        switch (id)
        {
            case 0:
                curBoxType = BOX_TYPE.CLASSIC_BOX;
                imgEpicFocus.sprite = spAsk;
                txt_box_name.text = UILocalization.Instance.GetLocalizedValue("txt_classic_box", txt_box_name);
                curIdBox = 0;
                break;
            case 2:
                curBoxType = BOX_TYPE.PROXIMO_BOX;
                imgEpicFocus.sprite = spProximoShip;
                txt_box_name.text = UILocalization.Instance.GetLocalizedValue("txt_proximo_box", txt_box_name);
                curIdBox = 2;
                break;
            case 1:
                curBoxType = BOX_TYPE.TEMPEST_BOX;
                imgEpicFocus.sprite = spTempestShip;
                txt_box_name.text = UILocalization.Instance.GetLocalizedValue("txt_tempest_box", txt_box_name);
                curIdBox = 1;
                break;
        }
        if (curIdBox <= 0)
        {
            btnPreBox.gameObject.SetActive(false);
        }
        else
        {
            btnPreBox.gameObject.SetActive(true);
        }

        if (curIdBox >= 2)
        {
            btnNextBox.gameObject.SetActive(false);
        }
        else
        {
            btnNextBox.gameObject.SetActive(true);
        }

        // The free state only unlocks the classic box. For the other boxes the price groups are
        // shown while the open button stays visible.
        if (isFree)
        {
            btnOpen1Box.gameObject.SetActive(true);
            btnWatchAds.gameObject.SetActive(false);
            if (curBoxType.Equals(BOX_TYPE.CLASSIC_BOX))
            {
                SetFree();

            }
            else
            {
                SetNotFree();
            }
        }
        else if (isWatchAds && curBoxType.Equals(BOX_TYPE.CLASSIC_BOX))
        {
            AnalyticsManager.Instance.ShowAdsGacha();
            btnWatchAds.gameObject.SetActive(true);
            btnOpen1Box.gameObject.SetActive(false);
            SetNotFree();
        }
        else
        {
            btnWatchAds.gameObject.SetActive(false);
            btnOpen1Box.gameObject.SetActive(true);
            SetNotFree();
        }
        ShowAniChangeBox(curIdBox);
        OutGameSound.Instance.PlaySoundClickButton();
    }

    /// <summary>
    /// Shows the price groups for both buttons. It leaves canOpen1FreeBox and canOpen5FreeBox as
    /// they are, relying on UpdateUI having cleared them.
    /// </summary>
    void SetNotFree()
    {
        txt_1_free_box.gameObject.SetActive(false);
        g_buy1Box.SetActive(true);
        txt_5_free_box.gameObject.SetActive(false);
        g_buy5Box.SetActive(true);
    }

    /// <summary>
    /// For example, 3 stored credits make one box free while five still cost crystals, and 7
    /// credits make both free. The last branch only runs when the count is 0 or below, which can
    /// happen when SelectBox_OnClick calls this using an isFree value set earlier.
    /// </summary>
    void SetFree()
    {
        int lastFreeBox = GameData.Instance.dataKeeper.GetNumberSupplyBox();
        if (lastFreeBox < 5)
        {
            canOpen1FreeBox = true;
            canOpen5FreeBox = false;
            txt_1_free_box.gameObject.SetActive(true);
            g_buy1Box.SetActive(false);
            txt_5_free_box.gameObject.SetActive(false);
            g_buy5Box.SetActive(true);
        }
        else if (lastFreeBox > 0 && lastFreeBox >= 5)
        {
            canOpen1FreeBox = true;
            canOpen5FreeBox = true;
            txt_1_free_box.gameObject.SetActive(true);
            g_buy1Box.SetActive(false);
            txt_5_free_box.gameObject.SetActive(true);
            g_buy5Box.SetActive(false);
        }
        else
        {
            canOpen1FreeBox = false;
            canOpen5FreeBox = false;
        }
    }

    /// <summary>
    /// Scrolls to the box's page and tweens it to 1.3 scale over 0.2 seconds, while every other
    /// child of listViewBox shrinks to 0.8.
    /// </summary>
    void ShowAniChangeBox(int idBox)
    {
        float timeAnim = 0.2f;
        swipeBox.LerpToPage(idBox);
        for (int i = 0; i < listViewBox.transform.childCount; i++)
        {
            if (i == idBox)
            {
                listViewBox.transform.GetChild(i).DOScale(new Vector3(1.3f, 1.3f, 1), timeAnim);
            }
            else
            {
                listViewBox.transform.GetChild(i).DOScale(new Vector3(0.8f, 0.8f, 0.8f), timeAnim);
            }
        }
    }

    /// <summary>
    /// At the last box, or while changes are blocked, only the click sound plays. SelectBox_OnClick
    /// plays the sound itself on a valid move.
    /// </summary>
    public void NextBox_OnClick()
    {
        if (curIdBox < 2 && canChangeShip)
        {
            curIdBox++;
            SelectBox_OnClick(curIdBox);
        }
        else
        {
            OutGameSound.Instance.PlaySoundClickButton();
        }
    }

    public void PreBox_OnClick()
    {
        if (curIdBox > 0 && canChangeShip)
        {
            curIdBox--;
            SelectBox_OnClick(curIdBox);
        }
        else
        {
            OutGameSound.Instance.PlaySoundClickButton();
        }
    }

    /// <summary>
    /// Opens the detail popup only if it is not already shown. Unlike closing it, no click sound
    /// plays.
    /// </summary>
    public void ShowDetail_OnClick()
    {
        if (!popupDetail.activeSelf)
            popupDetail.SetActive(true);
    }

    public void CloseDetail_OnClick()
    {
        popupDetail.SetActive(false);
        OutGameSound.Instance.PlaySoundClickButton();
    }

    /// <summary>
    /// A watched video grants one supply credit and records the watch time. UpdateUI then lands in
    /// the free branch because credits are above 0, which overrides the button toggles set just
    /// before it. A failed video hides the ad button and lets UpdateUI decide again.
    /// </summary>
    public void OpenBoxWatchAds_OnClick()
    {
        AnalyticsManager.Instance.ShowAdsGachaClick();
        OutGameSound.Instance.PlaySoundClickButton();
        AdsManager.Instance.ShowRewardVideoAds(result =>
        {
            if (result)
            {
                GameData.Instance.dataKeeper.SetNotViewedNotiAdsSupplyBox();
                btnOpen1Box.gameObject.SetActive(false);
                btnWatchAds.gameObject.SetActive(true);
                txt_title_free_time.gameObject.SetActive(false);
                txt_remain_free_time.gameObject.SetActive(false);
                GameData.Instance.dataKeeper.AddFreeSupplyBox(1);
                GameData.Instance.dataKeeper.SetTimeWatchAdsGacha();
                UpdateUI();
                AnalyticsManager.Instance.ShowAdsGachaClickComplete();
            }
            else
            {
                btnWatchAds.gameObject.SetActive(false);
                UpdateUI();
            }
        });
    }

    /// <summary>
    /// A free open spends one credit before rolling, while a paid open deducts crystals instead.
    /// UpdateUI runs before the popup appears. The popup's "open another" action calls this method
    /// again, so free versus paid is chosen again from the refreshed flags.
    /// </summary>
    public void Open1Box_OnClick()
    {
        if (isFree && curBoxType.Equals(BOX_TYPE.CLASSIC_BOX))
        {
            GameData.Instance.dataKeeper.AddFreeSupplyBox(-1);
            GenItemLootBox(1);
            AddReward();
            UpdateUI();
            PopupOpenBox popup = LayerManager.CreateLayer<PopupOpenBox>();
            popup.Show(LAYER_TYPE.POPUP);
            popup.SetContentOpenBox(listRewardBox, curBoxType);
            popup.SetActOpenAnother(Open1Box_OnClick);
        }
        else
        {
            if (!notEnought1Box)
            {
                UIPlayerInfor.Instance.AddCrystal(-reqCrystalOpen1Box);
                AnalyticDataCollector.Instance.OpenlootBox((int)reqCrystalOpen1Box, 1, true, false);
                GenItemLootBox(1);
                AddReward();
                UpdateUI();
                PopupOpenBox popup = LayerManager.CreateLayer<PopupOpenBox>();
                popup.Show(LAYER_TYPE.POPUP);
                popup.SetContentOpenBox(listRewardBox, curBoxType);
                popup.SetActOpenAnother(Open1Box_OnClick);
            }
            else
            {
                // The popup's button opens the crystal shop on its first tab and switches to the
                // shop tab.
                var popupNotEnoughCrystal = LayerManager.CreateLayer<PopupNotEnought>();
                popupNotEnoughCrystal.Show(LAYER_TYPE.POPUP);
                popupNotEnoughCrystal.SetTextContent("txt_tooltip_not_enought_crystal");
                popupNotEnoughCrystal.SetTextCenterButton("btn_gotoshop");
                popupNotEnoughCrystal.SetActionCenterButton(() =>
                {
                    var scr = LayerManager.CreateLayer<ShopCrystalSupplyController>();
                    scr.TabId = 0;
                    UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_SHOP);
                });
            }
        }
        OutGameSound.Instance.PlaySoundClickButton();
    }

    /// <summary>
    /// Grants every rolled item. For items that have a buff config, the amount is multiplied by its
    /// leftHour; for example, 2 with leftHour 3 gives 6. Both values are truncated to int.
    /// </summary>
    void AddReward()
    {
        for (int i = 0; i < listRewardBox.Count; i++)
        {
            UIReward uIReward = listRewardBox[i];
            int sumReward = (int)listRewardBox[i].sumReward;
            if (UIConfig.Instance.GetBuffConfig().GetConfig(listRewardBox[i].itemReward) != null)
            {
                sumReward = (int)UIConfig.Instance.GetBuffConfig().GetConfig(listRewardBox[i].itemReward).leftHour * sumReward;
            }
            UIPlayerInfor.Instance.AddReward(listRewardBox[i].itemReward, sumReward);
        }
    }

    /// <summary>
    /// The paid path runs when five free opens are not available or the box is not classic. The
    /// free path is used only for the classic box with at least five credits, and spends those five
    /// credits after granting the rewards.
    /// </summary>
    public void Open5Box_OnClick()
    {
        if (!canOpen5FreeBox || !curBoxType.Equals(BOX_TYPE.CLASSIC_BOX))
        {
            if (!notEnought5Box)
            {
                List<UIReward> lstItem = new List<UIReward>();
                UIPlayerInfor.Instance.AddCrystal(-reqCrystalOpen5Box);
                AnalyticDataCollector.Instance.OpenlootBox((int)reqCrystalOpen5Box, 5, true, false);
                GenItemLootBox(5);
                // Copies the roll into a new list so the popup keeps its items even after a later
                // GenItemLootBox clears listRewardBox.
                lstItem.AddRange(listRewardBox);
                AddReward();
                UpdateUI();

                PopupOpen5Box popup = LayerManager.CreateLayer<PopupOpen5Box>();
                popup.Show(LAYER_TYPE.POPUP);
                popup.SetContentOpenBox(lstItem, curBoxType);
                popup.SetActOpen1Another(Open1Box_OnClick);
                popup.SetActOpen5Another(Open5Box_OnClick);
            }
            else
            {
                var popupNotEnoughCrystal = LayerManager.CreateLayer<PopupNotEnought>();
                popupNotEnoughCrystal.Show(LAYER_TYPE.POPUP);
                popupNotEnoughCrystal.SetTextContent("txt_tooltip_not_enought_crystal");
                popupNotEnoughCrystal.SetTextCenterButton("btn_gotoshop");
                popupNotEnoughCrystal.SetActionCenterButton(() =>
                {
                    var scr = LayerManager.CreateLayer<ShopCrystalSupplyController>();
                    scr.TabId = 0;
                    UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_SHOP);
                });
            }
        }
        else
        {
            List<UIReward> lstItem = new List<UIReward>();
            AnalyticDataCollector.Instance.OpenlootBox((int)reqCrystalOpen5Box, 5, true, false);
            GenItemLootBox(5);
            lstItem.AddRange(listRewardBox);
            AddReward();
            GameData.Instance.dataKeeper.AddFreeSupplyBox(-5);
            UpdateUI();

            PopupOpen5Box popup = LayerManager.CreateLayer<PopupOpen5Box>();
            popup.Show(LAYER_TYPE.POPUP);
            popup.SetContentOpenBox(lstItem, curBoxType);
            popup.SetActOpen1Another(Open1Box_OnClick);
            popup.SetActOpen5Another(Open5Box_OnClick);
        }
        OutGameSound.Instance.PlaySoundClickButton();
    }
}
