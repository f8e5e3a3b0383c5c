/// <summary>
/// Tabs of the quest screen.
/// </summary>
public enum QUEST_TAB
{
    TAB_DAILY,
    TAB_WEEKLY
}
