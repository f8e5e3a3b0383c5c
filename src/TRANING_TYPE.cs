/// <summary>
/// Pilot training lines.
/// </summary>
public enum TRANING_TYPE
{
    PILOT_GUN,
    PILOT_OVERLOAD,
    PILOT_SHIELD,
    PILOT_MISSILE,
    PILOT_WEALTH
}
