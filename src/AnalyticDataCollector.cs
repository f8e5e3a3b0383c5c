/*
 * Keeps one long-lived set of analytics counters for the player and reports them. Currency earned
 * and spent is tallied per EarnSource and SpentOn. Per-session totals are kept, along with
 * per-screen statistics for upgrade, map, shop, home, endless, quest, gacha, setting and profile.
 * Most screens follow an Enter/Exit pair: Enter zeroes that screen's counters and stamps a start
 * time from Static.CurrentTimeInSecond, and Exit stores the elapsed seconds. Spending and gacha
 * calls also feed running counters that fire AnalyticsManager events each time a fixed size is
 * reached, with the remainders kept in PlayerPrefs. EndSession writes a session snapshot and the
 * four tallies into GameData as JSON.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System;

public class AnalyticDataCollector : MonoBehaviour {

    /// <summary>
    /// Set by the first object whose Awake runs; Instance returns null until then.
    /// </summary>
    private static AnalyticDataCollector instance;
    public static AnalyticDataCollector Instance
    {
        get{
            return instance;
        }
    }

    public TAB_TYPE nextTab;
    public TAB_TYPE lastTab;
    public DirectPoint directPointFrom; 

    /// <summary>
    /// A later copy destroys its whole GameObject, not just this component, and returns. Only the
    /// first object survives scene loads through DontDestroyOnLoad.
    /// </summary>
    void Awake(){ //singleton 
        if (instance){
            Destroy(this.gameObject);
            return;
        } else {
            DontDestroyOnLoad(this.gameObject);
            instance = this; 
        }        
    }

    void Start(){
        // InitData must run before any EarnX or SpentX call. The dictionaries created at
        // declaration are empty, and += on a missing key throws KeyNotFoundException.
        InitData();

        // These remainders are restored from PlayerPrefs, defaulting to 0, so they carry across
        // launches; the dictionaries do not. The keys must match the SetInt keys in SpentGold,
        // SpentGem and OpenlootBox.
        open5GachaCount = PlayerPrefs.GetInt("open5gachacount", 0);
        open10GachaCount = PlayerPrefs.GetInt("open10gachacount", 0);
        open50GachaCount = PlayerPrefs.GetInt("open50gachacount", 0);
        spent20CrystalCount = PlayerPrefs.GetInt("spent20crystalcount", 0);
        spent50CrystalCount = PlayerPrefs.GetInt("spent50crystalcount", 0);
        spent10KGoldCount = PlayerPrefs.GetInt("spent10kgoldcount", 0);
        spent30KGoldCount = PlayerPrefs.GetInt("spent30kgoldcount", 0);

    }

    /// <summary>
    /// Builds fresh dictionaries with one zero entry for every enum value. That is why the earn and
    /// spend methods can use += on the indexer. Calling it again discards all amounts accumulated
    /// so far.
    /// </summary>
    public void InitData(){
        Array earnSources = Enum.GetValues(typeof(EarnSource));
        Array spentOns = Enum.GetValues(typeof(SpentOn));

        goldEarnedSources = new Dictionary<EarnSource, int>();
        foreach (EarnSource earnS in earnSources)
        {
            goldEarnedSources.Add(earnS, 0);
        }

        goldSpentOns = new Dictionary<SpentOn, int>();
        foreach (SpentOn spentO in spentOns)
        {
            goldSpentOns.Add(spentO, 0);
        }

        gemEarnedSources = new Dictionary<EarnSource, int>();
        foreach (EarnSource earnS in earnSources)
        {
            gemEarnedSources.Add(earnS, 0);
        }

        gemSpentOns = new Dictionary<SpentOn, int>();
        foreach (SpentOn spentO in spentOns)
        {
            gemSpentOns.Add(spentO, 0);
        }
    }

    /// <summary>
    /// Turns a navigation tab into the DirectPoint recorded as where the user came from. Any
    /// TAB_TYPE not listed, including an unset one, maps to home. EnterHome feeds lastTab through
    /// here.
    /// </summary>
    public DirectPoint GetTabDirectpoint(TAB_TYPE tab){
        DirectPoint dpoint = DirectPoint.home;
        switch (tab)
        {
            case TAB_TYPE.TAB_PLAY:
                dpoint = DirectPoint.nav_play;
                break;
            case TAB_TYPE.TAB_GACHA:
                dpoint = DirectPoint.nav_gacha;
                break;
            case TAB_TYPE.TAB_QUEST:
                dpoint = DirectPoint.nav_quest;
                break;
            case TAB_TYPE.TAB_SHOP:
                dpoint = DirectPoint.nav_shop;
                break;
            case TAB_TYPE.TAB_UPGRADE:
                dpoint = DirectPoint.nav_upgrade;
                break;            
            default:
                dpoint = DirectPoint.home;
                break;
        }
        return dpoint;
    }

    #region Economy
    /// <summary>
    /// Running totals per source or purpose. StartNewSession does not clear them; only InitData
    /// does. SaveEarnSpentData writes all four out.
    /// </summary>
    public Dictionary<EarnSource, int> goldEarnedSources = new Dictionary<EarnSource, int>();
    public Dictionary<SpentOn, int> goldSpentOns = new Dictionary<SpentOn, int>();
    public Dictionary<EarnSource, int> gemEarnedSources = new Dictionary<EarnSource, int>();
    public Dictionary<SpentOn, int> gemSpentOns = new Dictionary<SpentOn, int>();

    /// <summary>
    /// Only updates the per-source tally. Unlike SpentGold, there is no session total, count or
    /// event.
    /// </summary>
    public void EarnGold(EarnSource earnSource, int amount){
        goldEarnedSources[earnSource] += amount; 
    }

    /// <summary>
    /// Updates the session total, the per-purpose tally and the spend count, then feeds two
    /// threshold counters. The while loop lets one large spend fire several events. For example,
    /// with 9,500 carried and amount 25,000, the counter reaches 34,500 and loops three times
    /// (24,500, 14,500, 4,500), giving three SpentXGold(10) calls and saving 4,500.
    /// </summary>
    public void SpentGold(SpentOn spentOn, int amount){
        goldSpent += amount;
        goldSpentOns[spentOn] += amount;
        goldSpentTimes++;

        //firebase spent X gold 
        spent10KGoldCount += amount;
        while (spent10KGoldCount >= 10000)
        {
            spent10KGoldCount -= 10000;
            AnalyticsManager.Instance.SpentXGold(10);
            // PlayerPrefs is written only when a threshold is crossed, so a remainder that grows
            // without crossing is held in memory only.
            PlayerPrefs.SetInt("spent10kgoldcount", spent10KGoldCount);
        }
        spent30KGoldCount += amount;
        while (spent30KGoldCount >= 30000)
        {
            spent30KGoldCount -= 30000;
            AnalyticsManager.Instance.SpentXGold(30);
            PlayerPrefs.SetInt("spent30kgoldcount", spent30KGoldCount);
        }
    }

    public void EarnGem(EarnSource earnSource, int amount){
        gemEarnedSources[earnSource] += amount;
    }

    /// <summary>
    /// Same pattern as SpentGold with sizes 20 and 50. For example, from 0 with amount 45, the
    /// 20-counter goes 45, 25, 5 and fires SpentXCrystals(20) twice. The 50-counter stays at 45 and
    /// fires nothing.
    /// </summary>
    public void SpentGem(SpentOn spentOn, int amount){
        gemSpent += amount;
        gemSpentOns[spentOn] += amount;
        gemsSpentTimes ++;

        spent20CrystalCount += amount;
        while (spent20CrystalCount >= 20)
        {
            spent20CrystalCount -= 20;
            AnalyticsManager.Instance.SpentXCrystals(20);
            PlayerPrefs.SetInt("spent20crystalcount", spent20CrystalCount);
        }
        spent50CrystalCount += amount;
        while (spent50CrystalCount >= 50)
        {
            spent50CrystalCount -= 50;
            AnalyticsManager.Instance.SpentXCrystals(50);
            PlayerPrefs.SetInt("spent50crystalcount", spent50CrystalCount);
        }
    }

    /// <summary>
    /// The two flags are checked independently, so both true bumps both counters and neither true
    /// records nothing.
    /// </summary>
    public void WatchVideo(bool isGacha = false, bool isRevive = false){
        //count video showed 
        // to count for each reason to show video ads
        if (isGacha)
        {
            viewVideosGacha++;
        }
        if (isRevive)
        {
            viewVideosRevive++;
        }
    }

    #endregion

    #region Session

    /// <summary>
    /// Seconds from Static.CurrentTimeInSecond; their difference becomes sessionDuration.
    /// </summary>
    public int sessionStartTime;
    public int sessionEndTime;

    public int goldRewarded; //gold of final reward (x1) after end campaign
    public int goldCollected; //total gold from game (include endquest & rewardcoin in game)
    public int gemsRewared;
    public int starCollected;  //star got from game result

    /// <summary>
    /// Session totals added to by SpentGold and SpentGem, so every caller of those also counts
    /// here.
    /// </summary>
    public int goldSpent;
    public int gemSpent;
    /// <summary>
    /// Threshold remainders. They are not cleared by StartNewSession and persist only through
    /// PlayerPrefs.
    /// </summary>
    int open5GachaCount;
    int open10GachaCount;
    int open50GachaCount;
    int spent20CrystalCount;
    int spent50CrystalCount;
    int spent10KGoldCount;
    int spent30KGoldCount; 

    public int upgradeTimes; //number of times upgrade or unlock or evolve

    public int sessionDuration; //in seconds

    public int viewVideosRevive; //number of revive for each session
    public int viewVideosGacha;
    public int viewVideosBonus;

    public int gamePlayed; //number of campaign mode

    public int gamesWin;
    public int gamesLose;
    public int endlessPlayed; //number of endless mode

    public int purchaseTimes; //packs purchased in shop

    public int gemsSpentTimes;
    public int goldSpentTimes;

    /// <summary>
    /// Zeroes the per-session counters, but not the earn/spend dictionaries, the threshold
    /// remainders or any per-screen statistics. The start time is stamped last.
    /// </summary>
    public void StartNewSession(){
        goldRewarded = 0;
        goldCollected = 0;
        gemsRewared = 0;
        starCollected = 0;

        goldSpent = 0;
        gemSpent = 0;

        upgradeTimes = 0;
        sessionDuration = 0;

        viewVideosRevive = 0;
        viewVideosGacha = 0;
        viewVideosBonus = 0;

        gamePlayed = 0;
        endlessPlayed = 0;
        gamesWin = 0;
        gamesLose = 0;

        purchaseTimes = 0;
        gemsSpentTimes = 0;
        goldSpentTimes = 0;

        sessionStartTime = Static.CurrentTimeInSecond;
    }

    /// <summary>
    /// Duration is end minus start; for example, start 1,000 and end 1,450 give 450. If
    /// StartNewSession never ran, the start is 0 and the duration equals the raw clock value.
    /// </summary>
    public void EndSession()
    {
        sessionEndTime = Static.CurrentTimeInSecond;
        sessionDuration = sessionEndTime - sessionStartTime; //seconds

        //save session data 
        SaveSessionData();

        //save earnspent data 
        SaveEarnSpentData();
    }

    /// <summary>
    /// Boss games and any mode not listed change no counter.
    /// </summary>
    public void PlayNewGame(PlayMode playMode)
    {
        switch (playMode)
        {
            case PlayMode.campaign:
                gamePlayed++;
                break;
            case PlayMode.endless:
                endlessPlayed++;
                break;
            case PlayMode.boss:
                break;            
        }
    }

    /// <summary>
    /// The parameters shadow the fields of the same name, hence the this qualifier. The rewarded
    /// and collected gold both go into the campaign bucket, so collected 300 and rewarded 120 add
    /// 420 there. Stars are kept only in the session total.
    /// </summary>
    public void EndCampaign(bool result, int goldCollected, int goldRewarded, int gemRewarded, int starCollected)
    {
        if (result)
        {
            gamesWin++;
        }
        else {
            gamesLose++;
        }
        this.goldRewarded += goldRewarded;
        this.EarnGold(EarnSource.campaign, goldRewarded);
        this.goldCollected += goldCollected;
        this.EarnGold(EarnSource.campaign, goldCollected);
        gemsRewared += gemRewarded;
        this.EarnGem(EarnSource.campaign, gemRewarded);
        this.starCollected += starCollected;
    }

    /// <summary>
    /// Builds one JSON object keyed by PARAM_EVENT names and stores it in GameData under
    /// "sessionenddata". The guard checks only dataKeeper; UIPlayerInfor.Instance and
    /// AnalyticsManager.Instance are read without a check.
    /// </summary>
    void SaveSessionData()
    {
        if (GameData.Instance.dataKeeper == null)
        {
            return;
        }

        JSONObject sessionData = new JSONObject();

        sessionData.Add(PARAM_EVENT.current_level.ToString(), UIPlayerInfor.Instance.levelUnlock);
        sessionData.Add(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold); 
        sessionData.Add(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal); 
        sessionData.Add(PARAM_EVENT.current_stars.ToString(), GameData.Instance.dataKeeper.TotalStar); 
        sessionData.Add(PARAM_EVENT.session_count.ToString(), GameData.Instance.dataKeeper.GetSessionCount()); 

        // Ship levels are read one per index from 1 to 7.
        sessionData.Add(PARAM_EVENT.ship1_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(1)); 
        sessionData.Add(PARAM_EVENT.ship2_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(2));  
        sessionData.Add(PARAM_EVENT.ship3_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(3)); 
        sessionData.Add(PARAM_EVENT.ship4_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(4)); 
        sessionData.Add(PARAM_EVENT.ship5_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(5)); 
        sessionData.Add(PARAM_EVENT.ship6_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(6)); 
        sessionData.Add(PARAM_EVENT.ship7_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(7)); 

        sessionData.Add(PARAM_EVENT.gold_rewarded.ToString(), goldRewarded); 
        sessionData.Add(PARAM_EVENT.gold_collected.ToString(), goldCollected); 
        sessionData.Add(PARAM_EVENT.gems_rewarded.ToString(), gemsRewared); 
        sessionData.Add(PARAM_EVENT.stars_collected.ToString(), starCollected); 

        sessionData.Add(PARAM_EVENT.gold_spent.ToString(), goldSpent); 
        sessionData.Add(PARAM_EVENT.gems_spent.ToString(), gemSpent); 
        sessionData.Add(PARAM_EVENT.upgrade_times.ToString(), upgradeTimes);  
        sessionData.Add(PARAM_EVENT.duration_session.ToString(), sessionDuration); 

        sessionData.Add(PARAM_EVENT.view_videos_revive.ToString(), viewVideosRevive); 
        sessionData.Add(PARAM_EVENT.view_videos_gacha.ToString(), viewVideosGacha); 

        sessionData.Add(PARAM_EVENT.games_played.ToString(), gamePlayed);
        sessionData.Add(PARAM_EVENT.games_win.ToString(), gamesWin);
        sessionData.Add(PARAM_EVENT.games_lose.ToString(), gamesLose); 

        sessionData.Add(PARAM_EVENT.endless_played.ToString(), endlessPlayed);

        sessionData.Add(PARAM_EVENT.purchase_times.ToString(), purchaseTimes);
        sessionData.Add(PARAM_EVENT.gems_spent_times.ToString(), gemsSpentTimes);
        sessionData.Add(PARAM_EVENT.gold_spent_times.ToString(), goldSpentTimes);

        sessionData.Add(PARAM_EVENT.last_game.ToString(), GameData.Instance.dataKeeper.LastPlayedLevel());
        sessionData.Add(PARAM_EVENT.last_game_played_times.ToString(), GameData.Instance.dataKeeper.LastPlayedLevelTotalPlayTimes());
        // max_level reads the same levelUnlock value as current_level.
        sessionData.Add(PARAM_EVENT.max_level.ToString(), UIPlayerInfor.Instance.levelUnlock); 
        sessionData.Add(PARAM_EVENT.max_level_played_times.ToString(), GameData.Instance.dataKeeper.GetLevelPlayedTimes(UIPlayerInfor.Instance.levelUnlock));

        // Indexes 0 to 8 fill last_event_1 to last_event_9 from AnalyticsManager's recent event
        // list.
        sessionData.Add(PARAM_EVENT.last_event_1.ToString(), AnalyticsManager.Instance.GetRecentEventName(0)); 
        sessionData.Add(PARAM_EVENT.last_event_2.ToString(), AnalyticsManager.Instance.GetRecentEventName(1));
        sessionData.Add(PARAM_EVENT.last_event_3.ToString(), AnalyticsManager.Instance.GetRecentEventName(2));
        sessionData.Add(PARAM_EVENT.last_event_4.ToString(), AnalyticsManager.Instance.GetRecentEventName(3));
        sessionData.Add(PARAM_EVENT.last_event_5.ToString(), AnalyticsManager.Instance.GetRecentEventName(4));
        sessionData.Add(PARAM_EVENT.last_event_6.ToString(), AnalyticsManager.Instance.GetRecentEventName(5));
        sessionData.Add(PARAM_EVENT.last_event_7.ToString(), AnalyticsManager.Instance.GetRecentEventName(6));
        sessionData.Add(PARAM_EVENT.last_event_8.ToString(), AnalyticsManager.Instance.GetRecentEventName(7));
        sessionData.Add(PARAM_EVENT.last_event_9.ToString(), AnalyticsManager.Instance.GetRecentEventName(8));

        sessionData.Add(PARAM_EVENT.view_videos_bonus.ToString(), viewVideosBonus); 

        GameData.Instance.AddValue("sessionenddata", sessionData);
    }

    /// <summary>
    /// Writes each tally as an array of [enum value as int, amount] pairs. Zero entries are
    /// included because InitData seeds every key. The keys are stored as integers, so renumbering
    /// an enum changes what saved entries mean.
    /// </summary>
    void SaveEarnSpentData()
    {
        JSONArray goldEarnArr = new JSONArray();
        // The keys are copied to a list and read back through the indexer; the pair order follows
        // the dictionary's key order.
        List<EarnSource> keysGold = new List<EarnSource>(goldEarnedSources.Keys);
        for (int k = 0; k < keysGold.Count; k++)
        {
            JSONArray entryGold = new JSONArray();
            entryGold.Add((int)keysGold[k]);
            entryGold.Add(goldEarnedSources[keysGold[k]]);
            goldEarnArr.Add(entryGold);
        }
        GameData.Instance.AddValue("goldearnarr", goldEarnArr);

        JSONArray goldSpentArr = new JSONArray();
        List<SpentOn> keysSpent = new List<SpentOn>(goldSpentOns.Keys);
        for (int k = 0; k < keysSpent.Count; k++)
        {
            JSONArray entrySpent = new JSONArray();
            entrySpent.Add((int)keysSpent[k]);
            entrySpent.Add(goldSpentOns[keysSpent[k]]);
            goldSpentArr.Add(entrySpent);
        }
        GameData.Instance.AddValue("goldspentarr", goldSpentArr);

        JSONArray gemEarnArr = new JSONArray();
        List<EarnSource> keysGem = new List<EarnSource>(gemEarnedSources.Keys);
        for (int k = 0; k < keysGem.Count; k++)
        {
            JSONArray entryGem = new JSONArray();
            entryGem.Add((int)keysGem[k]);
            entryGem.Add(gemEarnedSources[keysGem[k]]);
            gemEarnArr.Add(entryGem);
        }
        GameData.Instance.AddValue("gemearnarr", gemEarnArr);

        JSONArray gemSpentArr = new JSONArray();
        List<SpentOn> keysgemSpent = new List<SpentOn>(gemSpentOns.Keys);
        for (int k = 0; k < keysgemSpent.Count; k++)
        {
            JSONArray entrySpent = new JSONArray();
            entrySpent.Add((int)keysgemSpent[k]);
            entrySpent.Add(gemSpentOns[keysgemSpent[k]]);
            gemSpentArr.Add(entrySpent);
        }
        GameData.Instance.AddValue("gemspentarr", gemSpentArr);
    }

    #endregion


    #region IN_GAME
    /// <summary>
    /// Replaced with a new object by LevelStart and EndlessPlay, so in-game stats never carry from
    /// one run to the next.
    /// </summary>
    public AnalyticInGame analIngame = new AnalyticInGame();

    public void LevelStart(int level)
    {
        // A new object is created before StartLevel, so the previous level's data is dropped even
        // if LevelEnd was not called.
        analIngame = new AnalyticInGame();
        analIngame.StartLevel(level);
    }

    public void LevelEnd()
    {
        if (analIngame != null)
        {
            analIngame.EndLevel();
        }
    }

    #endregion

    #region UPGRADE
    //data
    public int shipUpgradeTimes;
    /// <summary>
    /// Upgrade-screen statistics, zeroed by UpgradeEnter. The DirectPoint fields are not reset
    /// there.
    /// </summary>
    public int shipUnlockTimes;
    public int shipEvolveTimes;

    public int upgradeGoldSpent;
    public int upgradeGemsSpent;
    public int upgradePiecesSpent;

    public int upgradeOnScreenDuration;

    public int upgradeTrainTimes;

    int upgradeEnterTime;//use when enter and exit
    public DirectPoint levelDirectPoint;
    public DirectPoint upgradeDirectPoint;

    int viewShipStartTime;//use when view unlock or upgrade ship

    /// <summary>
    /// Clears the previous visit's upgrade statistics and stamps the entry time that UpgradeExit
    /// subtracts.
    /// </summary>
    public void UpgradeEnter()
    {
        //clear old upgrade data
        shipUpgradeTimes = 0;
        shipUnlockTimes = 0;
        shipEvolveTimes = 0;
        upgradeGoldSpent = 0;
        upgradeGemsSpent = 0;
        upgradePiecesSpent = 0;
        upgradeOnScreenDuration = 0;
        upgradeTrainTimes = 0;

        upgradeEnterTime = Static.CurrentTimeInSecond;
    }

    public void UpgradeExit()
    {
        // Without a prior UpgradeEnter, upgradeEnterTime is 0 and the duration equals the raw
        // clock.
        upgradeOnScreenDuration = Static.CurrentTimeInSecond - upgradeEnterTime;
    }

    /// <summary>
    /// Only this method increments the session-wide upgradeTimes; UnlockShip and EvolveShip do not.
    /// SpentGold and SpentGem are called even for a zero cost, so each upgrade bumps both spend
    /// counts.
    /// </summary>
    public void UpgradeShip(int goldCost, int gemCost)
    {
        upgradeTimes++; 

        shipUpgradeTimes++;
        upgradeGoldSpent += goldCost;
        SpentGold(SpentOn.upgrade, goldCost);
        upgradeGemsSpent += gemCost;
        SpentGem(SpentOn.upgrade, gemCost);
    }

    /// <summary>
    /// Pieces are counted only on this screen and never enter the currency tallies.
    /// </summary>
    public void UnlockShip(int goldCost, int gemCost, int pieceCost)
    {
        shipUnlockTimes++;
        upgradeGoldSpent += goldCost;
        SpentGold(SpentOn.unlock, goldCost);
        upgradeGemsSpent += gemCost;
        SpentGem(SpentOn.unlock, gemCost);
        upgradePiecesSpent += pieceCost;
    }

    public void EvolveShip(int goldCost, int gemCost, int pieceCost)
    {
        shipEvolveTimes++;
        upgradeGoldSpent += goldCost;
        SpentGold(SpentOn.evolve, goldCost);
        upgradeGemsSpent += gemCost;
        SpentGem(SpentOn.evolve, gemCost);
        upgradePiecesSpent += pieceCost;
    }

    /// <summary>
    /// GetViewShipDuration does not reset the stamp, so repeated reads all measure from the same
    /// start.
    /// </summary>
    public void StartViewShip()
    {
        viewShipStartTime = Static.CurrentTimeInSecond;
    }

    public int GetViewShipDuration()
    {
        return Static.CurrentTimeInSecond - viewShipStartTime;
    }
    #endregion

    #region MAP
    public bool inMap;
    public int inmapDuration;//use when enter and exit

    public int mapGoldSpent;
    public int mapGemSpent;

    public int mapScrollUp;
    public int mapScrollDown;

    public int pickLevel;//touch level and dive into pre map or intro
    public int hitClose;//touch close button in intro
    public int pickModeEndless;//select endless mode
    public int pickModeBoss; //select boss mode
    public int pickModeEvent1; //select event 1

    public DirectPoint mapDirectPoint;

    int enterMapTime;

    /// <summary>
    /// Clears the map counters and sets inMap until ExitMap. mapGoldSpent, mapGemSpent and the
    /// scroll counts have no incrementing method in this class.
    /// </summary>
    public void EnterMap()
    {
        inmapDuration = 0;
        mapGoldSpent = 0;
        mapGemSpent = 0;
        mapScrollUp = 0;
        mapScrollDown = 0;
        pickLevel = 0;
        hitClose = 0;
        pickModeEndless = 0;
        pickModeBoss = 0;
        pickModeEvent1 = 0;

        inMap = true;
        enterMapTime = Static.CurrentTimeInSecond;
    }

    public void ExitMap()
    {
        inMap = false;
        // Elapsed seconds since the last EnterMap.
        inmapDuration = Static.CurrentTimeInSecond - enterMapTime;
    }

    /// <summary>
    /// Each pick or close adds one to a counter that EnterMap resets.
    /// </summary>
    public void PickLevel()
    {
        pickLevel++; 
    }

    public void HitClose()
    {
        hitClose++;
    }

    public void PickModeEndless()
    {
        pickModeEndless ++; 
    }

    public void PickModeBoss()
    {
        pickModeBoss ++;
    }

    public void PickModeEvent()
    {
        pickModeEvent1++;
    }

    #endregion

    #region SHOP

    public int goldEnterShop;
    public int gemEnterShop; 
    public int inShopDuration; //use when enter and exit

    public string selectedProduct = "";
    public string purchasedProduct = "";
    public string canceledProduct = "";

    int shopEnterTime;

    /// <summary>
    /// Takes the gold and crystal balances at entry from dataKeeper and clears the product lists.
    /// inShopDuration is left as is until ExitShop.
    /// </summary>
    public void EnterShop()
    {
        goldEnterShop = GameData.Instance.dataKeeper.Gold;
        gemEnterShop = GameData.Instance.dataKeeper.Crystal; 

        selectedProduct = "";
        purchasedProduct = "";
        canceledProduct = "";

        shopEnterTime = Static.CurrentTimeInSecond;
    }

    public void ExitShop()
    {
        inShopDuration = Static.CurrentTimeInSecond - shopEnterTime;
    }

    public void SelectProduct(string productId)
    {
        // Appends with a trailing comma, so selecting "a" then "b" gives "a,b,". Duplicates are
        // kept, and only EnterShop clears the list.
        selectedProduct = selectedProduct + productId + ",";
    }

    /// <summary>
    /// Besides recording the product, credits the gems to the purchase source in the gem earn
    /// tally.
    /// </summary>
    public void PurchasedProduct(string productId, int gem)
    {
        purchasedProduct = purchasedProduct + productId + ",";
        this.EarnGem(EarnSource.purchase, gem);
    }

    public void CancelProduct(string productId)
    {
        canceledProduct = canceledProduct + productId + ",";
    }

    #endregion

    #region HOME
    public int swipeShipCount;//swipe change ship
    public int inHomeDuration; //use when enter and exit
    public DirectPoint homeDirectPoint;

    public int enterHomeStartTime; 

    /// <summary>
    /// Resets the home counters, then decides the entry point. A point already set to splash,
    /// endless or backfrom_map is kept. Anything else is replaced with the mapping of lastTab; for
    /// example, TAB_SHOP gives nav_shop.
    /// </summary>
    public void EnterHome()
    {
        inHomeDuration = 0;
        swipeShipCount = 0;

        enterHomeStartTime = Static.CurrentTimeInSecond;

        if (homeDirectPoint.Equals(DirectPoint.splash) ||
            homeDirectPoint.Equals(DirectPoint.endless) ||
            homeDirectPoint.Equals(DirectPoint.backfrom_map))
        {
            //no need change directpoint
        }
        else
        {
            homeDirectPoint = GetTabDirectpoint(lastTab); //last tab to home
        }
    }

    public void ExitHome()
    {
        // Elapsed seconds since EnterHome.
        inHomeDuration = Static.CurrentTimeInSecond - enterHomeStartTime;
    }

    public void HomeSwipe()
    {
        swipeShipCount++;
    }
    #endregion

    #region ENDLESS

    /// <summary>
    /// Both start at 1 before any run. EndlessPlay sets both to the starting level.
    /// </summary>
    public int endlessStartPoint = 1; //level to start challenge
    public int endlessDeadPoint = 1; //level that player lose
    public int endlessDuration; //time play endless
    public int endlessWavePassed;
    public int endlessEnemyKilled;
    public int endlessRewardGold;
    public int endlessRewardGem;
    public int endlessRewardPiece;

    public DirectPoint endlessDirectPoint;

    int endlessStartTime;

    /// <summary>
    /// Replaces analIngame without calling StartLevel and resets the endless statistics. The dead
    /// point starts equal to the start point, so it holds that value if EndlessEnd never runs.
    /// </summary>
    public void EndlessPlay(int startP)
    {
        analIngame = new AnalyticInGame();

        endlessDuration = 0;
        endlessWavePassed = 0;
        endlessEnemyKilled = 0;
        endlessStartPoint = startP; 
        endlessDeadPoint = startP;

        endlessRewardGold = 0;
        endlessRewardGem = 0;
        endlessRewardPiece = 0;

        endlessStartTime = Static.CurrentTimeInSecond;
    }

    /// <summary>
    /// Records the level where the run ended and the elapsed seconds since EndlessPlay.
    /// </summary>
    public void EndlessEnd(int deadthPoint)
    {
        endlessDeadPoint = deadthPoint;
        endlessDuration = Static.CurrentTimeInSecond - endlessStartTime;
    }

    public void EndlessEnemyKill()
    {
        endlessEnemyKilled ++;
    }

    public void EndlessWavePass()
    {
        endlessWavePassed ++;
    }

    /// <summary>
    /// The endless fields are overwritten, not added to, while the tallies are added to. Pieces are
    /// recorded only here.
    /// </summary>
    public void RewardEndless(int gold, int gem, int piece)
    {
        endlessRewardGold = gold;
        endlessRewardGem = gem;
        endlessRewardPiece = piece;

        this.EarnGold(EarnSource.endless, gold);
        this.EarnGem(EarnSource.endless, gem);
    }

    #endregion

    #region QUEST

    public int inQuestDuration;
    public int questGoldClaimed;
    public int questGemClaimed;
    public int dailyQuestFinished;
    public int weeklyQuestFinished;
    public bool showQuestVideoAds;

    int questEnterTime;

    /// <summary>
    /// Clears the quest counters and stamps entry; showQuestVideoAds is not reset.
    /// </summary>
    public void QuestEnter()
    {
        inQuestDuration = 0;
        questGoldClaimed = 0;
        questGemClaimed = 0;
        dailyQuestFinished = 0;
        weeklyQuestFinished = 0;

        questEnterTime = Static.CurrentTimeInSecond;
    }

    public void QuestExit()
    {
        inQuestDuration = Static.CurrentTimeInSecond - questEnterTime;
    }

    /// <summary>
    /// The daily or weekly count goes up once per claim, and gold is added both here and to the
    /// matching quest source. A claim of both gold and gem through both methods counts the quest
    /// twice.
    /// </summary>
    public void ClaimGoldQuest(bool isDaily, int gold)
    {
        if (isDaily)
        {
            dailyQuestFinished ++; //count number times claim daily gold quests
        }
        else {
            weeklyQuestFinished ++; //count number times claim weekly gold quests
        }


        questGoldClaimed += gold; 

        this.EarnGold(isDaily? EarnSource.daily_quest : EarnSource.weekly_quest, gold);
    }

    /// <summary>
    /// Mirrors ClaimGoldQuest for gems and shares the same finished counters.
    /// </summary>
    public void ClaimGemQuest(bool isDaily, int gem)
    {
        if (isDaily)
        {
            dailyQuestFinished ++;
        }
        else
        {
            weeklyQuestFinished ++;
        }

        questGemClaimed += gem;

        this.EarnGem(isDaily ? EarnSource.daily_quest : EarnSource.weekly_quest, gem);
    }

    #endregion

    #region GACHA

    public int lootBoxOpened; //number of boxes opened
    public int gachaGemsSpent; //total gems spent 
    public int lootBoxFree; // number boxes opened for free
    public int lootBoxVideoAds;//number boxes opened by share video
    public int lootBoxGemCost; //number boxes opened with gem cost

    public int normalItemGets; //num of normal item taken from box
    public int rareItemGet; //num of rare item taken from box
    public int epicItemGet; //num of epic item taken from box

    public int gachaGoldGet; //total gold taken from box
    public int gachaGemGet; //total gem taken from box

    public int inGachaDuration; //time of in gacha screen

    public int open_x1_box;
    public int open_x5_box;

    public DirectPoint gachaDirectPoint = DirectPoint.home;

    int enterGachaTime; // enter time to in gacha screen

    /// <summary>
    /// Zeroes the visit statistics. open_x1_box and open_x5_box are not reset, so they keep
    /// counting across visits.
    /// </summary>
    public void EnterGacha()
    {
        lootBoxOpened = 0;
        gachaGemsSpent = 0;
        lootBoxFree = 0;
        lootBoxVideoAds = 0;
        lootBoxGemCost = 0;
        normalItemGets = 0;
        rareItemGet = 0;
        epicItemGet = 0;
        gachaGoldGet = 0;
        gachaGemGet = 0;
        inGachaDuration = 0;

        enterGachaTime = Static.CurrentTimeInSecond;
    }

    public void ExitGacha()
    {
        inGachaDuration = Static.CurrentTimeInSecond - enterGachaTime;
    }

    /// <summary>
    /// SpentGem runs for every open, so a free or ad open still increments gemsSpentTimes. Box
    /// counts other than 1 and 5 fire neither x1 nor x5 event. isFree is checked before isAds.
    /// </summary>
    public void OpenlootBox(int gemAmount, int boxCount, bool isFree = false, bool isAds = false)
    {
        SpentGem(SpentOn.gacha, gemAmount);
        gachaGemsSpent += gemAmount;
        lootBoxOpened += boxCount;

        if (boxCount == 1)
        {
            open_x1_box ++;
            AnalyticsManager.Instance.OpenX1Gacha();
        }else if (boxCount == 5)
            {
                open_x5_box ++;
                AnalyticsManager.Instance.OpenX5Gacha();
            }

        if (isFree)
        {
            lootBoxFree ++;
        }else if (isAds)
        {
            lootBoxVideoAds ++;
        }
        else
        {
            lootBoxGemCost ++;
        }

        // These use if rather than while, so each counter fires at most once per call. For
        // example, 3 carried plus 5 boxes gives 8, one OpenGacha(5) call, and 3 saved; 50 boxes
        // from 0 leave 45.
        open5GachaCount += boxCount;
        if (open5GachaCount >= 5)
        {
            open5GachaCount -= 5;
            AnalyticsManager.Instance.OpenGacha(5);
            PlayerPrefs.SetInt("open5gachacount", open5GachaCount);
        }
        open10GachaCount += boxCount;
        if (open10GachaCount >= 10)
        {
            open10GachaCount -= 10;
            AnalyticsManager.Instance.OpenGacha(10);
            PlayerPrefs.SetInt("open10gachacount", open10GachaCount);
        }
        open50GachaCount += boxCount;
        if (open50GachaCount >= 50)
        {
            open50GachaCount -= 50;
            AnalyticsManager.Instance.OpenGacha(50);
            PlayerPrefs.SetInt("open50gachacount", open50GachaCount);
        }

    }

    /// <summary>
    /// Adds item and currency counts from a box; gold and gems also go into the gacha source
    /// tallies.
    /// </summary>
    public void GachaGetItem(int normalItem, int rareItem, int epicItem, int gold, int gem)
    {
        normalItemGets += normalItem;
        rareItemGet += rareItem;
        epicItemGet += epicItem;
        gachaGoldGet += gold;
        this.EarnGold(EarnSource.gacha, gold);
        gachaGemGet += gem;
        this.EarnGem(EarnSource.gacha, gem);
    }

    #endregion

    #region SETTING

    public int inSettingDuration; 
    public int soundOn;
    public int soundOff;
    public int musicOn;
    public int musicOff;
    public int controlA;
    public int controlB;
    public int facebook_login;

    int enterSettingTime;

    /// <summary>
    /// Zeroes the toggle counters; facebook_login and inSettingDuration are left unchanged here.
    /// </summary>
    public void EnterSetting()
    {
        soundOn = 0;
        soundOff = 0;
        musicOn = 0;
        musicOff = 0;
        controlA = 0;
        controlB = 0;

        enterSettingTime = Static.CurrentTimeInSecond;
    }

    public void ExitSetting()
    {
        inSettingDuration = Static.CurrentTimeInSecond - enterSettingTime;
    }

    #endregion

    /// <summary>
    /// Seconds between the last ProfileEnter and ProfileExit.
    /// </summary>
    public int profileDuration; 

    int profileEnterTime;

    public void ProfileEnter()
    {
        profileEnterTime = Static.CurrentTimeInSecond;
    }

    public void ProfileExit()
    {
        profileDuration = Static.CurrentTimeInSecond - profileEnterTime;
    }

    /// <summary>
    /// Goes through SpentGold, so session totals, spend counts and threshold events all update.
    /// </summary>
    public void SpendGoldSupplyShop(int value)
    {
        SpentGold(SpentOn.supply_shop, value);
    }

    /// <summary>
    /// Same as the gold variant, but through SpentGem under the supply_shop purpose.
    /// </summary>
    public void SpendGemSupplyShop(int value)
    {
        SpentGem(SpentOn.supply_shop, value);
    }
}
