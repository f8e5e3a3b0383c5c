/*
 * Boss-killing quest: one instance tracks either boss or mini-boss kills, in daily or weekly form,
 * adding one per matching event from QuestEventDispatcher. Creating it as new resets the stored
 * finish count for its mode and condition before loading content. Its action opens campaign play.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class QuestBoss : IQuest
{
    public QUEST_BOSS condition;

    /// <summary>
    /// With isNew false nothing is loaded and no handlers are registered.
    /// </summary>
    public QuestBoss(bool isNew = true)
    {
        if (isNew)
        {
            RandomCondition();
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.BOSSKILLER.ToString(), (condition).ToString());
            GetContent();
        }
    }

    public QuestBoss(QUEST_BOSS condi, bool isNew )
    {
        if (isNew)
        {
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.BOSSKILLER.ToString(), (condi).ToString());
        }
        condition = condi;
        GetContent();
    }

    /// <summary>
    /// Every instance registers both handlers, so each handler receives events of either kind. The
    /// condition check keeps each instance counting only its own kind.
    /// </summary>
    private void NotiMiniBossKilled(object obj)
    {
        if (condition == QUEST_BOSS.KILLER_MINIBOSS || condition == QUEST_BOSS.KILLER_MINIBOSS_WEEKLY)
        {
            curProgress++;
            CheckStatus();
        }
    }
    private void NotiBossKilled(object obj)
    {
        if (condition == QUEST_BOSS.KILLER_BOSS || condition == QUEST_BOSS.KILLER_BOSS_WEEKLY)
        {
            curProgress++;
            CheckStatus();
        }
    }

    protected override void GetContent()
    {
        GetContentFromCondition(QUEST_TYPE2.BOSSKILLER.ToString(), (condition).ToString());

        if (condition == QUEST_BOSS.KILLER_BOSS || condition == QUEST_BOSS.KILLER_BOSS_WEEKLY)
        {
            description = "txt_quest_boss_require";
            name = "txt_quest_boss";
        }
        else if (condition == QUEST_BOSS.KILLER_MINIBOSS || condition == QUEST_BOSS.KILLER_MINIBOSS_WEEKLY)
        {
            description = "txt_quest_mini_boss_require";
            name = "txt_quest_mini_boss";
        }
        LoadAct();
    }

    protected override void RandomCondition()
    {
        Array values = Enum.GetValues(typeof(QUEST_BOSS));
        // Starts at index 2, so the first two declared QUEST_BOSS values are never drawn.
        condition = (QUEST_BOSS)values.GetValue(UnityEngine.Random.Range(2, values.Length));
    }
    /// <summary>
    /// Runs on every GetContent, including a level advance, so the handlers are registered again
    /// each time.
    /// </summary>
    public override void LoadAct()
    {
        act = () =>
        {
            UINavigatorController.instance.SwitchToPlay(MODE_PLAY.CAMPAIGN, false);
        };

        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_BOSS_KILLED, NotiBossKilled);
        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_MINI_BOSS_KILLED, NotiMiniBossKilled);
    }
}
