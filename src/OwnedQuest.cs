/*
 * Holds one quest's state, plus the storage-key names and templates used to persist in-game,
 * out-game, daily and weekly quests.
 */
using UnityEngine;

public class OwnedQuest
{
    public QUEST_PROPER questProperty;
    public QUEST_TYPE questType;
    /// <summary>
    /// isClaim is an int flag, not a bool.
    /// </summary>
    public int idQuest, levelQuest, curProgress, isClaim;
    public string timeQuest;

    public static string KEY_STORE_LEVEL_QUEST_IN_GAME = "key_store_level_quest_in_game_@id@";
    public static string KEY_STORE_LEVEL_QUEST_OUT_GAME = "key_store_level_quest_out_game_@id@";
    public static string KEY_STORE_TIME_DAILY_QUEST = "time_daily";
    public static string KEY_STORE_DAILY_QUEST = "daily_quest";
    public static string KEY_STORE_SUM_DAILY_QUEST = "sum_daily_quest";
    public static string KEY_STORE_TIME_WEEKY_QUEST = "time_weeky";
    public static string KEY_STORE_WEEKY_QUEST = "weeky_quest";
    public static string KEY_STORE_SUM_WEEKY_QUEST = "sum_weeky_quest";

    public static string KEY_STORE_QUEST_TYPE = "@type@_quest_type_@id@";
    public static string KEY_STORE_QUEST_PROPERTY = "@type@_quest_property_@id@";
    public static string KEY_STORE_QUEST_IDQUEST = "@type@_quest_id_quest_@id@";
    public static string KEY_STORE_QUEST_LEVEL = "@type@_quest_level_@id@";
    public static string KEY_STORE_QUEST_CURPROGRESS = "@type@_quest_cur_progress_@id@";
    public static string KEY_STORE_QUEST_CLAIMED = "@type@_quest_@id@_is_claimed";
}
