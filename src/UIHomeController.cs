/*
 * Home screen layer. Start clones the tooltip and subscribes to language changes. Every frame,
 * Update handles Escape for the quit popup and calls SetPackInHome, which picks the visible offer
 * pack from Static.typePackInHome and refreshes the supply-offer button when
 * Static.itemNameSupplyInHome changes. OnEnable logs entry analytics, shows the chosen ship and
 * resets per-visit state, and OnDisable logs exit unless gotoLevelMap is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeController : SingletonLayer<UIHomeController>
{
    [SerializeField] private Button btnPlay;
    [SerializeField] private Button btnEndless;
    [SerializeField] private Button btnCoop;
    [SerializeField] private Button btnLeaderBoard;
    [SerializeField] private Button btnOffer;
    [SerializeField] private Image img_cur_ship;
    [SerializeField] private Tooltip toolTip;
    /// <summary>
    /// When true, OnDisable skips the exit analytics.
    /// </summary>
    private bool gotoLevelMap;

    [SerializeField]
    private Transform imgPack;
    [SerializeField]
    private Text textPack;
    [SerializeField]
    private GameObject buttonPack;
    [SerializeField]
    private GameObject buttonComingsoon;
    [SerializeField]
    private GameObject buttonSupply;
    /// <summary>
    /// The supply item the button last showed; SetPackInHome compares the static item against it
    /// and rebuilds the button only when they differ.
    /// </summary>
    private ITEM_NAME itSupplyInHome;
    [SerializeField]
    private Image imgSupplyShopInHome;
    [SerializeField] private Image img_lock_endless;
    [SerializeField]
    private GameObject imgStarterPack;   
    [SerializeField]
    private GameObject imgTradingLicense;              
    [SerializeField]
    private GameObject imgReinforcement;               
    [SerializeField]
    private GameObject imgBravePack;                   
    [SerializeField]
    private GameObject imgEnhancement;                 
    [SerializeField]
    private GameObject imgSurvivalPack;                
    [SerializeField]
    private GameObject imgEvelveEpic;                
    [SerializeField]
    private GameObject imgEvelveRare;                
    private void Start()
    {
        // The serialized prefab reference is replaced by a child instance under this layer, so
        // every later toolTip call acts on the clone.
        toolTip = GameObject.Instantiate(toolTip.gameObject, transform).GetComponent<Tooltip>();
        // A language switch re-runs SetPackInHome so the pack label is localized again.
        EventDispatcher.Instance.RegisterListener(EventID.CHANGE_LANG,(obj)=> { SetPackInHome(); });
        toolTip.gameObject.SetActive(false);
        OutGameSound.Instance.PlaySoundTrackHome(); 
        // Start clears the pack-click flag that ShowPackOnClick sets.
        Static.packInHomeclicked = false;
        SupplyKeeper.Instance.LoadContent();
    }

    public override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bool canShowPopUpQuit = true;

            // Unity names instantiated objects with a (Clone) suffix, so any active cloned sibling
            // means another layer is open, and Escape then does nothing here.
            foreach (Transform child in transform.parent)
            {
                if (child.gameObject.activeSelf && child != transform && child.name.Contains("(Clone)"))
                {
                    canShowPopUpQuit = false;
                    break;
                }
            }

            if (canShowPopUpQuit)
            {
                // Prevents a second quit popup from opening while one already exists.
                if(GameObject.Find("PopupQuitConfirm(Clone)") == null) 
                LayerManager.CreateLayer<QuitPopup>().Show(LAYER_TYPE.POPUP);
            }
        }
        // Called every frame, so the pack and supply buttons follow changes to the Static fields
        // without needing events.
        SetPackInHome();
    }

    private void OnEnable()
    {
        AnalyticDataCollector.Instance.EnterHome();
        AnalyticsManager.Instance.EnterHome();
        // The ship picture comes from the preview sprite of the currently chosen ship and is
        // refreshed each time home opens.
        img_cur_ship.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpritePreShow(UIPlayerInfor.Instance.CurrentChosenShip.shipId);
        UIPlayerInfor.Instance.CurModePlay = MODE_PLAY.HOME;
        CheckCanSwitchEndless();
        gotoLevelMap = false;
        // Resetting the cache makes SetPackInHome rebuild the supply button on the next frame
        // whenever a supply item is set.
        itSupplyInHome = ITEM_NAME.NONE_ITEM;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (!gotoLevelMap)
        {
            AnalyticDataCollector.Instance.ExitHome();
            // Exit analytics report the tab in AnalyticDataCollector.nextTab as the destination.
            AnalyticsManager.Instance.ExitHome(AnalyticDataCollector.Instance.GetTabDirectpoint(AnalyticDataCollector.Instance.nextTab));
        }
    }

    public void OnClickUIHome(Button pSender)
    {
        // Only the play button is handled; any other sender does nothing.
        if (pSender == btnPlay)
        {
            
            UINavigatorController.instance.SwitchToPlay(MODE_PLAY.CAMPAIGN);            
        }
    }

    public void ShowAnnounce_OnClick()
    {
        LayerManager.CreateLayer<PopupAnnounce>().Show(LAYER_TYPE.POPUP);
        EventDispatcher.Instance.PostEvent(EventID.NOTI_HIDE_TOOL_TIP, null);
        OutGameSound.Instance.PlaySoundClickButton();
    }
    public void ShowSupplyShop()
    {
        OutGameSound.Instance.PlaySoundClickButton();
        // Marks the supply button as the entry point before the shared pack view opens.
        Static.supplyShopInHomeclicked = true;
        UINavigatorController.instance.ShowPackFromHomeOnClick();
        AnalyticsManager.Instance.SupplyShopShowButtonOfferClick();
    }

    void CheckCanSwitchEndless()
    {
        // Unlocked: Endless becomes clickable with no tooltip, and the lock icon is hidden.
        // Locked: the button is disabled, and BuffTooltip's delegate shows the progression tooltip
        // 2 world units above it, hiding after 2 seconds or on a touch outside.
        if (CheckLiveTime.Instance.IsUnlockProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS))
        {
            btnEndless.interactable = true;
            btnEndless.GetComponent<BuffTooltip>().RemoveDelegate();
            img_lock_endless.gameObject.SetActive(false);
        }
        else
        {
            btnEndless.interactable = false;
            btnEndless.GetComponent<BuffTooltip>().SetDelegateEvent((value) =>
            {
                Vector3 tempPos = btnEndless.transform.position;
                toolTip.SetContent(UINavigatorController.GetToolTipContentProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS, toolTip.TextContent));
                toolTip.SetHideSelf();
                toolTip.SetHideTouchOut();
                toolTip.SetDelayHide(2f);
                toolTip.Show(new Vector3(tempPos.x, tempPos.y + 2, 0));
            });
            img_lock_endless.gameObject.SetActive(true);
        }
    }

    public void Endless_OnClick()
    {
        // If the unlock tutorial for Endless is open, it is closed before the mode switches.
        if (TutorialUnlock.isTutEndlessShowing)
        {
            TutorialUnlock.Instance.EndTutUnlockEndless();
        }
        UINavigatorController.instance.SwitchToPlay(MODE_PLAY.ENDLESS);
    }


    public void ShowPackOnClick()
    {
        // Setting this flag before ShowPackFromHomeOnClick separates this entry from
        // ShowSupplyShop, which sets supplyShopInHomeclicked instead.
        Static.packInHomeclicked = true;
        UINavigatorController.instance.ShowPackFromHomeOnClick();
    }
    private void SetPackInHome()
    {
        // Until the shop unlocks, only the coming-soon button shows and the supply button is left
        // untouched.
        if (CheckLiveTime.Instance.IsUnlockProgression(UNLOCK_PROGRESS.UNLOCK_SHOP))
        {
            switch (Static.typePackInHome)
            {
                // Each pack case hides all eight pack images, shows its own, localizes the label
                // and shows the pack button; both evolve packs share one text key.
                case TypeCrystalsPacks.StarterPack:
                    HideAllImgPack();
                    imgStarterPack.SetActive(true);

                    textPack.text = UILocalization.Instance.GetLocalizedValue("txt_shop_starter_smallpack", textPack);

                    buttonPack.SetActive(true);
                    buttonComingsoon.SetActive(false);
                    break;
                case TypeCrystalsPacks.SubscriptionPack:
                    HideAllImgPack();
                    imgTradingLicense.SetActive(true);

                    textPack.text = UILocalization.Instance.GetLocalizedValue("txt_shop_trading_license_smallpack", textPack);

                    buttonPack.SetActive(true);
                    buttonComingsoon.SetActive(false);
                    break;
                case TypeCrystalsPacks.ReinforcementPack:
                    HideAllImgPack();
                    imgReinforcement.SetActive(true); ;

                    textPack.text = UILocalization.Instance.GetLocalizedValue("txt_shop_reinforcement_smallpack", textPack);

                    buttonPack.SetActive(true);
                    buttonComingsoon.SetActive(false);
                    break;
                case TypeCrystalsPacks.BravePack:
                    HideAllImgPack();
                    imgBravePack.SetActive(true); ;

                    textPack.text = UILocalization.Instance.GetLocalizedValue("txt_shop_brave_smallpack", textPack);

                    buttonPack.SetActive(true);
                    buttonComingsoon.SetActive(false);
                    break;
                case TypeCrystalsPacks.EnhancementPack:
                    HideAllImgPack();
                    imgEnhancement.SetActive(true);

                    textPack.text = UILocalization.Instance.GetLocalizedValue("txt_shop_enhancement_smallpack", textPack);

                    buttonPack.SetActive(true);
                    buttonComingsoon.SetActive(false);
                    break;
                case TypeCrystalsPacks.SurvivalKit:
                    HideAllImgPack();
                    imgSurvivalPack.SetActive(true);

                    textPack.text = UILocalization.Instance.GetLocalizedValue("txt_shop_survival_kit_smallpack", textPack);

                    buttonPack.SetActive(true);
                    buttonComingsoon.SetActive(false);
                    break;
                case TypeCrystalsPacks.EvolvePackEpicShip:
                    HideAllImgPack();
                    imgEvelveEpic.SetActive(true);

                    textPack.text = UILocalization.Instance.GetLocalizedValue("txt_shop_evolve_smallpack", textPack);

                    buttonPack.SetActive(true);
                    buttonComingsoon.SetActive(false);
                    break;
                case TypeCrystalsPacks.EvolvePackRareShip:
                    HideAllImgPack();
                    imgEvelveRare.SetActive(true);

                    textPack.text = UILocalization.Instance.GetLocalizedValue("txt_shop_evolve_smallpack", textPack);

                    buttonPack.SetActive(true);
                    buttonComingsoon.SetActive(false);
                    break;
                // An unknown pack type shows neither the pack button nor the coming-soon button.
                default:
                    buttonPack.SetActive(false);
                    buttonComingsoon.SetActive(false);
                    break;

            }

            // The cache is updated only at the end of a successful rebuild, so analytics and
            // sprite loading run once per change. Paths that hide the button or return early leave
            // the cache unchanged and are checked again next frame.
            if (Static.itemNameSupplyInHome != itSupplyInHome)
            {
                if(Static.itemNameSupplyInHome == ITEM_NAME.NONE_ITEM)
                {
                    buttonSupply.SetActive(false);
                }
                else
                {
                    // Index 5 swaps to the second child variant and needs a video ad to be ready.
                    // Without one, the button hides, and this check repeats each frame until an ad
                    // is available.
                    if (SupplyKeeper.Instance.indexItemSupplySlect== 5)
                    {
                        buttonSupply.transform.GetChild(0).gameObject.SetActive(false);
                        buttonSupply.transform.GetChild(1).gameObject.SetActive(true);
                        if (!AdsManager.Instance.VideoAdsReady())
                        {
                            buttonSupply.SetActive(false);
                            return;
                        }
                    }                  
                    else
                    {
                        buttonSupply.transform.GetChild(0).gameObject.SetActive(true);
                        buttonSupply.transform.GetChild(1).gameObject.SetActive(false);
                    }
                    AnalyticsManager.Instance.SupplyShopShowButtonOffer();
                    itSupplyInHome = Static.itemNameSupplyInHome;
                    imgSupplyShopInHome.sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(Static.itemNameSupplyInHome);
                    // A sale of 20 shows "-20%" on the image's first child, and 0 or less clears
                    // the label.
                    if (Static.itemNameSupplyInHomeSale > 0)
                        imgSupplyShopInHome.transform.GetChild(0).GetComponent<Text>().text = "-" + Static.itemNameSupplyInHomeSale + "%";
                    else
                        imgSupplyShopInHome.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                    // The button becomes visible only after its sprite and sale label are set.
                    buttonSupply.SetActive(true);
                }
            }


        }
        else
        {
            buttonPack.SetActive(false);
            buttonComingsoon.SetActive(true);
        }
        
    }
    /// <summary>
    /// Turns off all eight pack images so that only the one a case enables stays visible.
    /// </summary>
    private void HideAllImgPack()
    {
        imgStarterPack.SetActive(false);
        imgTradingLicense.SetActive(false);
        imgReinforcement.SetActive(false);
        imgBravePack.SetActive(false);
        imgEnhancement.SetActive(false);
        imgSurvivalPack.SetActive(false);
        imgEvelveEpic.SetActive(false);
        imgEvelveRare.SetActive(false);
    }
}
