/*
 * Mode-variety quest that counts campaign level wins or endless-mode passes, depending on its
 * QUEST_DIVERSITY condition. Handlers for both events are registered on every instance and filter
 * by condition. New random instances always get PASS_WAVE_X_ENDLESS; other conditions come only
 * through the explicit constructor. The action starts campaign play for PASS_X_CAMPAIGN. Otherwise
 * it starts endless play if that progression is unlocked and does nothing if not.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class QuestDiversity : IQuest
{
    public QUEST_DIVERSITY condition;

    public QuestDiversity(bool isNew = true)
    {
        if (isNew)
        {
            RandomCondition();
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.DIVERSITY.ToString(), (condition).ToString());
           
            GetContent();
        }
    }

    /// <summary>
    /// The finish count is reset only when isNew is set, so a restored quest keeps its level.
    /// </summary>
    public QuestDiversity(QUEST_DIVERSITY condi,bool isNew )
    {
        if (isNew)
        {
            GameData.Instance.dataKeeper.ResetCountFinishQuest(QUEST_TYPE2.DIVERSITY.ToString(), (condi).ToString());
        }
        condition = condi;
        GetContent();
    }

    /// <summary>
    /// The payload is unboxed as an int level id. Progress is added only when GetLevelWinTime
    /// returns exactly 1 for that level, so later wins on the same level do not count.
    /// </summary>
    private void NotiPassNewCampaign(object obj)
    {
        if (condition == QUEST_DIVERSITY.PASS_X_CAMPAIGN)
        {
            int num = GameData.Instance.dataKeeper.GetLevelWinTime((int)obj);
            if (num == 1)
            {
                curProgress++;
                CheckStatus();
            }
        }
    }
    /// <summary>
    /// The endless conditions add 1 per event. The wave number is not compared.
    /// </summary>
    private void NotiPassWaveXEndless(object wave)
    {
        if (condition == QUEST_DIVERSITY.PASS_WAVE_X_ENDLESS || condition == QUEST_DIVERSITY.PASS_WAVE_X_ENDLESS_WEEKLY)
        {
            curProgress++;
            CheckStatus();
        }else if(condition == QUEST_DIVERSITY.PASS_X_ENDLESS)
        {
            curProgress++;
            CheckStatus();
        }
    }

    protected override void GetContent()
    {
        GetContentFromCondition(QUEST_TYPE2.DIVERSITY.ToString(), (condition).ToString());

        if (condition == QUEST_DIVERSITY.PASS_X_CAMPAIGN)
        {
            description = "txt_quest_pass_campaign_require";
            name = "txt_quest_pass_campaign";
        }
        else if (condition == QUEST_DIVERSITY.PASS_WAVE_X_ENDLESS|| condition == QUEST_DIVERSITY.PASS_WAVE_X_ENDLESS_WEEKLY|| condition == QUEST_DIVERSITY.PASS_X_ENDLESS)
        {
            description = "txt_quest_pass_endless_require";
            name = "txt_quest_pass_endless";
        }
        LoadAct();
    }

    protected override void RandomCondition()
    {
        condition = QUEST_DIVERSITY.PASS_WAVE_X_ENDLESS;
    }

    public override void LoadAct()
    {
        // The endless branch checks the unlock when the action runs, not when it is built.
        act = () =>
        {
            if (condition.Equals(QUEST_DIVERSITY.PASS_X_CAMPAIGN))
            {
                UINavigatorController.instance.SwitchToPlay(MODE_PLAY.CAMPAIGN, false);
            }
            else if (CheckLiveTime.Instance.IsUnlockProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS))
            {
                UINavigatorController.instance.SwitchToPlay(MODE_PLAY.ENDLESS, false);
            }
        };
        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_PASS_NEWCAMPAIGN, NotiPassNewCampaign);
        QuestEventDispatcher.Instance.RegisterListener(EventID.NOTI_PASS_WAVEX_ENDLESS, NotiPassWaveXEndless);
    }
}
