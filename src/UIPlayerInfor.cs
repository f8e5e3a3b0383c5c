/*
 * Keeps the player's session state and fronts the game economy. One instance survives scene loads.
 * Init resets tab, mode and level, restores the selected ship, creates the skill data, starts
 * analytics sessions and sets user properties. The gold, crystal, reward, ship, skill and piece
 * methods read config from UIConfig and write to GameData.Instance.dataKeeper. They also report to
 * quest and analytics collectors and post EventDispatcher events so screens refresh. Skill methods
 * use data made in Init, so they work only after it has run.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Newtonsoft.Json;
using DG.Tweening;
using Firebase.Analytics;

public class UIPlayerInfor : MonoBehaviour
{
	private static UIPlayerInfor instance;
	public static UIPlayerInfor Instance
	{
		get
		{
			return instance;
		}
	}

	#region init

	/// <summary>
	/// The first instance claims the static slot. Any later copy destroys its own object and
	/// returns, so Instance keeps pointing at the first.
	/// </summary>
	void Awake()
	{
		if (instance)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Init()
	{

		curTab = TAB_TYPE.TAB_PLAY;
		CurModePlay = MODE_PLAY.HOME;
		currentLevel = 1;

		GameData.Instance.dataKeeper.NewSession();
		SetCurrentShip(GameData.Instance.dataKeeper.CurrentSelectedShipId);
		// _playerData is created only here, and DoUpLevelSkill and UnlockSkill dereference it.
		_playerData = new UIPlayerData();

		AnalyticDataCollector.Instance.StartNewSession();

		// A stored session-end node is reported before the new session start is sent.
		if(GameData.Instance.GetNode("sessionenddata") != null)
		{
			AnalyticsManager.Instance.SessionEnd(GameData.Instance.GetNode("sessionenddata"));
		}

		AnalyticsManager.Instance.SessionStart();

		//Send User Property
		FirebaseAnalytics.SetUserProperty("country", UnityEngine.Application.systemLanguage.ToString());

		float paymentAmount = GameData.Instance.dataKeeper.GetTotalPayment();
		string paymentType = "free";	
		// Lifetime payment is bucketed by lower bound: 12 gives whale, 7.5 dolphin, 2 minnow and
		// 1.99 free.
		if(paymentAmount >= 10f)
		{
			paymentType = "whale";
		}
		else if(paymentAmount >= 5f)
		{
			paymentType = "dolphin";
		}
		else if(paymentAmount >= 2f)
		{
			paymentType = "minnow";
		}
		else
		{
			paymentType = "free";
		}

		FirebaseAnalytics.SetUserProperty("payType", paymentType);
		FirebaseAnalytics.SetUserProperty("maxLevel", GameData.Instance.dataKeeper.GetMaxLevel().ToString());

		// Whole days since first open, truncated: 36 hours gives 1.5, which becomes day 1.
		int day = (int)((Static.CurrentTimeInSecond - AnalyticsManager.Instance.firstOpenTime)/60f/60f/24f);	
		FirebaseAnalytics.SetUserProperty("retentType", day.ToString());

		// Each milestone is sent at most once because of its PlayerPrefs flag, and only when Init
		// runs on exactly that day. A player who skips day 3 never sends it. The else-if chain
		// sends at most one milestone per call.
		if(day == 1 && PlayerPrefs.GetInt("retent_d1", 0) == 0)
		{
			AnalyticsManager.Instance.Retent(1);
			PlayerPrefs.SetInt("retent_d1", 1);
		}
		else if(day == 3 && PlayerPrefs.GetInt("retent_d3", 0) == 0)
		{
			AnalyticsManager.Instance.Retent(3);
			PlayerPrefs.SetInt("retent_d3", 1);
		}
		else if(day == 7 && PlayerPrefs.GetInt("retent_d7", 0) == 0)
		{
			AnalyticsManager.Instance.Retent(7);
			PlayerPrefs.SetInt("retent_d7", 1);
		}
		else if(day == 14 && PlayerPrefs.GetInt("retent_d14", 0) == 0)
		{
			AnalyticsManager.Instance.Retent(14);
			PlayerPrefs.SetInt("retent_d14", 1);
		}
		else if(day == 30 && PlayerPrefs.GetInt("retent_d30", 0) == 0)
		{
			AnalyticsManager.Instance.Retent(30);
			PlayerPrefs.SetInt("retent_d30", 1);
		}

		int lastPlayedDay = PlayerPrefs.GetInt("lastplayedday", 0);
		DateTime now = DateTime.Now;
		TimeSpan timeOfDay = new TimeSpan(now.Hour,now.Minute,now.Second);
		// Seconds from 1970 to the start of today, treating the local date as if it were UTC. The
		// value grows by 86400 for each calendar day.
		int today = (int)(now.Subtract(timeOfDay) - new DateTime(1970, 1, 1)).TotalSeconds;
		int totalPlayDay = PlayerPrefs.GetInt("totalPlayDay", 0);

		// The play-day counter grows once per new calendar day. On the first run lastPlayedDay is
		// 0, so the first Init counts day 1.
		if(today - lastPlayedDay >= 86400)
		{
			totalPlayDay ++;
			PlayerPrefs.SetInt("totalPlayDay", totalPlayDay);

			lastPlayedDay = today;
			PlayerPrefs.SetInt("lastplayedday", lastPlayedDay);
		}

		FirebaseAnalytics.SetUserProperty("daysPlayed", totalPlayDay.ToString());
		FirebaseAnalytics.SetUserProperty("lastGame", GameData.Instance.dataKeeper.LastPlayedLevel().ToString());
	}

	void OnApplicationFocus(bool focus)
	{
		// Saves when the app loses focus, except while an ad is showing. EndSession and
		// SaveUserData sit in separate try blocks, so a failure in the first still lets the save
		// run; the quest save is not wrapped.
		if(!focus && !AdsManager.Instance.ShowingAds)
		{
			try
			{
				AnalyticDataCollector.Instance.EndSession();
			}
			catch(Exception ex)
			{
				Debug.Log("EndSession Error: " + ex.Message);
			}

			try
			{
				GameData.Instance.SaveUserData();
			}
			catch(Exception ex)
			{
				Debug.Log("SaveUserData Error: " + ex.Message);
			}

			if(GameData.Instance.questKeeper != null)
			{
				GameData.Instance.questKeeper.SaveQuest();
			}
		}
	}

	public void AddRewardIAP(UnityEngine.Purchasing.Product product)
	{
		// Each reward in the product config is granted through AddReward, with its amount
		// truncated to int. Only CRYSTAL_SMALL_AMOUNT entries are tallied into crystal for the
		// purchase record and analytics: 100 small crystals plus 500 gold give crystal 100.
		string productId = product.definition.id;	

		ProductConfig prodConfig = UIConfig.Instance.GetIAPConfig().GetProductConfig (productId);

		float crystal = 0;

		List<UIReward> itemsReward = prodConfig.listReward;
		foreach(var item in itemsReward)
		{
			AddReward (item.itemReward, (int)item.sumReward);

			if (item.itemReward.Equals (ITEM_NAME.CRYSTAL_SMALL_AMOUNT))
				crystal += item.sumReward;
		}

		GameData.Instance.dataKeeper.Purchase(productId, crystal, prodConfig.price, prodConfig.sumDayExceed);
		GameData.Instance.dataKeeper.PurchaseDailyGiftPack(productId, prodConfig.sumDayExceed);

		AnalyticDataCollector.Instance.PurchasedProduct(productId, (int)crystal);
		OutGameSound.Instance.PurchaseSuccessful();
	}

	public void AddGold(float gold, bool isNoti = true)
	{
		// The stored change is truncated toward zero. A negative amount also counts as spending
		// for quests, with the sign flipped. isNoti false skips the gold and ruby refresh event.
		GameData.Instance.dataKeeper.AddGold((int)gold);
		if (gold < 0f)
			QuestDataCollection.Instance.SpendGold(-gold);

		if (isNoti)
			EventDispatcher.Instance.PostEvent(EventID.UpdateGoldAndRuby, null);
	}

	public void AddCrystal(float crystal)
	{
		// Same as AddGold, except the refresh event is always posted.
		GameData.Instance.dataKeeper.AddCrystal((int)crystal);
		if (crystal < 0f)
			QuestDataCollection.Instance.SpendCrystal(-crystal);

		EventDispatcher.Instance.PostEvent(EventID.UpdateGoldAndRuby, null);
	}

	public void AddReward(ITEM_NAME reward, int sum)
	{
		// Buff items add time under their enum name and post UPDATE_BUFF. Any item not listed is
		// treated as a ship piece and added to the inventory under its name.
		switch (reward)
		{
			case ITEM_NAME.GOLD_BOOST:
			case ITEM_NAME.BRAVE_PILOT:
			case ITEM_NAME.HERO_GALAXY:
				GameData.Instance.dataKeeper.AddBuffTime(reward.ToString(), sum);
				EventDispatcher.Instance.PostEvent(EventID.UPDATE_BUFF, null);
				break;

			case ITEM_NAME.TRAINING_CARD:
				GameData.Instance.dataKeeper.EarnTrainingCard(sum);
				break;

			case ITEM_NAME.DAMAGE_BOOST:
				GameData.Instance.dataKeeper.AddBoosterGun(sum);
				break;

			case ITEM_NAME.SHIELD_BOOST:
				GameData.Instance.dataKeeper.AddBoosterShield(sum);
				break;

			case ITEM_NAME.OVERLOAD_BOOST:
				GameData.Instance.dataKeeper.AddBoosterOverload(sum);
				break;

			case ITEM_NAME.FREE_REVIVE:
				GameData.Instance.dataKeeper.AddFreeRevive(sum);
				break;

			case ITEM_NAME.SUPPLY_BOX:
				GameData.Instance.dataKeeper.AddFreeSupplyBox(sum);
				break;

			case ITEM_NAME.GOLD_SMALL_AMOUNT:
				AddGold(sum, true);
				break;

			case ITEM_NAME.CRYSTAL_SMALL_AMOUNT:
			case ITEM_NAME.CRYSTAL_MEDIUM_AMOUNT:
				AddCrystal(sum);
				break;

			default:
				AddShipPeice(reward, sum, true);
				break;
		}
	}

	#endregion
	private UIPlayerData _playerData;

	private TAB_TYPE _currentTab;

	public bool isTestRide = false;

	private ShipInfo currentChosenShip;

	private int currentLevel;
	private int testShipId;
	private MODE_LEVEL _curLevelMode;
	private MODE_PLAY _curModePlay;

    private bool isAtLevelMap = false;

    private bool isShieldBoostActived;

    private bool isOverloadBoostActived;

    private bool isGunBoostActived;

	public List<BOOSTER_TYPE> listBoosterPreActived = new List<BOOSTER_TYPE>();

    public int curIdShipTest;

    public UIPlayerData dataPlayer
    {
        get
        {
            return _playerData;
        }
    }

    #region _curTab

    public TAB_TYPE curTab
    {
        get
        {
            return _currentTab;
        }
        set
        {
            _currentTab = value;
        }
    }

    #endregion

    #region currentLevel

    public int CurrentLevel
    {
        get { return currentLevel; }
    }

    public int levelUnlock
    {
        get { return GameData.Instance.dataKeeper.GetMaxLevel(); }
    }

    #endregion

    #region curLevelMode

    public MODE_LEVEL curLevelMode
    {
        get
        {
            return _curLevelMode;
        }
    }

    #endregion

    #region currentMode

    public MODE_PLAY CurModePlay
    {
        get
        {
            return _curModePlay;
        }
        set
        {
            _curModePlay = value;
        }
    }

    #endregion

    #region currentShip

    public ShipInfo CurrentChosenShip
    {
        get { return currentChosenShip; }
    }

    public int CurrentTestShip
    {
        get {return testShipId;}
    }

    public void SetCurrentShip(int shipId)
    {
        // An id with no owned ShipInfo falls back to ship 0. The choice is also saved as the
        // selected ship id.
        if(GameData.Instance.dataKeeper.GetShipInfo(shipId) != null)
        {
            currentChosenShip = GameData.Instance.dataKeeper.GetShipInfo(shipId);
            GameData.Instance.dataKeeper.SetCurrentSelectedShipId(shipId);
        }
        else
        {
            currentChosenShip = GameData.Instance.dataKeeper.GetShipInfo(0);
            GameData.Instance.dataKeeper.SetCurrentSelectedShipId(0);
        }
    }

    public void SetTestShip(int shipId)
    {
        testShipId = shipId;
    }

    public int GetShipLevel(int shipId)
    {
        // One is subtracted before the lookup, so a call with 3 reads the level stored for id 2.
        return GameData.Instance.dataKeeper.GetShipLevel(shipId - 1);
    }

    #endregion

    #region setter

    public void SetCurrentLevel(int level)
    {
        currentLevel = level;
    }

    public void SetCurrentLevelMode(MODE_LEVEL mode)
    {
        _curLevelMode = mode;
    }

    public void SetCurrentModePlay(MODE_PLAY mode_play)
    {
        _curModePlay = mode_play;
    }

    #endregion

    #region ship
    private ShipInfo DOUnlockShip(int shipId)
    {
        // Creates the ship in saved data under its config name; UnlockShip charges the piece cost.
        UpgradeShip upgradeConfig = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(shipId);
        ShipInfo shipInfo = GameData.Instance.dataKeeper.UnlockShip(shipId, upgradeConfig.nameShip);

        return shipInfo;
    }

    public bool IsAtlevelMap
    {
        get { return isAtLevelMap; }
        set { isAtLevelMap = value; }
    }


    //---------------UPGRADE------->>>>
    public float GetGoldForLevelUp(int shipId)
    {
        // The cost is based on the ship's current level, so it is the price of the next level.
        int curLevel = GameData.Instance.dataKeeper.GetShipLevel(shipId);
        return Formula.UpgradeShipCost(curLevel);
    }

    public bool UpgradeShip(int shipId, bool isFree = false)
    {
        // Returns false if the ship is not owned, is at its config max level, or gold is short
        // while isFree is false. Only the gold-shortage and success paths call
        // AnalyticsManager.UpgradeShip. On success the cost is charged unless free, the quest is
        // counted and UpdateUI is posted.
        float goldForLevelUp = GetGoldForLevelUp(shipId);
        ShipInfo shipInfo = GameData.Instance.dataKeeper.GetShipInfo(shipId);
        if (shipInfo == null)
        {
            return false;
        }
        if (GameData.Instance.dataKeeper.Gold >= goldForLevelUp || isFree)
        {
            UpgradeShip item = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(shipId);
            if (shipInfo.level >= item.max_level)
                return false;

            GameData.Instance.dataKeeper.UpgradeShip(shipId);
            if (!isFree)
                AddGold(-goldForLevelUp,true);

            QuestDataCollection.Instance.UpgradeShip();

			EventDispatcher.Instance.PostEvent(EventID.UpdateUI, null);
        	AnalyticDataCollector.Instance.UpgradeShip((int)goldForLevelUp, 0);

            AnalyticsManager.Instance.UpgradeShip(shipInfo.shipName.ToString(), (int)goldForLevelUp, 0, (shipInfo.level - 1), shipInfo.level, string.Empty);
               
            return true;
        }
        AnalyticsManager.Instance.UpgradeShip(shipInfo.shipName.ToString(), (int)goldForLevelUp, 0, shipInfo.level, shipInfo.level, "gold");
        return false;
    }

    public bool CheckCanUpgrade(int idShip)
    {
        // Only ownership and gold are checked here; unlike UpgradeShip, the max level cap is not
        // tested.
        if (!HasOwnShip(idShip))
        {
            return false;
        }
        float goldForLevelUp = GetGoldForLevelUp(idShip);
        if (goldForLevelUp > GameData.Instance.dataKeeper.Gold)
        {
            return false;
        }
        return true;
    }
    //-----------SKILL---------
    public void DoUpLevelSkill(int idSkil)
    {
        // Every owned skill whose id matches is raised when gold covers the price of level
        // currLevel + 1 and the level is under the config max. For example, level 3 of 5 pays the
        // level-4 price and becomes 4. The level is saved before gold is charged.
        foreach (var item in _playerData.listSkill)
        {
            if(item.idSkill == idSkil)
            {
                int currLevel = item.level;
                int maxLevel = UIConfig.Instance.GetUpgradeConfig().GetSkillConfig(idSkil).max_level;
                float goldToUpLevel = UIConfig.Instance.GetUpgradeConfig().GetInforGoldToUpLevelSkill(currLevel +1, idSkil);
                if(GameData.Instance.dataKeeper.Gold >= goldToUpLevel && currLevel < maxLevel)
                {
                    item.level++;
                    _playerData.SaveSkill();
                    AddGold(-goldToUpLevel, true);
                    EventDispatcher.Instance.PostEvent(EventID.UpdateUI, null);

                }
                
            }
        }
    }

    public bool HasOwnShip(int id)
    {
        return GameData.Instance.dataKeeper.GetShipInfo(id) != null;
    }

    //---------EVOLVE-------->>
    public bool CanUpgradeShip(int shipId)
    {
        // True while the ship's level is under the cap set by its evolve stage.
        if (!HasOwnShip(shipId))
        {
            return false;
        }
        ShipInfo shipInfo = GameData.Instance.dataKeeper.GetShipInfo(shipId);
        int maxLeveCanUp = GetMaxLevelForEvolve(shipInfo.evolve);
        if (shipInfo.level < maxLeveCanUp)
            return true;

        return false;
    }

    public int GetMaxLevelForEvolve(int evolve)
    {
        // Level cap per evolve stage: evolve 0 gives 15, evolve 2 gives 45.
        return (evolve + 1) * 15;
    }
    public bool EvolveShip(int shipId)
    {
        // Pieces needed are GetNumPieceToEvolve(evolve + 1), so a ship at evolve 0 needs 20.
        // Success needs enough pieces and evolve below the config max_evolve; it then spends the
        // pieces, evolves the ship, counts the quest and sends analytics. On failure the reason is
        // "piece" only for a piece shortage, so a ship at max evolve with enough pieces reports an
        // empty reason.
        ShipInfo shipInfo = GameData.Instance.dataKeeper.GetShipInfo(shipId);
        if (shipInfo != null)
        {


            int numPieceNext = GetNumPieceToEvolve(shipInfo.evolve + 1);
            UpgradeShip item = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(shipId);
            int sumPiece = GetShipPieceQuantity(shipId);
            string reasonFail = string.Empty;
            if(sumPiece < numPieceNext)
            {
                reasonFail += "piece";
            }
            if (shipInfo.evolve < item.max_evolve && sumPiece >= numPieceNext)
            {
                AddShipPeice(shipId, -numPieceNext);
                GameData.Instance.dataKeeper.EvolveShip(shipId);
                EventDispatcher.Instance.PostEvent(EventID.UpdateUI, null);

                QuestDataCollection.Instance.EvolveShip();

				AnalyticDataCollector.Instance.EvolveShip(0, 0, item.num_peice_to_evole);
                // Rank label for analytics: evolve 1 gives B, 2 gives A, any other value C.
                string rank = "C";
                if (shipInfo.evolve == 1)
                {
                    rank = "B";
                }
                else if (shipInfo.evolve == 2)
                {
                    rank = "A";
                }
                AnalyticsManager.Instance.EvolveShip(shipInfo.shipName.ToString(), 
                item.num_peice_to_evole, 0, 
                rank,
                string.Empty,sumPiece, sumPiece - item.num_peice_to_evole);
                return true;
            }
            string rank2 = "C";
            if (shipInfo.evolve == 1)
            {
                rank2 = "B";
            }
            else if (shipInfo.evolve == 2)
            {
                rank2 = "A";
            }
            AnalyticsManager.Instance.EvolveShip(shipInfo.shipName.ToString(), 
            item.num_peice_to_evole, 0, 
            rank2,
            reasonFail,sumPiece, sumPiece);
            return false;
        }
        return false;
    }

    public Sprite GetSpBgItemPieceShipFromItem(ITEM_NAME itemName)
    {
        // A piece item that belongs to an owned ship takes the background for that ship's evolve
        // stage. Otherwise the item config's default background is used.
        foreach (var item in GameData.Instance.dataKeeper.GetListShips())
        {
            ITEM_NAME pieceItemName = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(item.shipId).itemNamePieceForUpgrade;

            if (pieceItemName == itemName)
            {
                return UIConfig.Instance.GetUpgradeConfig().GetSpriteBackForEvole(item.evolve);
            }

        }

        return UIConfig.Instance.GetItemConfig().GetSpriteBgItem(itemName);
    }

    //-----------SKILL------------>>>>> 
    void UnlockSkill(int idSkill)
    {
        // Adds a new skill at level 1 with its config base power and name, saves the skill list
        // and posts UpdateUI.
        OwnedSkill ownNew = new OwnedSkill();
        ownNew.power = UIConfig.Instance.GetUpgradeConfig().GetSkillConfig(idSkill).base_power;
        ownNew.num_upgrade = 1;
        ownNew.level = 1;
        ownNew.idSkill = idSkill;
        ownNew.nameSkill = UIConfig.Instance.GetUpgradeConfig().GetSkillConfig(idSkill).nameSkill;
        _playerData.listSkill.Add(ownNew);
        _playerData.SaveSkill();
        EventDispatcher.Instance.PostEvent(EventID.UpdateUI);
    }

    public int GetNumPieceToEvolve(int numEvolve)
    {
        // Piece counts double per stage: 0 gives 10, 1 gives 20, 2 gives 40, 3 gives 80. Any other
        // value falls back to 10.
        int result = 10;
        switch (numEvolve)
        {
            case 0:
                result = 10;
                break;

            case 1:
                result = 20;
                break;

            case 2:
                result = 40;
                break;
            case 3:
                result = 80;
                break;
        }
        return result;
    }

	public bool UnlockShip(int shipId)
	{
		// Unlocks once owned pieces reach the config count, then spends those pieces. Analytics
		// tags the source as "popup" when the upgrade entry point is the defeat popup and
		// "upgrade_screen" otherwise.
		UpgradeShip item = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(shipId);
		int curPiece = GetShipPieceQuantity(shipId);
		if (item.num_peice_to_unlock <= curPiece)
		{
            ShipInfo shipInfo = DOUnlockShip(shipId);

			AddShipPeice(shipId, -item.num_peice_to_unlock);
			EventDispatcher.Instance.PostEvent(EventID.UpdateUI, null);

			AnalyticDataCollector.Instance.UnlockShip(0, 0, item.num_peice_to_unlock);
            AnalyticsManager.Instance.UnlockShip(shipInfo.shipName.ToString(), "piece", 
                (AnalyticDataCollector.Instance.upgradeDirectPoint.Equals(DirectPoint.defeat_popup))?"popup":"upgrade_screen");
			return true;
		}
		return false;
	}
	//------------PIECE -------->>

	public void AddShipPeice(int idShip, int sum, bool isNoti = true)
	{
		// The ship's piece item is resolved from config and sum is added to it, so negative sums
		// spend pieces. isNoti false skips the UpdateUI event.
		ITEM_NAME itemName = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(idShip).itemNamePieceForUpgrade;
		GameData.Instance.dataKeeper.AddItem(itemName.ToString(), sum);
        if (isNoti)
        {
            EventDispatcher.Instance.PostEvent(EventID.UpdateUI, null);
        }        
	}

    public void AddShipPeice(ITEM_NAME itemName, int sum, bool isNoti = true)
    {
        GameData.Instance.dataKeeper.AddItem(itemName.ToString(), sum);
        if (isNoti)
        {
            EventDispatcher.Instance.PostEvent(EventID.UpdateUI, null);
        }
    }

    public int GetShipPieceQuantity(int shipId)
    {
        ITEM_NAME itemName = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(shipId).itemNamePieceForUpgrade;
        return GameData.Instance.dataKeeper.GetItemQuantity(itemName.ToString());
    }

    public List<ShipInfo> GetListOwnedShip()
    {
        return GameData.Instance.dataKeeper.GetListShips();
    }

    public float GetPowerAfterUpLevelShip(int idShip, int level, int evolve)
    {
        // The ship key is "Ship" plus id + 1 in two digits, so id 4 reads "Ship05".
        return Formula.GetShipPower(level, evolve, GameData.Instance.ships["Ship" + (idShip + 1).ToString("00")].rarityMod);
    }


    #endregion

    public void ClearDataPlayer()
    {
        GameData.Instance.ClearUserData();
    }

    #region playLevel

    public bool CanPlayLevel(int level)
    {
        // A level is playable only when total stars meet its star requirement and the data keeper
        // marks it playable.
        int starInLastLevelRequire = Static.GetStarLevelRequirement(level);
        int totalStar = GameData.Instance.dataKeeper.TotalStar;
        if (starInLastLevelRequire > totalStar)
            return false;

        if(!GameData.Instance.dataKeeper.IsLevelPlayable(level))
            return false;

        return true;
    }

    #endregion

    #region Boost

    public void SetActiveBoost(BOOSTER_TYPE type, bool status)
    {
        // Booster types other than shield, overload and gun are ignored.
        switch (type)
        {
            case BOOSTER_TYPE.SHIELD:
                isShieldBoostActived = status;
                break;

            case BOOSTER_TYPE.OVERLOAD:
                isOverloadBoostActived = status;
                break;

            case BOOSTER_TYPE.GUN:
                isGunBoostActived = status;
                break;
        }
    }

    public bool IsShieldBoostActived
    {
        get
        {
            return isShieldBoostActived;
        }
    }

    public bool IsOverLoadBoostActived
    {
        get
        {
            return isOverloadBoostActived;
        }
    }

    public bool IsGunBoostActived
    {
        get
        {
            return isGunBoostActived;
        }
    }

    #endregion
}
