/// <summary>
/// What gold and gems are spent on. Analytics stores the int value and prints ToString().
/// </summary>
public enum SpentOn
{
    upgrade,
    unlock,
    evolve,
    gacha,
    supply_shop,
    revive
}
