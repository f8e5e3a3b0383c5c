/// <summary>
/// Expiry kind of a quest.
/// </summary>
public enum QUEST_TYPE
{
    DAILY_LEVEL_PASS,
    WEEKLY_QUEST
}
