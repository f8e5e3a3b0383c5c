/// <summary>
/// Item quest conditions.
/// </summary>
public enum QUEST_ITEM
{
    COLLECT_POWER,
    KILL_ENEMY_OVERLOAD,
    PICK_GOLD
}
