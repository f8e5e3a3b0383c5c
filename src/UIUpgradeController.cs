/*
 * Runs the ship upgrade screen. It builds a grid of ship cells in rows of four, shows the selected
 * ship's power, level, piece progress and evolve rank, and handles level-up, evolve or unlock, tab
 * switching and stepping between ships. Start builds the grid once and picks a ship; later
 * activations go through OnEnable, which picks a ship again and refreshes. UpdateUI runs on
 * dispatcher events and after each action: it re-syncs every cell and then redraws the selected
 * ship through ShowInforShipChoose. That redraw sets the evolveAble, upgradeAble, isShipMaxEvolve
 * and isShipMaxUpgrade flags, which the click handlers and tooltips then read, so a ship must be
 * shown before those handlers act on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeController : SingletonLayer<UIUpgradeController>
{
    Text lb_comming_soon;

    [SerializeField]
    Button btn_level_up_gold;
    [SerializeField]
    Button btn_tab_upgrade_pilot;
    [SerializeField]
    Button btn_tab_upgrade_ship;
    [SerializeField]
    Button btn_evolve;
    [SerializeField]
    Button btn_add_piece;
    [SerializeField]
    Text lb_power;
    [SerializeField]
    Text lb_power_up_level;
    [SerializeField]
    Text lb_ship_name;
    [SerializeField]
    Text lb_level;
    [SerializeField]
    Text lb_num_piece;
    [SerializeField]
    Text lb_cur_power;
    [SerializeField]
    Text lb_ship_rank_evolve;
    [SerializeField]
    GameObject rowUpgrade;
    [SerializeField]
    GameObject listItemUpgrade;
    [SerializeField]
    GameObject prefabPopupEffEvolve;
    [SerializeField]
    GameObject prefabPopupUnlock;
    [SerializeField]
    GameObject prefabToolTip;
    [SerializeField]
    Image img_ship;
    [SerializeField]
    Image img_lock_ship;
    [SerializeField]
    Image img_lock_evolve;
    [SerializeField]
    Image img_fade_hover;
    [SerializeField]
    Button tab_upgrade;
    [SerializeField]
    Button tab_training;
    [SerializeField]
    GameObject g_Unlock;
    [SerializeField]
    GameObject g_Upgrade;
    [SerializeField]
    GameObject g_Pilot_Training;
    [SerializeField]
    GameObject fxShipUpgrade;
    [SerializeField]
    GameObject fxBgUpgradeShip;
    [SerializeField]
    GameObject fx_btn_evolve;
    [SerializeField]
    Slider prog_Piece;
    [SerializeField]
    ProgressUpgrade progUpgrade;

    /// <summary>
    /// Holds only the visible cells, added in id order from 0, so the list index equals the ship
    /// id. ShowBgSelectedItem, SetInforCellShip and ShowNotiShipCanEvolve all rely on this.
    /// </summary>
    private List<GameObject> listShipInView;
    /// <summary>
    /// Id of the ship shown in the detail panel; it also indexes listShipInView and is passed to
    /// every upgrade, evolve and unlock call.
    /// </summary>
    private int currentItemShipChoose = 0;
    /// <summary>
    /// Popup controllers are created on first use in ShowEffEvolve and reused after that, one for
    /// evolve and one for unlock.
    /// </summary>
    private EvolveEffController evolveEffController;
    private EvolveEffController unlockEffController;
    /// <summary>
    /// One tooltip instance is shared by the evolve and upgrade tooltips. It is created on demand
    /// and destroyed by the delayed HideToolTip coroutine.
    /// </summary>
    private GameObject toolTip;
    /// <summary>
    /// True when piece progress for the next evolve, or for unlocking a locked ship, reaches 1;
    /// DoEvolve acts only when it is set.
    /// </summary>
    private bool evolveAble;
    /// <summary>
    /// True when current gold covers the next level's cost; ShowToolTipNotUpgrade shows only when
    /// it is false.
    /// </summary>
    private bool upgradeAble;
    /// <summary>
    /// -1 means no ship has been viewed since the screen was enabled, so no view duration is
    /// reported on the first selection.
    /// </summary>
    private int lastShipId;
    /// <summary>
    /// Set at the end of Start. OnEnable runs before Start on the first activation, so this flag
    /// keeps that first OnEnable from touching a grid that is not built yet.
    /// </summary>
    private bool isContentLoaded;
    private bool isShipMaxEvolve;
    private bool isShipMaxUpgrade;
    private bool isCurTabUpgrade;
    /// <summary>
    /// Set by the upgrade tutorial and passed to UpgradeShip. It also switches the level-up button
    /// to its fourth child label and is cleared after the tutorial upgrade succeeds.
    /// </summary>
    private bool isUpgradeFree;

    public override void Awake()
    {
        base.Awake();
        // Created in Awake so the list exists before Start fills it in LoadShipToView.
        listShipInView = new List<GameObject>();
    }

    void Start()
    {
        // UpdateUI ignores its argument, so the language-change handler can call it with null to
        // redraw the localized labels.
        EventDispatcher.Instance.RegisterListener(EventID.UpdateUI, UpdateUI);
        EventDispatcher.Instance.RegisterListener(EventID.CHANGE_LANG, (objdata) => 
        {
            UpdateUI(null);
        });

        // A 0 to 1 range lets the piece fraction computed in ShowInforShipChoose go straight into
        // the slider.
        prog_Piece.minValue = 0f;
        prog_Piece.maxValue = 1f;
        prog_Piece.value = 0;
        img_lock_ship.gameObject.SetActive(false);
        img_lock_evolve.gameObject.SetActive(false);
        img_fade_hover.gameObject.SetActive(false);
        // Hovering the evolve button shows the not-evolve tooltip and leaving it hides it; the id
        // argument passed through is 0.
        btn_evolve.GetComponent<BuffTooltip>().SetDelegateEvent(ShowToolTipNotEvolve,HideToolTip, 0);
        // The grid must exist before CheckTutorial, because CheckTutorial may call
        // ShowInforShipChoose, which indexes listShipInView.
        LoadShipToView();
        SwitchTab_Onclick(btn_tab_upgrade_ship);
        CheckTutorial();
        // Picks the ship in priority order: the test-ride ship, then the first evolvable ship,
        // then the player's current ship. The id chosen here is the one shown below.
        if (UIPlayerInfor.Instance.isTestRide)
        {
            currentItemShipChoose = UIPlayerInfor.Instance.curIdShipTest;
        }
        else if (CheckLiveTime.Instance.canUnlockOrEvolve)
        {
            currentItemShipChoose = CheckLiveTime.Instance.listIdShipCanEvolve[0];
        }
        else
        {
            currentItemShipChoose = UIPlayerInfor.Instance.CurrentChosenShip.shipId;
        }
        ShowNotiShipCanEvolve();
        ShowInforShipChoose(currentItemShipChoose);
        isContentLoaded = true;
    }
    public override void Update()
    {
        base.Update();
        // Escape returns to the play tab only while none of the named instantiated overlays exists
        // in the scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameObject.Find("Tab_Setting(Clone)") == null &&
                GameObject.Find("PopupAnnouncement(Clone)") == null &&
                GameObject.Find("PopupUserInfor(Clone)") == null &&
                GameObject.Find("EvolveScene(Clone)") == null &&
                GameObject.Find("UnlockScene(Clone)") == null &&
                GameObject.Find("PopupNotEnought(Clone)") == null)
            {
                UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_PLAY);
            }
        }
    }
    protected void OnEnable()
    {
        // Reset on every activation so the first ship shown does not report a view duration for a
        // ship from the previous visit.
        lastShipId = -1;
        AnalyticDataCollector.Instance.UpgradeEnter();
        AnalyticsManager.Instance.UpgradeEnter();
        // The analytics entry point is defeat_popup when the last recorded tab was this upgrade
        // tab, and upgrade otherwise.
        if (AnalyticDataCollector.Instance.lastTab.Equals(TAB_TYPE.TAB_UPGRADE))
        {
            AnalyticDataCollector.Instance.upgradeDirectPoint = DirectPoint.defeat_popup;
        }
        else
        {
            AnalyticDataCollector.Instance.upgradeDirectPoint = DirectPoint.upgrade;
        }
        // Skipped on the first activation; Start does the same selection once the grid is built.
        if (isContentLoaded)
        {
            if (UIPlayerInfor.Instance.isTestRide)
            {
                currentItemShipChoose = UIPlayerInfor.Instance.curIdShipTest;
            }
            else if (CheckLiveTime.Instance.canUnlockOrEvolve)
            {
                currentItemShipChoose = CheckLiveTime.Instance.listIdShipCanEvolve[0];
            }
            else
            {
                currentItemShipChoose = UIPlayerInfor.Instance.CurrentChosenShip.shipId;
            }
            // Switches back to the ship tab only if the pilot tab was left showing.
            if (!isCurTabUpgrade)
            {
                SwitchTab_Onclick(btn_tab_upgrade_ship);
            }
            UpdateUI(null);
            ShowNotiShipCanEvolve();
            CheckTutorial();
        }
    }
    /// <summary>
    /// Marks evolvable ships as viewed and clears the evolve mark on every cell. It then sets the
    /// mark on each id in listIdShipCanEvolve, so each of those ids must be below the cell count.
    /// </summary>
    private void ShowNotiShipCanEvolve()
    {
        CheckLiveTime.Instance.SetViewedShipCanEvolve();
        CheckLiveTime.Instance.ShowNotiCanEvolve();
        // Clearing every cell first makes ships that are no longer evolvable lose their mark.
        for (int i = 0; i < listShipInView.Count; i++)
        {
            GameObject cell = listShipInView[i];
            cell.GetComponent<ItemUpgrade>().SetCanNotEvolve();
        }
        for (int j = 0; j < CheckLiveTime.Instance.listIdShipCanEvolve.Count; j++)
        {
            int shipId = CheckLiveTime.Instance.listIdShipCanEvolve[j];
            GameObject cell = listShipInView[shipId];
            cell.GetComponent<ItemUpgrade>().SetCanEvolve();
        }
    }
    /// <summary>
    /// At most one tutorial branch runs. The upgrade tutorial forces ship 0 with a free upgrade;
    /// the evolve tutorial selects the evolvable ship; otherwise the unlock hint for ship 1 is
    /// checked before the one for ship 2.
    /// </summary>
    public void CheckTutorial()
    {
        if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP))
        {
            TutorialUnlock.Instance.ShowTutUpgradeInMode();
            currentItemShipChoose = 0;
            isUpgradeFree = true;
            ShowInforShipChoose(currentItemShipChoose);
        }
        else if (CheckLiveTime.Instance.CheckCanShowTutEvolve())
        {
            TutorialUnlock.Instance.ShowTutPressEvolve();
            currentItemShipChoose = CheckLiveTime.Instance.idShipCanEvolve;
            ShowInforShipChoose(currentItemShipChoose);
        }
        else
        {
            if (CheckLiveTime.Instance.IsAbleUnlockNewShip(1))
            {
                TutorialUnlock.Instance.ShowTutUnlockSpifireInMode();
            }
            else if (CheckLiveTime.Instance.IsAbleUnlockNewShip(2))
            {
                TutorialUnlock.Instance.ShowTutUnlockRedtailInMode();
            }
        }
    }
    /// <summary>
    /// Clears the test-ride flag so the next activation does not reselect the test ship, and resets
    /// any unlock or evolve tutorial left showing.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        AnalyticDataCollector.Instance.UpgradeExit();
        AnalyticsManager.Instance.UpgradeExit();
        UIPlayerInfor.Instance.isTestRide = false;
        if(TutorialUnlock.isTutUnlockSpitfireShowing || TutorialUnlock.isTutEvolveShowing || TutorialUnlock.isTutUnlockRedtailShowing)
        {
            TutorialUnlock.Instance.ResetTut();
        }
    }
    /// <summary>
    /// Turns on the third child (the selection background) of the cell whose index matches idShip
    /// and turns it off on all others. An id outside the list leaves every cell unhighlighted.
    /// </summary>
    private void ShowBgSelectedItem(int idShip)
    {
        for(int i = 0; i < listShipInView.Count; i++)
        {
            GameObject itemShipUpgrade = listShipInView.ToArray()[i];
            Image imgBgSelected = itemShipUpgrade.transform.GetChild(2).GetComponent<Image>();
            if(i == idShip)
            {
                imgBgSelected.gameObject.SetActive(true);
            }
            else
            {
                imgBgSelected.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Builds ceil(count / 4) rows of four cells. For 10 ships, 10 / 4 = 2.5 is above floor 2, so 3
    /// rows are made; for 12 ships it is exactly 3. Cells past the ship count are hidden.
    /// </summary>
    private void LoadShipToView()
    {
        float numShipAvaiable = UIConfig.Instance.GetUpgradeConfig().GetSumShip();
        float numRow = (numShipAvaiable / 4) > Mathf.Floor(numShipAvaiable / 4) ? Mathf.Floor(numShipAvaiable / 4) + 1 : Mathf.Floor(numShipAvaiable / 4);
        int idShipInList = -1;
        // With 10 ships the third row holds ids 8 and 9 visible and ids 10 and 11 hidden; hidden
        // cells still get an id and a click listener.
        for (int i = 0; i < numRow; i++)
        {
            GameObject itemRow = Instantiate(rowUpgrade, listItemUpgrade.transform);
            for (int j = 0; j < 4; j++)
            {
                idShipInList++;
                Transform itemUpgrade = itemRow.transform.GetChild(j);
                Button btn = itemUpgrade.GetComponent<Button>();
                SetListenerChoiceItemUpgrade(btn);
                btn.GetComponent<ItemUpgrade>().idShip = idShipInList;
                if (idShipInList + 1 > numShipAvaiable)
                {
                    itemUpgrade.gameObject.SetActive(false);
                }
                else
                {
                    // Must be added before SynInforCellWithDataPlayer, which looks the cell up in
                    // listShipInView by id.
                    listShipInView.Add(itemUpgrade.gameObject);
                    // Sets the default sprite, which SetInforCellShip then replaces with the
                    // selected-ship sprite.
                    itemUpgrade.transform.GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteDefaultShip(idShipInList);
                    SynInforCellWithDataPlayer(idShipInList);
                }
            }

        }

    }
    /// <summary>
    /// The listener reads idShip from the button when it is clicked, not when it is added, so the
    /// id set after this call is the one used.
    /// </summary>
    private void SetListenerChoiceItemUpgrade(Button btn)
    {
        btn.onClick.AddListener(() =>
        {
            currentItemShipChoose = btn.GetComponent<ItemUpgrade>().idShip;
            // During the upgrade tutorial only ship 0 moves the tutorial on to the press-upgrade
            // step.
            if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP) && currentItemShipChoose == 0)
            {
                 TutorialUnlock.Instance.ShowTutPressUpgrade();
            }
            // The evolve tutorial goes on only if the tutorial's ship is picked; choosing any
            // other ship resets it.
            if (TutorialUnlock.isTutEvolveShowing)
            {
                if (currentItemShipChoose == CheckLiveTime.Instance.idShipCanEvolve)
                {
                    TutorialUnlock.Instance.ShowTutPressEvolve();
                }
                else
                {
                    TutorialUnlock.Instance.ResetTut();
                }
            }
            if (TutorialUnlock.isTutUnlockSpitfireShowing && currentItemShipChoose == 1)
            {
                TutorialUnlock.Instance.EndTutUnlockSpitFire();
            }
            if(TutorialUnlock.isTutUnlockRedtailShowing && currentItemShipChoose == 2)
            {
                TutorialUnlock.Instance.EndTutUnlockRedtail();
            }
            ShowInforShipChoose(currentItemShipChoose);
            OutGameSound.Instance.PlaySoundClickButton();
        });
    }
    /// <summary>
    /// Fills the detail panel for shipId. Piece progress is first measured against the threshold
    /// for evolve 0, which is what a locked ship keeps; an owned ship measures it against the
    /// threshold for evolve + 1 instead. For example, 15 pieces against a threshold of 30 gives
    /// 0.5. The method also sets the evolve and upgrade flags and reports analytics when the viewed
    /// ship changes.
    /// </summary>
    private void ShowInforShipChoose(int shipId)
    {
        ShowBgSelectedItem(shipId);
        // Showing any ship clears the test-ride flag.
        UIPlayerInfor.Instance.isTestRide = false;
        UpgradeShip shipConfig = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(shipId);
        ShipInfo sp = GameData.Instance.dataKeeper.GetShipInfo(shipId);
        Text txt_gold = btn_level_up_gold.transform.GetChild(2).GetComponent<Text>();
        float power = 0;
        float powerAfterUpLevel = 0;
        float goldForNextLevel = 0;
        int curEvolve = 0, maxEvolve = 0;
        int curLevel = 0,maxLevel = 0;
        float percentPiece = (float)UIPlayerInfor.Instance.GetShipPieceQuantity(shipId) / (float)UIPlayerInfor.Instance.GetNumPieceToEvolve(0);
        prog_Piece.value = percentPiece;
        lb_num_piece.text = UIPlayerInfor.Instance.GetShipPieceQuantity(shipId) + "/" + UIPlayerInfor.Instance.GetNumPieceToEvolve(0);
        btn_add_piece.gameObject.SetActive(false);
        if ( sp != null )
        {
            // An owned ship that is viewed becomes the player's current ship.
            UIPlayerInfor.Instance.SetCurrentShip(shipId);
            g_Unlock.SetActive(true);
            img_lock_ship.gameObject.SetActive( false );
            img_ship.color = new Color( 1f, 1f, 1f, 1f );    
            percentPiece = (float)UIPlayerInfor.Instance.GetShipPieceQuantity(shipId) / (float)UIPlayerInfor.Instance.GetNumPieceToEvolve(sp.evolve + 1);
            prog_Piece.value = percentPiece;
            lb_num_piece.text = UIPlayerInfor.Instance.GetShipPieceQuantity(shipId) + "/" + UIPlayerInfor.Instance.GetNumPieceToEvolve(sp.evolve + 1);
            goldForNextLevel = UIPlayerInfor.Instance.GetGoldForLevelUp(sp.shipId);
            // The ship data key is "Ship" plus the two-digit id + 1, so id 0 reads "Ship01" and id
            // 11 reads "Ship12".
            power = Formula.GetShipPower(sp.level, sp.evolve, GameData.Instance.ships["Ship" + (sp.shipId + 1).ToString("00")].rarityMod);
            // The gain from levelling up: power at the next level minus current power, cut to an
            // int.
            powerAfterUpLevel = (int)(UIPlayerInfor.Instance.GetPowerAfterUpLevelShip(shipId, sp.level + 1, sp.evolve) - power);
            maxEvolve = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(shipId).max_evolve;
            curEvolve = sp.evolve;
            maxLevel = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(shipId).max_level;
            curLevel = sp.level;
            progUpgrade.SetContentBar(curLevel);
            lb_power.text = string.Format(UILocalization.Instance.GetLocalizedValue("lb_title_power",lb_power),Mathf.Round(power).ToString());
            lb_cur_power.text = string.Format(UILocalization.Instance.GetLocalizedValue("lb_title_power",lb_cur_power),Mathf.Round(power).ToString());
            lb_power_up_level.gameObject.SetActive(true);
            lb_power_up_level.text = "+" + ((int)powerAfterUpLevel).ToString();
            lb_level.gameObject.SetActive(true);
            lb_level.text = string.Format(UILocalization.Instance.GetLocalizedValue("txt_short_level",lb_level),sp.level.ToString());
            btn_level_up_gold.gameObject.SetActive(true);
            lb_ship_rank_evolve.text = GetStringShipRankEvolve(curEvolve);
            lb_ship_rank_evolve.color = GetColorTxtRankShip(curEvolve);
            lb_ship_name.color = GetColorTxtRankShip(curEvolve);
            txt_gold.text = Mathf.Round(goldForNextLevel) + "";
            // Affordability is decided here against current gold; the cost text turns red when the
            // player cannot pay.
            if (GameData.Instance.dataKeeper.Gold >= goldForNextLevel)
            {
                upgradeAble = true;
                txt_gold.color = Color.white;
            }
            else
            {
                upgradeAble = false;
                txt_gold.color = Color.red;
            }
            img_ship.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteEvoleShip(shipId,sp.evolve);
            btn_level_up_gold.gameObject.SetActive(true);
            // A full piece bar means the ship can evolve, and the count label is replaced by the
            // localized evolve text.
            if (prog_Piece.value >= 1)
            {
                lb_num_piece.text = UILocalization.Instance.GetLocalizedValue("txt_evolve", lb_num_piece);
                evolveAble = true;
                btn_add_piece.gameObject.SetActive(false);
                fx_btn_evolve.SetActive(true);
            }
            else
            {
                evolveAble = false;
                btn_add_piece.gameObject.SetActive(false);
                fx_btn_evolve.SetActive(false);
            }
            // A level cap or a false CanUpgradeShip both count as maxed. Either one shows only the
            // max label (child 3) and sets isShipMaxUpgrade, so a failed level-up shows a tooltip
            // instead of the gold popup.
            if (curLevel >= maxLevel || !UIPlayerInfor.Instance.CanUpgradeShip(shipId))
            {
                btn_level_up_gold.interactable = false;
                lb_power_up_level.text = string.Empty;
                btn_level_up_gold.transform.GetChild(3).GetComponent<Text>().text = UILocalization.Instance.GetLocalizedValue("lb_level_max", btn_level_up_gold.transform.GetChild(3).GetComponent<Text>());
                isShipMaxUpgrade = true;
                btn_level_up_gold.transform.GetChild(0).gameObject.SetActive(false);
                btn_level_up_gold.transform.GetChild(1).gameObject.SetActive(false);
                btn_level_up_gold.transform.GetChild(2).gameObject.SetActive(false);
                btn_level_up_gold.transform.GetChild(3).gameObject.SetActive(true);
                btn_level_up_gold.transform.GetChild(4).gameObject.SetActive(false);
            }
            else
            {
                // Children 0 to 2 show the price; child 4 is the free-upgrade label, shown alone
                // while the tutorial's free upgrade is pending.
                btn_level_up_gold.interactable = true;
                isShipMaxUpgrade = false;
                btn_level_up_gold.transform.GetChild(0).gameObject.SetActive(true);
                btn_level_up_gold.transform.GetChild(1).gameObject.SetActive(true);
                btn_level_up_gold.transform.GetChild(2).gameObject.SetActive(true);
                btn_level_up_gold.transform.GetChild(3).gameObject.SetActive(false);
                btn_level_up_gold.transform.GetChild(4).gameObject.SetActive(false);
                if (isUpgradeFree)
                {
                    btn_level_up_gold.transform.GetChild(0).gameObject.SetActive(false);
                    btn_level_up_gold.transform.GetChild(1).gameObject.SetActive(false);
                    btn_level_up_gold.transform.GetChild(2).gameObject.SetActive(false);
                    btn_level_up_gold.transform.GetChild(3).gameObject.SetActive(false);
                    btn_level_up_gold.transform.GetChild(4).gameObject.SetActive(true);
                }
            }
            // At max evolve the piece label shows the max text, the bar is forced full and the
            // evolve button is disabled.
            if (curEvolve >= maxEvolve)
            {
                btn_evolve.interactable = false;
                lb_num_piece.text = UILocalization.Instance.GetLocalizedValue("txt_tooltip_max_evolve",lb_num_piece);
                btn_add_piece.gameObject.SetActive(false);
                prog_Piece.value = 1;
                isShipMaxEvolve = true;
            }
            else
            {
                btn_evolve.interactable = true;
                isShipMaxEvolve = false;
            }
        }
        else
        {
            // A locked ship is greyed out but its evolve button stays interactable, so DoEvolve
            // can unlock it. evolveAble comes from the evolve-0 fraction computed above.
            img_lock_ship.gameObject.SetActive(true);
            img_ship.color = new Color(0.3f, 0.3f, 0.3f, 1);
            btn_evolve.interactable = true;
            fx_btn_evolve.gameObject.SetActive(false);
            // Power shown for a locked ship is that of level 1 at evolve 0; a null ship entry uses
            // a rarity modifier of 1.
            power = Formula.GetShipPower(1, 0,
                GameData.Instance.ships["Ship" + (shipId + 1).ToString("00")] == null ? 1 :
                    GameData.Instance.ships["Ship" + (shipId + 1).ToString("00")].rarityMod);
            lb_power.text = string.Format(UILocalization.Instance.GetLocalizedValue("lb_title_power",lb_power),Mathf.Round(power).ToString());
            isShipMaxEvolve = false;
            g_Unlock.SetActive(false);
            img_ship.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteEvoleShip(shipId,0);
            if (prog_Piece.value >= 1)
            {
                lb_num_piece.text = UILocalization.Instance.GetLocalizedValue("txt_unlock", lb_num_piece);
                evolveAble = true;
                btn_add_piece.gameObject.SetActive(false);
            }
            else
            {
                evolveAble = false;
                btn_add_piece.gameObject.SetActive(false);
            }
            btn_evolve.gameObject.SetActive(true);
            lb_ship_rank_evolve.text = GetStringShipRankEvolve(0);
            lb_ship_rank_evolve.color = GetColorTxtRankShip(0);
            lb_ship_name.color = GetColorTxtRankShip(0);
            progUpgrade.SetContentBar(0);
        }
        lb_ship_name.text = shipConfig.nameShip.ToString();
        // When the viewed ship changes, the previous ship's view duration is reported under its
        // name and a new view timer starts.
        if (lastShipId != shipId)
        {
            if (lastShipId != -1 && lastShipId != shipId)
            {
                AnalyticsManager.Instance.ViewShip(UIConfig.Instance.GetUpgradeConfig().GetShipConfig(lastShipId).nameShip.ToString(), AnalyticDataCollector.Instance.GetViewShipDuration());
            }
            lastShipId = shipId;
            AnalyticDataCollector.Instance.StartViewShip();
        }
    }
    /// <summary>
    /// Evolve 0, 1 and 2 map to ranks C, B and A; any other value gives an empty string.
    /// </summary>
    private string GetStringShipRankEvolve(int numEvolve)
    {
        string rankEve = "";
        switch(numEvolve)
        {
            case 0:
                rankEve = "C";
                break;
            case 1:
                rankEve = "B";
                break;
            case 2:
                rankEve = "A";
                break;
        }
        return rankEve;
    }
    /// <summary>
    /// Rank colours are green, blue and violet for evolve 0 to 2; any other value falls back to a
    /// darker purple.
    /// </summary>
    private Color GetColorTxtRankShip(int numEvolve)
    {
        Color color = new Color();
        switch (numEvolve)
        {
            case 0:
                color = new Color(0.23f, 0.72f, 0.196f, 1f);
                break;
            case 1:
                color = new Color(0.23f, 0.72f, 1.0f, 1f);
                break;
            case 2:
                color = new Color(0.7f, 0.411f, 1.0f, 1f);
                break;
            default:
                color = new Color(0.38f, 0.17f, 0.72f, 1f);
                break;
        }
        return color;
    }
    private void SynInforCellWithDataPlayer(int idShip)
    {
        if (UIPlayerInfor.Instance.HasOwnShip(idShip))
        {
            SetInforCellShip(true, idShip);
        }
        else
        {
            SetInforCellShip(false, idShip);
        }
    }
    /// <summary>
    /// Styles one grid cell: child 0 is the ship image and child 1 the level text. Owned ships are
    /// drawn at full alpha with a background sprite chosen by evolve; unowned ships are drawn at
    /// alpha 0.3 with the level text hidden. The cell must already be in listShipInView.
    /// </summary>
    private void SetInforCellShip(bool isOwned, int idShip)
    {
        ShipInfo sp = null;
        GameObject itemShipUpgrade = listShipInView.ToArray()[idShip];

        Image imgShipSelected = itemShipUpgrade.transform.GetChild(0).GetComponent<Image>();
        Text txt_level = itemShipUpgrade.transform.GetChild(1).GetComponent<Text>();
        if (isOwned)
        {
            sp = GameData.Instance.dataKeeper.GetShipInfo(idShip);
            txt_level.gameObject.SetActive(true);
            // Shows the level against the cap for the current evolve, for example "7/20".
            txt_level.text = sp.level + "/" + UIPlayerInfor.Instance.GetMaxLevelForEvolve(sp.evolve);
            int evolve = GameData.Instance.dataKeeper.GetShipEvolve(idShip);
            txt_level.color = new Color(txt_level.color.r, txt_level.color.g, txt_level.color.b, 1);
            imgShipSelected.color = new Color(imgShipSelected.color.r, imgShipSelected.color.g, imgShipSelected.color.b, 1);
            Image bgShip = itemShipUpgrade.GetComponent<Image>();
            bgShip.color = new Color(bgShip.color.r, bgShip.color.g, bgShip.color.b, 1);
            itemShipUpgrade.transform.GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteShipSelected(idShip);
            itemShipUpgrade.GetComponent<Image>().sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteBackForEvole(evolve);
        }
        else
        {
            txt_level.text = "0/" + UIPlayerInfor.Instance.GetMaxLevelForEvolve(0);
            txt_level.gameObject.SetActive(false);
            itemShipUpgrade.transform.GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteShipSelected(idShip);
            itemShipUpgrade.GetComponent<Image>().sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteBackForEvole(0);
            imgShipSelected.color = new Color(imgShipSelected.color.r, imgShipSelected.color.g, imgShipSelected.color.b, 0.3f);
            Image bgItem = itemShipUpgrade.GetComponent<Image>();
            bgItem.color = new Color(bgItem.color.r, bgItem.color.g, bgItem.color.b, 0.3f);
        }
    }
    /// <summary>
    /// UpgradeShip returns whether the level-up happened. On success the effect plays, and during
    /// the upgrade tutorial the screen locks and the congratulation step is delayed. On failure the
    /// gold popup shows, or a tooltip if the last redraw marked the ship as maxed.
    /// </summary>
    public void UIUpgrade_LevelUp_OnClick()
    {
        if (UIPlayerInfor.Instance.UpgradeShip(currentItemShipChoose,isUpgradeFree))
        {
            ShowFxUpgrade();
            if (TutorialUnlock.isTutUpgradeShowing)
            {
                TutorialUnlock.Instance.ResetTut();
                TutorialUnlock.Instance.LockScreen(true);
                // Cleared before UpdateUI so the redraw shows the normal price children rather
                // than the free label.
                isUpgradeFree = false;
                StartCoroutine(ShowDelayTutEndUpgrade());
            }
            UpdateUI(null);
            OutGameSound.Instance.PlayEffectUpgrade(true);
            UIPlayerInfor.Instance.SetCurrentShip(currentItemShipChoose);
        }
        else
        {
            if (!isShipMaxUpgrade)
            {
                PopupNotEnought popup = LayerManager.CreateLayer<PopupNotEnought>();
                popup.Show(LAYER_TYPE.POPUP);
                popup.SetTextContent("txt_tooltip_not_enought_gold");
                popup.SetTextCenterButton("btn_gotoshop");
                // The popup's button opens shop tab 1 through the navigator.
                popup.SetActionCenterButton(() =>
                {
                    ShopCrystalSupplyController shopController = LayerManager.CreateLayer<ShopCrystalSupplyController>();
                    shopController.TabId = 1;
                    UINavigatorController.instance.ShowPackFromHomeOnClick();
                });
            }
            else
            {
                ShowToolTipNotUpgrade(0);
            }
            OutGameSound.Instance.PlayEffectUpgrade(false);
        }
    }
    /// <summary>
    /// Waits 0.8 seconds, then shows the congratulation only if the upgrade tutorial is still
    /// pending.
    /// </summary>
    private IEnumerator ShowDelayTutEndUpgrade()
    {
        yield return new WaitForSeconds(0.8f);
        if (CheckLiveTime.Instance.IsShowTutProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP))
        {
            TutorialUnlock.Instance.ShowCongradeUpgrade();
        }
    }
    public void Evolve_OnClick()
    {
        DoEvolve();
    }
    /// <summary>
    /// When evolveAble is set, an owned ship evolves and a locked one unlocks; the grid and marks
    /// are refreshed afterwards whether or not that call succeeded. When not evolvable and not
    /// maxed, a popup leads to the gacha tab. The evolve sound plays in every case.
    /// </summary>
    public void DoEvolve()
    {
        if (evolveAble)
        {
            if (UIPlayerInfor.Instance.HasOwnShip(currentItemShipChoose))
            {
                if (UIPlayerInfor.Instance.EvolveShip(currentItemShipChoose))
                {
                    if (TutorialUnlock.isTutEvolveShowing)
                    {
                        TutorialUnlock.Instance.EndTutUnlockEvolve();
                    }
                    ShowEffEvolve(prefabPopupEffEvolve);
                }
            }
            else if (UIPlayerInfor.Instance.UnlockShip(currentItemShipChoose))
            {
                if(TutorialUnlock.isTutUnlockSpitfireShowing && currentItemShipChoose.Equals(1))
                {
                    TutorialUnlock.Instance.EndTutUnlockSpitFire();
                }
                if(TutorialUnlock.isTutUnlockRedtailShowing && currentItemShipChoose.Equals(2))
                {
                    TutorialUnlock.Instance.EndTutUnlockRedtail();
                }
                ShowEffEvolve(prefabPopupUnlock);
                // The unlocked id is recorded only after UnlockShip succeeds.
                GameData.Instance.dataKeeper.AddNewShipUnlocked(currentItemShipChoose);
            }
            CheckLiveTime.Instance.HasShipEvolve();
            UIPlayerInfor.Instance.SetCurrentShip(currentItemShipChoose);
            UpdateUI(null);
            ShowNotiShipCanEvolve();
        }
        else if(!isShipMaxEvolve)
        {
            PopupNotEnought popup = LayerManager.CreateLayer<PopupNotEnought>();
            popup.SetActionCenterButton(() => {
                UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_GACHA);
            });
            popup.SetTextContent("txt_tooltip_not_enought_piece");
            popup.SetTextCenterButton("btn_gotogacha");
            popup.Show(LAYER_TYPE.POPUP);
        }
        OutGameSound.Instance.PlayEffectEvolve();
    }
    /// <summary>
    /// Acts only when the ship cannot evolve. It reuses or creates the shared tooltip at the
    /// origin, and sets text only in the max-evolve case.
    /// </summary>
    private void ShowToolTipNotEvolve(int id)
    {
        if (!evolveAble)
        {
            if (toolTip == null)
            {
                toolTip = Instantiate(prefabToolTip, transform);
            }
            toolTip.transform.position = new Vector3(0, 0, 0);
            toolTip.GetComponent<Tooltip>().SetToolTipType(TOOLTIP_TYPE.NORMAL);
            if (isShipMaxEvolve)
            {
                toolTip.GetComponent<Tooltip>().SetContent(UILocalization.Instance.GetLocalizedValue("txt_tooltip_max_evolve",toolTip.GetComponent<Tooltip>().TextContent));
            }
        }
    }
    /// <summary>
    /// Shows the not-enough-gold text, then replaces it with the max-upgrade text when the ship is
    /// maxed; the content is set twice in that case.
    /// </summary>
    private void ShowToolTipNotUpgrade(int id)
    {
        if (!upgradeAble)
        {
            if (toolTip == null)
            {
                toolTip = Instantiate(prefabToolTip, transform);
            }
            toolTip.GetComponent<Tooltip>().Show(new Vector3(0, 0, 0));
            toolTip.GetComponent<Tooltip>().SetContent(UILocalization.Instance.GetLocalizedValue("txt_tooltip_not_enought_gold",toolTip.GetComponent<Tooltip>().TextContent));
            if (isShipMaxUpgrade)
            {
                toolTip.GetComponent<Tooltip>().SetContent(UILocalization.Instance.GetLocalizedValue("txt_tooltip_max_upgrade",toolTip.GetComponent<Tooltip>().TextContent));
            }
        }
    }
    /// <summary>
    /// Waits 0.2 seconds before destroying the shared tooltip and clearing the reference, so the
    /// next show creates a new one.
    /// </summary>
    private void HideToolTip(int id)
    {
        StartCoroutine(HideToolTip());
    }
    IEnumerator HideToolTip()
    {
        yield return new WaitForSeconds(0.2f);
        Destroy(toolTip);
        toolTip = null;
    }
    /// <summary>
    /// The controller is picked by whether the prefab name contains "Unlock". Each popup is made
    /// once at the scene root and its controller is reused for later ships.
    /// </summary>
    private void ShowEffEvolve(GameObject prefab)
    {
        if (prefab.name.Contains("Unlock"))
        {
            if (unlockEffController == null)
            {
                GameObject instanceEffUnlock = Instantiate(prefab, null);
                unlockEffController = instanceEffUnlock.GetComponent<EvolveEffController>();
                unlockEffController.ShowPopup(currentItemShipChoose);
            }
            else
            {
                unlockEffController.ShowPopup(currentItemShipChoose);
            }
        }
        else
        {
            if (evolveEffController == null)
            {
                GameObject popup = Instantiate(prefab, null);
                evolveEffController = popup.GetComponent<EvolveEffController>();
                evolveEffController.ShowPopup(currentItemShipChoose);
            }
            else
            {
                evolveEffController.ShowPopup(currentItemShipChoose);
            }
        }
    }
    /// <summary>
    /// Unlocks the selected ship without checking evolveAble; the unlock popup shows only when
    /// UnlockShip succeeds.
    /// </summary>
    public void UIUnLockShip_OnClick()
    {
        if (UIPlayerInfor.Instance.UnlockShip(currentItemShipChoose))
        {
            ShowEffEvolve(prefabPopupUnlock);
        }
    }
    /// <summary>
    /// Looks up the label by object name and moves it just after this layer in sibling order, so it
    /// draws above the layer before the notice shows.
    /// </summary>
    public void UITestDriverShip_OnCLick()
    {
        Debug.Log("Test");
        GameObject lbObject = GameObject.Find("lb_comming_soon");
        Text lb = lbObject != null ? lbObject.GetComponent<Text>() : null;
        if (lb != null)
        {
            lb.transform.SetSiblingIndex(transform.GetSiblingIndex()+1);
            UIEffector.ShowTextNotiSystem(lb);
        }
        OutGameSound.Instance.PlaySoundClickButton();
    }
    /// <summary>
    /// Re-syncs every cell with player data, then redraws the selected ship; the argument is
    /// ignored.
    /// </summary>
    private void UpdateUI(object obj)
    {
        int sumShip = UIConfig.Instance.GetUpgradeConfig().GetSumShip();
        for (int i = 0; i < sumShip; i++)
        {
            SynInforCellWithDataPlayer(i);
        }
        ShowInforShipChoose(currentItemShipChoose);
    }
    /// <summary>
    /// Buttons other than the two tab buttons change nothing, but the click sound still plays.
    /// </summary>
    public void SwitchTab_Onclick(Button pSender)
    {
        if (pSender == btn_tab_upgrade_pilot)
        {
            ShowTabPilotTraining();
        }
        else if (pSender == btn_tab_upgrade_ship)
        {
            ShowTabUpgradeShip();
        }
        OutGameSound.Instance.PlaySoundClickButton();
    }
    /// <summary>
    /// The active tab's button is disabled so it cannot be pressed again; isCurTabUpgrade tells
    /// OnEnable which tab is showing.
    /// </summary>
    private void ShowTabPilotTraining()
    {
        btn_tab_upgrade_pilot.interactable = false;
        btn_tab_upgrade_ship.interactable = true;
        g_Upgrade.SetActive(false);
        g_Pilot_Training.GetComponent<UIFader>().FadeIn();
        TutorialUnlock.Instance.HideToolTip(0);
        isCurTabUpgrade = false;
    }
    private void ShowTabUpgradeShip()
    {
        btn_tab_upgrade_pilot.interactable = true;
        btn_tab_upgrade_ship.interactable = false;
        g_Upgrade.GetComponent<UIFader>().FadeIn();
        g_Pilot_Training.SetActive(false);
        isCurTabUpgrade = true;
    }
    public void ShowGacha()
    {
        UINavigatorController.instance.QuickOpenGacha();
    }
    /// <summary>
    /// Stops at the last ship id instead of wrapping around.
    /// </summary>
    public void NextChoose_OnClick()
    {
        int sumShip = UIConfig.Instance.GetUpgradeConfig().GetSumShip();
        if(currentItemShipChoose + 1 >= sumShip)
        {
            return;
        }
        currentItemShipChoose++;
        ShowInforShipChoose(currentItemShipChoose);
    }
    /// <summary>
    /// Stops at id 0 instead of wrapping around.
    /// </summary>
    public void Previous_OnClick()
    {
        if(currentItemShipChoose - 1 < 0)
        {
            return;
        }
        currentItemShipChoose--;
        ShowInforShipChoose(currentItemShipChoose);
    }
    /// <summary>
    /// Clearing before Play restarts the particles on rapid clicks instead of stacking them.
    /// </summary>
    private void ShowFxUpgrade()
    {
        fxShipUpgrade.GetComponent<ParticleSystem>().Clear();
        fxShipUpgrade.GetComponent<ParticleSystem>().Play();
        fxBgUpgradeShip.GetComponent<Animator>().SetTrigger("levelUp");
    }
    /// <summary>
    /// Fades the overlay in, shows the popup, then fades the overlay out without waiting for that
    /// to finish.
    /// </summary>
    private void ShowEffEvolveAndUnlock(GameObject prefab)
    {
        StartCoroutine(PlayEffEvolveAndUnlock(prefab));
    }
    IEnumerator PlayEffEvolveAndUnlock(GameObject prefab)
    {
        img_fade_hover.gameObject.SetActive(true);
        yield return StartCoroutine(StartShowFadeInEvolve());
        ShowEffEvolve(prefab);
        StartCoroutine(StartShowFadeOutEvolve());
    }
    /// <summary>
    /// Alpha rises by Time.deltaTime each frame, so the fade takes about one second and can end
    /// slightly above 1; do-while makes at least one step.
    /// </summary>
    IEnumerator StartShowFadeInEvolve()
    {
        float fadeIn = 0f;
        float speedFade = 1;
        do
        {
            yield return new WaitForEndOfFrame();
            fadeIn += speedFade * Time.deltaTime;
            img_fade_hover.color = new Color(img_fade_hover.color.r, img_fade_hover.color.g, img_fade_hover.color.b, fadeIn);
        }
        while (fadeIn < 1f);
    }
    /// <summary>
    /// Mirrors the fade-in: alpha falls by Time.deltaTime each frame and can end slightly below 0.
    /// </summary>
    IEnumerator StartShowFadeOutEvolve()
    {
        float fadeOut = 1f;
        float speedFade = 1;
        do
        {
            yield return new WaitForEndOfFrame();
            fadeOut -= speedFade * Time.deltaTime;
            img_fade_hover.color = new Color(img_fade_hover.color.r, img_fade_hover.color.g, img_fade_hover.color.b, fadeOut);
        }
        while (fadeOut > 0);
    }

    /// <summary>
    /// Stores the ship to test; Start and OnEnable select curIdShipTest whenever
    /// UIPlayerInfor.isTestRide is set, then the test-ship screen opens.
    /// </summary>
    public void ButtonTryShip()
    {
        UIPlayerInfor.Instance.curIdShipTest = currentItemShipChoose;
        OutGameSound.Instance.PlaySoundClickButton();
        UIPlayerInfor.Instance.SetTestShip(currentItemShipChoose);
        AnalyticsManager.Instance.TestShip(currentItemShipChoose);
        FaderScene.Instance.GotoScreen(SCREEN_NAME.TESTSHIP);
    }
}
