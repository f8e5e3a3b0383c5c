/// <summary>
/// Enemy kinds credited to quests.
/// </summary>
public enum ENEMY_NAME
{
    DIVER
}
