/*
 * Shows a confirmation popup for one campaign level before it is played. ShowStatus stores the
 * level and then fills in three parts in turn: the star requirement and button states, the reward
 * items, and a comparison of the chosen ship's power against the level's difficulty. The gold
 * label is refreshed on Start and, while the popup is enabled, on every UpdateGoldAndRuby event.
 * Play_OnClick runs an optional callback, records the level, moves to the play screen and spends
 * active boosters. Close_OnClick removes the popup and routes back according to the active scene,
 * and ship switching and selection keep the power comparison in step with the current ship.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupLevelConfirm : SingletonLayer<PopupLevelConfirm>
{
    [SerializeField] private Text txt_level;
    [SerializeField] private Text txt_powerShip;
    [SerializeField] private Text txt_star_require;
    [SerializeField] private Text txt_cur_power;
    [SerializeField] private Text txt_sum_star;
    [SerializeField] private Text txt_switch_ship;
    [SerializeField] private Text txt_cur_gold;
    /// <summary>
    /// Children 0 to 2 are the three rating stars that SetStar fills, and ShowViewEnoughtStar shows
    /// either them or children 3 and 4, so this object needs at least five children.
    /// </summary>
    [SerializeField] private GameObject g_star;
    [SerializeField] private GameObject prefabReward, listViewReward;
    [SerializeField] private GameObject prefabToolTip;
    [SerializeField] private GameObject fx_upgrade, fx_switch_ship;
    /// <summary>
    /// Each tooltip button is made clickable only while its matching main button is locked, so a
    /// tap on a locked Play or Upgrade shows an explanation instead.
    /// </summary>
    [SerializeField] private Button btnPlay, btnUpgrade, btn_tooltip_not_upgrade, btn_tooltip_star;
    [SerializeField] private Button btnSwitchShip;
    [SerializeField] private Sprite spEnStar, spDisStar;
    [SerializeField] private Image img_cur_ship;
    /// <summary>
    /// Created on the first tooltip request and then reused by both tooltip handlers.
    /// </summary>
    private Tooltip tooltip;

    /// <summary>
    /// Kept in a field so OnDisable removes the same delegate that OnEnable registered.
    /// </summary>
    private Action<object> updateGold;

    UnityEngine.Events.UnityAction callBackNextLevel;
    /// <summary>
    /// Set on the first Play tap and never cleared in this class, so later taps on the same
    /// instance do nothing.
    /// </summary>
    private bool isPlayPressed;

    private int curLevel;
    void Start()
    {
        UpdateGold();
    }

    private void OnEnable()
    {
        // A new lambda is made on each enable, and because it is stored before registering, the
        // RemoveListener in OnDisable gets this exact instance.
        updateGold = obj =>
        {
            UpdateGold();
        };
        EventDispatcher.Instance.RegisterListener(EventID.UpdateGoldAndRuby, updateGold);
        // Only in HomeScene, boosters pre-activated before opening are discarded, so the selection
        // for this level starts empty.
        if (SceneManager.GetActiveScene().name.Equals("HomeScene"))
        {
            UIPlayerInfor.Instance.listBoosterPreActived.Clear();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventDispatcher.Instance.RemoveListener(EventID.UpdateGoldAndRuby, updateGold);
    }

    public override void Update()
    { 
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // GameObject.Find looks the popups up by their instantiated names with the "(Clone)"
            // suffix, and Escape closes this popup only when neither of them is open above it.
            var popupSelectShip = GameObject.Find("popup_select_ship(Clone)");
            var popup_ConfirmBought = GameObject.Find("PopupConfirmBought(Clone)");
            if (popupSelectShip == null && popup_ConfirmBought == null)
            {
                Close_OnClick();
            }
        }
    }

    private void UpdateGold()
    {
        txt_cur_gold.text = Static.FormatNumberAddChar(GameData.Instance.dataKeeper.Gold, ",", 999999999);
    }

    void ShowLevelDifficulty()
    {
        txt_level.text = String.Format(UILocalization.Instance.GetLocalizedValue("txt_level_select", txt_level), curLevel);
        int levelPower = Formula.GetLevelDifficulty(curLevel);
        txt_powerShip.text = levelPower.ToString();
        // The ship key is "Ship" plus shipId + 1 padded to two digits, so shipId 0 reads "Ship01"
        // and shipId 11 reads "Ship12"; the int cast truncates the returned power.
        int curPowerShip = (int)Formula.GetShipPower(UIPlayerInfor.Instance.CurrentChosenShip.level,
            UIPlayerInfor.Instance.CurrentChosenShip.evolve,
            GameData.Instance.ships[
                    "Ship" + (UIPlayerInfor.Instance.CurrentChosenShip.shipId + 1).ToString("00")]
                .rarityMod);
        txt_cur_power.text = curPowerShip.ToString();
        Color colorPower = new Color();
        // The bands compare ship power with fractions of level power. With levelPower 1000, a ship
        // of 500 or less gets the first colour, 501 to 899 the second, 900 to 1099 white, 1100 to
        // 1499 the fourth, and 1500 or more grey. The colour goes on the level power label, not
        // the ship's.
        if (curPowerShip <= levelPower * 0.50f)
        {
            colorPower = Static.Parse("#FF1C00FF");
        }

        else if (curPowerShip < levelPower * 0.90f)
        {
            colorPower = Static.Parse("#FFC800FF");
        }

        else if (curPowerShip < levelPower * 1.10f)
        {
            colorPower = Static.Parse("#FFFFFFFF");
        }

        else if (curPowerShip < levelPower * 1.50f)
        {
            colorPower = Static.Parse("#00DE1EFF");
        }
        else
        {
            colorPower = Static.Parse("#808080FF");
        }
        txt_powerShip.color = colorPower;
    }

    public void ShowStatus(int level)
    {
        // Every Show method reads curLevel, so it is set before any of them runs.
        curLevel = level;

        ShowRequirement();
        ShowReward();
        ShowLevelDifficulty();
    }

    void ShowRequirement()
    {
        int levelRequire = Static.GetStarLevelRequirement(curLevel);
        int totalStar    = GameData.Instance.dataKeeper.TotalStar;
        // A negative requirement is clamped to 0, which makes the level always playable.
        if (levelRequire < 0)
        {
            levelRequire = 0;
        }
        txt_level.text        = string.Format(UILocalization.Instance.GetLocalizedValue("txt_level_select", txt_level), curLevel);
        txt_star_require.text = levelRequire.ToString();
        // Without enough stars, Play is locked and the star tooltip button starts receiving
        // raycasts. SetStar runs only in the other branch, so the rating stars are refreshed only
        // when they are shown.
        if (totalStar < levelRequire)
        {
            btnPlay.interactable = false;
            ShowViewEnoughtStar(false);
            btn_tooltip_star.interactable = true;
            btn_tooltip_star.GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            btnPlay.interactable = true;
            SetStar();
            ShowViewEnoughtStar(true);
            btn_tooltip_star.interactable = false;
            btn_tooltip_star.GetComponent<Image>().raycastTarget = false;
        }
        if (img_cur_ship != null)
        {
            img_cur_ship.sprite = UIConfig.Instance.GetUpgradeConfig()
                .GetSpritePreShow(UIPlayerInfor.Instance.CurrentChosenShip.shipId);
        }
        // Upgrade is offered only once the stored progression level passes the UNLOCK_UPGRADESHIP
        // check; otherwise the tooltip button takes the touches.
        if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP, GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression()))
        {
            btnUpgrade.interactable = true;
            btn_tooltip_not_upgrade.interactable = false;
            btn_tooltip_not_upgrade.GetComponent<Image>().raycastTarget = false;
        }
        else
        {
            btn_tooltip_not_upgrade.GetComponent<Image>().raycastTarget = true;
            btnUpgrade.interactable = false;
            btn_tooltip_not_upgrade.interactable = true;
        }

        // With one owned ship or none there is nothing to switch to, so the button is locked, its
        // effect hidden and the label dimmed to 0.78 alpha.
        if (GameData.Instance.dataKeeper.GetListShips().Count <= 1)
        {
            btnSwitchShip.interactable = false;
            fx_switch_ship.SetActive(false);
            txt_switch_ship.color = new Color(1,1,1,0.78f);
        }
        else
        {
            btnSwitchShip.interactable = true;
            fx_switch_ship.SetActive(true);
            txt_switch_ship.color = new Color(1,1,1,1);
        }
    }

    /// <summary>
    /// true shows children 0 to 2 and hides 3 and 4, and false does the reverse.
    /// </summary>
    void ShowViewEnoughtStar(bool isEnough)
    {
        if (isEnough)
        {
            g_star.transform.GetChild(0).gameObject.SetActive(true);
            g_star.transform.GetChild(1).gameObject.SetActive(true);
            g_star.transform.GetChild(2).gameObject.SetActive(true);
            g_star.transform.GetChild(3).gameObject.SetActive(false);
            g_star.transform.GetChild(4).gameObject.SetActive(false);
        }
        else
        {
            g_star.transform.GetChild(0).gameObject.SetActive(false);
            g_star.transform.GetChild(1).gameObject.SetActive(false);
            g_star.transform.GetChild(2).gameObject.SetActive(false);
            g_star.transform.GetChild(3).gameObject.SetActive(true);
            g_star.transform.GetChild(4).gameObject.SetActive(true);
        }
    }

    public void Close_OnClick()
    {
        // The popup layer is removed first, and the scene checks below decide where control goes
        // next.
        LayerManager.instance.RemoveLayer<PopupLevelConfirm>();
        AnalyticDataCollector.Instance.HitClose();
        if (SceneManager.GetActiveScene().name.Equals("SceneInGame"))
        {
            // After a win, the PopupVictory back-to-menu path does the leaving; if no PopupVictory
            // is found, nothing more happens here.
            if (GameController.Instance.isWon)
            {
                var popupVictory = FindObjectOfType<PopupVictory>();
                if (popupVictory)
                {
                    popupVictory.BackMenu_OnClick();
                }
            }
            else
            {
                SoundManager.Instance.StopAllSound();
                AnalyticDataCollector.Instance.mapDirectPoint = DirectPoint.endlevel;
                AnalyticsManager.Instance.LevelEnd("lose", 0, "levelmap");
                // The last argument is 3 minus the revive count, so a run with one revive used
                // reports 2.
                AnalyticsManager.Instance.CustomLevelEnd(UIPlayerInfor.Instance.CurrentLevel, "lose", 3 - UINaviInGame.instance.reviveCount);
                InGameSound.Instance.ButtonMainMenu();
                FaderScene.Instance.GotoScreen(SCREEN_NAME.LEVELMAP);
            }
        }
        else if (SceneManager.GetActiveScene().name.Equals("SceneEndless"))
        {
            // In the endless scene the game-over popup's main-menu handler does the scene change,
            // again only if that popup is found.
            var popup = FindObjectOfType<PopupGameOverEndless>();
            if (popup)
            {
                popup.MainMenu_OnClick();
            }

        }

        if (OutGameSound.Instance != null)
        {
            OutGameSound.Instance.PlaySoundClickButton();
        }
    }

    public void Play_OnClick()
    {
        // The guard makes this sequence run once: the callback, storing curLevel as the current
        // level, map-exit analytics, the fade to PLAY, the quest reset and booster spending.
        if (!isPlayPressed)
        {
            if (callBackNextLevel != null)
            {
                callBackNextLevel();   
            }
            UIPlayerInfor.Instance.SetCurrentLevel(curLevel);
            AnalyticDataCollector.Instance.levelDirectPoint = DirectPoint.map;
            AnalyticDataCollector.Instance.ExitMap();
            AnalyticsManager.Instance.ExitMap();
            FaderScene.Instance.GotoScreen(SCREEN_NAME.PLAY);
            QuestDataCollection.Instance.ResetDataPlay();
            // The flag is set within the same call that requested the screen change, so any later
            // tap skips everything.
            isPlayPressed = true;
            ConsumeBoost();
            if (OutGameSound.Instance != null)
            {
                OutGameSound.Instance.FadeOutBgMusicsHome();
                OutGameSound.Instance.PlaySoundClickButton();
            }
        }
    }

    /// <summary>
    /// Each active booster flag spends exactly one booster of that kind, and then the pre-activated
    /// list is cleared; with no flag set, only the clear happens.
    /// </summary>
    void ConsumeBoost()
    {
        if (UIPlayerInfor.Instance.IsShieldBoostActived)
        {
            GameData.Instance.dataKeeper.ConsumeShieldBooster(1);
            Debug.Log("Consume Shield");
        }
        if (UIPlayerInfor.Instance.IsOverLoadBoostActived)
        {
            GameData.Instance.dataKeeper.ConsumeOverloadBooster(1);
            Debug.Log("Consume OverLoad");
        }
        if (UIPlayerInfor.Instance.IsGunBoostActived)
        {
            GameData.Instance.dataKeeper.ConsumeGunBooster(1);
            Debug.Log("Consume Gun");
        }
        UIPlayerInfor.Instance.listBoosterPreActived.Clear();
    }

    void SetStar()
    {
        // Each of the first three children gets the enabled sprite when its index is below the
        // rating. A rating of 2 lights children 0 and 1 and dims child 2, and any rating of 3 or
        // more lights all three.
        int starCount = GameData.Instance.dataKeeper.GetStarRatingByLevel(curLevel);
        for (int i = 0; i < 3; i++)
        {
            if (i < starCount)
            {
                g_star.transform.GetChild(i).GetComponent<Image>().sprite = spEnStar;
            }
            else
            {
                g_star.transform.GetChild(i).GetComponent<Image>().sprite = spDisStar;
            }
        }

        if (txt_sum_star != null)
        {
            txt_sum_star.text = GameData.Instance.dataKeeper.TotalStar.ToString();
        }
    }

    /// <summary>
    /// Builds one reward item per entry of the level's full reward list, then sets each item's
    /// status by whether its item type also appears in the GetRewardLevel2 list.
    /// </summary>
    void ShowReward()
    {
        var listLevelReward = UIConfig.Instance.GetCampaignRewardConfig().GetRewardLevel2(curLevel);
        var listAllLevelRewards = UIConfig.Instance.GetCampaignRewardConfig().GetAllRewardLevel2(curLevel);
        // Items are added in the same order as listAllLevelRewards, so index j in the second loop
        // refers to the matching reward.
        List<GameObject> listRewardGameObj = new List<GameObject>();
        for (int i = 0; i < listAllLevelRewards.Count; i++)
        {
            UIReward reward = listAllLevelRewards[i];
            var rewardGameObj = Instantiate(prefabReward, listViewReward.transform);
            Image rewardBg = rewardGameObj.GetComponent<Image>();
            Image imgReward = rewardGameObj.transform.GetChild(0).GetComponent<Image>();
            Image imgShipPiece = rewardGameObj.transform.GetChild(1).GetChild(0).GetComponent<Image>();
            Text txtRewardQuantity = rewardGameObj.transform.GetChild(1).GetChild(1).GetComponent<Text>();
            rewardBg.sprite = UIPlayerInfor.Instance.GetSpBgItemPieceShipFromItem(reward.itemReward);
            imgReward.sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(reward.itemReward);
            txtRewardQuantity.text = reward.sumReward.ToString();
            // A zero quantity hides both the quantity text and the ship-piece marker. Otherwise
            // the quantity shows, and the marker appears only for the six item names checked
            // below.
            if (reward.sumReward == 0)
            {
                imgShipPiece.gameObject.SetActive(false);
                txtRewardQuantity.gameObject.SetActive(false);
            }
            else
            {
                imgShipPiece.gameObject.SetActive(false);
                txtRewardQuantity.gameObject.SetActive(true);
                if (reward.itemReward == ITEM_NAME.BLUEWING || reward.itemReward == ITEM_NAME.SPITFIRE_PIECES || reward.itemReward == ITEM_NAME.REDTAIL_PIECES || reward.itemReward == ITEM_NAME.FIZARD_PIECES || reward.itemReward == ITEM_NAME.CORVUS_PIECES || reward.itemReward == ITEM_NAME.CRYO_PIECES)
                {
                    imgShipPiece.gameObject.SetActive(true);
                }
            }

            listRewardGameObj.Add(rewardGameObj);
        }

        for (int j = 0; j < listAllLevelRewards.Count; j++)
        {
            UIReward rewardInAll = listAllLevelRewards[j];
            // The status is true unless the reward's item type is found in listLevelReward;
            // matching goes by item type only, so quantities play no part. Example: with A and B
            // in the full list and only A in the level list, A gets false and B gets true.
            bool isSetActiveToolTip = true;
            for (int i = 0; i < listLevelReward.Count; i++)
            {
                UIReward reward = listLevelReward[i];
                if (reward.itemReward.Equals(rewardInAll.itemReward))
                {
                    isSetActiveToolTip = false;
                }
            }
            if (isSetActiveToolTip == true)
            {
                listRewardGameObj[j].GetComponent<ItemReward>().SetStatus(true);
            }
            else
            {
                listRewardGameObj[j].GetComponent<ItemReward>().SetStatus(false);
            }
        }
    }

    public void Booster_OnClick(ItemBooster itemBooster)
    {
        // The booster item handles its own selection state; this handler only adds the click
        // sound.
        itemBooster.SelectItem();
        OutGameSound.Instance.PlaySoundClickButton();
    }

    public void SwitchShip_OnClick()
    {
        List<ShipInfo> ships = GameData.Instance.dataKeeper.GetListShips();
        // FindIndex gives -1 when the current ship is not in the list, and (-1 + 1) % Count then
        // picks the first ship. With 3 ships and index 2, (2 + 1) % 3 selects index 0.
        int index = ships.FindIndex(s => s.shipId == UIPlayerInfor.Instance.CurrentChosenShip.shipId);

        // This cycles through the owned ships in list order and wraps to the first.
        UIPlayerInfor.Instance.SetCurrentShip(ships[(index + 1) % ships.Count].shipId);
        // The power comparison and ship image are redrawn for the new ship, while stars and
        // rewards do not depend on the ship and stay as they are.
        ShowLevelDifficulty();
        img_cur_ship.sprite = UIConfig.Instance.GetUpgradeConfig()
            .GetSpritePreShow(UIPlayerInfor.Instance.CurrentChosenShip.shipId);
    }

    public void Upgrade_OnClick()
    {
        // From a game scene, the upgrade tab is stored and the home screen is loaded to show it;
        // elsewhere the popup closes and the navigator switches tab in place.
        if (SceneManager.GetActiveScene().name.Equals("SceneInGame") || SceneManager.GetActiveScene().name.Equals("SceneEndless"))
        {
            UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_UPGRADE;
            FaderScene.Instance.GotoScreen(SCREEN_NAME.HOME);
        }
        else
        {
            LayerManager.instance.RemoveLayer<PopupLevelConfirm>();
            UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_UPGRADE);
        }
    }

    public void ShowToolTipNotUpgrade_OnClick()
    {
        if (tooltip == null)
        {
            tooltip = Instantiate(prefabToolTip, transform).GetComponent<Tooltip>();
        }
        tooltip.gameObject.SetActive(true);
        var positionBtnOption = btnUpgrade.transform.position;
        // x is set to 0, and y is set 2 world units above the Upgrade button at its current depth.
        tooltip.transform.position = new Vector3(0, positionBtnOption.y + 2, positionBtnOption.z);
        // The text comes from the progression tooltip content for UNLOCK_UPGRADESHIP; a delay of 2
        // is set and then SetHideSelf and SetHideTouchOut are applied.
        tooltip.SetContent(UINavigatorController.GetToolTipContentProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP, tooltip.TextContent));
        tooltip.SetDelayHide(2);
        tooltip.SetHideSelf();
        tooltip.SetHideTouchOut();
    }

    public void ShowToolTipNotEnoughtStar()
    {
        if (tooltip == null)
        {
            tooltip = Instantiate(prefabToolTip, transform).GetComponent<Tooltip>();
        }

        tooltip.gameObject.SetActive(true);
        var positionBtnOption = btnPlay.transform.position;
        tooltip.transform.position = new Vector3(0, positionBtnOption.y + 2, positionBtnOption.z);
        // Unlike the upgrade tooltip, this one is sized to 350 by 150, gets a shorter delay of 0.5
        // and does not call SetHideSelf or SetHideTouchOut.
        tooltip.SetContentSize(new UnityEngine.Vector2(350, 150));
        tooltip.SetContent(UILocalization.Instance.GetLocalizedValue("txt_tooltip_not_enought_star", tooltip.TextContent));
        tooltip.SetDelayHide(0.5f); 
    }

    public void SetCallBackNextLevel(UnityEngine.Events.UnityAction act)
    {
        // Replaces any earlier callback, and null leaves Play without one.
        callBackNextLevel = act;
    }

    public void SelectShip_OnClick()
    {
        // The selector applies each pick to the current ship at once. The callback given here runs
        // only when its OK is pressed, and it then redraws the power comparison and ship image
        // here.
        var popupSelectShip = LayerManager.CreateLayer<PopupSelectShip>();
        popupSelectShip.Show(LAYER_TYPE.POPUP);
        popupSelectShip.SetCallBackShipChoose(() =>
        {
            ShowLevelDifficulty();
            img_cur_ship.sprite = UIConfig.Instance.GetUpgradeConfig()
                .GetSpritePreShow(UIPlayerInfor.Instance.CurrentChosenShip.shipId);
        });
    }

}
