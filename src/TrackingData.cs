/*
 * Plain containers for per-player tracking: creation times for quests, shops and offer packs, the
 * subscription window, purchase sums, offer-eligibility flags, ad-watch times, quest and
 * progression counters, and daily-gift and endless-reward state. PilotTraining holds upgrade
 * arrays and a training-card count kept both as an obscured value and as a plain mirror.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.CompilerServices;

public class TrackingData {
    public int dailyQuestCreateTime;
    public int weeklyQuestCreateTime;
    public int supplyShopCreateTime;

    public int subscriptionStartTime;
    public int subscriptionEndTime;

    public int sumBoughtStarterPack;
    public int sumPurchasedIAP;

    public int StarterPackCreateTime;
    public int SurvivalKitPackCreateTime;
    public int EnhancementPackCreateTime;
    public int BravePackCreateTime;
    public int EvolveRareShipPackCreateTime;
    public int EvolveEpicShipPackCreateTime;

    public int CanOfferStarterPack;
    public int CanOfferBravePack;
    public int CanOfferSurvivalKit;
    public int CanOfferEnhancement;
    public int CanOfferEvolveRare;
    public int CanOfferEvolveEpic;

    public bool staterPack1stWinLevel;

    /// <summary>
    /// -1 means no ship, since ShipInfo's lookup treats ship ids as starting at 0.
    /// </summary>
    public int shipIdCurrentEvolveRarePack = -1;
    public int shipIdCurrentEvolveEpicPack = -1;

    public int levelShowRating;
    public int offersReviveCreateTime;

    public int sumRevivePerHour;

    public List<QuestCount> questCounts = new List<QuestCount>();
    public List<int> listNewShipUnlock = new List<int>();
    public List<ProgressionCount> progressionCounts = new List<ProgressionCount>();

    public int lastWatchAdsTime;
    public int firstWatchAdsQuestTime;
    public int numWatchAdsQuest;

    public int lastWatchAdsTimeGacha;
    public int firstWatchAdsQuestTimeGacha;
    public int currentLevelUnlockProgression;
    public int sumShipCanEvolve;
    public bool isViewedNotiAdsSupplyBox;

    public DailyGiftProgress dailyGiftProgress = new DailyGiftProgress();
    public EndlessRewardTracking endlessRewardTracking = new EndlessRewardTracking();
}

public class PilotTraining {
    public int[] gunUpgrade;
    public int[] overload;
    public int[] shield;
    public int[] missile;
    public int[] wealth;
    public int trainingCard;
    public ObscuredInt realTrainingCard;

    /// <summary>
    /// Set copies the obscured card count into the plain field, and Get copies it back.
    /// </summary>
    public void Set() {
        this.trainingCard = this.realTrainingCard;
    }

    public void Get() {
        this.realTrainingCard = this.trainingCard;
    }
}
