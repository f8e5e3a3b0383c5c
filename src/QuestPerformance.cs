/*
 * Performance quest for clearing waves in time. Both conditions handled here listen on the same
 * NOTI_PASS_WAVE_WITH_TIME event and add one per event; they differ only in their text and
 * configured target. New random instances reset the stored finish count before loading, and the
 * action opens campaign play.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class QuestPerformance : IQuest
{
    public QUEST_PERFORMANCE condition;

    public QuestPerformance(bool isNew = true)
    {
        if (isNew)
        {
            RandomCondition();
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.PERFORMANCE.ToString(), (condition).ToString());
            GetContent();
        }
    }

    /// <summary>
    /// isNew defaults to false, so a quest rebuilt from a saved condition keeps its finish level
    /// unless told otherwise.
    /// </summary>
    public QuestPerformance(QUEST_PERFORMANCE condi,bool isNew = false)
    {
        if (isNew)
        {
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.PERFORMANCE.ToString(), (condi).ToString());
        }
        condition = condi;
        GetContent();
    }

    /// <summary>
    /// The level payload is ignored, so every wave-time event counts as one, whichever level sent
    /// it.
    /// </summary>
    private void NotiPassAllWaveInTime(object level)
    {
        if (condition.Equals(QUEST_PERFORMANCE.PASS_ALL_WAVE_IN_TIME) || condition.Equals(QUEST_PERFORMANCE.PASS_WAVE_WITH_TIME))
        {
            curProgress++;
            CheckStatus();
        }
    }
    protected override void GetContent()
    {
        GetContentFromCondition(QUEST_TYPE2.PERFORMANCE.ToString(), (condition).ToString());

        if (condition == QUEST_PERFORMANCE.PASS_ALL_WAVE_IN_TIME)
        {
            description = "txt_quest_pass_wave_require";
            name = "txt_quest_pass_wave_name";
        }
        else if (condition == QUEST_PERFORMANCE.PASS_WAVE_WITH_TIME)
        {
            description = "txt_quest_pass_wave_time_require";
            name = "txt_quest_pass_wave_name";
        }
        LoadAct();
    }

    protected override void RandomCondition()
    {
        Array values = Enum.GetValues(typeof(QUEST_PERFORMANCE));
        condition = (QUEST_PERFORMANCE)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }
    public override void LoadAct()
    {
        act = () =>
        {
            UINavigatorController.instance.SwitchToPlay(MODE_PLAY.CAMPAIGN, false);
        };

        // Registered again on each GetContent, including after a level advance.
        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_PASS_WAVE_WITH_TIME, NotiPassAllWaveInTime);
    }
}
