/// <summary>
/// Reward flown by CoinEffectController.
/// </summary>
public enum REWARD_QUEST
{
    GOLD
}
