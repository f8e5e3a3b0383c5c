/*
 * Defines quests that are set up by id from a table of setup actions and then advanced by game
 * events. The base class holds the text, target and current progress, the quest type and level, a
 * navigation action and a QuestMNG listener. InitQuest runs the chosen id's setup listener, which
 * builds the name, description and target from levelQuest and questType and stores the action.
 * Event methods on the in-game subclass (kills and level passes) and the out-game subclass (login,
 * share, gacha, evolve) raise curProgress. They tell the listener after each step and report a
 * level-up when the target is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine;

#region GQuestInGame

/// <summary>
/// Quest ids 0 and 1 count kills; ids 2 and 3 count passes of a computed level, with id 3 also
/// requiring that no retry was flagged.
/// </summary>
public class GQuestInGame : IQuestInfor
{
    private int targetShip;
    private int targetEnemy;
    private int targetLevel;
    private bool canRetry;
    private bool useRetry;
    private int idQuestActived;

    /// <summary>
    /// The constructor adds one dictionary entry for each id below this value; ids past 3 would get
    /// an event with no listener, so InitQuest would set nothing for them.
    /// </summary>
    public static int SUM_ACTION = 4;

    public GQuestInGame()
    {
        questProperty = QUEST_PROPER.INGAME;
        dicAction = new Dictionary<int, UnityEvent>();
        for (int i = 0; i < SUM_ACTION; i++)
        {
            UnityEvent action = new UnityEvent();
            switch (i)
            {
                case 0:
                    action.AddListener(InitQuestActKillEnemy);
                    break;
                case 1:
                    action.AddListener(InitQuestActKillEnemyUseXShip);
                    break;
                case 2:
                    action.AddListener(InitQuestActLevelPass);
                    break;
                case 3:
                    action.AddListener(InitQuestActLevelPassNotRetry);
                    break;
                default:
                    break;
            }
            dicAction.Add(i, action);
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void InitQuestActKillEnemy()
    {
        actInGame = ACTION_INGAME.KILL_ENEMY;
        name = "Kill enemy";
        desc = "Kill @sum@ enemy";
        targetShip = default_value;
        targetEnemy = default_value;
        targetLevel = default_value;
        canRetry = true;
        // The kill target grows by 5 for each quest level: levelQuest 1 gives 10 + 10 × 0.5 = 15,
        // and levelQuest 3 gives 25. Weekly quests multiply the target by 10, so levelQuest 1
        // gives 150.
        progress = (int)Mathf.Round(10f + 10f * (levelQuest * 0.5f));
        if (questType == QUEST_TYPE.WEEKLY_QUEST)
        {
            progress = progress * 10;
        }
        desc = desc.Replace("@sum@", progress.ToString());

        SetAction(delegate
        {
            FaderScene.Instance.GotoScreen(SCREEN_NAME.LEVELMAP);
        });
    }

    private void InitQuestActKillEnemyUseXShip()
    {
        actInGame = ACTION_INGAME.KILL_ENEMY;
        name = "Kill enemy";
        desc = "Kill @sum@ enemy use ship @ship@";
        targetShip = GetQuestShip();
        targetEnemy = GetTargetEnemy();
        targetLevel = default_value;
        canRetry = true;

        progress = (int)Mathf.Round(10f + 10f * (levelQuest * 0.5f));
        if (questType == QUEST_TYPE.WEEKLY_QUEST)
        {
            progress = progress * 10;
        }
        name = name.Replace("@ship@", targetShip.ToString());
        desc = desc.Replace("@ship@", targetEnemy.ToString());
        desc = desc.Replace("@sum@", progress.ToString());

        SetAction(delegate
        {
            SceneManager.LoadScene("LevelMap");
        });
    }

    private void InitQuestActLevelPass()
    {
        actInGame = ACTION_INGAME.PASS_LEVEL;
        name = "Pass level";
        desc = "Pass level @level@";
        targetShip = default_value;
        targetEnemy = default_value;
        // The target level is one above the quest level, and the pass count equals levelQuest; for
        // example, levelQuest 2 needs level 3 passed twice, or 20 times for a weekly quest.
        targetLevel = levelQuest + 1;
        canRetry = true;
        desc = desc.Replace("@level@", targetLevel.ToString());
        progress = levelQuest;
        if (questType == QUEST_TYPE.WEEKLY_QUEST)
        {
            progress = progress * 10;
        }

        SetAction(delegate
        {
            SceneManager.LoadScene("LevelMap");
        });
    }

    private void InitQuestActLevelPassNotRetry()
    {
        actInGame = ACTION_INGAME.PASS_LEVEL;
        name = "Pass level";
        desc = "Pass level @level@ and not retry";
        targetShip = default_value;
        targetEnemy = default_value;
        // The target level is two above the quest level, and canRetry is false, which
        // UpdateQuestPassLevel compares against useRetry.
        targetLevel = levelQuest + 2;
        canRetry = false;
        desc = desc.Replace("@level@", targetLevel.ToString());
        progress = levelQuest;
        if (questType == QUEST_TYPE.WEEKLY_QUEST)
        {
            progress = progress * 10;
        }

        SetAction(delegate
        {
            SceneManager.LoadScene("LevelMap");
        });
    }

    private int GetQuestShip()
    {
        return 1;
    }

    private int GetTargetEnemy()
    {
        return 1;
    }

    /// <summary>
    /// Counts only when the setup chose a kill action. Id 0 counts every kill, and id 1 counts a
    /// kill only while the chosen ship's id equals targetShip, which GetQuestShip sets to 1.
    /// </summary>
    public override void UpdateQuestKillEnemy(int enemy)
    {
        if (actInGame != ACTION_INGAME.KILL_ENEMY)
            return;
        switch (idQuest)
        {
            case 0:
                curProgress++;
                UpdateQuest();
                break;
            case 1:
                if (UIPlayerInfor.Instance.CurrentChosenShip.shipId == (targetShip))
                {
                    curProgress++;
                    UpdateQuest();
                }
                break;
            default:
                break;
        }
        // The level-up is reported only when the count lands exactly on the target.
        if (curProgress == progress)
        {
            UpdateLevel();
        }
    }

    public override void UpdateQuestUseTry()
    {
        // Only id 3 records a retry, and the flag is never cleared in this class.
        if (idQuest == 3)
        {
            useRetry = true;
        }
    }

    public override void UpdateQuestPassLevel()
    {
        if (actInGame != ACTION_INGAME.PASS_LEVEL)
            return;
        switch (idQuest)
        {
            case 2:
                if (UIPlayerInfor.Instance.CurrentLevel == (targetLevel))
                {
                    curProgress++;
                    UpdateQuest();
                }
                break;
            case 3:
                // Since canRetry is false, a pass counts only while useRetry is still false,
                // meaning no retry has been flagged.
                if (UIPlayerInfor.Instance.CurrentLevel == (targetLevel) && useRetry == canRetry)
                {
                    curProgress++;
                    UpdateQuest();
                }
                break;
            default:
                break;
        }
        if (curProgress == progress)
        {
            UpdateLevel();
        }
    }
}
#endregion

#region GQuestOutGame
/// <summary>
/// Each out-game id listens for one ACTION_OUTGAME value, and its stored action opens the matching
/// menu screen.
/// </summary>
public class GQuestOutGame : IQuestInfor
{
    public static int SUM_ACTION = 4;

    public GQuestOutGame()
    {
        questProperty = QUEST_PROPER.OUTGAME;
        dicAction = new Dictionary<int, UnityEvent>();
        for (int i = 0; i < SUM_ACTION; i++)
        {
            UnityEvent action = new UnityEvent();
            switch (i)
            {
                case 0:
                    action.AddListener(InitQuestActLogin);
                    break;
                case 1:
                    action.AddListener(InitQuestActShare);
                    break;
                case 2:
                    action.AddListener(InitQuestActGacha);
                    break;
                case 3:
                    action.AddListener(InitQuestActEvolve);
                    break;
                default:
                    break;
            }
            dicAction.Add(i, action);
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void InitQuestActLogin()
    {
        name = "Login";
        desc = "Login now";
        actOutGame = ACTION_OUTGAME.LOGIN;
        // The target is levelQuest, or ten times that for a weekly quest; for example, levelQuest
        // 3 gives 3 daily or 30 weekly.
        progress = levelQuest;
        if (questType == QUEST_TYPE.WEEKLY_QUEST)
        {
            progress = levelQuest * 10;
        }

        SetAction(delegate
        {
            Debug.Log("Login...");
            UINavigatorController.instance.ShowPlayerInfor_OnClick();
        });
    }

    private void InitQuestActShare()
    {
        name = "Share facebook";
        desc = "Share facebook @sum@ time";
        actOutGame = ACTION_OUTGAME.SHARE;
        progress = levelQuest;
        if (questType == QUEST_TYPE.WEEKLY_QUEST)
        {
            progress = levelQuest * 10;
        }

        desc = desc.Replace("@sum@", progress.ToString());
        SetAction(delegate
        {
            Debug.Log("Share...");
        });
    }

    private void InitQuestActGacha()
    {
        name = "Play gacha";
        desc = "Play gacha @sum@ time";
        actOutGame = ACTION_OUTGAME.GACHA;
        progress = levelQuest;
        if (questType == QUEST_TYPE.WEEKLY_QUEST)
        {
            progress = levelQuest * 10;
        }

        desc = desc.Replace("@sum@", progress.ToString());
        SetAction(delegate
        {
            UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_GACHA);
        });
    }

    private void InitQuestActEvolve()
    {
        name = "Evolve ship";
        desc = "Evole a ship @sum@ time";
        actOutGame = ACTION_OUTGAME.EVOLVE;
        progress = levelQuest;
        if (questType == QUEST_TYPE.WEEKLY_QUEST)
        {
            progress = levelQuest * 10;
        }

        desc = desc.Replace("@sum@", progress.ToString());
        SetAction(delegate
        {
            UINavigatorController.instance.SwitchTab(TAB_TYPE.TAB_UPGRADE);
        });
    }

    public override void UpdateQuestOutGame(ACTION_OUTGAME act)
    {
        // Only the event matching this quest's action counts; the level-up is reported when the
        // count equals the target exactly.
        if (actOutGame == act)
        {
            curProgress++;
            UpdateQuest();
            if (curProgress == progress)
            {
                UpdateLevel();
            }
        }
    }
}
#endregion

#region IQuestInfor
/// <summary>
/// The base event methods do nothing, so a quest ignores every event its subclass does not
/// override.
/// </summary>
public class IQuestInfor
{
    public string name;
    public string desc;
    public int progress;
    public int curProgress;
    /// <summary>
    /// Marks target fields that do not apply to the current quest id.
    /// </summary>
    public const int default_value = -1;

    protected Dictionary<int, UnityEvent> dicAction;

    public int idQuest; //Current inner Quest (from cache quest)

    public int isClaimed; //1. Claimed; 0. Unclaim
    public QUEST_PROPER questProperty;//Property: ingame, outgame
    public ACTION_OUTGAME actOutGame;//OutGame Action
    public ACTION_INGAME actInGame;//InGame Action
    public QUEST_TYPE questType;//weekly, daily
    public bool isDone; //current quest is Done
    /// <summary>
    /// SetListener must be called before any progress update, because UpdateQuest and UpdateLevel
    /// call this listener without a null check.
    /// </summary>
    private QuestMNG _listener;
    private UnityAction _action;

    public ITEM_NAME reward = ITEM_NAME.GOLD_SMALL_AMOUNT;
    public int sumReward = 1000;
    public int levelQuest = 1;

    public IQuestInfor()
    {
    }

    public void SetTypeQuest(QUEST_TYPE type)
    {
        questType = type;
    }

    public UnityAction GetAction()
    {
        return _action;
    }

    /// <summary>
    /// Set questType and levelQuest first, because the setup listener reads both. An id that is not
    /// in the dictionary is ignored and leaves idQuest unchanged.
    /// </summary>
    public void InitQuest(int idQuest)
    {
        if (dicAction.ContainsKey(idQuest))
        {
            this.idQuest = idQuest;
            dicAction[idQuest].Invoke();
            CheckFinishQuest();
        }
    }

    protected void CheckFinishQuest()
    {
        // Uses greater-or-equal, so progress that was already restored at or past the target marks
        // the quest done without notifying the listener.
        if (curProgress >= progress)
        {
            isDone = true;
        }
    }

    protected void UpdateLevel()
    {
        // Marks the quest done and reports its property and id to the listener so it can raise the
        // quest level.
        isDone = true;
        _listener.CallBack_UpdateLevelQuest(questProperty, idQuest);
    }

    protected void UpdateQuest()
    {
        _listener.CallBack_UpdateQuest();
    }

    public void SetListener(QuestMNG listener)
    {
        _listener = listener;
    }

    public void SetAction(UnityAction action)
    {
        _action = action;
    }

    public string GetCurrentProgress()
    {
        // For example, 3 of 15 kills gives "3/15".
        return string.Concat(curProgress, "/", progress);
    }

    public virtual void UpdateQuestOutGame(ACTION_OUTGAME act)
    {

    }

    public virtual void UpdateQuestKillEnemy(int enemy)
    {

    }

    public virtual void UpdateQuestUseTry()
    {

    }

    public virtual void UpdateQuestPassLevel()
    {

    }
}

#endregion
