/// <summary>
/// Ads quest conditions.
/// </summary>
public enum QUEST_ADS
{
    VIDEO_ADS
}
