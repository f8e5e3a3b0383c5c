/// <summary>
/// Performance quest conditions.
/// </summary>
public enum QUEST_PERFORMANCE
{
    PASS_WAVE_WITH_TIME,
    PASS_ALL_WAVE_IN_TIME
}
