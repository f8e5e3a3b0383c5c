/// <summary>
/// Quest categories; saved quests store ToString().
/// </summary>
public enum QUEST_TYPE2
{
    KILLER,
    SPEND,
    PERFORMANCE,
    ITEM,
    DIVERSITY,
    BOSSKILLER,
    ADS,
    LOGIN
}
