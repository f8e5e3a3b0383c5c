/*
 * Runs the shop screen, which has two tabs. One tab sells real-money packs (crystal bundles and
 * offer packs) through the Purchaser store wrapper. The other is a supply shop that refreshes on a
 * timer and is paid with gold, crystals or a rewarded video. Start registers the purchase
 * callbacks, loads supply stock through SupplyKeeper, wires the tab buttons, draws everything and
 * starts a coroutine that refreshes stock, the countdown and the subscription card every second. A
 * pack click stores the pack in mItemCrystalsPacksDataSelect, and OnPurchaseSuccess later grants
 * that stored pack's rewards. Supply clicks work the same way through mIndexItemSupplySelect,
 * which is parsed from the row names that UpdateUI writes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Events;

/// <summary>
/// Singleton screen controller; other code reaches it through the SingletonLayer instance.
/// </summary>
public class ShopCrystalSupplyController : SingletonLayer<ShopCrystalSupplyController>
{
    #region static vars

    /// <summary>
    /// Tab to show when the shop opens: 0 is the crystal-pack tab and any other value is the supply
    /// tab, as SetActiveTab branches. It is static so TabId can set it before the screen is
    /// enabled, and OnDisable resets it to 0.
    /// </summary>
    public static int mTypeTabShop = 0;

    #endregion
    /// <summary>
    /// Cached in Start and read by every supply method; its mListItemSupplyProperties list is the
    /// stock that the rows mirror by index.
    /// </summary>
    private SupplyKeeper mSupplyKeeper; /*!< Supply shop keeper instance*/

    [SerializeField]
    public Transform mListViewSupply;  /*!< Supply shop list item*/
    [SerializeField]
    public Transform mListViewCrystalsPacks;  /*!< pack item list item*/
    [SerializeField]
    public Transform popupPurchases;  /*!< Container of the purchase popups*/

    public Transform mPopupConfirmSupplyItem;/*!< Popup confirm buy supply item*/
    /// <summary>
    /// The button at child 0 / child 1 of this popup is wired in Start to switch to the
    /// crystal-pack tab.
    /// </summary>
    public Transform mPopupConfirmSupplyItemDontEnoughMoney;/*!< Popup confirm supply item dont enough money*/
    public Transform mPopupConfirmCrystalItem;/*!< Popup crystal item to buy*/
    public Transform mPopupConfirmStarterPack;/*!< Popup crystal starter pack to buy*/
    public Transform mPopupConfirmReinforcementPack;/*!< Popup crystal Reinforcement pack to buy*/
    public Transform mPopupConfirmSubscriptionPack;/*!< Popup crystal Subscription pack to buy*/

    /// <summary>
    /// The rewards popups for Reinforcement and Subscription are only faded in here; their contents
    /// are not filled by this class.
    /// </summary>
    public Transform mPopupRewardsReceivedReinforcement;/*!< Popup rewads received Reinforcement*/
    public Transform mPopupRewardsReceivedSubscription;/*!< Popup rewads received Subscription*/
    /// <summary>
    /// Shared rewards popup: supply purchases and crystal bundle purchases both fill its child 0 /
    /// child 1 icon and amount before fading it in.
    /// </summary>
    public Transform mPopupRewardsReceivedSupplyShop;/*!< Popup Supply shop rewads received */
    public Transform mPopupRewardsReceivedStarter;/*!< Popup starter pack rewads received*/

    public Transform mPopupConfirmBravePack;/*! < New Pack >*/
    public Transform mPopupRewardsReceivedBravePack;/*! < New Pack >*/

    public Transform mPopupConfirmEvolveRareShipPack;
    public Transform mPopupRewardsReceivedEvolveRareShipPack;

    public Transform mPopupConfirmEvolveEpicShipPack;
    public Transform mPopupRewardsReceivedEvolveEpicShipPack;

    public Transform mPopupConfirmSurvivalKitPack;
    public Transform mPopupRewardsReceivedSurvivalKitPack;

    public Transform mPopupConfirmEnhancementPack;
    public Transform mPopupRewardsReceivedEnhancementPack;

    /// <summary>
    /// Instantiated once, lazily, under this transform by ButtonItemSupplyShopPressed; later
    /// presses reuse the instance stored in toolTip.
    /// </summary>
    public GameObject prefabToolTip;
    GameObject toolTip;

    #region private vars

    /// <summary>
    /// Index into mSupplyKeeper.mListItemSupplyProperties, parsed from the clicked row's name.
    /// ConfirmItemSupply and ConfirmItemSupplyAds read it later, so it must be set by a click
    /// before either confirm runs. Only the upper bound is checked before use.
    /// </summary>
    private int mIndexItemSupplySelect; /*!< The Supply Shop item index slected*/
    /// <summary>
    /// Set by ItemCrystalsPacksOnClick and left in place after buying, so the purchase callback can
    /// still read it. It is null before any pack click or after a click on an unhandled pack type,
    /// and in that case OnPurchaseSuccess grants nothing.
    /// </summary>
    private ItemCrystalsPacksData mItemCrystalsPacksDataSelect; /*!< Hold itemData of item that player pressed*/
    private double mTimeRemainResetSupplyShop; /*!< The time remain to refresh supply shop*/
    private double mTimeCheckActiveSubscription; /*!< The time remain to check supply shop*/

    private Button btnCrystalPack;
    private Button btnSupplyPack;
    /// <summary>
    /// Becomes true at the end of Start. Unity calls OnEnable before Start on first activation, so
    /// this flag keeps OnEnable from redrawing before the supply data is loaded.
    /// </summary>
    private bool isContentLoaded;/*!< check if content loaded*/

    #endregion

    // Start is called before the first frame update
    void Start()
    {
        // Registered first so that store initialisation and purchase results are routed to this
        // instance's four handlers.
        Purchaser.Instance.SetPurchaseListener(new PurchaseListener(OnInitPurchaseSuccess, OnInitPurchseFailed, OnPurchaseSuccess, OnPurchaseFailed));
        mSupplyKeeper = SupplyKeeper.Instance;
        // Must run before UpdateUI, which walks the keeper's item list.
        mSupplyKeeper.LoadContent();
        if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_SHOP))
        {
            TutorialUnlock.Instance.EndTutUnlockShop();
        }
        // The tab buttons are looked up by scene object name, so objects with exactly these names
        // must exist when Start runs. SetActiveTab uses both fields, so they must be assigned
        // before its first call below.
        btnCrystalPack = GameObject.Find("btn_tab_crystals_packs").GetComponent<Button>();
        btnCrystalPack.onClick.AddListener(() =>
        {
            SetActiveTab(0);
        });

        btnSupplyPack = GameObject.Find("btn_tab_supplyshop").GetComponent<Button>();
        btnSupplyPack.onClick.AddListener(() =>
        {
            SetActiveTab(1);
        });

        // From the "not enough gold/crystals" popup, this button takes the player to the
        // crystal-pack tab to buy more.
        mPopupConfirmSupplyItemDontEnoughMoney.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => {
            SetActiveTab(0);
        });


        // Draws the rows and pack cards before isContentLoaded is set, so a later OnEnable redraw
        // only happens after this first full pass.
        UpdateUI();
        isContentLoaded = true;
        // Records the starting world y of the pack scroll content; OnEnable snaps the content back
        // to this height if it has moved above it.
        posOldSrollPack = mListViewCrystalsPacks.GetChild(0).position.y;
        // One-second tick. OnDisable stops it and OnEnable restarts it, so one timer runs per
        // enabled period.
        StartCoroutine(ShopCountDownTimer(1));
        SetActiveTab(mTypeTabShop);
        // Runs after UpdateUI, so the first CheckActiveSubscription may show the Price that was
        // serialized on the subscription card. The timer's next tick redraws it with the localized
        // value.
        SetLocalizedPriceString();
    }

    /// <summary>
    /// Copies a store price string onto each pack in the big, small and crystal lists. For each
    /// pack it scans the IAP product config for the first entry whose nameProduct equals the pack's
    /// mProductId and whose priceString is not empty. Entries with an empty priceString are skipped
    /// and the scan goes on. A pack with no match keeps its current Price.
    /// </summary>
    private void SetLocalizedPriceString()
    {
        for (int i = 0; i < mListBigPack.Count; i++)
        {
            string bigPackId = mListBigPack[i].mProductId;
            List<ProductConfig> productConfigs = UIConfig.Instance.GetIAPConfig().GetListProduct();
            for (int j = 0; j < productConfigs.Count; j++)
            {
                string productName = productConfigs[j].nameProduct;
                string productPriceString = productConfigs[j].priceString;
                if (bigPackId.Equals(productName) && !productPriceString.Equals(string.Empty))
                {
                    mListBigPack[i].Price = productPriceString;
                    break;
                }
            }
        }
        for (int i = 0; i < mListSmallPack.Count; i++)
        {
            string packId = mListSmallPack[i].mProductId;
            List<ProductConfig> productConfigs = UIConfig.Instance.GetIAPConfig().GetListProduct();
            for (int j = 0; j < productConfigs.Count; j++)
            {
                string productName = productConfigs[j].nameProduct;
                string productPriceString = productConfigs[j].priceString;
                if (packId.Equals(productName) && !productPriceString.Equals(string.Empty))
                {
                    mListSmallPack[i].Price = productPriceString;
                    break;
                }
            }
        }

        for (int i = 0; i < mListCrylstalPack.Count; i++)
        {
            string packId = mListCrylstalPack[i].mProductId;
            List<ProductConfig> productConfigs = UIConfig.Instance.GetIAPConfig().GetListProduct();
            for (int j = 0; j < productConfigs.Count; j++)
            {
                string productName = productConfigs[j].nameProduct;
                string productPriceString = productConfigs[j].priceString;
                if (packId.Equals(productName) && !productPriceString.Equals(string.Empty))
                {
                    mListCrylstalPack[i].Price = productPriceString;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Store initialisation callback; it only logs.
    /// </summary>
    private void OnInitPurchaseSuccess()
    {
        Debug.Log("Init Purchase Succeed !");
    }

    private void OnInitPurchseFailed()
    {
        Debug.Log("Init Purchase Failed !");
    }

    /// <summary>
    /// Store success callback. The visible popup depends on the product id, but the items granted
    /// come from the stored mItemCrystalsPacksDataSelect. If no pack was selected, the method
    /// returns after logging and grants nothing.
    /// </summary>
    private void OnPurchaseSuccess(Product product)
    {
        Debug.Log("Buy success item: " + product.definition.id);

        if (mItemCrystalsPacksDataSelect == null)
        {
            
            return;
        }

        // Crystal bundle ids reuse the supply rewards popup and show only the first reward's
        // sprites and amount, so these packs need at least one entry in mListItemReward.
        if (product.definition.id.Equals("crystal_small_1") ||
            product.definition.id.Equals("crystal_small_2") ||
            product.definition.id.Equals("crystal_medium_dailybonus_5") ||
            product.definition.id.Equals("crystal_medium_dailybonus_10") ||
            product.definition.id.Equals("crystal_medium_5") ||
            product.definition.id.Equals("crystal_medium_10") ||
            product.definition.id.Equals("crystal_large_20") ||
            product.definition.id.Equals("crystal_large_50") ||
            product.definition.id.Equals("crystal_extralarge_100"))
        {
            mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteBgItem(mItemCrystalsPacksDataSelect.mListItemReward[0].itemName);
            mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(mItemCrystalsPacksDataSelect.mListItemReward[0].itemName);
            mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = Static.FormatNumberAddChar(mItemCrystalsPacksDataSelect.mListItemReward[0].sumItem, ",");
            mPopupRewardsReceivedSupplyShop.GetComponent<UIFader>().FadeIn();
        }
        else if (product.definition.id.Equals("starterpack_3"))
        {
            // Records the starter pack time through dataKeeper (argument 1) before showing the
            // starter rewards popup.
            GameData.Instance.dataKeeper.CreateStarterPackTime(1);
            DisableStarterPack();
            mPopupRewardsReceivedStarter.GetComponent<UIFader>().FadeIn();
        }
        else if (product.definition.id.Equals("reinforcement_pack_5") || product.definition.id.Equals("reinforcement_pack_10"))
        {
            mPopupRewardsReceivedReinforcement.GetComponent<UIFader>().FadeIn();
        }
        else if (product.definition.id.Equals("trading_license_7"))
        {
            // The subscription product adds 12 crystals directly, on top of whatever the reward
            // loop below grants. It also stores a purchase time in dataKeeper.
            UIPlayerInfor.Instance.AddReward(ITEM_NAME.CRYSTAL_SMALL_AMOUNT, 12);
            GameData.Instance.dataKeeper.CreateSubscriptionPackPurchaseTime();
            mPopupRewardsReceivedSubscription.GetComponent<UIFader>().FadeIn();
        }
        else if (product.definition.id.Equals("brave_pack_20"))
        {
            // Calls the offer check with argument 2. SelectPackBig shows this pack only while the
            // no-argument form returns 1.
            GameData.Instance.dataKeeper.CheckCanOfferBravePack(2);
            mPopupRewardsReceivedBravePack.GetComponent<UIFader>().FadeIn();
        }
        else if (product.definition.id.Equals("rare_evolve_pack_5") || product.definition.id.Equals("rare_evolve_pack_10"))
        {
            GameData.Instance.dataKeeper.CheckCanOfferEvolveRare(2);
            mPopupRewardsReceivedEvolveRareShipPack.GetComponent<UIFader>().FadeIn();
        }
        else if (product.definition.id.Equals("epic_evolve_pack_10") || product.definition.id.Equals("epic_evolve_pack_20"))
        {
            GameData.Instance.dataKeeper.CheckCanOfferEvolveEpic(2);
            mPopupRewardsReceivedEvolveEpicShipPack.GetComponent<UIFader>().FadeIn();
        }
        else if (product.definition.id.Equals("survival_kit_2"))
        {
            GameData.Instance.dataKeeper.CheckCanOfferSurvivalKit(2);
            mPopupRewardsReceivedSurvivalKitPack.GetComponent<UIFader>().FadeIn();
        }
        else if (product.definition.id.Equals("enhancement_pack_10"))
        {
            GameData.Instance.dataKeeper.CheckCanOfferEnhancement(2);
            mPopupRewardsReceivedEnhancementPack.GetComponent<UIFader>().FadeIn();
        }

        // Runs for every product id, including ids not listed above, and grants each reward entry
        // of the stored selection with its item name and amount.
        for (int i = 0; i < mItemCrystalsPacksDataSelect.mListItemReward.Count; i++)
        {
            UIPlayerInfor.Instance.AddReward(mItemCrystalsPacksDataSelect.mListItemReward[i].itemName, mItemCrystalsPacksDataSelect.mListItemReward[i].sumItem);
        }
        // Redraws so pack visibility, which depends on purchase counts and offer states, reflects
        // the new purchase.
        UpdateUI();

        AnalyticsManager.Instance.InAppPurchase(product.definition.id);
        AnalyticsManager.Instance.InAppSelect(product.definition.id, "success");
        OutGameSound.Instance.PlaySoundClaimGem();
    }

    /// <summary>
    /// Store failure callback. A user cancel is logged to both analytics services as "cancel"; any
    /// other reason is logged as "fail" only.
    /// </summary>
    private void OnPurchaseFailed(Product product, PurchaseFailureReason reson)
    {
        Debug.Log(product.definition.id + " failed: " + reson.ToString());
        if (reson.Equals(PurchaseFailureReason.UserCancelled))
        {
            AnalyticDataCollector.Instance.CancelProduct(product.definition.id);
            AnalyticsManager.Instance.InAppSelect(product.definition.id, "cancel");
        }
        else
        {
            AnalyticsManager.Instance.InAppSelect(product.definition.id, "fail");
        }
    }

    private void DisableStarterPack()
    {

    }

    /// <summary>
    /// Deactivates every confirm and rewards popup at once, without fading. SetActiveTab calls it
    /// so that no popup survives a tab switch.
    /// </summary>
    private void HideAllPopup()
    {
        mPopupConfirmSupplyItem.gameObject.SetActive(false);
        mPopupConfirmSupplyItemDontEnoughMoney.gameObject.SetActive(false);
        mPopupConfirmCrystalItem.gameObject.SetActive(false);
        mPopupConfirmStarterPack.gameObject.SetActive(false);
        mPopupConfirmReinforcementPack.gameObject.SetActive(false);
        mPopupConfirmSubscriptionPack.gameObject.SetActive(false);
        mPopupRewardsReceivedReinforcement.gameObject.SetActive(false);
        mPopupRewardsReceivedSubscription.gameObject.SetActive(false);
        mPopupRewardsReceivedSupplyShop.gameObject.SetActive(false);
        mPopupRewardsReceivedStarter.gameObject.SetActive(false);

        mPopupConfirmBravePack.gameObject.SetActive(false);
        mPopupRewardsReceivedBravePack.gameObject.SetActive(false);
        mPopupConfirmEvolveRareShipPack.gameObject.SetActive(false);
        mPopupRewardsReceivedEvolveRareShipPack.gameObject.SetActive(false);
        mPopupConfirmEvolveEpicShipPack.gameObject.SetActive(false);
        mPopupRewardsReceivedEvolveEpicShipPack.gameObject.SetActive(false);
        mPopupConfirmSurvivalKitPack.gameObject.SetActive(false);
        mPopupRewardsReceivedSurvivalKitPack.gameObject.SetActive(false);

        mPopupConfirmEnhancementPack.gameObject.SetActive(false);
        mPopupRewardsReceivedEnhancementPack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Timer coroutine. It first handles the home-screen shortcut: if that flag is set, it opens
    /// the supply tab and, after 0.2 s, the confirm popup for the item SupplyKeeper chose. A
    /// negative index means no item was chosen. It then loops until OnDisable's StopAllCoroutines.
    /// Each dTime seconds it regenerates stock when dataKeeper says a refresh is due, updates the
    /// countdown and refreshes the subscription card.
    /// </summary>
    private IEnumerator ShopCountDownTimer(float dTime)
    {
        if (Static.supplyShopInHomeclicked)
        {
            // The flag is cleared before waiting, so a timer restarted by OnEnable does not open
            // the popup a second time.
            Static.supplyShopInHomeclicked = false;
            SetActiveTab(1);
            yield return new WaitForSeconds(0.2f);
            if (mSupplyKeeper.indexItemSupplySlect >= 0)
            {
                // Takes the row at the keeper's index; ItemSupplyOnClick then parses that row's
                // name, which UpdateUI sets to the same index for active rows.
                ItemSupplyOnClick(mListViewSupply.GetChild(0).GetChild(mSupplyKeeper.indexItemSupplySlect).gameObject);
            }
        }
        while (true)
        {
            if (GameData.Instance.dataKeeper.IsRefreshSupplyShop())
            {
                mSupplyKeeper.RefreshSupplyShopCreateNewData();
                // Redraws right after new stock is created so the rows match the keeper list
                // again.
                UpdateUI();
            }
            int timeRemainSupplyShopReset = GameData.Instance.dataKeeper.GetTimeRemainSupplyShopReset();
            // A negative remaining time leaves the label at its last text.
            if (timeRemainSupplyShopReset >= 0)
            {
                // Countdown label under child 0 / child 2, the same node that SetActiveTab shows
                // only on the supply tab.
                transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text = Static.FormatTimeLong(timeRemainSupplyShopReset);
            }

            CheckActiveSubscription();

            yield return new WaitForSeconds(dTime);
        }
    }

    /// <summary>
    /// Started by every UpdateUI call. When the home screen asked for a pack, it waits 0.2 s and
    /// opens that pack's confirm popup using the serialized object for Static.typePackInHome.
    /// StarterPack through SurvivalKit are handled; other types open nothing. The flag is cleared
    /// afterwards in every case.
    /// </summary>
    private IEnumerator ShowPopupPackByButtonHomeOnClick()
    {
        if (Static.packInHomeclicked)
        {
            // Static.typePackInHome is also written by SelectPackBig with the type of the
            // top-priority pack.
            switch (Static.typePackInHome)
            {
                case TypeCrystalsPacks.StarterPack:
                    yield return new WaitForSeconds(0.2f);
                    ItemCrystalsPacksOnClick(starterPackObj);
                    break;
                case TypeCrystalsPacks.SubscriptionPack:
                    yield return new WaitForSeconds(0.2f);
                    ItemCrystalsPacksOnClick(tradingLicensePackObj);
                    break;
                case TypeCrystalsPacks.ReinforcementPack:
                    yield return new WaitForSeconds(0.2f);
                    ItemCrystalsPacksOnClick(reinforcementPackObj);
                    break;
                case TypeCrystalsPacks.BravePack:
                    yield return new WaitForSeconds(0.2f);
                    ItemCrystalsPacksOnClick(bravePackObj);
                    break;
                case TypeCrystalsPacks.EvolvePackEpicShip:
                    yield return new WaitForSeconds(0.2f);
                    ItemCrystalsPacksOnClick(evolveEpicPackObj);
                    break;
                case TypeCrystalsPacks.EvolvePackRareShip:
                    yield return new WaitForSeconds(0.2f);
                    ItemCrystalsPacksOnClick(evolveRarePackObj);
                    break;
                case TypeCrystalsPacks.EnhancementPack:
                    yield return new WaitForSeconds(0.2f);
                    ItemCrystalsPacksOnClick(enhancementPackObj);
                    break;
                case TypeCrystalsPacks.SurvivalKit:
                    yield return new WaitForSeconds(0.2f);
                    ItemCrystalsPacksOnClick(survivalKitPackObj);
                    break;
                default:
                    break;
            }
        }
        Static.packInHomeclicked = false;
        yield return new WaitForSeconds(0.5f);

    }

    /// <summary>
    /// On Escape, and only when none of the three named overlay screens is present, it closes every
    /// child of popupPurchases. It leaves for the play tab only if none of those children was
    /// active. So the first Escape closes an open popup and the second one leaves the shop.
    /// </summary>
    public override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameObject.Find("Tab_Setting(Clone)") == null && GameObject.Find("PopupAnnouncement(Clone)") == null && GameObject.Find("PopupUserInfor(Clone)") == null)
            {
                bool isPopupPurchasesActive = false;
                for (int i = 0; i < popupPurchases.childCount; i++)
                {
                    if (popupPurchases.GetChild(i).gameObject.activeSelf)
                    {
                        isPopupPurchasesActive = true;
                    }
                    // Every child is deactivated, whether it was active or not; the activeSelf
                    // check above only records whether anything was open.
                    popupPurchases.GetChild(i).gameObject.SetActive(false);
                }
                if (!isPopupPurchasesActive)
                {
                    UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_PLAY);
                }
            }

        }
    }

    /// <summary>
    /// Write-only. It sets the tab that SetActiveTab applies the next time the screen is enabled,
    /// and does not switch the visible tab by itself.
    /// </summary>
    public int TabId
    {
        set
        {
            mTypeTabShop = value;
        }
    }

    /// <summary>
    /// Reports shop entry to analytics on every enable. After the first Start it also reapplies the
    /// stored tab, restarts the timer that OnDisable stopped, redraws, and moves scroll content
    /// that sits above the saved height back to it.
    /// </summary>
    private void OnEnable()
    {
        AnalyticDataCollector.Instance.EnterShop();
        AnalyticsManager.Instance.EnterShop(AnalyticDataCollector.Instance.GetTabDirectpoint(AnalyticDataCollector.Instance.lastTab));
        if (isContentLoaded)
        {
            SetActiveTab(mTypeTabShop);
            StartCoroutine(ShopCountDownTimer(1));
            UpdateUI();
            if (mListViewCrystalsPacks.GetChild(0).position.y > posOldSrollPack)
            {
                // Replaces the whole world position, so x and z become 0 and y becomes the saved
                // height.
                mListViewCrystalsPacks.GetChild(0).position = new Vector3(0, posOldSrollPack, 0);
            }
        }
    }


    /// <summary>
    /// StopAllCoroutines ends both the timer and any pending home-shortcut popup. Resetting the
    /// static tab makes the next opening default to the crystal-pack tab unless TabId is set first.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        AnalyticDataCollector.Instance.ExitShop();
        AnalyticsManager.Instance.ExitShop();
        StopAllCoroutines();
        mTypeTabShop = 0;
    }

    /// <summary>
    /// True only for the ten piece names listed. Callers combine it with ItemSupplyType.ShipParts
    /// to decide whether an extra badge child is shown on an item icon.
    /// </summary>
    private bool IsShipParts(ITEM_NAME itemName)
    {
        if (itemName == ITEM_NAME.NEBULA_PIECES ||
            itemName == ITEM_NAME.SPITFIRE_PIECES ||
            itemName == ITEM_NAME.REDTAIL_PIECES ||
            itemName == ITEM_NAME.PROXIMO_PIECES ||
            itemName == ITEM_NAME.FIZARD_PIECES ||
            itemName == ITEM_NAME.CRYO_PIECES||
            itemName == ITEM_NAME.CORSAIR_PIECES ||
            itemName ==ITEM_NAME.PLACEHOLDER_PIECE ||
            itemName == ITEM_NAME.CORVUS_PIECES ||
            itemName == ITEM_NAME.TEMPEST_PIECES)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Redraws the whole screen: it restarts the home-pack coroutine, reselects the offer packs and
    /// repaints each supply row. Keeper item i is drawn on child i of mListViewSupply's first
    /// child; items beyond the number of rows are skipped, and rows beyond the number of items are
    /// left as they are.
    /// </summary>
    public void UpdateUI()
    {
        StartCoroutine(ShowPopupPackByButtonHomeOnClick());
        SelectPackBig();
        // Cleared and then set when any row uses GoldAds. SetActiveTab reads it to log an ad
        // impression when the supply tab opens.
        adsSupplyShopIsActive = false;
        for (int i = 0; i < mSupplyKeeper.mListItemSupplyProperties.Count; i++)
        {
            ItemSupplyProperties itemSupplyProperties = mSupplyKeeper.mListItemSupplyProperties[i];
            if (i < mListViewSupply.GetChild(0).childCount)
            {
                Transform itemSupply = mListViewSupply.GetChild(0).GetChild(i);

                // Child 1 of a row is the price block, and its children 1, 2 and 3 are the gold,
                // crystal and ad icons. Exactly one of them is shown per currency. A currency
                // outside these three leaves the icons unchanged.
                if (itemSupplyProperties.TypeCurrency == ItemSupplyTypeCurrency.Gold)
                {
                    itemSupply.GetChild(1).GetChild(1).gameObject.SetActive(true);
                    itemSupply.GetChild(1).GetChild(2).gameObject.SetActive(false);
                    itemSupply.GetChild(1).GetChild(3).gameObject.SetActive(false);
                }
                else if (itemSupplyProperties.TypeCurrency == ItemSupplyTypeCurrency.Crystal)
                {
                    itemSupply.GetChild(1).GetChild(2).gameObject.SetActive(true);
                    itemSupply.GetChild(1).GetChild(1).gameObject.SetActive(false);
                    itemSupply.GetChild(1).GetChild(3).gameObject.SetActive(false);
                }
                else if (itemSupplyProperties.TypeCurrency == ItemSupplyTypeCurrency.GoldAds)
                {
                    itemSupply.GetChild(1).GetChild(2).gameObject.SetActive(false);
                    itemSupply.GetChild(1).GetChild(1).gameObject.SetActive(false);
                    itemSupply.GetChild(1).GetChild(3).gameObject.SetActive(true);
                    adsSupplyShopIsActive = true;
                }

                itemSupply.GetChild(2).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteBgItem(itemSupplyProperties.itemName);
                itemSupply.GetChild(2).GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(itemSupplyProperties.itemName);
                // The net price is Cost minus CostDiscount; for example, Cost 1000 with
                // CostDiscount 200 shows 800. FormatNumberAddChar is given "," as its separator
                // argument.
                itemSupply.GetChild(1).GetChild(0).GetComponent<Text>().text = Static.FormatNumberAddChar(itemSupplyProperties.Cost - itemSupplyProperties.CostDiscount, ",");

                // The discount badge uses integer percentage: Cost 1000 with discount 250 gives
                // "-25%", and Cost 300 with discount 100 gives "-33%", rounded down. The Cost > 0
                // test keeps the division from dividing by zero, and ad rows never show a badge.
                if (itemSupplyProperties.CostDiscount > 0 &&
                    itemSupplyProperties.Cost > 0 &&
                    itemSupplyProperties.TypeCurrency != ItemSupplyTypeCurrency.GoldAds)
                {
                    itemSupply.GetChild(4).GetComponent<Text>().text = Static.FormatNumberAddChar(itemSupplyProperties.Cost, ",");
                    itemSupply.GetChild(3).GetChild(0).GetComponent<Text>().text = "-" + itemSupplyProperties.CostDiscount * 100 / itemSupplyProperties.Cost + "%";

                    itemSupply.GetChild(3).gameObject.SetActive(true);

                }
                else
                {
                    itemSupply.GetChild(3).gameObject.SetActive(false);
                }

                // Buff rows show their duration through Static.FormatTime in child 5 / child 0.
                if (itemSupplyProperties.timeBuff > 0)
                {
                    itemSupply.GetChild(5).GetChild(0).GetComponent<Text>().text = Static.FormatTime(itemSupplyProperties.timeBuff);
                    itemSupply.GetChild(5).GetChild(0).gameObject.SetActive(true);
                }

                if (itemSupplyProperties.sumItem > 0)
                {
                    // Gold and ship-part amounts are shown as formatted numbers; other items show
                    // a count, so 3 boosters read "x3".
                    if (itemSupplyProperties.itemSupplyType == ItemSupplyType.Gold || itemSupplyProperties.itemSupplyType == ItemSupplyType.ShipParts)
                    {
                        itemSupply.GetChild(5).GetChild(1).GetComponent<Text>().text = "" + Static.FormatNumberAddChar(itemSupplyProperties.sumItem, ",");
                    }
                    else
                    {
                        itemSupply.GetChild(5).GetChild(1).GetComponent<Text>().text = "x" + itemSupplyProperties.sumItem;
                    }
                    itemSupply.GetChild(5).GetChild(1).gameObject.SetActive(true);
                }


                if (itemSupplyProperties.itemSupplyType == ItemSupplyType.ShipParts && IsShipParts(itemSupplyProperties.itemName))
                {
                    itemSupply.GetChild(2).GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    itemSupply.GetChild(2).GetChild(1).gameObject.SetActive(false);
                }

                // Resets the price to white first, so a row that was red while unaffordable turns
                // white again once the player can pay.
                itemSupply.GetChild(1).GetChild(0).GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);

                // Active rows are clickable, and their object name is set to the index i so the
                // click handlers can parse it back. Rows already bought (IsActive false) get their
                // button disabled, their price hidden and child 6 shown instead.
                if (itemSupplyProperties.IsActive)
                {
                    itemSupply.GetComponent<Button>().enabled = true;
                    itemSupply.gameObject.name = "" + i;
                    itemSupply.GetChild(1).gameObject.SetActive(true);
                    itemSupply.GetChild(6).gameObject.SetActive(false);

                    // The price turns red when the matching balance is below the net cost. For
                    // example, 500 gold against a net cost of 800 turns it red, and the button
                    // stays enabled.
                    int costItemSupplyPackCheckCondition = itemSupplyProperties.Cost - itemSupplyProperties.CostDiscount;

                    if (itemSupplyProperties.TypeCurrency == ItemSupplyTypeCurrency.Gold)
                    {
                        if (GameData.Instance.dataKeeper.Gold < costItemSupplyPackCheckCondition)
                        {

                            itemSupply.GetChild(1).GetChild(0).gameObject.SetActive(true);
                            itemSupply.GetChild(1).GetChild(0).GetComponent<Text>().text = Static.FormatNumberAddChar(itemSupplyProperties.Cost - itemSupplyProperties.CostDiscount, ",");
                            itemSupply.GetChild(1).GetChild(0).GetComponent<Text>().color = new Color(1f, 0f, 0f, 1f);
                        }
                    }
                    else if (itemSupplyProperties.TypeCurrency == ItemSupplyTypeCurrency.Crystal)
                    {
                        if (GameData.Instance.dataKeeper.Crystal < costItemSupplyPackCheckCondition)
                        {
                            itemSupply.GetChild(1).GetChild(0).gameObject.SetActive(true);
                            itemSupply.GetChild(1).GetChild(0).GetComponent<Text>().text = Static.FormatNumberAddChar((itemSupplyProperties.Cost - itemSupplyProperties.CostDiscount), ",");
                            itemSupply.GetChild(1).GetChild(0).GetComponent<Text>().color = new Color(1f, 0f, 0f, 1f);
                        }
                    }
                    else if (itemSupplyProperties.TypeCurrency == ItemSupplyTypeCurrency.GoldAds)
                    {
                        // Ad rows show localized text in place of a price. When no rewarded video
                        // is ready, the row is disabled and drawn like a sold row.
                        string textShow = UILocalization.Instance.GetLocalizedValue("txt_quest_ads");
                        itemSupply.GetChild(1).GetChild(0).GetComponent<Text>().text = textShow;
                        if (!AdsManager.Instance.VideoAdsReady())
                        {
                            itemSupply.GetComponent<Button>().enabled = false;
                            itemSupply.GetChild(1).gameObject.SetActive(false);
                            itemSupply.GetChild(6).gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    itemSupply.GetComponent<Button>().enabled = false;
                    itemSupply.GetChild(1).gameObject.SetActive(false);
                    itemSupply.GetChild(6).gameObject.SetActive(true);
                }

                // Long press on a row calls ButtonItemSupplyShopPressed with the row object and
                // index i.
                itemSupply.GetComponent<UIButtonPressedTooltip>().SetButtonPressedCallBack(ButtonItemSupplyShopPressed, i);

            }
        }

        CheckActiveSubscription();
    }


    /// <summary>
    /// Chooses which offer packs appear. Each pack in mListSmallPack must pass the level, ship,
    /// purchase-count, revive, lifetime and offer-state filters in order; the first failed filter
    /// skips the pack. Survivors are sorted by priority, and the top one is shown as a big card
    /// while the rest are shown as small cards. The subscription pack is set aside and shown on its
    /// own while no subscription is active.
    /// </summary>
    private void SelectPackBig()
    {
        List<ItemCrystalsPacksData> listBigPackAvailableToShow = new List<ItemCrystalsPacksData>();
        ItemCrystalsPacksData subcriptionPackAvailableToShow = null;
        for (int i = 0; i < mListSmallPack.Count; i++)
        {
            ItemCrystalsPacksData itemCrystalsPacksData = mListSmallPack[i];
            // The level range is inclusive. With level_min 5 and level_max 10, a max level of 12
            // skips the pack and a max level of 10 keeps it.
            if (itemCrystalsPacksData.level_min > GameData.Instance.dataKeeper.GetMaxLevel() || itemCrystalsPacksData.level_max < GameData.Instance.dataKeeper.GetMaxLevel())
            {
                continue;
            }
            // filter level ship
            if (itemCrystalsPacksData.sum_ship_parts > 0)
            {
                // A rare evolve pack needs a ship id from dataKeeper from 0 to 3. A negative id or
                // an id of 4 or more skips it. Otherwise every reward entry is rewritten in place
                // to that ship's upgrade piece with sum_ship_parts as the count, and
                // OnPurchaseSuccess later grants exactly these values.
                if (itemCrystalsPacksData.typeCrystalsPacks == TypeCrystalsPacks.EvolvePackRareShip)
                {
                    if(GameData.Instance.dataKeeper.GetSetShipIdCurrentEvolveRarePack(1000)>= 0)
                    {
                        int shipID = GameData.Instance.dataKeeper.GetSetShipIdCurrentEvolveRarePack(1000);
                        if (shipID >= 4)
                        {
                            continue;
                        }
                        for(int j =0; j < itemCrystalsPacksData.mListItemReward.Count; j++)
                        {
                            itemCrystalsPacksData.mListItemReward[j].itemName = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(shipID).itemNamePieceForUpgrade;
                            itemCrystalsPacksData.mListItemReward[j].sumItem = itemCrystalsPacksData.sum_ship_parts;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (itemCrystalsPacksData.typeCrystalsPacks == TypeCrystalsPacks.EvolvePackEpicShip)
                {
                    // The epic pack is the counterpart of the rare pack: ids of 3 or below are
                    // skipped, so it covers ids from 4 up.
                    if (GameData.Instance.dataKeeper.GetSetShipIdCurrentEvolveEpicPack(1000) >= 0)
                    {
                        int shipID = GameData.Instance.dataKeeper.GetSetShipIdCurrentEvolveEpicPack(1000);
                        if (shipID <= 3)
                        {
                            continue;
                        }
                        for (int j = 0; j < itemCrystalsPacksData.mListItemReward.Count; j++)
                        {
                            itemCrystalsPacksData.mListItemReward[j].itemName = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(shipID).itemNamePieceForUpgrade;
                            itemCrystalsPacksData.mListItemReward[j].sumItem = itemCrystalsPacksData.sum_ship_parts;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }

            }
            //filer total iap
            if (itemCrystalsPacksData.sum_iap > 0)
            {
                // Shown only once the player's total IAP purchases reach sum_iap. For example,
                // sum_iap 3 with 2 purchases hides the pack.
                if (itemCrystalsPacksData.sum_iap > GameData.Instance.dataKeeper.GetSumPurchasedIAP())
                {
                    continue;
                }
            }
            //filter total use revival
            if (itemCrystalsPacksData.sum_use_revive >0)
            {
                // Same rule against dataKeeper's per-hour revive count.
                if (itemCrystalsPacksData.sum_use_revive > GameData.Instance.dataKeeper.GetSumRevivePerHour())
                {
                    continue;
                }
            }
            // filter time exist
            if (itemCrystalsPacksData.time_exists > 0)
            {
                // time_exists is in hours. With time_exists 24 and a creation time 90000 s ago,
                // 90000 > 86400 and the pack is hidden. For types that GetTimeCreatePack does not
                // map, the creation time is 0, so the elapsed value is the full current time.
                if (Static.CurrentTimeInSecond - GetTimeCreatePack(itemCrystalsPacksData.typeCrystalsPacks) > itemCrystalsPacksData.time_exists * 3600)
                {
                    continue;
                }
            }

            // While no subscription is active, the subscription pack is set aside here instead of
            // competing for the big slot. While one is active, this test fails and the pack
            // continues through the filters below like any other.
            if (itemCrystalsPacksData.mProductId.Equals("trading_license_7") && !GameData.Instance.dataKeeper.IsActiveSubscription())
            {
                subcriptionPackAvailableToShow = itemCrystalsPacksData;
                continue;
            }
            
            // check other case
            bool canOffer = true;
            // The five offer types are kept only when their no-argument offer check returns
            // exactly 1; all other types pass this step.
            switch (itemCrystalsPacksData.typeCrystalsPacks)
            {
                case TypeCrystalsPacks.BravePack:
                    if (GameData.Instance.dataKeeper.CheckCanOfferBravePack() != 1)
                    {
                        canOffer = false;
                    }
                    break;
                case TypeCrystalsPacks.SurvivalKit:
                    if (GameData.Instance.dataKeeper.CheckCanOfferSurvivalKit() != 1)
                    {
                        canOffer = false;
                    }
                    break;
                case TypeCrystalsPacks.EnhancementPack:
                    if (GameData.Instance.dataKeeper.CheckCanOfferEnhancement() != 1)
                    {
                        canOffer = false;
                    }
                    break;
                case TypeCrystalsPacks.EvolvePackRareShip:
                    if (GameData.Instance.dataKeeper.CheckCanOfferEvolveRare() != 1)
                    {
                        canOffer = false;
                    }
                    break;
                case TypeCrystalsPacks.EvolvePackEpicShip:
                    if (GameData.Instance.dataKeeper.CheckCanOfferEvolveEpic() != 1)
                    {
                        canOffer = false;
                    }
                    break;
                default:
                    break;
            }
            if (canOffer == false)
            {
                continue;
            }
            listBigPackAvailableToShow.Add(itemCrystalsPacksData);
        }

        // Sorts by descending priority (p2 minus p1): priorities 5, 9 and 7 become 9, 7, 5.
        // List.Sort does not keep the order of equal priorities.
        listBigPackAvailableToShow.Sort(delegate (ItemCrystalsPacksData p1, ItemCrystalsPacksData p2) { return p2.priority - p1.priority; });
        // The big card whose product id matches the top pack is shown, and every other big card is
        // hidden. Its type becomes Static.typePackInHome. When no pack survived, every big card is
        // hidden and typePackInHome keeps its old value.
        for (int i = 0; i < mListBigPack.Count; i++)
        {
            if (listBigPackAvailableToShow.Count > 0 && listBigPackAvailableToShow[0].mProductId.Equals(mListBigPack[i].mProductId))
            {
                mListBigPack[i].gameObject.SetActive(true);
                Static.typePackInHome = listBigPackAvailableToShow[0].typeCrystalsPacks;
            }
            else
            {
                mListBigPack[i].gameObject.SetActive(false);
            }
        }


        // All small cards are hidden first. The survivors are then shown except index 0, which
        // already appears as the big card.
        for (int i = 0; i < mListSmallPack.Count; i++)
        {
            mListSmallPack[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < listBigPackAvailableToShow.Count; i++)
        {
            if (i == 0)
            {
                listBigPackAvailableToShow[i].gameObject.SetActive(false);
            }
            else
            {
                listBigPackAvailableToShow[i].gameObject.SetActive(true);
            }
        }
        // Passes the number of surviving packs plus 5, or plus 6 when the subscription card is
        // shown. The call in the branch below runs last, so its value is the one that sets the
        // size.
        SetScrollViewSize(listBigPackAvailableToShow.Count + 5);

        if (subcriptionPackAvailableToShow != null)
        {
            
            subcriptionPackAvailableToShow.gameObject.SetActive(true);
            SetScrollViewSize(listBigPackAvailableToShow.Count + 6);
        }
        else
        {
            SetScrollViewSize(listBigPackAvailableToShow.Count + 5);
        }

       
    }

    /// <summary>
    /// Resizes the pack scroll content by steps and keeps its width. Above 12 the height is 1800;
    /// from 10 to 12 it is 1542; from 7 to 9 it is 1280; otherwise it is 980. The first child's
    /// anchored y is moved to match. For example, 3 packs plus 5 gives 8, which uses height 1280
    /// and anchored y 636.
    /// </summary>
    private void SetScrollViewSize(int numberSmallPackShow)
    {
        if (numberSmallPackShow > 12)
        {
            mListViewCrystalsPacks.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(mListViewCrystalsPacks.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 1800);
            mListViewCrystalsPacks.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 896);
        }
        else if (numberSmallPackShow > 9)
        {
            mListViewCrystalsPacks.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(mListViewCrystalsPacks.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 1542);
            mListViewCrystalsPacks.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 770);
        }
        else if (numberSmallPackShow > 6)
        {
            mListViewCrystalsPacks.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(mListViewCrystalsPacks.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 1280);
            mListViewCrystalsPacks.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 636);
        }
        else
        {
            mListViewCrystalsPacks.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(mListViewCrystalsPacks.GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 980);
            mListViewCrystalsPacks.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 486);
        }
    }

    /// <summary>
    /// Returns the stored creation time for the six pack types with a timer, read from dataKeeper
    /// with argument false. Every other type returns 0.
    /// </summary>
    int GetTimeCreatePack(TypeCrystalsPacks type)
    {
        int timeCreate = 0;
        switch (type)
        {
            case TypeCrystalsPacks.StarterPack:
                timeCreate = GameData.Instance.dataKeeper.GetStarterPackTime(false);
                break;
            case TypeCrystalsPacks.SurvivalKit:
                timeCreate = GameData.Instance.dataKeeper.GetSurvivalKitPackTime(false);
                break;
            case TypeCrystalsPacks.EnhancementPack:
                timeCreate = GameData.Instance.dataKeeper.GetEnhancementPackTime(false);
                break;
            case TypeCrystalsPacks.BravePack:
                timeCreate = GameData.Instance.dataKeeper.GetBravePackTime(false);
                break;
            case TypeCrystalsPacks.EvolvePackRareShip:
                timeCreate = GameData.Instance.dataKeeper.GetEvolveRareShipPackTime(false);
                break;
            case TypeCrystalsPacks.EvolvePackEpicShip:
                timeCreate = GameData.Instance.dataKeeper.GetEvolveEpicShipPackTime(false);
                break;
            default:
                break;
        }
        return timeCreate;
    }

    /// <summary>
    /// Long-press tooltip. The row index is parsed from the row's name (the id argument is not
    /// read), so the name must be numeric. The tooltip appears 0.5 world units below the row, shows
    /// the item's localized tooltip text, and hides when the player touches outside it or after a
    /// 1.5 s delay.
    /// </summary>
    private void ButtonItemSupplyShopPressed(GameObject go, int id)
    {
        mIndexItemSupplySelect = int.Parse(go.name);
        if (mIndexItemSupplySelect < mSupplyKeeper.mListItemSupplyProperties.Count)
        {
            ItemSupplyProperties itemSupplyPropertiesData = mSupplyKeeper.mListItemSupplyProperties[mIndexItemSupplySelect];
            if (toolTip == null)
                toolTip = Instantiate(prefabToolTip, transform);
            else
                toolTip.SetActive(true);

            Tooltip _tooltip = toolTip.GetComponent<Tooltip>();
            _tooltip.SetHideSelf();
            Vector3 _pos = go.transform.position;
            _tooltip.Show(new Vector3(_pos.x, _pos.y - 0.5f, 0));
            _tooltip.SetContent(UILocalization.Instance.GetLocalizedValue(Static.GetTooltipTextby(itemSupplyPropertiesData.itemName), _tooltip.TextContent));
            _tooltip.SetHideTouchOut();
            _tooltip.SetDelayHide(1.5f);
        }
    }

    /// <summary>
    /// Draws the subscription card in one of two states and runs on every timer tick. While
    /// dataKeeper reports an active subscription, the button is enabled and shows child 3's sprite
    /// and the Price. Otherwise the button is disabled and shows child 4's sprite with the
    /// remaining bonus time text from dataKeeper.
    /// </summary>
    private void CheckActiveSubscription()
    {
        if (GameData.Instance.dataKeeper.IsActiveSubscription())
        {
            mTrSubscriptionPack.GetComponent<Button>().enabled = true;
            mTrSubscriptionPack.GetChild(1).GetComponent<Image>().sprite = mTrSubscriptionPack.GetChild(1).GetChild(3).GetComponent<Image>().sprite;
            mTrSubscriptionPack.GetChild(1).GetChild(0).GetComponent<Text>().text = mTrSubscriptionPack.GetComponent<ItemCrystalsPacksData>().Price;
        }
        else
        {
            mTrSubscriptionPack.GetComponent<Button>().enabled = false;
            mTrSubscriptionPack.GetChild(1).GetComponent<Image>().sprite = mTrSubscriptionPack.GetChild(1).GetChild(4).GetComponent<Image>().sprite;

            mTrSubscriptionPack.GetChild(1).GetChild(0).GetComponent<Text>().text = GameData.Instance.dataKeeper.GetTimeBonusSubscriptionRemain();
        }
    }

    /// <summary>
    /// Opens the purchase popup for a supply row, whose name gives the index. It fills price,
    /// currency icon, duration, amount, remaining count, description, discount and item art. If a
    /// gold or crystal balance is below the net cost, only the "not enough" popup fades in. Ad rows
    /// skip the balance check and always reach the confirm popup.
    /// </summary>
    public void ItemSupplyOnClick(GameObject go)
    {
        OutGameSound.Instance.PlaySoundClickButton();
        mIndexItemSupplySelect = int.Parse(go.name);
        if (mIndexItemSupplySelect < mSupplyKeeper.mListItemSupplyProperties.Count)
        {
            ItemSupplyProperties itemSupplyPropertiesData = mSupplyKeeper.mListItemSupplyProperties[mIndexItemSupplySelect];

            // Child 5 is the price block with gold (1) and crystal (2) icons, and child 9 is the
            // ad label. Both icons are hidden first, and the currency branch below reveals one.
            mPopupConfirmSupplyItem.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = Static.FormatNumberAddChar(itemSupplyPropertiesData.Cost - itemSupplyPropertiesData.CostDiscount, ",");
            mPopupConfirmSupplyItem.GetChild(0).GetChild(5).GetChild(1).gameObject.SetActive(false);
            mPopupConfirmSupplyItem.GetChild(0).GetChild(5).GetChild(2).gameObject.SetActive(false);

            if (itemSupplyPropertiesData.TypeCurrency == ItemSupplyTypeCurrency.Gold)
            {
                mPopupConfirmSupplyItem.GetChild(0).GetChild(5).gameObject.SetActive(true);
                mPopupConfirmSupplyItem.GetChild(0).GetChild(9).gameObject.SetActive(false);
                mPopupConfirmSupplyItem.GetChild(0).GetChild(5).GetChild(1).gameObject.SetActive(true);
            }
            else if (itemSupplyPropertiesData.TypeCurrency == ItemSupplyTypeCurrency.Crystal)
            {
                mPopupConfirmSupplyItem.GetChild(0).GetChild(5).gameObject.SetActive(true);
                mPopupConfirmSupplyItem.GetChild(0).GetChild(9).gameObject.SetActive(false);
                mPopupConfirmSupplyItem.GetChild(0).GetChild(5).GetChild(2).gameObject.SetActive(true);
            }
            else if (itemSupplyPropertiesData.TypeCurrency == ItemSupplyTypeCurrency.GoldAds)
            {
                mPopupConfirmSupplyItem.GetChild(0).GetChild(5).gameObject.SetActive(false);
                mPopupConfirmSupplyItem.GetChild(0).GetChild(9).gameObject.SetActive(true);
                string textShow = UILocalization.Instance.GetLocalizedValue("txt_quest_ads");
                mPopupConfirmSupplyItem.GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = textShow;
            }

            // Duration and amount labels are hidden first, so values from a previously opened item
            // do not remain.
            mPopupConfirmSupplyItem.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false);
            mPopupConfirmSupplyItem.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(false);
            if (itemSupplyPropertiesData.timeBuff > 0)
            {
                mPopupConfirmSupplyItem.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = Static.FormatTime(itemSupplyPropertiesData.timeBuff);
                mPopupConfirmSupplyItem.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(true);
            }

            if (itemSupplyPropertiesData.sumItem > 0)
            {
                if (itemSupplyPropertiesData.itemSupplyType == ItemSupplyType.Gold || itemSupplyPropertiesData.itemSupplyType == ItemSupplyType.ShipParts)
                {
                    mPopupConfirmSupplyItem.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text = Static.FormatNumberAddChar(itemSupplyPropertiesData.sumItem, ",");
                    mPopupConfirmSupplyItem.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    mPopupConfirmSupplyItem.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text = "x" + itemSupplyPropertiesData.sumItem;
                    mPopupConfirmSupplyItem.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);
                }
            }

            // Shows dataKeeper's remaining count for this item name.
            mPopupConfirmSupplyItem.GetChild(0).GetChild(7).GetComponent<Text>().text = Static.FormatNumberAddChar(GameData.Instance.dataKeeper.GetNumberItemRemainSupplyShop(itemSupplyPropertiesData.itemName), ",");

            mPopupConfirmSupplyItem.GetChild(0).GetChild(8).GetComponent<Text>().text = UILocalization.Instance.GetLocalizedValue(Static.GetTooltipTextby(itemSupplyPropertiesData.itemName), mPopupConfirmSupplyItem.GetChild(0).GetChild(8).GetComponent<Text>());

            mPopupConfirmSupplyItem.GetChild(0).GetChild(3).gameObject.SetActive(false);
            mPopupConfirmSupplyItem.GetChild(0).GetChild(4).gameObject.SetActive(false);

            // Same integer percentage as the row badge: Cost 500 with discount 100 shows "-20%"
            // next to the struck-out original price 500.
            if (itemSupplyPropertiesData.CostDiscount > 0 &&
                    itemSupplyPropertiesData.TypeCurrency != ItemSupplyTypeCurrency.GoldAds)
            {
                mPopupConfirmSupplyItem.GetChild(0).GetChild(3).GetComponent<Text>().text = "-" + itemSupplyPropertiesData.CostDiscount * 100 / itemSupplyPropertiesData.Cost + "%";
                mPopupConfirmSupplyItem.GetChild(0).GetChild(3).gameObject.SetActive(true);

                mPopupConfirmSupplyItem.GetChild(0).GetChild(4).GetComponent<Text>().text = Static.FormatNumberAddChar(itemSupplyPropertiesData.Cost, ",");
                mPopupConfirmSupplyItem.GetChild(0).GetChild(4).gameObject.SetActive(true);
            }


            mPopupConfirmSupplyItem.GetChild(0).GetChild(1).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteBgItem(itemSupplyPropertiesData.itemName);
            mPopupConfirmSupplyItem.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(itemSupplyPropertiesData.itemName);
            mPopupConfirmSupplyItem.GetChild(0).GetChild(1).GetComponent<ItemNameClickTooltip>().itemName = itemSupplyPropertiesData.itemName;
            // Stays false for ad rows, so they always reach the confirm popup.
            bool notEnoughMoney = false;
            int costItemSupplyPackCheckCondition = itemSupplyPropertiesData.Cost - itemSupplyPropertiesData.CostDiscount;
            if (itemSupplyPropertiesData.TypeCurrency == ItemSupplyTypeCurrency.Gold)
            {
                if (GameData.Instance.dataKeeper.Gold < costItemSupplyPackCheckCondition)
                {
                    notEnoughMoney = true;
                    mPopupConfirmSupplyItemDontEnoughMoney.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = UILocalization.Instance.GetLocalizedValue("txt_tooltip_not_enought_gold", mPopupConfirmSupplyItemDontEnoughMoney.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>());
                }
            }
            else if (itemSupplyPropertiesData.TypeCurrency == ItemSupplyTypeCurrency.Crystal)
            {
                if (GameData.Instance.dataKeeper.Crystal < costItemSupplyPackCheckCondition)
                {
                    notEnoughMoney = true;
                    mPopupConfirmSupplyItemDontEnoughMoney.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = UILocalization.Instance.GetLocalizedValue("txt_tooltip_not_enought_crystal", mPopupConfirmSupplyItemDontEnoughMoney.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>());
                }
            }
            if (notEnoughMoney)
            {
                mPopupConfirmSupplyItemDontEnoughMoney.GetComponent<UIFader>().FadeIn();
            }
            else
            {
                // The ship-part badge on the popup icon is set only in this branch, just before
                // the confirm popup fades in.
                if (itemSupplyPropertiesData.itemSupplyType == ItemSupplyType.ShipParts && IsShipParts(itemSupplyPropertiesData.itemName))
                {
                    mPopupConfirmSupplyItem.GetChild(0).GetChild(1).GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    mPopupConfirmSupplyItem.GetChild(0).GetChild(1).GetChild(1).gameObject.SetActive(false);
                }
                mPopupConfirmSupplyItem.GetComponent<UIFader>().FadeIn();
            }

        }
    }

    /// <summary>
    /// Completes a currency purchase for the row in mIndexItemSupplySelect. It takes the net cost
    /// from the right balance, grants the item, marks the row sold, saves, redraws, shows the
    /// rewards popup and reports analytics. It does not re-check the balance; it relies on
    /// ItemSupplyOnClick opening the confirm popup only when the player can pay.
    /// </summary>
    public void ConfirmItemSupply()
    {
        OutGameSound.Instance.PlaySoundClickButton();
        if (mIndexItemSupplySelect < mSupplyKeeper.mListItemSupplyProperties.Count)
        {
            int sumCrystalUsed = 0;
            int sumGoldUsed = 0;
            ItemSupplyProperties itemSupplyPropertiesData = mSupplyKeeper.mListItemSupplyProperties[mIndexItemSupplySelect];
            int costPack = (itemSupplyPropertiesData.Cost - itemSupplyPropertiesData.CostDiscount);
            // AddReward is given a negative amount to charge the player. A net cost of 800 becomes
            // -800 passed to AddReward, and 800 is recorded as used. A net cost of 0 charges
            // nothing.
            if (costPack > 0)
            {
                costPack = -costPack;
            }

            if (itemSupplyPropertiesData.TypeCurrency == ItemSupplyTypeCurrency.Gold)
            {
                UIPlayerInfor.Instance.AddReward(ITEM_NAME.GOLD_SMALL_AMOUNT, costPack);
                sumGoldUsed = -costPack;
            }
            else if (itemSupplyPropertiesData.TypeCurrency == ItemSupplyTypeCurrency.Crystal)
            {
                UIPlayerInfor.Instance.AddReward(ITEM_NAME.CRYSTAL_SMALL_AMOUNT, costPack);
                sumCrystalUsed = -costPack;
            }

            // Buff items are granted their timeBuff value; all others are granted sumItem.
            if (itemSupplyPropertiesData.itemSupplyType == ItemSupplyType.Buff)
            {
                UIPlayerInfor.Instance.AddReward(itemSupplyPropertiesData.itemName, itemSupplyPropertiesData.timeBuff);
            }
            else
            {
                UIPlayerInfor.Instance.AddReward(itemSupplyPropertiesData.itemName, itemSupplyPropertiesData.sumItem);
            }

            // The row is marked sold and saved before UpdateUI, so the redraw already shows the
            // sold overlay.
            mSupplyKeeper.mListItemSupplyProperties[mIndexItemSupplySelect].IsActive = false;
            mSupplyKeeper.SaveSupplyShopData();
            UpdateUI();

            mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteBgItem(itemSupplyPropertiesData.itemName);
            mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(itemSupplyPropertiesData.itemName);
            // Crystals, gold and ship parts show a formatted number; other items show a count such
            // as "x2".
            if (itemSupplyPropertiesData.itemName == ITEM_NAME.CRYSTAL_SMALL_AMOUNT ||
                itemSupplyPropertiesData.itemName == ITEM_NAME.GOLD_SMALL_AMOUNT ||
                itemSupplyPropertiesData.itemSupplyType == ItemSupplyType.ShipParts)
            {
                mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = Static.FormatNumberAddChar(itemSupplyPropertiesData.sumItem, ",");
            }
            else
            {
                mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = "x" + itemSupplyPropertiesData.sumItem;
            }

            if (itemSupplyPropertiesData.itemSupplyType == ItemSupplyType.ShipParts && IsShipParts(itemSupplyPropertiesData.itemName))
            {
                mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            mPopupRewardsReceivedSupplyShop.GetComponent<UIFader>().FadeIn();

            // Only item and amount pairs that map to a known id are reported; an empty id means no
            // purchase analytics event is sent.
            string productId = GetProductIdItemSupplyShop(itemSupplyPropertiesData.itemSupplyType, itemSupplyPropertiesData.itemName, itemSupplyPropertiesData.sumItem);
            if (!productId.Equals(string.Empty))
            {
                AnalyticsManager.Instance.SupplyShopPurchase(productId, sumCrystalUsed, sumGoldUsed);
            }

            // Asks the keeper to pick the home-screen item again, since this row is now sold.
            mSupplyKeeper.SelectItemSupplyInHome();
            OutGameSound.Instance.PlaySoundClaimGem();
        }
    }

    /// <summary>
    /// Buys a supply row with a rewarded video instead of currency. Nothing is granted when the
    /// callback result is false. The row index is read when the callback runs, not when the button
    /// was pressed. After a successful video the completion is reported even if the index is out of
    /// range.
    /// </summary>
    public void ConfirmItemSupplyAds()
    {
        OutGameSound.Instance.PlaySoundClickButton();
        AnalyticsManager.Instance.SupplyShopShowAdsClick();
        AdsManager.Instance.ShowRewardVideoAds((result) =>
        {
            if (result)
            {
                if (mIndexItemSupplySelect < mSupplyKeeper.mListItemSupplyProperties.Count)
                {
                    ItemSupplyProperties itemSupplyPropertiesData = mSupplyKeeper.mListItemSupplyProperties[mIndexItemSupplySelect];

                    if (itemSupplyPropertiesData.itemSupplyType == ItemSupplyType.Buff)
                    {
                        UIPlayerInfor.Instance.AddReward(itemSupplyPropertiesData.itemName, itemSupplyPropertiesData.timeBuff);
                    }
                    else
                    {
                        UIPlayerInfor.Instance.AddReward(itemSupplyPropertiesData.itemName, itemSupplyPropertiesData.sumItem);
                    }

                    // Saved before the redraw, as in ConfirmItemSupply, so the row shows as sold
                    // immediately.
                    mSupplyKeeper.mListItemSupplyProperties[mIndexItemSupplySelect].IsActive = false;
                    mSupplyKeeper.SaveSupplyShopData();
                    UpdateUI();

                    mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteBgItem(itemSupplyPropertiesData.itemName);
                    mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(itemSupplyPropertiesData.itemName);
                    if (itemSupplyPropertiesData.itemName == ITEM_NAME.CRYSTAL_SMALL_AMOUNT ||
                        itemSupplyPropertiesData.itemName == ITEM_NAME.GOLD_SMALL_AMOUNT ||
                        itemSupplyPropertiesData.itemSupplyType == ItemSupplyType.ShipParts)
                    {
                        mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = Static.FormatNumberAddChar(itemSupplyPropertiesData.sumItem, ",");
                    }
                    else
                    {
                        mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = "x" + itemSupplyPropertiesData.sumItem;
                    }

                    if (itemSupplyPropertiesData.itemSupplyType == ItemSupplyType.ShipParts && IsShipParts(itemSupplyPropertiesData.itemName))
                    {
                        mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(2).gameObject.SetActive(true);
                    }
                    else
                    {
                        mPopupRewardsReceivedSupplyShop.GetChild(0).GetChild(1).GetChild(2).gameObject.SetActive(false);
                    }
                    mPopupRewardsReceivedSupplyShop.GetComponent<UIFader>().FadeIn();
                    mSupplyKeeper.SelectItemSupplyInHome();
                    OutGameSound.Instance.PlaySoundClaimGem();
                }

                AnalyticsManager.Instance.ShowAdsSupplyShopClickComplete();
            }
        });
    }

    /// <summary>
    /// Maps a supply item to an analytics product id by type, item name and, for gold and ship
    /// parts, exact amount. For example, Gold with 2000 gives "gold_x2000", while Gold with 3000
    /// matches nothing and returns an empty string.
    /// </summary>
    private string GetProductIdItemSupplyShop(ItemSupplyType itemSupplyType, ITEM_NAME itemName, int sumItem)
    {
        if (itemSupplyType == ItemSupplyType.Booster)
        {
            if (itemName == ITEM_NAME.DAMAGE_BOOST)
            {
                return "gun_x3";
            }
            else if (itemName == ITEM_NAME.OVERLOAD_BOOST)
            {
                return "overload_x3";
            }
            else if (itemName == ITEM_NAME.SHIELD_BOOST)
            {
                return "shield_x3";
            }
        }
        else if (itemSupplyType == ItemSupplyType.BoostersX10)
        {
            if (itemName == ITEM_NAME.DAMAGE_BOOST)
            {
                return "gun_x5";
            }
            else if (itemName == ITEM_NAME.OVERLOAD_BOOST)
            {
                return "overload_x5";
            }
            else if (itemName == ITEM_NAME.SHIELD_BOOST)
            {
                return "shield_x5";
            }
        }
        else if (itemSupplyType == ItemSupplyType.PilotTrainingCard)
        {
            return "trainingcard_x1";
        }
        else if (itemSupplyType == ItemSupplyType.Gold)
        {
            if (sumItem == 1000)
            {
                return "gold_x1000";
            }
            else if (sumItem == 2000)
            {
                return "gold_x2000";
            }
            else if (sumItem == 5000)
            {
                return "gold_x5000";
            }
        }
        else if (itemSupplyType == ItemSupplyType.ShipParts)
        {
            if (sumItem == 1)
            {
                return "ship_part_x1";
            }
            else if (sumItem == 2)
            {
                return "ship_part_x2";
            }
        }
        else if (itemSupplyType == ItemSupplyType.GoldAds)
        {
            return "gold_ads";
        }
        return string.Empty;
    }

    /// <summary>
    /// Switches tabs. It hides every popup and stores the tab in the static field. It also plays
    /// the click sound, including when Start or OnEnable call it. Type 0 shows the crystal packs;
    /// any other value shows the supply list and its countdown. The button of the tab being shown
    /// is made non-interactable.
    /// </summary>
    public void SetActiveTab(int type)
    {
        HideAllPopup();
        OutGameSound.Instance.PlaySoundClickButton();
        mTypeTabShop = type;
        if (mTypeTabShop == 0)
        {
            btnCrystalPack.interactable = false;
            btnSupplyPack.interactable = true;
            mListViewCrystalsPacks.GetComponent<UIFader>().FadeIn();
            mListViewSupply.gameObject.SetActive(false);
            transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            // An ad impression is logged only when the supply tab opens while at least one row is
            // an ad offer, as set by the last UpdateUI.
            if (adsSupplyShopIsActive)
            {
                AnalyticsManager.Instance.SupplyShopShowAds();
            }
            
            btnCrystalPack.interactable = true;
            btnSupplyPack.interactable = false;
            mListViewCrystalsPacks.gameObject.SetActive(false);
            mListViewSupply.GetComponent<UIFader>().FadeIn();
            transform.GetChild(0).GetChild(2).GetComponent<UIFader>().FadeIn();
        }
    }

    /// <summary>
    /// Stores the clicked pack as the current selection and opens the confirm popup for its type
    /// with the localized price. A Crystal pack with no reward entries opens no popup, but it stays
    /// selected. Any unhandled type clears the selection, so OkConfirmItemInPopup then buys
    /// nothing.
    /// </summary>
    public void ItemCrystalsPacksOnClick(GameObject go)
    {
        OutGameSound.Instance.PlaySoundClickButton();
        ItemCrystalsPacksData itemCrystalsPacksData = go.GetComponent<ItemCrystalsPacksData>();
        mItemCrystalsPacksDataSelect = itemCrystalsPacksData;

        switch (itemCrystalsPacksData.typeCrystalsPacks)
        {
            case TypeCrystalsPacks.StarterPack:
                mPopupConfirmStarterPack.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = itemCrystalsPacksData.Price;
                mPopupConfirmStarterPack.GetComponent<UIFader>().FadeIn();
                break;
            case TypeCrystalsPacks.ReinforcementPack:
                mPopupConfirmReinforcementPack.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = itemCrystalsPacksData.Price;
                mPopupConfirmReinforcementPack.GetComponent<UIFader>().FadeIn();
                break;
            case TypeCrystalsPacks.SubscriptionPack:
                mPopupConfirmSubscriptionPack.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = itemCrystalsPacksData.Price;
                mPopupConfirmSubscriptionPack.GetComponent<UIFader>().FadeIn();
                break;
            case TypeCrystalsPacks.SurvivalKit:
                mPopupConfirmSurvivalKitPack.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = itemCrystalsPacksData.Price;
                mPopupConfirmSurvivalKitPack.GetComponent<UIFader>().FadeIn();
                break;
            case TypeCrystalsPacks.EnhancementPack:
                mPopupConfirmEnhancementPack.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = itemCrystalsPacksData.Price;
                mPopupConfirmEnhancementPack.GetComponent<UIFader>().FadeIn();
                break;
            case TypeCrystalsPacks.BravePack:
                mPopupConfirmBravePack.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = itemCrystalsPacksData.Price;
                mPopupConfirmBravePack.GetComponent<UIFader>().FadeIn();
                break;
            case TypeCrystalsPacks.EvolvePackRareShip:
                mPopupConfirmEvolveRareShipPack.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = itemCrystalsPacksData.Price;
                mPopupConfirmEvolveRareShipPack.GetComponent<UIFader>().FadeIn();
                break;
            case TypeCrystalsPacks.EvolvePackEpicShip:
                mPopupConfirmEvolveEpicShipPack.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = itemCrystalsPacksData.Price;
                mPopupConfirmEvolveEpicShipPack.GetComponent<UIFader>().FadeIn();
                break;
            case TypeCrystalsPacks.Crystal:
                if (itemCrystalsPacksData.mListItemReward.Count > 0)
                {
                    ItemCystalsPacksValue itemCystalsPacksValue = itemCrystalsPacksData.mListItemReward[0];
                    if (itemCystalsPacksValue.sumItem > 0)
                    {
                        // Shows the first reward's amount; an amount of 0 or less hides the label.
                        mPopupConfirmCrystalItem.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text = itemCystalsPacksValue.sumItem + "";
                        mPopupConfirmCrystalItem.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        mPopupConfirmCrystalItem.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(false);
                    }

                    mPopupConfirmCrystalItem.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = itemCrystalsPacksData.Price;

                    if (itemCrystalsPacksData.salePercent > 0)
                    {
                        // salePercent is shown as a bonus amount, not a percentage. sumItem 120
                        // with salePercent 20 shows "100(+20)".
                        mPopupConfirmCrystalItem.GetChild(0).GetChild(4).GetComponent<Text>().text = (itemCystalsPacksValue.sumItem - itemCrystalsPacksData.salePercent) + "(+" + itemCrystalsPacksData.salePercent + ")";
                        mPopupConfirmCrystalItem.GetChild(0).GetChild(4).gameObject.SetActive(true);
                    }
                    else
                    {
                        mPopupConfirmCrystalItem.GetChild(0).GetChild(4).gameObject.SetActive(false);
                    }

                    mPopupConfirmCrystalItem.GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = itemCrystalsPacksData.Price;

                    mPopupConfirmCrystalItem.GetComponent<UIFader>().FadeIn();
                }
                break;
            default:
                // Clearing the selection here makes OnPurchaseSuccess return early if a store
                // result still arrives.
                mItemCrystalsPacksDataSelect = null;
                break;
        }
    }

    /// <summary>
    /// Starts the store purchase for the selected pack and records the selection for analytics. The
    /// result arrives through the listener registered in Start. The selection is not cleared here,
    /// because OnPurchaseSuccess still reads it.
    /// </summary>
    public void OkConfirmItemInPopup()
    {
        OutGameSound.Instance.PlaySoundClickButton();
        if (mItemCrystalsPacksDataSelect != null)
        {
            string productId = mItemCrystalsPacksDataSelect.mProductId;
            Purchaser.Instance.BuyProductID(productId);
            AnalyticDataCollector.Instance.SelectProduct(productId);
        }

    }

    /// <summary>
    /// For buttons that only need the click sound.
    /// </summary>
    public void PlaySoundButtonOnClick()
    {
        OutGameSound.Instance.PlaySoundClickButton();
    }
    /// <summary>
    /// World y of the pack scroll content saved in Start; OnEnable uses it as the upper limit when
    /// it resets the scroll position.
    /// </summary>
    float posOldSrollPack;

    /// <summary>
    /// Pack objects opened by the home-screen shortcut in ShowPopupPackByButtonHomeOnClick, one per
    /// pack type.
    /// </summary>
    [SerializeField]
    private GameObject starterPackObj;
    [SerializeField]
    private GameObject tradingLicensePackObj;
    [SerializeField]
    private GameObject reinforcementPackObj;
    [SerializeField]
    private GameObject bravePackObj;
    [SerializeField]
    private GameObject evolveEpicPackObj;
    [SerializeField]
    private GameObject evolveRarePackObj;
    [SerializeField]
    private GameObject enhancementPackObj;
    [SerializeField]
    private GameObject survivalKitPackObj;

    /// <summary>
    /// Big cards. SelectPackBig shows at most one of them, the one whose mProductId matches the
    /// top-priority pack.
    /// </summary>
    [SerializeField]
    List<ItemCrystalsPacksData> mListBigPack;
    /// <summary>
    /// Candidate offer packs, refiltered on every UpdateUI. Their game objects are shown or hidden
    /// directly, and evolve packs have their reward entries rewritten in place.
    /// </summary>
    [SerializeField]
    List<ItemCrystalsPacksData> mListSmallPack;
    /// <summary>
    /// Crystal bundles. This class only writes their localized Price.
    /// </summary>
    [SerializeField]
    List<ItemCrystalsPacksData> mListCrylstalPack;
    /// <summary>
    /// Subscription card. CheckActiveSubscription swaps child 1's sprite with the sprites from
    /// child 1's children 3 and 4, and writes child 1 / child 0's label. Its ItemCrystalsPacksData
    /// supplies the Price.
    /// </summary>
    [SerializeField]
    private Transform mTrSubscriptionPack;
    /// <summary>
    /// True when the last UpdateUI found at least one GoldAds row.
    /// </summary>
    private bool adsSupplyShopIsActive;
}
