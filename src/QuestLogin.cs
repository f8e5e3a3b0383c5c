/*
 * Login quest carrying a QUEST_LOGIN condition such as DAILY_GIFT, with target and reward read
 * from the config at the stored finish level. It registers no handlers and its LoadAct is empty,
 * so act stays null.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class QuestLogin : IQuest
{
    public QUEST_LOGIN condition;

    public QuestLogin(bool isNew = true)
    {
        if (isNew)
        {
            RandomCondition();
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.LOGIN.ToString(), (condition).ToString());
           
            GetContent();
        }
    }
    /// <summary>
    /// Unlike the random constructor, this keeps the stored finish count.
    /// </summary>
    public QuestLogin(QUEST_LOGIN cond)
    {
        condition = cond;
        GetContent();
    }

    protected override void RandomCondition()
    {
        Array allValues = Enum.GetValues(typeof(QUEST_LOGIN));
        condition = (QUEST_LOGIN)allValues.GetValue(UnityEngine.Random.Range(0, allValues.Length));
    }
    protected override void GetContent()
    {
        GetContentFromCondition(QUEST_TYPE2.LOGIN.ToString(), (condition).ToString());
        if (condition == QUEST_LOGIN.DAILY_GIFT)
        {
            description = "txt_quest_daily_gift";
            name = "txt_quest_daily_gift";
        }
        LoadAct();
    }

    public override void LoadAct()
    {
       
    }
}
