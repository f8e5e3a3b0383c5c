/*
 * Defines quest reward tables as a ScriptableObject: eight config classes each pair one quest enum
 * value with a list of QuestReward entries, and InventoryQuest holds one list per quest category.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestReward : UIReward
{
    public float sumValQuest;

    /// <summary>
    /// Passes GOLD_SMALL_AMOUNT and 0 to the UIReward constructor, so entries created with no
    /// arguments start from those values.
    /// </summary>
    public QuestReward()
        :base(ITEM_NAME.GOLD_SMALL_AMOUNT, 0)
    {     
    }
}

[System.Serializable]
public class QuestKillingConfig
{
    public QUEST_KILLER type;
    public List<QuestReward> listConfigReward;
}

[System.Serializable]
public class QuestSpendConfig
{
    public QUEST_SPEND type;
    public List<QuestReward> listConfigReward;
}

[System.Serializable]
public class QuestPerformConfig
{
    public QUEST_PERFORMANCE type;
    public List<QuestReward> listConfigReward;
}

[System.Serializable]
public class QuestItemConfig
{
    public QUEST_ITEM type;
    public List<QuestReward> listConfigReward;
}

[System.Serializable]
public class QuestDiversityConfig
{
    public QUEST_DIVERSITY type;
    public List<QuestReward> listConfigReward;
}

[System.Serializable]
public class QuestBossConfig
{
    public QUEST_BOSS type;
    public List<QuestReward> listConfigReward;
}

[System.Serializable]
public class QuestAdsConfig
{
    public QUEST_ADS type;
    public List<QuestReward> listConfigReward;
}

[System.Serializable]
public class QuestLoginConfig
{
    public QUEST_LOGIN type;
    public List<QuestReward> listConfigReward;
}

[System.Serializable]
public class InventoryQuest : ScriptableObject
{
    /// <summary>
    /// One list per quest category; in each entry, the category's enum value selects the quest, and
    /// the list holds that quest's rewards.
    /// </summary>
    public List<QuestKillingConfig> cfgkillingQuest;
    public List<QuestSpendConfig> cfgSpendQuest;
    public List<QuestPerformConfig> cfgPerformanceQuest;
    public List<QuestItemConfig> cfgItemQuest;
    public List<QuestDiversityConfig> cfgDiversityQuest;
    public List<QuestBossConfig> cfgBossQuest;
    public List<QuestAdsConfig> cfgAdsQuest;
    public List<QuestLoginConfig> cfgLoginQuest;
}
