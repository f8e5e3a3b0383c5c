/*
 * Sends gameplay, economy, shop and ad telemetry to Firebase Analytics, and sends a few of those
 * events to AppsFlyer as well. Awake keeps a single persistent instance of the component. Each
 * public event method reads state from GameData, UIPlayerInfor, AnalyticDataCollector or its own
 * arguments, packs it into Firebase Parameter values, and passes them to one of four private
 * LogEvent overloads. All four overloads catch and print any Firebase exception, then push the
 * event name onto recentEvents, a newest-first list capped at ten entries. Shop entry, in-app
 * purchase and in-app select events read that list back through GetRecentEventName, so their
 * last_event parameters depend on which events were logged before them.
 */
using System.Collections.Generic;
using System;
using Firebase.Analytics;
using SimpleJSON;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// A singleton MonoBehaviour that outlives scene loads. Callers reach it through Instance, which
/// stays null until an object carrying this component has run Awake. Every public method
/// dereferences GameData.Instance, UIPlayerInfor.Instance or AnalyticDataCollector.Instance without
/// a null check, so those singletons must already exist when the matching method is called.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{     
    /// <summary>
    /// The surviving component. Only Awake assigns it, and nothing in this class clears it.
    /// </summary>
    private static AnalyticsManager instance;
    /// <summary>
    /// Read-only accessor for the singleton. It returns null before the first Awake.
    /// </summary>
    public static AnalyticsManager Instance { get { return instance; } }

    /// <summary>
    /// Time of the first launch in seconds, as read from Static.CurrentTimeInSecond, and persisted
    /// in PlayerPrefs under "firstopentime". It stays 0 until Start runs.
    /// </summary>
    public int firstOpenTime;
    /// <summary>
    /// Names of logged events, newest first, so index 0 is the latest. AddLastEvent trims the list
    /// to at most ten entries. Because the field is public, Unity serializes it and shows it in the
    /// Inspector.
    /// </summary>
    public List<string> recentEvents = new List<string>();

    /// <summary>
    /// The first instance to wake becomes the singleton and is marked DontDestroyOnLoad. Any later
    /// copy, for example one in a scene that is loaded again, destroys its whole GameObject, so
    /// other components on that object go with it. The check uses Unity's object truthiness: a
    /// singleton whose object has already been destroyed counts as absent, and the new copy takes
    /// its place.
    /// </summary>
    void Awake()
    {
        if (instance)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
    }


    void Start()
    {
        // A stored 0 and a missing key both read as 0, so 0 here means the first launch has not
        // been recorded yet.
        firstOpenTime = PlayerPrefs.GetInt("firstopentime", 0);

        if (firstOpenTime == 0)
        {
            // On the first launch, the current time is kept in the field and written to
            // PlayerPrefs so later launches read the same value instead of replacing it. Unity
            // writes PlayerPrefs to disk on a normal quit or an explicit Save, and this method
            // calls neither.
            firstOpenTime = Static.CurrentTimeInSecond;
            PlayerPrefs.SetInt("firstopentime", Static.CurrentTimeInSecond);
        }
    }

    /// <summary>
    /// Nothing is logged at quit. Session-end reporting happens only when a caller invokes
    /// SessionEnd.
    /// </summary>
    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Inserting at 0 keeps the list newest-first. Example: when the list already holds ten names,
    /// an eleventh push makes Count 11, and RemoveAt(10) drops the oldest. Each call adds exactly
    /// one name, so one removal is enough to keep the list at ten or fewer.
    /// </summary>
    void AddLastEvent(string eventName)
    {
        recentEvents.Insert(0, eventName);

        if (recentEvents.Count > 10) recentEvents.RemoveAt(10);
    }

    /// <summary>
    /// Returns the name at the given position, where 0 is the newest, or the literal text "null"
    /// when the list is too short. Callers therefore always get a non-null string to send. Example:
    /// after three events have been logged, indexes 3 through 8 all return "null".
    /// </summary>
    public string GetRecentEventName(int index)
    {
        if (index >= recentEvents.Count) return "null";

        return recentEvents[index];
    }

    /// <summary>
    /// The overload with no parameters. Any exception from Firebase is caught and printed, so it
    /// never reaches the caller. The name is recorded in recentEvents after the try block, whether
    /// or not the Firebase call succeeded.
    /// </summary>
    void LogEvent(string eventName)
    {
        try
        {
            FirebaseAnalytics.LogEvent(eventName);
        }
        catch (Exception e)
        {
            Debug.Log("FireBaseException: " + e.Message);
        }

        AddLastEvent(eventName);
    }

    /// <summary>
    /// The overload that takes a Parameter array; every multi-parameter event in this class goes
    /// through it. The params keyword would also accept parameters listed inline, but every caller
    /// here passes a ready-built array. As in the other overloads, the name is recorded even when
    /// Firebase throws.
    /// </summary>
    void LogEvent(string eventName, params Parameter[] para)
    {
        try
        {
            FirebaseAnalytics.LogEvent(eventName, para);
        }
        catch (Exception e)
        {
            Debug.Log("FireBaseException: " + e.Message);
        }

        AddLastEvent(eventName);
    }

    /// <summary>
    /// Single integer-parameter variant, used by the level-tagged ad events and the last-game offer
    /// events.
    /// </summary>
    void LogEvent(string eventName, string paramName, int paramValue)
    {
        try
        {
            FirebaseAnalytics.LogEvent(eventName, paramName, paramValue);
        }
        catch (Exception e)
        {
            Debug.Log("FireBaseException: " + e.Message);
        }

        AddLastEvent(eventName);
    }

    /// <summary>
    /// Single string-parameter variant, used by the test-ship, direct-point offer and offer-button
    /// events. As in the other overloads, the name is recorded after the try block even if Firebase
    /// threw.
    /// </summary>
    void LogEvent(string eventName, string paramName, string paramValue)
    {
        try
        {
            FirebaseAnalytics.LogEvent(eventName, paramName, paramValue);
        }
        catch (Exception e)
        {
            Debug.Log("FireBaseException: " + e.Message);
        }

        AddLastEvent(eventName);
    }


    #region LOGEVENTS

    /// <summary>
    /// Takes a snapshot of live state: the unlocked level from UIPlayerInfor, the gold and Crystal
    /// balances (Crystal is sent under current_gems), and the levels of ships 1 to 7, each queried
    /// by its 1-based number.
    /// </summary>
    public void SessionStart()
    {
        Parameter[] pramList = new[]
        {
            new Parameter(PARAM_EVENT.current_level.ToString(), UIPlayerInfor.Instance.levelUnlock),
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),

            new Parameter(PARAM_EVENT.ship1_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(1)),
            new Parameter(PARAM_EVENT.ship2_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(2)),
            new Parameter(PARAM_EVENT.ship3_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(3)),
            new Parameter(PARAM_EVENT.ship4_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(4)),
            new Parameter(PARAM_EVENT.ship5_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(5)),
            new Parameter(PARAM_EVENT.ship6_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(6)),
            new Parameter(PARAM_EVENT.ship7_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(7)),
        };

        // Event and parameter names come from enum ToString, so the name sent equals the member's
        // identifier, here start_session. Renaming an enum member changes the name Firebase
        // receives.
        LogEvent(ANA_EVENT_NAME.start_session.ToString(), pramList);
    }

    /// <summary>
    /// Unlike SessionStart, the values come from the JSON node passed in, looked up by the same
    /// enum-derived key names. Numeric fields are read with AsInt, and last_event_1 to last_event_9
    /// are read as raw string Value. Two session events are logged, followed by four breakdown
    /// events built from arrays stored in GameData.
    /// </summary>
    public void SessionEnd(JSONNode data)
    {
        // The first half carries 25 parameters: five counters, seven ship levels, four last-game
        // and max-level fields, and nine recent event names. session_count is sent here and again
        // in the second half.
        Parameter[] pramList = new[]
        {
            new Parameter(PARAM_EVENT.current_level.ToString(), data[PARAM_EVENT.current_level.ToString()].AsInt),
            new Parameter(PARAM_EVENT.current_gold.ToString(), data[PARAM_EVENT.current_gold.ToString()].AsInt),
            new Parameter(PARAM_EVENT.current_gems.ToString(), data[PARAM_EVENT.current_gems.ToString()].AsInt),
            new Parameter(PARAM_EVENT.current_stars.ToString(), data[PARAM_EVENT.current_stars.ToString()].AsInt),
            new Parameter(PARAM_EVENT.session_count.ToString(), data[PARAM_EVENT.session_count.ToString()].AsInt), 
            new Parameter(PARAM_EVENT.ship1_level.ToString(), data[PARAM_EVENT.ship1_level.ToString()].AsInt),
            new Parameter(PARAM_EVENT.ship2_level.ToString(), data[PARAM_EVENT.ship2_level.ToString()].AsInt),
            new Parameter(PARAM_EVENT.ship3_level.ToString(), data[PARAM_EVENT.ship3_level.ToString()].AsInt),
            new Parameter(PARAM_EVENT.ship4_level.ToString(), data[PARAM_EVENT.ship4_level.ToString()].AsInt),
            new Parameter(PARAM_EVENT.ship5_level.ToString(), data[PARAM_EVENT.ship5_level.ToString()].AsInt),
            new Parameter(PARAM_EVENT.ship6_level.ToString(), data[PARAM_EVENT.ship6_level.ToString()].AsInt),
            new Parameter(PARAM_EVENT.ship7_level.ToString(), data[PARAM_EVENT.ship7_level.ToString()].AsInt),
            new Parameter(PARAM_EVENT.last_game.ToString(), data[PARAM_EVENT.last_game.ToString()].AsInt),
            new Parameter(PARAM_EVENT.last_game_played_times.ToString(), data[PARAM_EVENT.last_game_played_times.ToString()].AsInt),
            new Parameter(PARAM_EVENT.max_level.ToString(), data[PARAM_EVENT.max_level.ToString()].AsInt),
            new Parameter(PARAM_EVENT.max_level_played_times.ToString(), data[PARAM_EVENT.max_level_played_times.ToString()].AsInt),
            
            new Parameter(PARAM_EVENT.last_event_1.ToString(), data[PARAM_EVENT.last_event_1.ToString()].Value),
            new Parameter(PARAM_EVENT.last_event_2.ToString(), data[PARAM_EVENT.last_event_2.ToString()].Value),
            new Parameter(PARAM_EVENT.last_event_3.ToString(), data[PARAM_EVENT.last_event_3.ToString()].Value),
            new Parameter(PARAM_EVENT.last_event_4.ToString(), data[PARAM_EVENT.last_event_4.ToString()].Value),
            new Parameter(PARAM_EVENT.last_event_5.ToString(), data[PARAM_EVENT.last_event_5.ToString()].Value),
            new Parameter(PARAM_EVENT.last_event_6.ToString(), data[PARAM_EVENT.last_event_6.ToString()].Value),
            new Parameter(PARAM_EVENT.last_event_7.ToString(), data[PARAM_EVENT.last_event_7.ToString()].Value),
            new Parameter(PARAM_EVENT.last_event_8.ToString(), data[PARAM_EVENT.last_event_8.ToString()].Value),
            new Parameter(PARAM_EVENT.last_event_9.ToString(), data[PARAM_EVENT.last_event_9.ToString()].Value),
        };

        // The second half carries 14 session totals covering currency rewards and spending,
        // upgrades, revive videos, games played, won and lost, and endless runs, with
        // session_count repeated.
        Parameter[] pramList2 = new[]
        {
            new Parameter(PARAM_EVENT.gold_rewarded.ToString(), data[PARAM_EVENT.gold_rewarded.ToString()].AsInt),
            new Parameter(PARAM_EVENT.gold_collected.ToString(), data[PARAM_EVENT.gold_collected.ToString()].AsInt),
            new Parameter(PARAM_EVENT.gems_rewarded.ToString(), data[PARAM_EVENT.gems_rewarded.ToString()].AsInt),
            new Parameter(PARAM_EVENT.stars_collected.ToString(), data[PARAM_EVENT.stars_collected.ToString()].AsInt),
            new Parameter(PARAM_EVENT.gold_spent.ToString(), data[PARAM_EVENT.gold_spent.ToString()].AsInt),
            new Parameter(PARAM_EVENT.gems_spent.ToString(), data[PARAM_EVENT.gems_spent.ToString()].AsInt),
            new Parameter(PARAM_EVENT.upgrade_times.ToString(), data[PARAM_EVENT.upgrade_times.ToString()].AsInt),
            new Parameter(PARAM_EVENT.session_count.ToString(), data[PARAM_EVENT.session_count.ToString()].AsInt),
            new Parameter(PARAM_EVENT.duration_session.ToString(), data[PARAM_EVENT.duration_session.ToString()].AsInt),
            new Parameter(PARAM_EVENT.view_videos_revive.ToString(), data[PARAM_EVENT.view_videos_revive.ToString()].AsInt),
            new Parameter(PARAM_EVENT.games_played.ToString(), data[PARAM_EVENT.games_played.ToString()].AsInt),
            new Parameter(PARAM_EVENT.games_win.ToString(), data[PARAM_EVENT.games_win.ToString()].AsInt),
            new Parameter(PARAM_EVENT.games_lose.ToString(), data[PARAM_EVENT.games_lose.ToString()].AsInt),
            new Parameter(PARAM_EVENT.endless_played.ToString(), data[PARAM_EVENT.endless_played.ToString()].AsInt),
        };
      
        // The enum name gets a "_1" or "_2" suffix, giving end_session_1 and end_session_2. Both
        // pass through LogEvent, so both names are added to recentEvents before the breakdown
        // events are pushed on top of them.
        LogEvent(ANA_EVENT_NAME.end_session.ToString() + "_1", pramList);
        LogEvent(ANA_EVENT_NAME.end_session.ToString() + "_2", pramList2);

        // Each breakdown array is read from GameData under a fixed key and converted with AsArray.
        // The four events are logged in this order, so after SessionEnd the newest recentEvents
        // entries are gem_spent, gem_earned, gold_spent and gold_earned.
        GoldEarn(GameData.Instance.GetNode("goldearnarr").AsArray);
        GoldSpent(GameData.Instance.GetNode("goldspentarr").AsArray);
        GemEarn(GameData.Instance.GetNode("gemearnarr").AsArray);
        GemSpent(GameData.Instance.GetNode("gemspentarr").AsArray);
    }

    /// <summary>
    /// Each element of goldArr must be a two-item array of the form [sourceCode, amount]. The code
    /// is cast to EarnSource and its name becomes the parameter name; the amount becomes the
    /// integer value. Example: [[3, 250], [0, 40]] yields two parameters named after EarnSource
    /// values 3 and 0, with values 250 and 40. An empty array logs gold_earned with no parameters.
    /// A code with no matching enum member uses its digits as the name.
    /// </summary>
    public void GoldEarn(JSONArray goldArr)
    {
        var pramList = new Parameter[goldArr.Count];

        for (int i = 0; i < pramList.Length; i++)
        {
            JSONArray arr = goldArr[i].AsArray;
            pramList[i] = new Parameter(((EarnSource) arr[0].AsInt).ToString(), arr[1].AsInt);
        }

        LogEvent(ANA_EVENT_NAME.gold_earned.ToString(), pramList);
    }

    /// <summary>
    /// Same [code, amount] layout as GoldEarn, but the code is cast to SpentOn, so parameter names
    /// are spending categories and the event is gold_spent.
    /// </summary>
    public void GoldSpent(JSONArray goldSpentArr)
    {
        var pramList = new Parameter[goldSpentArr.Count];

        for (int i = 0; i < pramList.Length; i++)
        {
            JSONArray arr = goldSpentArr[i].AsArray;
            pramList[i] = new Parameter(((SpentOn) arr[0].AsInt).ToString(), arr[1].AsInt);
        }

        LogEvent(ANA_EVENT_NAME.gold_spent.ToString(), pramList);
    }

    /// <summary>
    /// Gem counterpart of GoldEarn: it uses EarnSource codes and logs gem_earned.
    /// </summary>
    public void GemEarn(JSONArray gemArr)
    {
        var pramList = new Parameter[gemArr.Count];

        for (int i = 0; i < pramList.Length; i++)
        {
            JSONArray arr = gemArr[i].AsArray;
            pramList[i] = new Parameter(((EarnSource) arr[0].AsInt).ToString(), arr[1].AsInt);
        }

        LogEvent(ANA_EVENT_NAME.gem_earned.ToString(), pramList);
    }

    /// <summary>
    /// Gem counterpart of GoldSpent: it uses SpentOn codes and logs gem_spent.
    /// </summary>
    public void GemSpent(JSONArray gemSpentArr)
    {
        var pramList = new Parameter[gemSpentArr.Count];

        for (int i = 0; i < pramList.Length; i++)
        {
            JSONArray arr = gemSpentArr[i].AsArray;
            pramList[i] = new Parameter(((SpentOn) arr[0].AsInt).ToString(), arr[1].AsInt);
        }

        LogEvent(ANA_EVENT_NAME.gem_spent.ToString(), pramList);
    }

    /// <summary>
    /// direct_point is the value stored in AnalyticDataCollector.levelDirectPoint, sent as its
    /// string form. played_times is whatever GameData reports for that level at call time, so
    /// calling before or after the play count is incremented changes the number sent.
    /// </summary>
    public void LevelStart(int level)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.direct_point.ToString(), AnalyticDataCollector.Instance.levelDirectPoint.ToString()),
            new Parameter(PARAM_EVENT.level.ToString(), level),
            new Parameter(PARAM_EVENT.played_times.ToString(), GameData.Instance.dataKeeper.GetLevelPlayedTimes(level)),
        };

        LogEvent(ANA_EVENT_NAME.level_start.ToString(), pramList);
    }
    
    /// <summary>
    /// Level, rewards, death points, boosters, revives and duration are read from the in-game
    /// record analIngame. When that record is null, nothing is logged and recentEvents is
    /// unchanged. deathPoints must hold at least four entries, or the indexing throws before
    /// anything is sent.
    /// </summary>
    public void LevelEnd(string result, int starRating,string directPointOut)
    {
        if (AnalyticDataCollector.Instance.analIngame == null)
        {
            return;
        }

        // 23 parameters. level comes from analIngame rather than from an argument, and
        // played_times is looked up for that same level. The ship name and level come from
        // whichever ship UIPlayerInfor holds as chosen at call time. Rewards and ship level are
        // sent as text. Keys written as string literals, such as the death points and boosters, do
        // not change if PARAM_EVENT is renamed.
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.level.ToString(), AnalyticDataCollector.Instance.analIngame.level),
            new Parameter(PARAM_EVENT.result.ToString(), result),
            new Parameter(PARAM_EVENT.session_count.ToString(), GameData.Instance.dataKeeper.GetSessionCount()),
            new Parameter(PARAM_EVENT.ship_used.ToString(), UIPlayerInfor.Instance.CurrentChosenShip.shipName.ToString()),
            new Parameter("ship_level", UIPlayerInfor.Instance.CurrentChosenShip.level.ToString()),
            new Parameter("death_point_1", AnalyticDataCollector.Instance.analIngame.deathPoints[0]),
            new Parameter("death_point_2", AnalyticDataCollector.Instance.analIngame.deathPoints[1]),
            new Parameter("death_point_3", AnalyticDataCollector.Instance.analIngame.deathPoints[2]),
            new Parameter("death_point_4", AnalyticDataCollector.Instance.analIngame.deathPoints[3]),
            new Parameter(PARAM_EVENT.reward_gold.ToString(), AnalyticDataCollector.Instance.analIngame.reward_gold.ToString()),
            new Parameter(PARAM_EVENT.reward_gems.ToString(), AnalyticDataCollector.Instance.analIngame.reward_gem.ToString()),
            new Parameter(PARAM_EVENT.reward_gold_drop.ToString(), AnalyticDataCollector.Instance.analIngame.reward_gold_drop.ToString()),
            new Parameter(PARAM_EVENT.duration.ToString(), AnalyticDataCollector.Instance.analIngame.duration),
            new Parameter("booster_shield", AnalyticDataCollector.Instance.analIngame.booster_shield),
            new Parameter("booster_gunupgrade", AnalyticDataCollector.Instance.analIngame.booster_gunupgrade),
            new Parameter("booster_overload", AnalyticDataCollector.Instance.analIngame.booster_overload),
            new Parameter(PARAM_EVENT.stars_rating.ToString(), starRating),
            new Parameter(PARAM_EVENT.view_ads_bonus.ToString(), AnalyticDataCollector.Instance.analIngame.view_ads_bonus),
            new Parameter(PARAM_EVENT.revive_ads.ToString(), AnalyticDataCollector.Instance.analIngame.revive_ads),
            new Parameter(PARAM_EVENT.revive_gem.ToString(), AnalyticDataCollector.Instance.analIngame.revive_gem),
            new Parameter("revive_times", AnalyticDataCollector.Instance.analIngame.revive_times),
            new Parameter(PARAM_EVENT.played_times.ToString(), GameData.Instance.dataKeeper.GetLevelPlayedTimes(AnalyticDataCollector.Instance.analIngame.level)),
            new Parameter(PARAM_EVENT.direct_point_out.ToString(), directPointOut),
        };

        LogEvent(ANA_EVENT_NAME.level_end.ToString(), pramList);
    }

    /// <summary>
    /// Logs a per-level event whose name embeds the level, so level 12 gives "level_12". It starts
    /// from eight base parameters and returns without logging when analIngame is null. The revive
    /// count comes from the reviveTimes argument, not from analIngame.revive_times as in LevelEnd.
    /// </summary>
    public void CustomLevelEnd(int level, string result, int reviveTimes)
    {
        if (AnalyticDataCollector.Instance.analIngame == null) return;

        List<Parameter> pramList = new List<Parameter>(new Parameter[]
        {        
            new Parameter(PARAM_EVENT.result.ToString(), result),
            new Parameter(PARAM_EVENT.played_times.ToString(), GameData.Instance.dataKeeper.GetLevelPlayedTimes(level)),
            new Parameter(PARAM_EVENT.duration.ToString(), AnalyticDataCollector.Instance.analIngame.duration),
            new Parameter("death_point_1", AnalyticDataCollector.Instance.analIngame.deathPoints[0]),
            new Parameter("death_point_2", AnalyticDataCollector.Instance.analIngame.deathPoints[1]),
            new Parameter("death_point_3", AnalyticDataCollector.Instance.analIngame.deathPoints[2]),
            new Parameter("death_point_4", AnalyticDataCollector.Instance.analIngame.deathPoints[3]),
            new Parameter("revive", reviveTimes),
        });

        // levelType is matched by exact, case-sensitive string. "boss" adds the boss duration and
        // four phase counts read from bossDeadPhases[1] to [4], so that array needs at least five
        // entries, and its index 0 is never sent. A boss level sends 13 parameters.
        if (AnalyticDataCollector.Instance.analIngame.levelType == "boss")
        {
            pramList.Add(new Parameter("duration_boss", AnalyticDataCollector.Instance.analIngame.boss_duration));
            pramList.Add(new Parameter("die_at_phase_1", AnalyticDataCollector.Instance.analIngame.bossDeadPhases[1]));
            pramList.Add(new Parameter("die_at_phase_2", AnalyticDataCollector.Instance.analIngame.bossDeadPhases[2]));
            pramList.Add(new Parameter("die_at_phase_3", AnalyticDataCollector.Instance.analIngame.bossDeadPhases[3]));
            pramList.Add(new Parameter("die_at_phase_4", AnalyticDataCollector.Instance.analIngame.bossDeadPhases[4]));
        }

        // "miniboss" adds only its own duration, for 9 parameters. Any other level type keeps the
        // base 8. The two checks are separate ifs, but one string can match at most one of them.
        if (AnalyticDataCollector.Instance.analIngame.levelType == "miniboss")
        {
            pramList.Add(new Parameter("duration_miniboss", AnalyticDataCollector.Instance.analIngame.miniboss_duration));
        }

        // The list is converted to an array for the params overload.
        LogEvent("level_" + level, pramList.ToArray());
    }

    /// <summary>
    /// Sends the direct point stored in AnalyticDataCollector.upgradeDirectPoint, the balances, the
    /// unlocked level, all seven ship levels and the last played level from GameData, all read at
    /// call time.
    /// </summary>
    public void UpgradeEnter()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.direct_point.ToString(), AnalyticDataCollector.Instance.upgradeDirectPoint.ToString()),
            new Parameter(PARAM_EVENT.current_level.ToString(), UIPlayerInfor.Instance.levelUnlock),
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
            new Parameter(PARAM_EVENT.ship1_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(1)),
            new Parameter(PARAM_EVENT.ship2_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(2)),
            new Parameter(PARAM_EVENT.ship3_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(3)),
            new Parameter(PARAM_EVENT.ship4_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(4)),
            new Parameter(PARAM_EVENT.ship5_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(5)),
            new Parameter(PARAM_EVENT.ship6_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(6)),
            new Parameter(PARAM_EVENT.ship7_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(7)),            
            new Parameter(PARAM_EVENT.last_game.ToString(), GameData.Instance.dataKeeper.LastPlayedLevel()),
        };
        
        LogEvent(ANA_EVENT_NAME.upgrade_enter.ToString(), pramList);
    }

    /// <summary>
    /// Pairs the balances and ship levels at call time with counters held on AnalyticDataCollector:
    /// upgrades, unlocks, evolves, gold, gems and pieces spent, and time on screen. This class
    /// never resets those counters, so the span they cover depends on the collector.
    /// </summary>
    public void UpgradeExit()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
            new Parameter(PARAM_EVENT.ship1_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(1)),
            new Parameter(PARAM_EVENT.ship2_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(2)),
            new Parameter(PARAM_EVENT.ship3_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(3)),
            new Parameter(PARAM_EVENT.ship4_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(4)),
            new Parameter(PARAM_EVENT.ship5_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(5)),
            new Parameter(PARAM_EVENT.ship6_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(6)),
            new Parameter(PARAM_EVENT.ship7_level.ToString(), UIPlayerInfor.Instance.GetShipLevel(7)),     
            new Parameter(PARAM_EVENT.upgrade_times.ToString(), AnalyticDataCollector.Instance.shipUpgradeTimes),
            new Parameter(PARAM_EVENT.unlock_times.ToString(), AnalyticDataCollector.Instance.shipUnlockTimes),
            new Parameter(PARAM_EVENT.evolve_times.ToString(), AnalyticDataCollector.Instance.shipEvolveTimes),
            new Parameter(PARAM_EVENT.gold_spent.ToString(), AnalyticDataCollector.Instance.upgradeGoldSpent),
            new Parameter(PARAM_EVENT.gems_spent.ToString(), AnalyticDataCollector.Instance.upgradeGemsSpent),
            new Parameter(PARAM_EVENT.piece_spent.ToString(), AnalyticDataCollector.Instance.upgradePiecesSpent),
            new Parameter(PARAM_EVENT.duration.ToString(), AnalyticDataCollector.Instance.upgradeOnScreenDuration),
        };

        LogEvent(ANA_EVENT_NAME.upgrade_exit.ToString(), pramList);
    }

    /// <summary>
    /// The literal "duration" equals PARAM_EVENT.duration.ToString(), so this key matches the
    /// duration key used by the other methods.
    /// </summary>
    public void ViewShip(string shipType, int duration)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.ship_type.ToString(), shipType),
            new Parameter("duration", duration),
        };

        LogEvent(ANA_EVENT_NAME.view_ship.ToString(), pramList);
    }

    /// <summary>
    /// Every value comes from the caller and is passed through unchanged. notEnough is sent as the
    /// text given.
    /// </summary>
    public void UpgradeShip(string shipType, int goldUsed, int gemUsed, int levelBefore, int levelAfter, string notEnough)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.ship_type.ToString(), shipType),
            new Parameter(PARAM_EVENT.gold_used.ToString(), goldUsed),
            new Parameter(PARAM_EVENT.gem_used.ToString(), gemUsed),
            new Parameter(PARAM_EVENT.level_before.ToString(), levelBefore),
            new Parameter(PARAM_EVENT.level_after.ToString(), levelAfter),
            new Parameter(PARAM_EVENT.not_enough.ToString(), notEnough),
        };

        LogEvent(ANA_EVENT_NAME.upgrade_ship.ToString(), pramList);
    }

    /// <summary>
    /// The literal "direct_point" equals PARAM_EVENT.direct_point.ToString(). Here the caller
    /// supplies the value as a string instead of it being read from AnalyticDataCollector.
    /// </summary>
    public void UnlockShip(string shipType, string unlockby, string directpoint)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.ship_type.ToString(), shipType),
            new Parameter("unlock_by", unlockby),
            new Parameter("direct_point", directpoint),
        };

        LogEvent(ANA_EVENT_NAME.unlock_ship.ToString(), pramList);
    }

    /// <summary>
    /// Sends seven caller-supplied values as given. piece_before and piece_after are sent alongside
    /// pieceUsed and are not compared with it.
    /// </summary>
    public void EvolveShip(string shipType, int pieceUsed, int gemUsed, string rank, string notEnough, int pieceBefore, int pieceAfter)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.ship_type.ToString(), shipType),
            new Parameter("piece_used", pieceUsed),
            new Parameter("gem_used", gemUsed),
            new Parameter("rank_type", rank),
            new Parameter("not_enough", notEnough),
            new Parameter("piece_before", pieceBefore),
            new Parameter("piece_after", pieceAfter),
        };

        LogEvent(ANA_EVENT_NAME.evolve_ship.ToString(), pramList);
    }

    /// <summary>
    /// Sends the direct point held in AnalyticDataCollector.mapDirectPoint with the current gold
    /// and Crystal balances.
    /// </summary>
    public void EnterMap()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.direct_point.ToString(), AnalyticDataCollector.Instance.mapDirectPoint.ToString()),
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
        };

        LogEvent(ANA_EVENT_NAME.map_enter.ToString(), pramList);
    }

    /// <summary>
    /// All ten values are read from AnalyticDataCollector: map spending, scroll counts, level and
    /// mode picks, close taps, and time in the map.
    /// </summary>
    public void ExitMap()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.gold_spent.ToString(), AnalyticDataCollector.Instance.mapGoldSpent),
            new Parameter(PARAM_EVENT.gems_spent.ToString(), AnalyticDataCollector.Instance.mapGemSpent),
            new Parameter(PARAM_EVENT.scroll_up.ToString(), AnalyticDataCollector.Instance.mapScrollUp),
            new Parameter(PARAM_EVENT.scroll_down.ToString(), AnalyticDataCollector.Instance.mapScrollDown),            
            new Parameter(PARAM_EVENT.pick_level.ToString(), AnalyticDataCollector.Instance.pickLevel),
            new Parameter(PARAM_EVENT.hit_close.ToString(), AnalyticDataCollector.Instance.hitClose),
            new Parameter(PARAM_EVENT.pick_mode_endless.ToString(), AnalyticDataCollector.Instance.pickModeEndless),
            new Parameter(PARAM_EVENT.pick_mode_boss.ToString(), AnalyticDataCollector.Instance.pickModeBoss),
            new Parameter(PARAM_EVENT.pick_mode_event1.ToString(), AnalyticDataCollector.Instance.pickModeEvent1),
            new Parameter(PARAM_EVENT.duration.ToString(), AnalyticDataCollector.Instance.inmapDuration),
        };

        LogEvent(ANA_EVENT_NAME.map_exit.ToString(), pramList);
    }

    /// <summary>
    /// Unlike most enter methods, this one receives the direct point as an enum argument. The nine
    /// last_event values are read while the array is built, before LogEvent records shop_enter, so
    /// last_event_1 is the event logged just before entering the shop. Empty slots are sent as
    /// "null".
    /// </summary>
    public void EnterShop(DirectPoint directPoint)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.direct_point.ToString(), directPoint.ToString()),
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
            new Parameter(PARAM_EVENT.current_level.ToString(), UIPlayerInfor.Instance.levelUnlock),
            new Parameter(PARAM_EVENT.last_game.ToString(), GameData.Instance.dataKeeper.LastPlayedLevel()),
            new Parameter(PARAM_EVENT.last_game_played_times.ToString(), GameData.Instance.dataKeeper.LastPlayedLevelTotalPlayTimes()),
            new Parameter(PARAM_EVENT.last_event_1.ToString(), GetRecentEventName(0)),
            new Parameter(PARAM_EVENT.last_event_2.ToString(), GetRecentEventName(1)),
            new Parameter(PARAM_EVENT.last_event_3.ToString(), GetRecentEventName(2)),
            new Parameter(PARAM_EVENT.last_event_4.ToString(), GetRecentEventName(3)),
            new Parameter(PARAM_EVENT.last_event_5.ToString(), GetRecentEventName(4)),
            new Parameter(PARAM_EVENT.last_event_6.ToString(), GetRecentEventName(5)),
            new Parameter(PARAM_EVENT.last_event_7.ToString(), GetRecentEventName(6)),
            new Parameter(PARAM_EVENT.last_event_8.ToString(), GetRecentEventName(7)),
            new Parameter(PARAM_EVENT.last_event_9.ToString(), GetRecentEventName(8)),
        };

        LogEvent(ANA_EVENT_NAME.shop_enter.ToString(), pramList);
    }

    /// <summary>
    /// The increases are the current balance minus goldEnterShop or gemEnterShop held on
    /// AnalyticDataCollector, so spending in the shop makes them negative. Example: entering with
    /// 500 gold and leaving with 350 gives gold_increased = -150. The result reflects only this
    /// visit if the collector's entry values were set for it.
    /// </summary>
    public void ExitShop()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
            new Parameter(PARAM_EVENT.gold_increased.ToString(), GameData.Instance.dataKeeper.Gold - AnalyticDataCollector.Instance.goldEnterShop),
            new Parameter(PARAM_EVENT.gems_increased.ToString(), GameData.Instance.dataKeeper.Crystal - AnalyticDataCollector.Instance.gemEnterShop),
            new Parameter(PARAM_EVENT.duration.ToString(), AnalyticDataCollector.Instance.inShopDuration),
            new Parameter(PARAM_EVENT.selected_product.ToString(), AnalyticDataCollector.Instance.selectedProduct),
            new Parameter(PARAM_EVENT.purchased_product.ToString(), AnalyticDataCollector.Instance.purchasedProduct),
            new Parameter(PARAM_EVENT.canceled_product.ToString(), AnalyticDataCollector.Instance.canceledProduct)
        };

        LogEvent(ANA_EVENT_NAME.shop_exit.ToString(), pramList);
    }

    /// <summary>
    /// Sends 15 parameters. The platform is fixed to "android", and app_version comes from
    /// Application.version. Purchase count and total value are read from GameData for this
    /// productId at call time, so whether they include this purchase depends on when the caller
    /// records it. Only five recent event names are sent, read before this event is itself
    /// recorded.
    /// </summary>
    public void InAppPurchase(string productId)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.product_id.ToString(), productId),
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android"),
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
            new Parameter(PARAM_EVENT.current_level.ToString(), UIPlayerInfor.Instance.levelUnlock),
            new Parameter(PARAM_EVENT.last_game.ToString(), GameData.Instance.dataKeeper.LastPlayedLevel()),
            new Parameter(PARAM_EVENT.last_game_played_times.ToString(), GameData.Instance.dataKeeper.LastPlayedLevelTotalPlayTimes()),
            new Parameter(PARAM_EVENT.last_event_1.ToString(), GetRecentEventName(0)),
            new Parameter(PARAM_EVENT.last_event_2.ToString(), GetRecentEventName(1)),
            new Parameter(PARAM_EVENT.last_event_3.ToString(), GetRecentEventName(2)),
            new Parameter(PARAM_EVENT.last_event_4.ToString(), GetRecentEventName(3)),
            new Parameter(PARAM_EVENT.last_event_5.ToString(), GetRecentEventName(4)),
            new Parameter(PARAM_EVENT.purchase_times.ToString(), GameData.Instance.dataKeeper.GetProductPurchaseTimes(productId)),
            new Parameter(PARAM_EVENT.purchase_value_total.ToString(), GameData.Instance.dataKeeper.GetProductValues(productId))
        };

        LogEvent(ANA_EVENT_NAME.custom_in_app_purchase.ToString(), pramList);
    }

    /// <summary>
    /// Sends the same fields as InAppPurchase plus the caller's completion text, 16 parameters in
    /// all, under the literal name in_app_select.
    /// </summary>
    public void InAppSelect(string productId, string completion)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.product_id.ToString(), productId),
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android"),
            new Parameter(PARAM_EVENT.completion.ToString(), completion),
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
            new Parameter(PARAM_EVENT.current_level.ToString(), UIPlayerInfor.Instance.levelUnlock),
            new Parameter(PARAM_EVENT.last_game.ToString(), GameData.Instance.dataKeeper.LastPlayedLevel()),
            new Parameter(PARAM_EVENT.last_game_played_times.ToString(), GameData.Instance.dataKeeper.LastPlayedLevelTotalPlayTimes()),
            new Parameter(PARAM_EVENT.last_event_1.ToString(), GetRecentEventName(0)),
            new Parameter(PARAM_EVENT.last_event_2.ToString(), GetRecentEventName(1)),
            new Parameter(PARAM_EVENT.last_event_3.ToString(), GetRecentEventName(2)),
            new Parameter(PARAM_EVENT.last_event_4.ToString(), GetRecentEventName(3)),
            new Parameter(PARAM_EVENT.last_event_5.ToString(), GetRecentEventName(4)),
            new Parameter(PARAM_EVENT.purchase_times.ToString(), GameData.Instance.dataKeeper.GetProductPurchaseTimes(productId)),
            new Parameter(PARAM_EVENT.purchase_value_total.ToString(), GameData.Instance.dataKeeper.GetProductValues(productId))
        };

        LogEvent("in_app_select", pramList);
    }

    /// <summary>
    /// Both costs come from the caller and are always sent, even when one of them is zero.
    /// </summary>
    public void SupplyShopPurchase(string productId, int gemCost, int goldCost)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.product_id.ToString(), productId),
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android"),          
            new Parameter("gem_cost", gemCost),
            new Parameter("gold_cost", goldCost),
        };

        LogEvent("supply_shop_purchase", pramList);
    }

    /// <summary>
    /// Like the other supply-shop and click-complete methods that follow, this sends only the app
    /// version and the fixed "android" platform, under a literal event name. Those names are
    /// hard-coded strings, not ANA_EVENT_NAME members.
    /// </summary>
    public void SupplyShopShowAds()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android"),
        };

        LogEvent("show_ads_supplyshop", pramList);
    }

    /// <summary>
    /// Shares the two-parameter shape of SupplyShopShowAds; only the event name differs.
    /// </summary>
    public void ShowAdsSupplyShopClickComplete()
    {
        Parameter[] pramList = new Parameter[]
        {          
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android"),
        };

        LogEvent("show_ads_supplyshop_click_complete", pramList);
    }

    public void ShowAdsGachaClickComplete()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android")
        };

        LogEvent("show_ads_gacha_click_complete", pramList);
    }

    public void ShowAdsBoosterClickComplete()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android")
        };

        LogEvent("show_ads_booster_click_complete", pramList);
    }

    public void ShowAdsQuestClickComplete()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android")
        };

        LogEvent("show_ads_quest_click_complete", pramList);
    }

    public void ShowAdsReviveClickComplete()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android")
        };

        LogEvent("show_ads_revive_click_complete", pramList);
    }

    public void ShowAdsBonusClickComplete()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android")
        };

        LogEvent("show_ads_bonus_click_complete", pramList);
    }

    /// <summary>
    /// Sends the same two parameters; a different literal name separates the click from the ad
    /// being shown.
    /// </summary>
    public void SupplyShopShowAdsClick()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android"),
        };

        LogEvent("show_ads_supplyshop_click", pramList);
    }

    public void SupplyShopShowButtonOffer()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android"),
        };

        LogEvent("show_button_supply_offer", pramList);
    }

    public void SupplyShopShowButtonOfferClick()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android"),
        };

        LogEvent("show_button_supply_offer_click", pramList);
    }

    /// <summary>
    /// Adds the product id to the app version and platform under its own literal event name.
    /// </summary>
    public void SupplyShopPurchaseByAds(string productId)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.product_id.ToString(), productId),
            new Parameter(PARAM_EVENT.app_version.ToString(), Application.version),
            new Parameter(PARAM_EVENT.platform.ToString(), "android"),
        };

        LogEvent("supply_shop_purchase_by_video_ads", pramList);
    }

    /// <summary>
    /// Sends the direct point held in AnalyticDataCollector.homeDirectPoint with the balances, the
    /// unlocked level and the last played level.
    /// </summary>
    public void EnterHome()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.direct_point.ToString(), AnalyticDataCollector.Instance.homeDirectPoint.ToString()),
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
            new Parameter(PARAM_EVENT.current_level.ToString(), UIPlayerInfor.Instance.levelUnlock),
            new Parameter(PARAM_EVENT.last_game.ToString(), GameData.Instance.dataKeeper.LastPlayedLevel()),
        };

        LogEvent(ANA_EVENT_NAME.home_enter.ToString(), pramList);
    }

    /// <summary>
    /// The caller passes the exit direct point as an enum. The swipe count and time in home come
    /// from AnalyticDataCollector.
    /// </summary>
    public void ExitHome(DirectPoint directPointOut)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.direct_point_out.ToString(), directPointOut.ToString()),
            new Parameter(PARAM_EVENT.swipe_ship_count.ToString() , AnalyticDataCollector.Instance.swipeShipCount),
            new Parameter(PARAM_EVENT.duration.ToString(), AnalyticDataCollector.Instance.inHomeDuration),
        };

        LogEvent(ANA_EVENT_NAME.home_exit.ToString(), pramList);
    }

    /// <summary>
    /// current_level here is the caller's currentPlayableLevel, while max_level carries
    /// UIPlayerInfor.levelUnlock, which most other events send as current_level.
    /// </summary>
    public void EndlessEnter(int currentPlayableLevel)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
            new Parameter(PARAM_EVENT.current_level.ToString(), currentPlayableLevel),
            new Parameter(PARAM_EVENT.last_game.ToString(), GameData.Instance.dataKeeper.LastPlayedLevel()),
            new Parameter(PARAM_EVENT.max_level.ToString(), UIPlayerInfor.Instance.levelUnlock),
        };

        LogEvent(ANA_EVENT_NAME.endless_enter.ToString(), pramList);
    }

    /// <summary>
    /// Item and ship names come from the caller. The direct point is read from
    /// AnalyticDataCollector.endlessDirectPoint.
    /// </summary>
    public void EndlessPlay(string itemUsed, string shipName)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.item_used.ToString(), itemUsed),
            new Parameter(PARAM_EVENT.ship_used.ToString(), shipName),
            new Parameter(PARAM_EVENT.direct_point.ToString(), AnalyticDataCollector.Instance.endlessDirectPoint.ToString()),
        };

        LogEvent(ANA_EVENT_NAME.endless_play.ToString(), pramList);
    }

    /// <summary>
    /// All eight values are read from AnalyticDataCollector's endless-mode fields at call time.
    /// </summary>
    public void EndlessEnd()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.wave_passed.ToString(), AnalyticDataCollector.Instance.endlessWavePassed),
            new Parameter(PARAM_EVENT.enemy_killed.ToString(), AnalyticDataCollector.Instance.endlessEnemyKilled),
            new Parameter(PARAM_EVENT.reward_gold.ToString(), AnalyticDataCollector.Instance.endlessRewardGold),
            new Parameter(PARAM_EVENT.reward_gems.ToString(), AnalyticDataCollector.Instance.endlessRewardGem),
            new Parameter(PARAM_EVENT.reward_piece.ToString(), AnalyticDataCollector.Instance.endlessRewardPiece),
            new Parameter(PARAM_EVENT.start_point.ToString(), AnalyticDataCollector.Instance.endlessStartPoint),
            new Parameter(PARAM_EVENT.dead_point.ToString(), AnalyticDataCollector.Instance.endlessDeadPoint),            
            new Parameter(PARAM_EVENT.duration.ToString(), AnalyticDataCollector.Instance.endlessDuration),
        };

        LogEvent(ANA_EVENT_NAME.endless_end.ToString(), pramList);
    }

    /// <summary>
    /// The direct point arrives as an enum argument and is sent with the balances, unlocked level
    /// and last played level.
    /// </summary>
    public void QuestEnter(DirectPoint directPoint)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.direct_point.ToString(), directPoint.ToString()),
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
            new Parameter(PARAM_EVENT.current_level.ToString(), UIPlayerInfor.Instance.levelUnlock),
            new Parameter(PARAM_EVENT.last_game.ToString(), GameData.Instance.dataKeeper.LastPlayedLevel()),
        };

        LogEvent(ANA_EVENT_NAME.quest_enter.ToString(), pramList);
    }

    /// <summary>
    /// Sends the amounts from one claim as passed in. QuestExit instead sends the claim totals held
    /// on AnalyticDataCollector.
    /// </summary>
    public void QuestClaimed(string questName, int goldClaimed, int gemClaimed)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.quest_name.ToString(), questName),
            new Parameter(PARAM_EVENT.gold_claimed.ToString(), goldClaimed),
            new Parameter(PARAM_EVENT.gem_claimed.ToString(), gemClaimed),
        };

        LogEvent(ANA_EVENT_NAME.quest_claimed.ToString(), pramList);
    }

    /// <summary>
    /// Sends the exit direct point from the caller, with claimed totals, finished daily and weekly
    /// quest counts, and time in quests from AnalyticDataCollector.
    /// </summary>
    public void QuestExit(DirectPoint directPointOut)
    {        
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.direct_point_out.ToString(), directPointOut.ToString()),
            new Parameter(PARAM_EVENT.gold_claimed.ToString(), AnalyticDataCollector.Instance.questGoldClaimed),
            new Parameter(PARAM_EVENT.gem_claimed.ToString(), AnalyticDataCollector.Instance.questGemClaimed),
            new Parameter(PARAM_EVENT.daily_quest_finished.ToString(), AnalyticDataCollector.Instance.dailyQuestFinished),
            new Parameter(PARAM_EVENT.weekly_quest_finished.ToString(), AnalyticDataCollector.Instance.weeklyQuestFinished),
            new Parameter(PARAM_EVENT.duration.ToString(), AnalyticDataCollector.Instance.inQuestDuration),
        };

        LogEvent(ANA_EVENT_NAME.quest_exit.ToString(), pramList);
    }

    /// <summary>
    /// Sends the direct point held in AnalyticDataCollector.gachaDirectPoint with the balances,
    /// unlocked level and last played level.
    /// </summary>
    public void GachaEnter()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.direct_point.ToString(), AnalyticDataCollector.Instance.gachaDirectPoint.ToString()),
            new Parameter(PARAM_EVENT.current_gold.ToString(), GameData.Instance.dataKeeper.Gold),
            new Parameter(PARAM_EVENT.current_gems.ToString(), GameData.Instance.dataKeeper.Crystal),
            new Parameter(PARAM_EVENT.current_level.ToString(), UIPlayerInfor.Instance.levelUnlock),
            new Parameter(PARAM_EVENT.last_game.ToString(), GameData.Instance.dataKeeper.LastPlayedLevel()),
         };

        LogEvent(ANA_EVENT_NAME.gacha_enter.ToString(), pramList);
    }

    /// <summary>
    /// 14 parameters, all from AnalyticDataCollector except the exit direct point. The x1 and x5
    /// box-open counts use literal keys.
    /// </summary>
    public void GachaExit(DirectPoint directPointOut)
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.direct_point_out.ToString(), directPointOut.ToString()),
            new Parameter(PARAM_EVENT.lootbox_opened.ToString(), AnalyticDataCollector.Instance.lootBoxOpened),
            new Parameter(PARAM_EVENT.gems_spent.ToString(), AnalyticDataCollector.Instance.gachaGemsSpent),            
            new Parameter(PARAM_EVENT.lootbox_free.ToString(), AnalyticDataCollector.Instance.lootBoxFree),
            new Parameter(PARAM_EVENT.lootbox_videoads.ToString(), AnalyticDataCollector.Instance.lootBoxVideoAds),
            new Parameter(PARAM_EVENT.lootbox_gemcost.ToString(), AnalyticDataCollector.Instance.lootBoxGemCost),
            new Parameter(PARAM_EVENT.normal_item_get.ToString(), AnalyticDataCollector.Instance.normalItemGets),
            new Parameter(PARAM_EVENT.rare_item_get.ToString(), AnalyticDataCollector.Instance.rareItemGet),
            new Parameter(PARAM_EVENT.epic_item_get.ToString(), AnalyticDataCollector.Instance.epicItemGet),            
            new Parameter(PARAM_EVENT.gold_get.ToString(), AnalyticDataCollector.Instance.gachaGoldGet),
            new Parameter(PARAM_EVENT.gem_get.ToString(), AnalyticDataCollector.Instance.gachaGemGet),
            new Parameter(PARAM_EVENT.duration.ToString(), AnalyticDataCollector.Instance.inGachaDuration),
            new Parameter("open_x1_box", AnalyticDataCollector.Instance.open_x1_box),
            new Parameter("open_x5_box", AnalyticDataCollector.Instance.open_x5_box),
       };

        LogEvent(ANA_EVENT_NAME.gacha_exit.ToString(), pramList);
    }

    /// <summary>
    /// session_times is Static.CurrentTimeInSecond minus AnalyticDataCollector.sessionStartTime,
    /// both on the same seconds clock. Example: a session that started at 1000 and is read at 1600
    /// sends 600. The sound, music and control counts come from the collector.
    /// </summary>
    public void SettingExit()
    {
        Parameter[] pramList = new Parameter[]
        {
            new Parameter(PARAM_EVENT.session_times.ToString(), Static.CurrentTimeInSecond - AnalyticDataCollector.Instance.sessionStartTime),
            new Parameter(PARAM_EVENT.sound_on.ToString(), AnalyticDataCollector.Instance.soundOn),
            new Parameter(PARAM_EVENT.sound_off.ToString(), AnalyticDataCollector.Instance.soundOff),
            new Parameter(PARAM_EVENT.music_on.ToString(), AnalyticDataCollector.Instance.musicOn),
            new Parameter(PARAM_EVENT.music_off.ToString(), AnalyticDataCollector.Instance.musicOff),
            new Parameter(PARAM_EVENT.control_A.ToString(), AnalyticDataCollector.Instance.controlA),
            new Parameter(PARAM_EVENT.control_B.ToString(), AnalyticDataCollector.Instance.controlB),
            new Parameter(PARAM_EVENT.duration.ToString(), AnalyticDataCollector.Instance.inSettingDuration),
        };

        LogEvent(ANA_EVENT_NAME.setting_exit.ToString(), pramList);
    }

    /// <summary>
    /// Uses the single-int overload with key "level". These ad event names are camelCase, while the
    /// booster and gacha ones below are snake_case.
    /// </summary>
    public void ShowAdsRevive(int level)
    {
        LogEvent("showAdsRevive", "level", level);
    }

    public void ShowAdsReviveClick(int level)
    {
        LogEvent("showAdsReviveClick", "level", level);
    }

    public void ShowAdsBonus(int level)
    {
        LogEvent("showAdsBonus", "level", level);
    }

    public void ShowAdsBonusClick(int level)
    {
        LogEvent("showAdsBonusClick", "level", level);
    }

    /// <summary>
    /// Sends no parameters, though the name is still added to recentEvents.
    /// </summary>
    public void ShowAdsQuest()
    {
        LogEvent("showAdsQuest");
    }

    public void ShowAdsQuestClick()
    {
        LogEvent("showAdsQuestClick");
    }

    public void ShowAdsBooster(int level)
    {
        LogEvent("show_ads_booster", "level", level);
    }

    public void ShowAdsBoosterClick(int level)
    {
        LogEvent("show_ads_booster_click", "level", level);
    }

    public void ShowAdsGacha()
    {
        LogEvent("show_ads_gacha");
    }

    public void ShowAdsGachaClick()
    {
        LogEvent("show_ads_gacha_click");
    }

    /// <summary>
    /// Turns a 0-based ship index into a 1-based name: 0 gives "ship1" and 6 gives "ship7".
    /// </summary>
    public void TestShip(int ship)
    {
        LogEvent("test_ship", "ship_type", "ship" + (ship + 1));
    }

    /// <summary>
    /// The event name embeds the offer id, so "abc" gives "show_offer_abc". ShowOfferDirectPoint
    /// uses the same event name with the key direct_point instead of lastGame, so one event name
    /// can carry either key.
    /// </summary>
    public void ShowOfferLastGame(string offerId, int levelLastGame)
    {
        LogEvent("show_offer_" + offerId, "lastGame", levelLastGame);
    }

    /// <summary>
    /// Appends "_clickbuy" to the per-offer name, so "abc" gives "show_offer_abc_clickbuy".
    /// </summary>
    public void ShowOfferLastGameClickBuy(string offerId, int levelLastGame)
    {
        LogEvent("show_offer_" + offerId + "_clickbuy", "lastGame", levelLastGame);
    }

    public void ShowOfferDirectPoint(string offerId, string screenDirect)
    {
        LogEvent("show_offer_" + offerId, "direct_point", screenDirect);
    }

    public void ShowOfferDirectPointClickBuy(string offerId, string screenDirect)
    {
        LogEvent("show_offer_" + offerId + "_clickbuy", "direct_point", screenDirect);
    }

    /// <summary>
    /// Unlike ShowOffer, every offer shares one event name, and the id travels as the offer_id
    /// parameter.
    /// </summary>
    public void ShowButtonOffer(string offerId)
    {
        LogEvent("show_button_offer", "offer_id", offerId);
    }

    public void ShowButtonOfferClick(string offerId)
    {
        LogEvent("show_button_offer_click", "offer_id", offerId);
    }

    /// <summary>
    /// Day 7 gives "retent_7", sent to Firebase and to AppsFlyer. The AppsFlyer call gets an empty
    /// dictionary, so no parameters. It sits outside any try block, so an exception it throws
    /// reaches the caller.
    /// </summary>
    public void Retent(int day)
    {
        LogEvent("retent_" + day);

        AppsFlyer.trackRichEvent("retent_" + day, new Dictionary<string, string>());
    }

    /// <summary>
    /// The count is embedded in the name: 10 gives "open_10_gacha", sent to both services.
    /// </summary>
    public void OpenGacha(int value)
    {
        LogEvent(string.Format("open_{0}_gacha", value));

        AppsFlyer.trackRichEvent(string.Format("open_{0}_gacha", value), new Dictionary<string, string>());
    }

    /// <summary>
    /// Sent to both services with a fixed name and no parameters.
    /// </summary>
    public void OpenX1Gacha()
    {
        LogEvent("gacha_open_x1");
        
        AppsFlyer.trackRichEvent("gacha_open_x1", new Dictionary<string, string>());
    }

    public void OpenX5Gacha()
    {
        LogEvent("gacha_open_x5");
        
        AppsFlyer.trackRichEvent("gacha_open_x5", new Dictionary<string, string>());
    }

    /// <summary>
    /// The value is embedded in the name, so 100 gives "spent_100_crystals" on both services.
    /// </summary>
    public void SpentXCrystals(int value)
    {
        LogEvent(string.Format("spent_{0}_crystals", value));

        AppsFlyer.trackRichEvent(string.Format("spent_{0}_crystals", value), new Dictionary<string, string>());
    }

    /// <summary>
    /// "k" is written after the number, so the caller must pass thousands: 5 gives
    /// "spent_5k_golds". The method does no division itself.
    /// </summary>
    public void SpentXGold(int value)
    {
        LogEvent(string.Format("spent_{0}k_golds", value));

        AppsFlyer.trackRichEvent(string.Format("spent_{0}k_golds", value), new Dictionary<string, string>());
    }

    #endregion
}
