/*
 * Persists player progress in GameData: how often each quest was finished in each quest mode, the
 * current daily-gift day, and when the daily gift was last taken, which CheckExpireDailyGift
 * compares against the clock.
 */
using System;
using UnityEngine;

public class DataPlayerRecord
{
    public static string krc_time_done_quest_in_quest_mode = "krc_time_done_quest_@1@_in_@2@";
    public static string krc_cur_day_daily_gift = "krc_cur_day_daily_gift";
    public static string krc_time_received_daily_gift = "krc_time_received_daily_gift";

    public static void SaveCountFinishQuest(string quest_mode, string quest)
    {
        // For quest "q1" and mode "m" the key becomes "krc_time_done_quest_q1_in_@m@", with the
        // mode keeping its surrounding @ signs; GetCountFinishQuest builds the same key.
        string key = krc_time_done_quest_in_quest_mode.Replace("@1@", quest);
        key = key.Replace("@2@", "@" + quest_mode + "@");
        // A missing key reads as -1, so the first finish stores 0.
        int value = GameData.Instance.GetNodeIntValue(key, -1);
        value = value + 1;
        GameData.Instance.AddValue(key, value);
        GameData.Instance.dataKeeper.CountFinishQuest(quest_mode, quest);
    }
    public static int GetCountFinishQuest(string quest_mode, string quest)
    {
        string key = krc_time_done_quest_in_quest_mode.Replace("@1@", quest);
        key = key.Replace("@2@", "@" + quest_mode + "@");
        return GameData.Instance.GetNodeIntValue(key, -1);
    }

    public static void SetDayDailyGift(int day)
    {
        GameData.Instance.AddValue(krc_cur_day_daily_gift, day);
    }

    public static int GetCurDayDailyGift()
    {
        return GameData.Instance.GetNodeIntValue(krc_cur_day_daily_gift, -1);
    }


    public static void SetTimeReceivedDailyGift()
    {
        // Saved in the current culture's default format, which the TryParse in
        // CheckExpireDailyGift reads back.
        string timeReceive = DateTime.Now.ToString();
        GameData.Instance.AddValue(krc_time_received_daily_gift, timeReceive);
    }

    public static bool CheckExpireDailyGift()
    {
        string timeReceiveSaved = GameData.Instance.GetNodeStringValue(krc_time_received_daily_gift, "null");
        // A gift never received counts as expired, while an unparsable stored time returns false.
        if (timeReceiveSaved.Equals("null")) return true;
        DateTime dt;
        if (DateTime.TryParse(timeReceiveSaved, out dt))
        {
            // Days counts whole 24-hour spans, so a full day must have elapsed; a new calendar
            // date alone is not enough.
            if ((DateTime.Now.Subtract(dt).Days >= 1))
            {
                return true;
            }
        }
        return false;
    }
}
