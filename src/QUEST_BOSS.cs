/// <summary>
/// Boss quest conditions. The first two are the weekly ones (QuestKeeper draws 0 or 1 for the
/// weekly list; QuestBoss draws daily ones from index 2).
/// </summary>
public enum QUEST_BOSS
{
    KILLER_BOSS_WEEKLY,
    KILLER_MINIBOSS_WEEKLY,
    KILLER_BOSS,
    KILLER_MINIBOSS
}
