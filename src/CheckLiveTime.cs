/*
 * Keeps one object alive across scenes that, once Init has run, polls saved player data on four
 * timed loops: it refreshes the revive offer timer, restarts expired offer-pack timers, pays out
 * owed daily crystal rewards and clears expired buffs. Its other methods are called on demand.
 * They work out whether ships can be unlocked or evolved, whether quests or free gacha boxes have
 * unseen results, and whether a feature's unlock tutorial should show. The Show methods post an
 * EventDispatcher event with what they found. Lasting state is read from and written to
 * GameData.Instance.dataKeeper and questKeeper, while this class keeps only the last computed
 * flags and lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckLiveTime : MonoBehaviour
{
    /// <summary>
    /// The first CheckLiveTime to wake; Awake destroys any later copy, so scenes that each contain
    /// one still share this object.
    /// </summary>
    private static CheckLiveTime instance;

    /// <summary>
    /// Set by CheckCanShowTutEvolve to the first ship id that can evolve; it keeps its previous
    /// value when that method returns false.
    /// </summary>
    [HideInInspector]
    public int idShipCanEvolve;

    /// <summary>
    /// Rebuilt by ShowNotiCanEvolve; it is null until Init runs, so ShowNotiCanEvolve and
    /// SetViewedShipCanEvolve need Init first.
    /// </summary>
    [HideInInspector]
    public List<int> listIdShipCanEvolve;

    /// <summary>
    /// True after ShowNotiCanEvolve only when more ships can evolve than the count last stored by
    /// SetViewedShipCanEvolve.
    /// </summary>
    [HideInInspector]
    public bool canUnlockOrEvolve;

    [HideInInspector]
    public bool hasUnlockProgression;

    /// <summary>
    /// Both quest flags are recomputed from scratch by each ShowNotiFinishQuest call.
    /// </summary>
    [HideInInspector]
    public bool hasFinishWeelyQuest;

    [HideInInspector]
    public bool hasFinishDailyQuest;

    [HideInInspector]
    public bool isDailyGiftShowed;

    /// <summary>
    /// Names of the timed buffs that CheckExpireBuff polls; filled by Init.
    /// </summary>
    List<string> listBuff;

    public static CheckLiveTime Instance {
        get { return instance; }
    }

    /// <summary>
    /// A second copy destroys its whole GameObject and returns before touching instance, so the
    /// first one stays registered.
    /// </summary>
    void Awake() {
        if (instance != null) {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Must run after saved data and configs are ready; LoadingController calls it after
    /// UIPlayerInfor.Init. Each further call replaces both lists and starts another copy of each of
    /// the four loops.
    /// </summary>
    public void Init() {
        listBuff = new List<string>();
        listIdShipCanEvolve = new List<int>();

        listBuff.Add(ITEM_NAME.HERO_GALAXY.ToString());
        listBuff.Add(ITEM_NAME.BRAVE_PILOT.ToString());
        listBuff.Add(ITEM_NAME.GOLD_BOOST.ToString());

        StartCoroutine(CheckExpireBuff());
        StartCoroutine(CheckTimeCustomOfferPack());
        StartCoroutine(CheckOfferReviveReset());
        StartCoroutine(CheckDailyCrystalIAP());
    }

    #region Check offer revive
    /// <summary>
    /// Every 60 s, starts a new revive-offer timestamp when none is stored (0 or less) or the
    /// stored one is at least 3600 s (one hour) old. Example: with a timer created at 10000, at
    /// 13600 the difference is 3600 and the timer restarts. Because of the 60 s wait, the restart
    /// can come up to a minute after the hour.
    /// </summary>
    IEnumerator CheckOfferReviveReset()
    {
        while (true)
        {
            int timeReviveCreate = GameData.Instance.dataKeeper.GetTimeOffersRevive();
            if (timeReviveCreate <= 0 || (Static.CurrentTimeInSecond - timeReviveCreate) >= 3600)
            {
                GameData.Instance.dataKeeper.CreateTimeOffersRevive();
            }
            yield return new WaitForSeconds(60f);
        }

    }
    #endregion

    /// <summary>
    /// A buff counts as active only while its remaining time is above zero; 0 and negative values
    /// read as inactive.
    /// </summary>
    public bool CheckStatusActivedBuff(ITEM_NAME buffName) {
        int time = GameData.Instance.dataKeeper.GetBuffRemainTime(buffName.ToString());
        return (time > 0) ? true : false;
    }

    /// <summary>
    /// Once a second, restarts each offer pack whose timer has been started (stored time above 0)
    /// and whose elapsed seconds exceed its period. The periods are 604800 (7 days) for the brave
    /// pack, 432000 (5 days) for both evolve packs, 259200 (3 days) for enhancement and 86400 (1
    /// day) for the survival kit. The test is strict, so at exactly the period nothing happens
    /// until the next second. After each restart the matching CheckCanOffer method is called with
    /// 0.
    /// </summary>
    IEnumerator CheckTimeCustomOfferPack() {
        while (true) {
            //Kiểm tra timer gói offer pack
            if (GameData.Instance.dataKeeper.GetBravePackTime(false) > 0) {
                if ((Static.CurrentTimeInSecond - GameData.Instance.dataKeeper.GetBravePackTime(false)) > 604800) {
                    GameData.Instance.dataKeeper.CreateBravePackTime();
                    GameData.Instance.dataKeeper.CheckCanOfferBravePack(0);
                }
            }
            if (GameData.Instance.dataKeeper.GetEvolveEpicShipPackTime(false) > 0) {
                if ((Static.CurrentTimeInSecond - GameData.Instance.dataKeeper.GetEvolveEpicShipPackTime(false)) > 432000) {
                    GameData.Instance.dataKeeper.CreateEvolveEpicShipPackTime();
                    GameData.Instance.dataKeeper.CheckCanOfferEvolveEpic(0);
                }
            }
            if (GameData.Instance.dataKeeper.GetEvolveRareShipPackTime(false) > 0) {
                if ((Static.CurrentTimeInSecond - GameData.Instance.dataKeeper.GetEvolveRareShipPackTime(false)) > 432000) {
                    GameData.Instance.dataKeeper.CreateEvolveRareShipPackTime();
                    GameData.Instance.dataKeeper.CheckCanOfferEvolveRare(0);
                }
            }
            if (GameData.Instance.dataKeeper.GetEnhancementPackTime(false) > 0) {
                if ((Static.CurrentTimeInSecond - GameData.Instance.dataKeeper.GetEnhancementPackTime(false)) > 259200) {
                    GameData.Instance.dataKeeper.CreateEnhancementPackTime();
                    GameData.Instance.dataKeeper.CheckCanOfferEnhancement(0);
                }
            }
            if (GameData.Instance.dataKeeper.GetSurvivalKitPackTime(false) > 0) {
                if ((Static.CurrentTimeInSecond - GameData.Instance.dataKeeper.GetSurvivalKitPackTime(false)) > 86400) {
                    GameData.Instance.dataKeeper.CreateSurvivalKitPackTime();
                    GameData.Instance.dataKeeper.CheckCanOfferSurvivalKit(0);
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Every 300 s, for each IAP product with owed days, records the payout first and then grants
    /// rewardPerDay in the amount days × sumRewardPerDay. Example: 3 owed days at 50 per day adds
    /// 150. A product with a per-day sum of 0 or less is skipped even when days are owed.
    /// </summary>
    IEnumerator CheckDailyCrystalIAP()
    {
        while (true)
        {
            List<ProductConfig> listCfgIAP = UIConfig.Instance.GetIAPConfig().GetListProduct();
            for (int i = 0; i < listCfgIAP.Count; i++)
            {
                ProductConfig cfg = listCfgIAP[i];
                int day = GameData.Instance.dataKeeper.GetDaysForDailyCrystalPack(cfg.nameProduct);
                if (day > 0)
                {
                    if (cfg.sumRewardPerDay > 0)
                    {
                        GameData.Instance.dataKeeper.RecieveDailyCrystal(cfg.nameProduct, day);
                        // The cast to int drops any fraction: 2.5 per day over 3 days pays 7.
                        UIPlayerInfor.Instance.AddReward(cfg.rewardPerDay, (int)(day * cfg.sumRewardPerDay));
                    }
                }
            }
            yield return new WaitForSeconds(300f);
        }
    }

    /// <summary>
    /// Every 60 s, resets each buff in listBuff whose remaining percentage has gone below 0;
    /// exactly 0 is left alone. It then posts UPDATE_BUFF on every pass, whether or not anything
    /// expired, so listeners can redraw buff timers once a minute.
    /// </summary>
    IEnumerator CheckExpireBuff() {
        while (true) {
            for (int i = 0; i < listBuff.Count; i++) {
                string nameBuff = listBuff[i];
                float percentRemain = GameData.Instance.dataKeeper.GetBuffRemainPercentage(nameBuff);
                if (percentRemain < 0) {
                    GameData.Instance.dataKeeper.ResetBuff(nameBuff);
                }

            }

            EventDispatcher.Instance.PostEvent(EventID.UPDATE_BUFF);

            yield return new WaitForSeconds(60);
        }
    }

    /// <summary>
    /// Rebuilds listIdShipCanEvolve and posts NOTI_CAN_EVOLVE even when the evolve feature is still
    /// locked and the list stays empty. Config entries are read as ship ids 0 to Count−1.
    /// </summary>
    public void ShowNotiCanEvolve() {
        Dictionary<int, UpgradeShip> dicShipCfg = UIConfig.Instance.GetUpgradeConfig().dicShipConfig;
        canUnlockOrEvolve = false;
        listIdShipCanEvolve.Clear();

        if (IsUnlockProgression(UNLOCK_PROGRESS.UNLOCK_EVOLVESHIP)) {
            for (int i = 0; i < dicShipCfg.Count; i++) {
                ShipInfo shipInfo = GameData.Instance.dataKeeper.GetShipInfo(i);
                int evolveLevel = 0;
                // An unowned ship is checked against the stage-0 piece cost, which is its unlock;
                // an owned ship is checked against its next evolve stage.
                if (shipInfo == null) {
                    evolveLevel = 0;
                }
                else {
                    evolveLevel = shipInfo.evolve + 1;
                }

                int piecesRequired = UIPlayerInfor.Instance.GetNumPieceToEvolve(evolveLevel);
                int pieceShip = UIPlayerInfor.Instance.GetShipPieceQuantity(i);
                int maxEvolve = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(i).max_evolve;

                // Example: with max_evolve 3, a ship at evolve 2 asks for stage 3 and qualifies if
                // it has the pieces; a ship at evolve 3 asks for stage 4 and is left out.
                if (evolveLevel <= maxEvolve && pieceShip >= piecesRequired) {
                    listIdShipCanEvolve.Add(i);
                }
            }
        }

        // Only a rise above the stored count sets the badge. With 2 stored and 3 eligible it turns
        // on; with 2 eligible it stays off, so ships the player has already seen do not light it
        // again.
        if (listIdShipCanEvolve.Count > GameData.Instance.dataKeeper.GetSumShipCanEvolve())
        {
            canUnlockOrEvolve = true;
        }

        EventDispatcher.Instance.PostEvent(EventID.NOTI_CAN_EVOLVE);
    }

    /// <summary>
    /// Marks the current eligible list as seen; call it after ShowNotiCanEvolve so the count is
    /// current.
    /// </summary>
    public void SetViewedShipCanEvolve() {
        GameData.Instance.dataKeeper.SetSumShipCanEvolve(listIdShipCanEvolve.Count);
    }

    /// <summary>
    /// Lowers the stored count by one after an evolve, so the ship that just evolved no longer
    /// counts as seen. Example: stored 3, one evolve makes it 2, and if 2 ships remain eligible no
    /// badge shows. The value is not floored, so from 0 it goes to −1.
    /// </summary>
    public void HasShipEvolve() {
        int num = GameData.Instance.dataKeeper.GetSumShipCanEvolve() - 1;
        GameData.Instance.dataKeeper.SetSumShipCanEvolve(num);
    }

    /// <summary>
    /// Finds the first owned ship that has the pieces for its next stage and is below max_evolve,
    /// and stores its id in idShipCanEvolve. It runs only while the evolve feature is still marked
    /// first-time. Unlike ShowNotiCanEvolve, it ignores unowned ships and does not check the unlock
    /// level.
    /// </summary>
    public bool CheckCanShowTutEvolve() {
        if (!GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_EVOLVESHIP.ToString())) {
            return false;
        }
        Dictionary<int, UpgradeShip> dicShipCfg = UIConfig.Instance.GetUpgradeConfig().dicShipConfig;
        for (int i = 0; i < dicShipCfg.Count; i++) {
            ShipInfo shipInfo = GameData.Instance.dataKeeper.GetShipInfo(i);
            if (shipInfo != null) {
                int piecesRequired = UIPlayerInfor.Instance.GetNumPieceToEvolve(shipInfo.evolve + 1);
                int pieceShip = UIPlayerInfor.Instance.GetShipPieceQuantity(i);
                int maxEvolve = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(i).max_evolve;

                if (shipInfo.evolve < maxEvolve && pieceShip >= piecesRequired) {
                    idShipCanEvolve = i;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The daily flag is set by any finished but unviewed daily quest. It is also set by the
    /// video-ads quest when an ad is ready, the last ad-quest watch value is at least 3 and that
    /// quest is unviewed, and by the login quest while it is unviewed. The weekly flag comes from
    /// finished, unviewed weekly quests, and the event carries the OR of both flags.
    /// </summary>
    public void ShowNotiFinishQuest() {
        hasFinishDailyQuest = false;
        hasFinishWeelyQuest = false;
        for (int i = 0; i < GameData.Instance.questKeeper.listDailyQuest.Count; i++) {
            if (GameData.Instance.questKeeper.listDailyQuest[i].isFinish && !GameData.Instance.questKeeper.listDailyQuest[i].questFinishViewed) {
                hasFinishDailyQuest = true;
            }
        }
        if (AdsManager.Instance.VideoAdsReady()) {
            if (GameData.Instance.dataKeeper.GetLastTimeWatchAdsQuest() >= 3f) {
                if (GameData.Instance.questKeeper.GetQuest(QUEST_ADS.VIDEO_ADS.ToString()) != null) {
                    if (!GameData.Instance.questKeeper.GetQuest(QUEST_ADS.VIDEO_ADS.ToString()).questFinishViewed) {
                        hasFinishDailyQuest = true;
                    }
                }
            }
        }
        // The login quest counts as soon as it exists and is unviewed; its isFinish is not
        // checked.
        if (GameData.Instance.questKeeper.GetQuest(QUEST_LOGIN.LOGIN.ToString()) != null) {
            if (!GameData.Instance.questKeeper.GetQuest(QUEST_LOGIN.LOGIN.ToString()).questFinishViewed) {
                hasFinishDailyQuest = true;
            }
        }
        for (int i = 0; i < GameData.Instance.questKeeper.listWeekQuest.Count; i++) {
            if (GameData.Instance.questKeeper.listWeekQuest[i].isFinish && !GameData.Instance.questKeeper.listWeekQuest[i].questFinishViewed) {
                hasFinishWeelyQuest = true;
            }
        }

        EventDispatcher.Instance.PostEvent(EventID.HasFinishQuest, (hasFinishDailyQuest || hasFinishWeelyQuest));
    }

    /// <summary>
    /// Returns finished, unviewed daily quests, leaving out those whose strTypeQuest compares equal
    /// to QUEST_TYPE2.SPEND or QUEST_TYPE2.ADS. An empty list means there is nothing to show.
    /// </summary>
    public List<IQuest> GetFinishDailyQuestInGame() {
        List<IQuest> listQuest = new List<IQuest>();
        for (int i = 0; i < GameData.Instance.questKeeper.listDailyQuest.Count; i++) {
            IQuest quest = GameData.Instance.questKeeper.listDailyQuest[i];
            if (quest.isFinish && !quest.questFinishViewed) {
                if (!quest.strTypeQuest.Equals(QUEST_TYPE2.SPEND) && !quest.strTypeQuest.Equals(QUEST_TYPE2.ADS)) {
                    listQuest.Add(GameData.Instance.questKeeper.listDailyQuest[i]);
                }
            }
        }

        return listQuest;
    }

    /// <summary>
    /// Uses the same filter as GetFinishDailyQuestInGame, applied to the weekly list.
    /// </summary>
    public List<IQuest> GetFinishWeeklyQuestInGame() {
        List<IQuest> listQuest = new List<IQuest>();
        for (int i = 0; i < GameData.Instance.questKeeper.listWeekQuest.Count; i++) {
            IQuest quest = GameData.Instance.questKeeper.listWeekQuest[i];
            if (quest.isFinish && !quest.questFinishViewed) {
                if (!quest.strTypeQuest.Equals(QUEST_TYPE2.SPEND) && !quest.strTypeQuest.Equals(QUEST_TYPE2.ADS)) {
                    listQuest.Add(GameData.Instance.questKeeper.listWeekQuest[i]);
                }
            }
        }

        return listQuest;
    }

    /// <summary>
    /// True when any checked feature has reached its unlock level but is still marked first-time,
    /// so a new-feature hint can show; Static.isUnlockAll turns this off. Each check can only set
    /// the flag, so the order of the checks does not change the result.
    /// </summary>
    public bool CheckHasNewUnLockProgress() {
        if (Static.isUnlockAll) {
            return false;
        }
        int levelUnlockProgress = GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression();
        bool hasNewUnlock = false;
        if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_SHOP, levelUnlockProgress)) {
            if (GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_SHOP.ToString())) {
                hasNewUnlock = true;
            }
        }
        if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP, levelUnlockProgress)) {
            if (GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP.ToString())) {
                hasNewUnlock = true;
            }
        }
        if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_EVOLVESHIP, levelUnlockProgress)) {
            if (GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_EVOLVESHIP.ToString())) {
                hasNewUnlock = true;
            }
        }
        if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_QUEST, levelUnlockProgress)) {
            if (GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_QUEST.ToString())) {
                hasNewUnlock = true;
            }
        }
        if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_GACHA, levelUnlockProgress)) {
            if (GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_GACHA.ToString())) {
                hasNewUnlock = true;
            }
        }
        if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS, levelUnlockProgress)) {
            if (GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS.ToString())) {
                hasNewUnlock = true;
            }
        }
        if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_SPITFIRE, levelUnlockProgress)) {
            if (GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_SPITFIRE.ToString())) {
                hasNewUnlock = true;
            }
        }
        if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_REDTAIL, levelUnlockProgress)) {
            if (GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_REDTAIL.ToString())) {
                hasNewUnlock = true;
            }
        }

        if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS, levelUnlockProgress)) {
            if (GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS.ToString())) {
                hasNewUnlock = true;
            }
        }

        return hasNewUnlock;
    }

    /// <summary>
    /// Compares the stored progression level with the feature's configured unlock level. Unlike the
    /// tutorial checks, it ignores Static.isUnlockAll and the first-time flag.
    /// </summary>
    public bool IsUnlockProgression(UNLOCK_PROGRESS unloc)
    {
        int levelUnlockProgress = GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression();
        return UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(unloc, levelUnlockProgress);
    }

    /// <summary>
    /// Returns true only when unlock-all is off, the feature has an unlock level above 0, that
    /// level has been reached and the feature is still first-time. A feature configured at level 0
    /// never shows a tutorial.
    /// </summary>
    public bool IsShowTutProgression(UNLOCK_PROGRESS unlock)
    {
        if (Static.isUnlockAll)
        {
            return false;
        }
        int levelUnlockProgress = GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression();
        if (UIConfig.Instance.GetUnlockConfig().GetLevelUnlockProgress(unlock) > 0)
        {
            if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(unlock, levelUnlockProgress))
            {
                if (GameData.Instance.dataKeeper.IsFirstTimeProgression(unlock.ToString()))
                {
                    // The upgrade tutorial is skipped for players who have already upgraded a ship
                    // past level 2.
                    if (unlock.Equals(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP))
                    {
                        if (PlayerHasUpgrade())
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True if any ship's level is above 2; ship ids run from 0 to GetSumShip()−1.
    /// </summary>
    public bool PlayerHasUpgrade()
    {
        int sumShip = UIConfig.Instance.GetUpgradeConfig().GetSumShip();
        for (int i = 0; i < sumShip; i++)
        {
            int level = GameData.Instance.dataKeeper.GetShipLevel(i);
            if (level > 2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Ships 1 and 2 can be offered only while their progression (SPITFIRE and REDTAIL) is still
    /// first-time. A ship that is already owned returns false. An unowned ship returns true when
    /// its pieces reach the stage-0 cost.
    /// </summary>
    public bool IsAbleUnlockNewShip(int idShip) {
        if (Static.isUnlockAll) {
            return false;
        }
        if (idShip == 1) {
            if (!GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_SPITFIRE.ToString())) {
                return false;
            }
        }
        if (idShip == 2) {
            if (!GameData.Instance.dataKeeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_REDTAIL.ToString())) {
                return false;
            }
        }
        ShipInfo shipInfo = GameData.Instance.dataKeeper.GetShipInfo(idShip);
        if (shipInfo == null) {
            int piecesRequired = UIPlayerInfor.Instance.GetNumPieceToEvolve(0);
            int pieceShip = UIPlayerInfor.Instance.GetShipPieceQuantity(idShip);
            if (pieceShip >= piecesRequired) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Ready when the time since the last gacha ad is at least LootBoxController.timeResetFreeBox;
    /// exactly that value already counts.
    /// </summary>
    public bool IsWatchAdsGacha() {
        float passTime = GameData.Instance.dataKeeper.GetLastTimeWatchAdsGacha();
        if (passTime >= LootBoxController.timeResetFreeBox) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Posts true only when the free box is ready and its notification has not been viewed.
    /// Otherwise it posts false, so listeners can hide the badge.
    /// </summary>
    public void ShowNotiWatchAdsGacha() {
        bool notiFreeBox = false;
        if (IsWatchAdsGacha()) {
            notiFreeBox = !GameData.Instance.dataKeeper.IsViewedNotiAdsSupplyBox;
        }

        EventDispatcher.Instance.PostEvent(EventID.NOTI_FREE_SUPPLY_BOX, notiFreeBox);
    }
}
