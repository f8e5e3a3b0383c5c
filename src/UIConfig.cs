/*
 * Keeps one config holder alive for the whole run. Instance builds it on first access, and Awake
 * discards any second copy. Init fills the thirteen private fields from ScriptableObject assets.
 * The getters return those fields without loading anything, so each one returns null until Init
 * has run.
 */
using UnityEngine;

/// <summary>
/// Persistent holder of the game configs. Init reads each config asset from Resources/Configs and
/// wraps it in its lookup class; GameData.Init calls it before anything reads a config.
/// </summary>
public class UIConfig : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, by the first UIConfig to wake.
    /// </summary>
    private static UIConfig instance;

    /// <summary>
    /// Each field holds a lookup object built in Init from its matching asset type.
    /// </summary>
    private UpgradeConfig upgradeConfig;
    private ItemConfig itemConfig;
    private UnlockProgConfig unlockConfig;
    private LootBoxConfig lootBoxConfig;
    private IAPConfig iapConfig;
    private TrainingConfig pilotTrainingConfig;
    private CampaignRewardConfig campaignRewardConfig;
    private BuffConfig buffConfig;
    private IQuestConfig questConfig;
    private DailyGiftConfig dailyGiftConfig;
    private EndlessConfig endlessConfig;
    private BoostConfig boostConfig;
    private SupplyShopConfig supplyShopConfig;

    /// <summary>
    /// Made on first use, like SoundManager, and kept across scene loads.
    /// </summary>
    public static UIConfig Instance
    {
        get
        {
            if (!instance)
            {
                // AddComponent runs Awake at once, which sets instance, so the return below
                // already sees the new holder.
                new GameObject("UIConfig").AddComponent<UIConfig>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        // Any later UIConfig, for example one placed in a scene, destroys its own object and
        // returns early, so instance keeps pointing at the first.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        // Without this, the holder and its configs would be lost on the next scene load.
        DontDestroyOnLoad(gameObject);
    }

    public void Init()
    {
        // Calling Init again builds fresh wrappers, so objects taken from the getters earlier
        // still refer to the old ones.
        upgradeConfig = new UpgradeConfig(Load<InventoryUpgradeConfig>());
        itemConfig = new ItemConfig(Load<InventoryItem>());
        unlockConfig = new UnlockProgConfig(Load<InventUnLockProgress>());
        lootBoxConfig = new LootBoxConfig(Load<InventoryLootBox>());
        iapConfig = new IAPConfig(Load<InventoryIAP>());
        pilotTrainingConfig = new TrainingConfig(Load<InventPilotTraining>());
        campaignRewardConfig = new CampaignRewardConfig(Load<InventCampaignReward>());
        buffConfig = new BuffConfig(Load<InventBuff>());
        questConfig = new IQuestConfig(Load<InventoryQuest>());
        dailyGiftConfig = new DailyGiftConfig(Load<InventDailyGift>());
        endlessConfig = new EndlessConfig(Load<InventEndlessReward>());
        boostConfig = new BoostConfig(Load<InventBooster>());
        supplyShopConfig = new SupplyShopConfig(Load<InventoryItemSupplyShop>());
    }

    /// <summary>
    /// Each asset is Resources/Configs/ named after its type.
    /// </summary>
    private T Load<T>() where T : ScriptableObject
    {
        // For example, Load<InventoryItem>() reads the asset at Configs/InventoryItem.
        return Resources.Load<T>("Configs/" + typeof(T).Name);
    }

    public UpgradeConfig GetUpgradeConfig()
    {
        return upgradeConfig;
    }

    public ItemConfig GetItemConfig()
    {
        return itemConfig;
    }

    public UnlockProgConfig GetUnlockConfig()
    {
        return unlockConfig;
    }

    public LootBoxConfig GetLootBoxConfig()
    {
        return lootBoxConfig;
    }

    public IAPConfig GetIAPConfig()
    {
        return iapConfig;
    }

    public TrainingConfig GetPilotTrainingConfig()
    {
        return pilotTrainingConfig;
    }

    public CampaignRewardConfig GetCampaignRewardConfig()
    {
        return campaignRewardConfig;
    }

    public BuffConfig GetBuffConfig()
    {
        return buffConfig;
    }

    public IQuestConfig GetQuestConfig()
    {
        return questConfig;
    }

    public DailyGiftConfig GetDailyGiftConfig()
    {
        return dailyGiftConfig;
    }

    public EndlessConfig GetEndlessConfig()
    {
        return endlessConfig;
    }

    public BoostConfig GetBoostConfig()
    {
        return boostConfig;
    }

    public SupplyShopConfig GetSupplyShopConfig()
    {
        return supplyShopConfig;
    }
}
