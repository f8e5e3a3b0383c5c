/*
 * Kill quest that counts every enemy kill for the ANY_ENEMY conditions, or only kills matching one
 * randomly chosen ship index for RANDOM_SHIP. Target and reward come from the config at the stored
 * finish level, and the action opens campaign play.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class QuestKiller : IQuest
{
    public QUEST_KILLER condition;

    public QuestKiller(bool isNew = true)
    {
        if (isNew)
        {
            RandomCondition();
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.KILLER.ToString(), (condition).ToString());
            GetContent();
        }
    }

    public QuestKiller(QUEST_KILLER condi,bool isNew = false)
    {
        if (isNew)
        {
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.KILLER.ToString(), (condi).ToString());
        }
        condition = condi;
        GetContent();
    }


    /// <summary>
    /// For RANDOM_SHIP the payload must be a boxed int ship id. It is compared with valTarget,
    /// which always holds a whole number.
    /// </summary>
    private void NotiEnemyKilled(object shipId)
    {
        if (condition.Equals(QUEST_KILLER.ANY_ENEMY) || condition.Equals(QUEST_KILLER.ANY_ENEMY_WEEKLY))
        {
            curProgress++;
            CheckStatus();
        }else if(condition == QUEST_KILLER.RANDOM_SHIP &&(int) shipId ==  valTarget)
        {
            curProgress++;
            CheckStatus();
        }
    }

    protected override void RandomCondition()
    {
        Array values = Enum.GetValues(typeof(QUEST_KILLER));
        condition = (QUEST_KILLER)values.GetValue(UnityEngine.Random.Range(0,values.Length));
    }

    protected override void GetContent()
    {
        GetContentFromCondition(QUEST_TYPE2.KILLER.ToString(), (condition).ToString());

        if (condition == QUEST_KILLER.ANY_ENEMY || condition == QUEST_KILLER.ANY_ENEMY_WEEKLY)
        {
            description = "txt_quest_kill_require";
            name = "txt_quest_kill_name";
        }
        else if (condition == QUEST_KILLER.RANDOM_SHIP)
        {
            // Int Random.Range excludes its upper bound, so the target is a SHIP_NAME index from 0
            // to count - 1. It is drawn again every time content loads, including on a level
            // advance.
            valTarget = UnityEngine.Random.Range(0, Enum.GetValues(typeof(SHIP_NAME)).Length);
            name = "txt_quest_test_ride_name";
            description = "txt_quest_test_ride_require";
        }
        LoadAct();
    }
    public override void LoadAct()
    {
        act = () =>
        {
            UINavigatorController.instance.SwitchToPlay(MODE_PLAY.CAMPAIGN, false);
        };
        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_ENEMY_KILLED, NotiEnemyKilled);
    }
}
