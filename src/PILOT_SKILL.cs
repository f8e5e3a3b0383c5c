/// <summary>
/// Pilot skills named in the upgrade config; saves key them by ToString(). One per TRANING_TYPE.
/// </summary>
public enum PILOT_SKILL
{
    PILOT_GUN,
    PILOT_OVERLOAD,
    PILOT_SHIELD,
    PILOT_MISSILE,
    PILOT_WEALTH
}
