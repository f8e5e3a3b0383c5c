/// <summary>
/// Boosters that can be armed before a level.
/// </summary>
public enum BOOSTER_TYPE
{
    SHIELD,
    OVERLOAD,
    GUN
}
