/// <summary>
/// Actions a wave behaviour asks an enemy to perform.
/// </summary>
public enum ActionType
{
    Shoot,
    AimShoot,
    ShootFree,
    Dive,
    Stalk
}
