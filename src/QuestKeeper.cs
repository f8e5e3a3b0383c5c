/*
 * Holds the daily and weekly quest lists and stores them as JSON in uq.txt under
 * Static.strPathSavedData. LoadData parses the saved text into a temporary QuestKeeper. A list is
 * regenerated when dataKeeper asks for a refresh or when nothing was parsed, and is otherwise
 * rebuilt entry by entry through GetQuestFromData. The remove methods and AddQuestAds change a
 * list, keep the ads and daily gift flags in step, and save right away. GetQuest looks quests up
 * by condition string.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class QuestKeeper
{
    public  List<IQuest> listDailyQuest = new List<IQuest>();
    public  List<IQuest> listWeekQuest  = new List<IQuest>();
    public  bool         isHasAdsQuest;
    public  bool         isHasDailyGift;
    /// <summary>
    /// The ads quest currently in the daily list. It is cleared when that quest is removed and
    /// replaced by CreateNewDailyQuest and AddQuestAds.
    /// </summary>
    private IQuest       questAds;

    public bool IsHasAdsQuest => isHasAdsQuest;

    public IQuest QuestAds => questAds;

    public void LoadData()
    {
        var json = SaveLoad.LoadText(Static.strPathSavedData, "uq.txt");
        QuestKeeper questKeeper = null;
        // Only non-empty loaded text is parsed. Otherwise questKeeper stays null, which forces
        // both lists to be regenerated.
        if (json != string.Empty)
        {
                questKeeper   = JsonUtility.FromJson<QuestKeeper>(json);
                questAds      = questKeeper.questAds;
                isHasAdsQuest = questKeeper.isHasAdsQuest;
                isHasDailyGift = questKeeper.isHasDailyGift;
        }

        var checkSave = false;
        if (GameData.Instance.dataKeeper.IsRefreshDailyQuest() || questKeeper == null)
        {
                //tạo mới daily quest
                CreateNewDailyQuest();
                checkSave = true;
        }
        else
        {
                // Parsed entries carry only the stored fields. Each one is rebuilt as its concrete
                // quest class so that LoadAct can attach behavior. An entry that throws is logged
                // and left out of the list.
                foreach (var quest in questKeeper.listDailyQuest)
                        try
                        {
                                var daily = GetQuestFromData(quest);
                                listDailyQuest.Add(daily);
                                if (daily.strTypeQuest.Equals(QUEST_TYPE2.ADS.ToString()))
                                {
                                        questAds = daily;
                                }
                        }
                        catch (System.Exception e)
                        {
                                Debug.Log("GetDailyQuest From Data Err: " + e.Message);
                        }
        }

        if (GameData.Instance.dataKeeper.IsRefreshWeekyQuest() || questKeeper == null)
        {
                //tạo mới weekly quest
                CreateNewWeeklyQuest();
                checkSave = true;
        }
        else
        {
                foreach (var quest in questKeeper.listWeekQuest)
                        try
                        {
                                var weekly = GetQuestFromData(quest);
                                listWeekQuest.Add(weekly);
                        }
                        catch (System.Exception e)
                        {
                                Debug.Log("GetWeekQuest From Data Err: " + e.Message);
                        }
        }

        // The file is written only when a list was regenerated. Rebuilt lists are not saved here.
        if (checkSave)
        {
                SaveQuest();
        }
    }

    public void SaveQuest()
    {
        var json = JsonUtility.ToJson(this);
        if (!Directory.Exists(Static.strPathSavedData))
        {
            Directory.CreateDirectory(Static.strPathSavedData);
        }

        // Creates the directory first so that saving works on a first run.
        SaveLoad.SaveText(Static.strPathSavedData, "uq.txt", json);
    }

    /// <summary>
    /// Returns the same JSON that SaveQuest writes, without writing it.
    /// </summary>
    public string GetQuestJson()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// id is a list index, so an index out of range throws. Removing the ads quest also clears
    /// questAds and isHasAdsQuest before saving.
    /// </summary>
    public void RemoveWeeklyQuest(int id)
    {
        var quest = listWeekQuest[id];
        if (quest != null)
        {
                if (quest.strTypeQuest.Equals(QUEST_TYPE2.ADS.ToString()))
                {
                        questAds      = null;
                        isHasAdsQuest = false;
                }

                listWeekQuest.RemoveAt(id);
                SaveQuest();
        }
    }

    /// <summary>
    /// Same as the weekly removal, but removing the login quest also clears isHasDailyGift.
    /// </summary>
    public void RemoveDailyQuest(int id)
    {
        var quest = listDailyQuest[id];
        if (quest != null)
        {
                if (quest.strTypeQuest.Equals(QUEST_TYPE2.ADS.ToString()))
                {
                        questAds      = null;
                        isHasAdsQuest = false;
                }

                if (quest.strTypeQuest.Equals(QUEST_TYPE2.LOGIN.ToString()))
                {
                        isHasDailyGift = false;
                }

                listDailyQuest.RemoveAt(id);
                SaveQuest();
        }
    }

    /// <summary>
    /// Scans the whole daily list. id ends at the last login quest found, and only that entry is
    /// removed and saved. No match means no change and no save.
    /// </summary>
    public void RemoveDailyGiftQuest()
    {
        var id   = 0;
        var flag = false;
        for (var i = 0; i < listDailyQuest.Count; i++)
        {
            if (listDailyQuest[i]
                .strTypeQuest.Equals(QUEST_TYPE2.LOGIN.ToString()))
            {
                isHasDailyGift = false;
                id             = i;
                flag           = true;
            }
        }

        if (flag)
        {
                listDailyQuest.RemoveAt(id);
                SaveQuest();
        }
    }

    private IQuest GetQuestFromData(IQuest questData)
    {
        // Enum.Parse throws on a type or condition string it does not know. A type with no case
        // leaves quest null, so the field copy throws. LoadData catches both.
        var    questType  = (QUEST_TYPE2)System.Enum.Parse(typeof(QUEST_TYPE2), questData.strTypeQuest);
        IQuest quest      = null;
        switch (questType)
        {
            case QUEST_TYPE2.KILLER:
                quest = new QuestKiller(false)
                        {
                            condition = (QUEST_KILLER)System.Enum.Parse(typeof(QUEST_KILLER),
                                    questData.strCondition)
                        };
                break;
            case QUEST_TYPE2.PERFORMANCE:
                quest = new QuestPerformance(false)
                        {
                                condition = (QUEST_PERFORMANCE)System.Enum.Parse(typeof(QUEST_PERFORMANCE),
                                        questData.strCondition)
                        };
                break;
            case QUEST_TYPE2.SPEND:
                quest = new QuestSpend(false)
                        {
                            condition =
                                (QUEST_SPEND)System.Enum.Parse(typeof(QUEST_SPEND), questData.strCondition)
                        };
                break;
            case QUEST_TYPE2.ITEM:
                quest = new QuestItem(false)
                        {
                                condition = (QUEST_ITEM)System.Enum.Parse(typeof(QUEST_ITEM)
                                        , questData.strCondition)
                        };
                break;
            case QUEST_TYPE2.DIVERSITY:
                quest = new QuestDiversity(false)
                        {
                                condition = (QUEST_DIVERSITY)System.Enum.Parse(typeof(QUEST_DIVERSITY)
                                        , questData.strCondition)
                        };
                break;
            case QUEST_TYPE2.BOSSKILLER:
                quest = new QuestBoss(false)
                        {
                                condition =
                                        (QUEST_BOSS)System.Enum.Parse(typeof(QUEST_BOSS), questData.strCondition)
                        };
                break;
            case QUEST_TYPE2.ADS:
                quest = new QuestAds(false)
                        {
                                condition =
                                        (QUEST_ADS)System.Enum.Parse(typeof(QUEST_ADS), questData.strCondition)
                        };
                break;
            case QUEST_TYPE2.LOGIN:
                quest = new QuestLogin(false)
                        {
                                condition =
                                        (QUEST_LOGIN)System.Enum.Parse(typeof(QUEST_LOGIN), questData.strCondition)
                        };
                break;
        }

        quest.conditionVal       = questData.conditionVal;
        quest.sumValQuest        = questData.sumValQuest;
        quest.curProgress        = questData.curProgress;
        quest.name               = questData.name;
        quest.description        = questData.description;
        quest.isFinish           = questData.isFinish;
        quest.strCondition       = questData.strCondition;
        quest.reward             = questData.reward;
        quest.sumReward          = questData.sumReward;
        quest.strTypeQuest       = questData.strTypeQuest;
        quest.levelQuest         = questData.levelQuest;
        quest.valTarget          = questData.valTarget;
        quest.questFinishViewed  = questData.questFinishViewed;
        quest.isFinishAll        = questData.isFinishAll;
        quest.LoadAct();
        return quest;
    }

    private void CreateNewDailyQuest()
    {
        listDailyQuest.Clear();
        var killer         = new QuestKiller(QUEST_KILLER.ANY_ENEMY, true);
        var spend          = new QuestSpend(true);
        var performance    = new QuestPerformance(true);
        var item           = new QuestItem(true);
        var login          = new QuestLogin(true);
        questAds           = new QuestAds(true);
        var questboss      = new QuestBoss(true);
        var questDiversity = new QuestDiversity(true);

        // The ads quest and the login quest are placed first, then the six others. Both flags are
        // set and a new daily quest time is stored.
        listDailyQuest.Add(questAds);
        listDailyQuest.Add(login);
        listDailyQuest.Add(killer);
        listDailyQuest.Add(spend);
        listDailyQuest.Add(performance);
        listDailyQuest.Add(item);
        listDailyQuest.Add(questboss);
        listDailyQuest.Add(questDiversity);
        isHasDailyGift = true;
        isHasAdsQuest = true;
       
        GameData.Instance.dataKeeper.CreateNewDailyQuestTime();
    }

    /// <summary>
    /// Appends a new ads quest at the end of the daily list and saves at once.
    /// </summary>
    public void AddQuestAds()
    {
        questAds = new QuestAds(true);
        listDailyQuest.Add(questAds);
        isHasAdsQuest = true;
        SaveQuest();
    }
    
    private void CreateNewWeeklyQuest()
    {
        listWeekQuest.Clear();
        // Random.Range(0, 2) returns 0 or 1. A 1 picks condition 0 and a 0 picks condition 1, so
        // each boss condition has an even chance.
        var bossCondition = (QUEST_BOSS)(Random.Range(0, 2) > 0 ? 0 : 1);
        var bossquest  = new QuestBoss(bossCondition, true);
        var spend          = new QuestSpend(QUEST_SPEND.SPEND_CRYSTAL, true);
        var killship       = new QuestKiller(QUEST_KILLER.RANDOM_SHIP, true);
        var questDiversity = new QuestDiversity(QUEST_DIVERSITY.PASS_WAVE_X_ENDLESS_WEEKLY, true);
        var killer         = new QuestKiller(QUEST_KILLER.ANY_ENEMY_WEEKLY, true);
        listWeekQuest.Add(spend);
        listWeekQuest.Add(killship);
        listWeekQuest.Add(bossquest);
        listWeekQuest.Add(questDiversity);
        listWeekQuest.Add(killer);
        GameData.Instance.dataKeeper.CreateNewWeeklyQuestTime();
    }

    /// <summary>
    /// Matches questName against strCondition, not against the quest name. The daily list is
    /// searched before the weekly list, and the first match wins, or null when nothing matches.
    /// </summary>
    public IQuest GetQuest(string questName)
    {
        IQuest result = null;
        result = (from pc in listDailyQuest where pc.strCondition.Equals(questName) select pc).FirstOrDefault();
        if (result == null)
        {
                result = (from pc in listWeekQuest where pc.strCondition.Equals(questName) select pc).FirstOrDefault();
        }

        return result;
    }
}
