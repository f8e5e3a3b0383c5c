/*
 * Ad-watching quest that picks or receives a QUEST_ADS condition and loads its target, reward and
 * text. It registers no event handlers here, and its action is an empty lambda. The VIDEO_ADS
 * carry-over in CheckStatus applies to it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class QuestAds : IQuest
{
    public QUEST_ADS condition;

    public QuestAds(bool isNew = true)
    {
        if (isNew)
        {
            RandomCondition();
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.ADS.ToString(), (condition).ToString());
           
            GetContent();
        }
    }

    /// <summary>
    /// Does not reset the finish count, so content loads at the stored level.
    /// </summary>
    public QuestAds(QUEST_ADS cond)
    {
        condition = cond;
        GetContent();
    }

    protected override void RandomCondition()
    {
        Array allValues = Enum.GetValues(typeof(QUEST_ADS));
        condition = (QUEST_ADS)allValues.GetValue(UnityEngine.Random.Range(0, allValues.Length));
    }

    protected override void GetContent()
    {
        GetContentFromCondition(QUEST_TYPE2.ADS.ToString(), (condition).ToString());
        if (condition == QUEST_ADS.VIDEO_ADS)
        {
            description = "txt_quest_require";
            name = "txt_quest_ads";
        }
        LoadAct();
    }

    public override void LoadAct()
    {
        act = () =>
        {
        };
    }
}
