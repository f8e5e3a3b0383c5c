/*
 * A quest-specific event dispatcher kept as one live instance. Instance creates a host object when
 * needed, and Awake destroys duplicates. Unless a GameController reports isTestShip, Awake has
 * every daily and weekly quest run LoadAct. Quest code posts through PostEvent, and OnDestroy
 * clears listeners only on the live instance.
 */
using UnityEngine;

public class QuestEventDispatcher : EventDispatcher
{
    private static QuestEventDispatcher instance;

    public static QuestEventDispatcher Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gameObject = new GameObject();
                instance = gameObject.AddComponent<QuestEventDispatcher>();
                gameObject.name = "Singleton - QuestEventDispatcher";
            }
            return instance;
        }
    }

    protected override void Awake()
    {
        if (instance != null && instance.GetInstanceID() != GetInstanceID())
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
        else
        {
            instance = this;
        }
        // Registration is skipped only when an object named GameController exists and its
        // isTestShip is set.
        if (!(GameObject.Find("GameController") != null) || !GameController.Instance.isTestShip)
        {
            RegisterEvent();
        }
    }

    protected void RegisterEvent()
    {
        foreach (IQuest dailyQuest in GameData.Instance.questKeeper.listDailyQuest)
        {
            dailyQuest.LoadAct();
        }
        foreach (IQuest weeklyQuest in GameData.Instance.questKeeper.listWeekQuest)
        {
            weeklyQuest.LoadAct();
        }
    }

    public override void PostEvent(EventID eventID, object param = null)
    {
        base.PostEvent(eventID, param);
    }

    protected override void OnDestroy()
    {
        if (instance == this)
        {
            ClearAllListener();
            instance = null;
        }
    }
}
