/// <summary>
/// How a victory gold reward is shown.
/// </summary>
public enum GOLD_REWARD
{
    COLLECT,
    REWARD
}
