/// <summary>
/// Out-of-game actions that advance quests.
/// </summary>
public enum ACTION_OUTGAME
{
    LOGIN,
    SHARE,
    GACHA,
    EVOLVE
}
