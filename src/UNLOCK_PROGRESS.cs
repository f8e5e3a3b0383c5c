/// <summary>
/// Features unlocked by level progress. DataKeeper stores the first-time flags by ToString().
/// </summary>
public enum UNLOCK_PROGRESS
{
    UNLOCK_UPGRADESHIP,
    UNLOCK_SPITFIRE,
    UNLOCK_REDTAIL,
    UNLOCK_EVOLVESHIP,
    UNLOCK_SHOP,
    UNLOCK_QUEST,
    UNLOCK_GACHA,
    UNLOCK_ENDLESS,
    HAS_NEW_SHIP
}
