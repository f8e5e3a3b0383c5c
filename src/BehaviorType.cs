/// <summary>
/// Behaviours an enemy kind lists in its data, parsed by name.
/// </summary>
public enum BehaviorType
{
    Shoot,
    AimShooting,
    Dive,
    SDive,
    ODive,
    MassDive,
    TrainDive,
    GroupDive,
    Stalk,
    Retreat,
    FreeShooting
}
