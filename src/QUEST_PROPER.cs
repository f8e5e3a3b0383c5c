/// <summary>
/// Whether a quest is tracked in game or out of game.
/// </summary>
public enum QUEST_PROPER
{
    INGAME,
    OUTGAME
}
