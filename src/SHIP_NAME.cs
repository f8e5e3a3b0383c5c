/// <summary>
/// Player ships. The value is the ship id ("Ship" + (id + 1) in the ship data), so quests cast ids
/// to it and the upgrade config lists ships in this order.
/// </summary>
public enum SHIP_NAME
{
    VALIANT,
    SPITFIRE,
    REDTAIL,
    PROXIMO,
    FIZARD,
    TEMPEST,
    CRYO,
    CORVUS
}
