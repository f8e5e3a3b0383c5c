/*
 * Persistent singleton MonoBehaviour that holds daily and weekly lists of IQuestInfor and passes
 * gameplay notifications on to them. Start creates both lists, and each Listener method walks the
 * daily list and then the weekly list, so none of them may run before Start. CheckExpireQuest
 * works out from a stored binary timestamp whether a daily or weekly quest is still within its
 * period. CallBack_UpdateQuest reposts a change as an UpdateQuest event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestMNG : MonoBehaviour
{
    private static QuestMNG instance;
    List<IQuestInfor> listDailyQuest;
    List<IQuestInfor> listWeekyQuest;

    public static QuestMNG Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// A later copy destroys its own GameObject and returns, so the first instance stays the one
    /// that Instance returns.
    /// </summary>
    private void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        listDailyQuest = new List<IQuestInfor>();
        listWeekyQuest = new List<IQuestInfor>();
        CreateDailyQuest();
        CreateWeeklyQuest();
    }

    void CreateDailyQuest()
    {
    }
    void CreateWeeklyQuest()
    {
    }
    void InitWeeklyQuest()
    {
    }

    void InitDailyQuest()
    {

    }

    /// <summary>
    /// strTime must hold a DateTime.ToBinary value as a decimal string. Elapsed hours are
    /// truncated: after 30 hours a daily quest returns false as expired, while a weekly one returns
    /// true until 168 hours. Any other quest type always returns true.
    /// </summary>
    private bool CheckExpireQuest(QUEST_TYPE questType, string strTime)
    {
        DateTime curTime = DateTime.Now;
        long temp = Convert.ToInt64(strTime);

        DateTime oldDate = DateTime.FromBinary(temp);
        var timeSpan = curTime.Subtract(oldDate);
        int hours = (int)timeSpan.TotalHours;

        if (questType == QUEST_TYPE.DAILY_LEVEL_PASS)
        {
            // quest daily
            if (hours >= 24)//1440 phut
            {
                return false;
            }
        }
        else if (questType == QUEST_TYPE.WEEKLY_QUEST)
        {
            //quest weekly
            if (hours >= 168)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Registers this manager as the new quest's listener before returning it.
    /// </summary>
    IQuestInfor CreatePropertyQuest(QUEST_PROPER questProperty)
    {
        IQuestInfor temp = null;
        switch (questProperty)
        {
            case QUEST_PROPER.INGAME:
                temp = new GQuestInGame();
                break;
            case QUEST_PROPER.OUTGAME:
                temp = new GQuestOutGame();
                break;
        }
        temp.SetListener(this);
        return temp;
    }
    public List<IQuestInfor> GetListDailyQuest()
    {
        return listDailyQuest;
    }
    public List<IQuestInfor> GetListWeeklyQuest()
    {
        return listWeekyQuest;
    }

    public void ListenerUserKillEnemy()
    {
        // Every quest receives id 0 here, whatever enemy was killed.
        int idEnemy = 0;
        foreach (IQuestInfor temp in listDailyQuest)
        {
            temp.UpdateQuestKillEnemy(idEnemy);
        }

        foreach (IQuestInfor temp in listWeekyQuest)
        {
            temp.UpdateQuestKillEnemy(idEnemy);
        }
    }

    public void ListenerUserPassLevel()
    {
        foreach (IQuestInfor temp in listDailyQuest)
        {
            temp.UpdateQuestPassLevel();
        }
        foreach (IQuestInfor temp in listWeekyQuest)
        {
            temp.UpdateQuestPassLevel();
        }
    }
    public void ListenerUserRetry()
    {
        foreach (IQuestInfor temp in listDailyQuest)
        {
            temp.UpdateQuestUseTry();
        }

        foreach (IQuestInfor temp in listWeekyQuest)
        {
            temp.UpdateQuestUseTry();
        }
    }

    /// <summary>
    /// Logs once for each quest updated.
    /// </summary>
    public void ListenerQuestOutGame(ACTION_OUTGAME act)
    {
        foreach (IQuestInfor temp in listDailyQuest)
        {
            temp.UpdateQuestOutGame(act);
            Debug.Log("update quest out game");
        }

        foreach (IQuestInfor temp in listWeekyQuest)
        {
            temp.UpdateQuestOutGame(act);
            Debug.Log("update quest out game");
        }
    }
    public void CallBack_UpdateLevelQuest(QUEST_PROPER questProperty, int idQuest)
    {


    }
    /// <summary>
    /// Posts with a null payload, so listeners learn only that some quest changed.
    /// </summary>
    public void CallBack_UpdateQuest()
    {
        EventDispatcher.Instance.PostEvent(EventID.UpdateQuest, null);
    }
}
