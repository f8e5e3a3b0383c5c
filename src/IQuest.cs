/*
 * Base state and progress logic shared by every quest kind: subclasses feed curProgress from event
 * handlers and call CheckStatus, which sets isFinish once the target is met. Target and reward
 * come from the quest config through GetContentFromCondition, indexed by how many times this mode
 * and condition have been finished. UpdateNewLevelContent moves a finished quest to its next
 * configured level until the config has no more levels.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class IQuest
{
    public string description = string.Empty;
    public string name = string.Empty;
    public string strCondition = string.Empty;
    public string strTypeQuest = string.Empty;
    public ITEM_NAME reward = ITEM_NAME.GOLD_SMALL_AMOUNT;
    public float curProgress = 0f;
    public float sumValQuest = 0;
    public float valTarget;
    public float conditionVal;
    public bool isFinish = false;

    //upgrade time
    public int levelQuest =0;

    public float sumReward = 0f;

    public UnityEngine.Events.UnityAction act = null;

    //noti quest
    public bool questFinishViewed = false;
    public bool isFinishAll = false;
    /// <summary>
    /// Acts only on the first crossing; later calls while isFinish is set do nothing. For VIDEO_ADS
    /// the target is subtracted, so progress 5 against a target of 3 leaves 2 carried over.
    /// </summary>
    public virtual void CheckStatus()
    {
        if (curProgress >= sumValQuest)
        {
            if (!isFinish)
            {
                isFinish = true;
                if (strCondition.Equals(QUEST_ADS.VIDEO_ADS.ToString()))
                {
                    curProgress -= sumValQuest;
                }
                CheckLiveTime.Instance.ShowNotiFinishQuest();
            }
        }
    }

    public bool UpdateNewLevelContent()
    {
        // The finish count must be stored first, because both the next-level check and GetContent
        // read it to pick the config entry. Progress is not reset here.
        if (isFinish && !isFinishAll)
        {
            //increase finish quest num
            GameData.Instance.dataKeeper.CountFinishQuest(strTypeQuest, strCondition);
            bool isHasNextLevelQuest = UIConfig.Instance.GetQuestConfig().IsHasNextLevelQuest(strTypeQuest, strCondition);
            if (isHasNextLevelQuest)
            {
                GetContent();
                isFinish = false;
                questFinishViewed = false;
                return true;
            }
            else
            {
                isFinishAll = true;
            }
        }
        return false;
    }

    protected virtual void RandomCondition()
    {
       
    }
    protected virtual void GetContent()
    {
        
    }

    protected void GetContentFromCondition(string quest_mode ="" , string quest_type = "")
    {
        strCondition = quest_type;
        strTypeQuest = quest_mode;

        sumValQuest = UIConfig.Instance.GetQuestConfig().GetValueTargetQuest(quest_mode, quest_type);

        QuestReward qRward = UIConfig.Instance.GetQuestConfig().GetRewardQuest(quest_mode, quest_type);
        reward = qRward.itemReward;
        // reward is assigned just above, so the bonus check sees the new reward item.
        sumReward = qRward.sumReward + GetMultiReward();
    }

    public virtual void LoadAct()
    {

    }
    /// <summary>
    /// Adds 125 per full block of 8 unlocked levels, and only for GOLD_SMALL_AMOUNT rewards. Level
    /// 20 gives 2.5 blocks with fraction 0.5, so 2 x 125 = 250; level 16 gives exactly 2 blocks, so
    /// (2 - 1) x 125 = 125.
    /// </summary>
    private float GetMultiReward()
    {
        if (!reward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT))
        {
            return 0;
        }
        int curLevelPass = GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression();
        float levelBlocks = (float)curLevelPass / 8;
        float fraction = levelBlocks - Mathf.Floor(levelBlocks);
        if (fraction > 0)
        {
            return Mathf.Floor(levelBlocks) * 125;
        }
        return (levelBlocks - 1) * 125;
    }
}
