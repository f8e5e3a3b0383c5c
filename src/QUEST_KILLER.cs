/// <summary>
/// Killer quest conditions.
/// </summary>
public enum QUEST_KILLER
{
    ANY_ENEMY,
    ANY_ENEMY_WEEKLY,
    RANDOM_SHIP
}
