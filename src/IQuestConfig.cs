/*
 * Builds one lookup from condition name to its ordered list of level rewards, merging the eight
 * quest groups of an InventoryQuest, and answers target, reward and next-level queries from it.
 * Each list is indexed by the finish count that the data keeper stores for the mode and condition,
 * so level n of a quest uses entry n. The mode string only feeds that count; the lookup itself
 * goes by condition name alone.
 */
using System.Collections.Generic;
using UnityEngine;
public class IQuestConfig
{
    private InventoryQuest _questConfig;
    /// <summary>
    /// Keyed by the condition enum name; Dictionary.Add throws on a repeated key, so condition
    /// names must be unique across all eight groups.
    /// </summary>
    private Dictionary<string, List<QuestReward>> dicAllQuest;
    public IQuestConfig(InventoryQuest questConfig)
    {
        _questConfig = questConfig;
        dicAllQuest = new Dictionary<string, List<QuestReward>>();

        //1
        for (int i = 0; i < _questConfig.cfgkillingQuest.Count; i++)
        {
            QuestKillingConfig temp = _questConfig.cfgkillingQuest[i];
            dicAllQuest.Add(temp.type.ToString(), temp.listConfigReward);
        }
        //2
        for (int i = 0; i < _questConfig.cfgSpendQuest.Count; i++)
        {
            QuestSpendConfig temp = _questConfig.cfgSpendQuest[i];
            dicAllQuest.Add(temp.type.ToString(), temp.listConfigReward);
        }
        //3
        for (int i = 0; i < _questConfig.cfgPerformanceQuest.Count; i++)
        {
            QuestPerformConfig temp = _questConfig.cfgPerformanceQuest[i];
            dicAllQuest.Add(temp.type.ToString(), temp.listConfigReward);
        }
        //4
        for (int i = 0; i < _questConfig.cfgItemQuest.Count; i++)
        {
            QuestItemConfig temp = _questConfig.cfgItemQuest[i];
            dicAllQuest.Add(temp.type.ToString(), temp.listConfigReward);
        }
        //5
        for (int i = 0; i < _questConfig.cfgDiversityQuest.Count; i++)
        {
            QuestDiversityConfig temp = _questConfig.cfgDiversityQuest[i];
            dicAllQuest.Add(temp.type.ToString(), temp.listConfigReward);
        }
        //6
        for (int i = 0; i < _questConfig.cfgBossQuest.Count; i++)
        {
            QuestBossConfig temp = _questConfig.cfgBossQuest[i];
            dicAllQuest.Add(temp.type.ToString(), temp.listConfigReward);
        }
        //7
        for (int i = 0; i < _questConfig.cfgAdsQuest.Count; i++)
        {
            QuestAdsConfig temp = _questConfig.cfgAdsQuest[i];
            dicAllQuest.Add(temp.type.ToString(), temp.listConfigReward);
        }
        //8
        for (int i = 0; i < _questConfig.cfgLoginQuest.Count; i++)
        {
            QuestLoginConfig  temp = _questConfig.cfgLoginQuest[i];
            dicAllQuest.Add(temp.type.ToString(), temp.listConfigReward);
        }
    }

    /// <summary>
    /// Returns 0 when the condition is not configured. The index is the finish count, or a random
    /// entry when isRandom is set, clamped to the last entry: with 3 entries and a count of 5 the
    /// target comes from entry 2.
    /// </summary>
    public float GetValueTargetQuest(string quest_mode, string quest_type, bool isRandom = false)
    {
        float sumVal = 0f;
        
        int tar = 0;
        if (dicAllQuest.ContainsKey(quest_type))
        {
            List<QuestReward> lqc = dicAllQuest[quest_type];
            if (isRandom)
            {
                tar = Random.Range(0, lqc.Count);
            }
            else
            {
                tar = GameData.Instance.dataKeeper.GetFinishQuestCount(quest_mode, quest_type);
            }
           
            if (tar >= lqc.Count)
            {
                sumVal = lqc[lqc.Count - 1].sumValQuest;
            }
            else
            {
                sumVal = lqc[tar].sumValQuest;
            }
        }



        return sumVal;
    }

    /// <summary>
    /// True while the finish count is below the list length. Since the count is stored before this
    /// check, a list of 3 levels allows advancing after the first and second finishes and stops
    /// after the third.
    /// </summary>
    public bool IsHasNextLevelQuest(string quest_mode, string quest_type)
    {

        if (dicAllQuest.ContainsKey(quest_type))
        {
            List<QuestReward> lqc = dicAllQuest[quest_type];
            int tar = GameData.Instance.dataKeeper.GetFinishQuestCount(quest_mode, quest_type);
            if (tar < lqc.Count)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same index and clamping rule as the target lookup, so target and reward come from
    /// the same entry; returns null when the condition is missing.
    /// </summary>
    public QuestReward GetRewardQuest(string quest_mode, string quest_type)
    {
        QuestReward qr = null;
        int tar = GameData.Instance.dataKeeper.GetFinishQuestCount(quest_mode, quest_type);
        if (dicAllQuest.ContainsKey(quest_type))
        {
            List<QuestReward> lqc = dicAllQuest[quest_type];

            if (tar >= lqc.Count)
            {
                qr = lqc[lqc.Count -1];
            }
            else
            {
                qr = lqc[tar];
            }
        }
        return qr;
    }
}
