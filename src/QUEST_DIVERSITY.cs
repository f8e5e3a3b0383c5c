/// <summary>
/// Diversity quest conditions.
/// </summary>
public enum QUEST_DIVERSITY
{
    PASS_WAVE_X_ENDLESS,
    PASS_WAVE_X_ENDLESS_WEEKLY,
    PASS_X_CAMPAIGN,
    PASS_X_ENDLESS
}
