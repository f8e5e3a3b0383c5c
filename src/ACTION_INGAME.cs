/// <summary>
/// In-game actions that advance quests.
/// </summary>
public enum ACTION_INGAME
{
    KILL_ENEMY,
    PASS_LEVEL
}
