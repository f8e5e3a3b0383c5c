/// <summary>
/// Spend quest conditions. The first is weekly only (QuestSpend draws from index 1).
/// </summary>
public enum QUEST_SPEND
{
    SPEND_CRYSTAL,
    SPEND_GOLD,
    UPGRADE
}
