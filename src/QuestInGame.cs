/*
 * Fills an in-game label with the requirement text of one random quest. The quest comes from
 * CheckLiveTime's finished daily quests, or from its finished weekly quests when the daily list is
 * empty. After the text is set, the quests are saved. Returns true only when both the text and the
 * save succeeded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestInGame : MonoBehaviour
{
    [SerializeField]
    private Text questRequire;

    public bool SetContent()
    {
        List<IQuest> finishDailyQuestInGame = CheckLiveTime.Instance.GetFinishDailyQuestInGame();
        List<IQuest> finishWeeklyQuestInGame = CheckLiveTime.Instance.GetFinishWeeklyQuestInGame();
        bool result = false;
        if (finishDailyQuestInGame.Count > 0)
        {
            // Random.Range with integers excludes the upper bound, so the index is always a valid
            // position in the list.
            IQuest quest = finishDailyQuestInGame[UnityEngine.Random.Range(0, finishDailyQuestInGame.Count)];
            try
            {
                if (quest.strCondition.Equals(QUEST_KILLER.RANDOM_SHIP.ToString()))
                {
                    // RANDOM_SHIP quests show the ship name made by casting valTarget to
                    // SHIP_NAME. PASS_WAVE_WITH_TIME quests get the fixed 26 that
                    // QuestDataCollection uses as its wave-time limit.
                    questRequire.text = string.Format(UILocalization.Instance.GetLocalizedValue(quest.description, questRequire), quest.sumValQuest, ((SHIP_NAME)(int)quest.valTarget).ToString());
                }
                else if (quest.strCondition.Equals(QUEST_PERFORMANCE.PASS_WAVE_WITH_TIME.ToString()))
                {
                    questRequire.text = string.Format(UILocalization.Instance.GetLocalizedValue(quest.description, questRequire), 26);
                }
                else
                {
                    questRequire.text = string.Format(UILocalization.Instance.GetLocalizedValue(quest.description, questRequire), quest.sumValQuest);
                }
                GameData.Instance.questKeeper.SaveQuest();
                result = true;
            }
            catch (Exception ex)
            {
                // A localized format string with more placeholders than given arguments throws;
                // the message is logged and the result stays false.
                UnityEngine.Debug.Log(ex.Message);
            }
        }
        else if (finishWeeklyQuestInGame.Count > 0)
        {
            IQuest quest = finishWeeklyQuestInGame[UnityEngine.Random.Range(0, finishWeeklyQuestInGame.Count)];
            try
            {
                questRequire.text = string.Format(UILocalization.Instance.GetLocalizedValue(quest.description, questRequire), quest.sumValQuest);
                GameData.Instance.questKeeper.SaveQuest();
                result = true;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(ex.Message);
            }
        }
        return result;
    }
}
