/*
 * Spending quest that tracks gold spent, crystals spent or upgrades made, depending on its
 * QUEST_SPEND condition. The gold and crystal handlers add the spent amount from the event
 * payload, while upgrades add one per event. All three handlers are registered on every instance.
 * The action opens the gacha tab for crystal quests and the upgrade tab otherwise, each only once
 * that feature is unlocked at the current level.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class QuestSpend : IQuest
{
    public QUEST_SPEND condition;

    public QuestSpend(bool isNew = true)
    {
        if (isNew)
        {
            RandomCondition();
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.SPEND.ToString(), (condition).ToString());
            GetContent();
        }
    }

    public QuestSpend(QUEST_SPEND condi,bool isNew = false)
    {
        if (isNew)
        {
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.SPEND.ToString(), (condi).ToString());
        }
        condition = condi;
        GetContent();
    }
    /// <summary>
    /// Event
    /// </summary>
    /// <param name="val"></param>
    private void NotiSpendGold(object val)
    {
        // The payload must be a boxed float, as EventQuest.NotiSpendGold posts it. Amounts
        // accumulate, so spending 80 and then 50 against a target of 100 finishes on the second
        // spend with progress 130.
        if (condition == QUEST_SPEND.SPEND_GOLD)
        {
            curProgress += (float)val;
            CheckStatus();
        }
    }

    private void NotiSpendCrystal(object val)
    {
        if (condition == QUEST_SPEND.SPEND_CRYSTAL)
        {
            curProgress += (float)val;
            CheckStatus();
        }
    }

    private void NotiUpgrade(object obj)
    {
        if (condition == QUEST_SPEND.UPGRADE)
        {
            curProgress++;
            CheckStatus();
        }
    }

    protected override void GetContent()
    {
        GetContentFromCondition(QUEST_TYPE2.SPEND.ToString(), (condition).ToString());

        if (condition == QUEST_SPEND.SPEND_CRYSTAL)
        {
            description = "txt_quest_spent_crystal_require";
            name = "txt_quest_spent_crystal_name";
        }
        else if (condition == QUEST_SPEND.SPEND_GOLD)
        {
            description = "txt_quest_spent_gold_require";
            name = "txt_quest_spent_gold_name";
        }
        else if (condition == QUEST_SPEND.UPGRADE)
        {
            description = "txt_quest_upgrade_require";
            name = "txt_quest_upgrade_name";
        }
        LoadAct();
    }

    protected override void RandomCondition()
    {
        Array values = Enum.GetValues(typeof(QUEST_SPEND));
        // Starts at index 1, so the first declared QUEST_SPEND value is never drawn.
        condition = (QUEST_SPEND)values.GetValue(UnityEngine.Random.Range(1, values.Length));
    }

    public override void LoadAct()
    {
        // Which tab opens is fixed when the action is built; the unlock is checked each time it
        // runs.
        if (condition == QUEST_SPEND.SPEND_CRYSTAL)
        {
            act = () =>
            {
                if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_GACHA,
                    GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression()))
                {
                    UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_GACHA);
                }
            };
        }
        else
        {
            act = () =>
            {
                if (UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP,
                    GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression()))
                {
                    UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_UPGRADE);
                }
            };
        }
        // All three handlers are registered whatever the condition, and again on every GetContent.
        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_SPEND_GOLD, NotiSpendGold);
        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_SPEND_CRYSTAL, NotiSpendCrystal);
        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_UPGRADE, NotiUpgrade);
    }
}
