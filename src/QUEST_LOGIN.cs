/// <summary>
/// Login quest conditions.
/// </summary>
public enum QUEST_LOGIN
{
    LOGIN,
    DAILY_GIFT
}
