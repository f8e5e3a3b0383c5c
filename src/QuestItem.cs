/*
 * Item quest that counts power-up pickups, gold pickups or kills made under overload, one per
 * event, depending on its QUEST_ITEM condition. LoadAct registers all three handlers on every
 * instance, and each handler ignores events for other conditions. Random creation may draw any
 * QUEST_ITEM value and resets the stored finish count first. The action always opens campaign
 * play.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class QuestItem : IQuest
{
    public QUEST_ITEM condition;

    public QuestItem(bool isNew = true)
    {
        if (isNew)
        {
            RandomCondition();
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.ITEM.ToString(), (condition).ToString());
            GetContent();
        }
    }

    public QuestItem(QUEST_ITEM condi, bool isNew )
    {
        if (isNew)
        {
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.ITEM.ToString(), (condi).ToString());
        }
        condition = condi;
        GetContent();
    }

    /// <summary>
    /// event
    /// </summary>
    /// <param name="obj"></param>
    private void NotiPowerUpCollected(object obj)
    {
        if (condition == QUEST_ITEM.COLLECT_POWER)
        {
            curProgress++;
            CheckStatus();
        }
    }

    /// <summary>
    /// Adds 1 per gold event and ignores the amount in the payload, so the target counts pickups,
    /// not gold.
    /// </summary>
    private void NotiPickGold(object obj)
    {
        if (condition == QUEST_ITEM.PICK_GOLD)
        {
            curProgress++;
            CheckStatus();
        }
    }

    /// <summary>
    /// The payload is ignored; each event counts as one kill.
    /// </summary>
    private void NotiKilledXEnemyWithOverload(object enemyKilled)
    {
        if (condition == QUEST_ITEM.KILL_ENEMY_OVERLOAD)
        {
            curProgress++;
            CheckStatus();
        }
    }
    /// <summary>
    /// A QUEST_ITEM value with no branch below still gets its config target and reward, but keeps
    /// its name and description unchanged.
    /// </summary>
    protected override void GetContent()
    {
        GetContentFromCondition(QUEST_TYPE2.ITEM.ToString(), (condition).ToString());

        if (condition == QUEST_ITEM.COLLECT_POWER)
        {
            description = "txt_quest_collect_power_require";
            name = "txt_quest_collect_power";
        }
        else if (condition == QUEST_ITEM.KILL_ENEMY_OVERLOAD)
        {
            description = "txt_quest_overload_kill_require";
            name = "txt_quest_overload_kill";
        }
        else if (condition == QUEST_ITEM.PICK_GOLD)
        {
            description = "txt_quest_collect_gold_require";
            name = "txt_quest_collect_gold";
        }
        LoadAct();
    }

    protected override void RandomCondition()
    {
        Array values = Enum.GetValues(typeof(QUEST_ITEM));
        condition = (QUEST_ITEM)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }
    /// <summary>
    /// Every GetContent call reaches here, so the three handlers are registered again on each level
    /// advance.
    /// </summary>
    public override void LoadAct()
    {
        act = () =>
        {
            UINavigatorController.instance.SwitchToPlay(MODE_PLAY.CAMPAIGN, false);
        };

        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_POWER_UP_COLLECTED, NotiPowerUpCollected);
        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_KILLED_XENEMY_WITH_OVERLOAD, NotiKilledXEnemyWithOverload);
        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_GOLD_COLLECTED, NotiPickGold);
    }
}
