/// <summary>
/// Every reward, piece, booster and buff item. Saves store ToString(), so names must stay.
/// Value 0 is BLUEWING, which RewardVictory badges as a piece; ship pieces follow in SHIP_NAME
/// order.
/// </summary>
public enum ITEM_NAME
{
    BLUEWING,
    VALIANT_PIECES,
    SPITFIRE_PIECES,
    REDTAIL_PIECES,
    PROXIMO_PIECES,
    FIZARD_PIECES,
    TEMPEST_PIECES,
    CRYO_PIECES,
    CORVUS_PIECES,
    NEBULA_PIECES,
    CORSAIR_PIECES,
    PLACEHOLDER_PIECE,
    PIECE,
    GOLD_SMALL_AMOUNT,
    CRYSTAL_SMALL_AMOUNT,
    CRYSTAL_MEDIUM_AMOUNT,
    GOLD_BOOST,
    DAMAGE_BOOST,
    SHIELD_BOOST,
    OVERLOAD_BOOST,
    HERO_GALAXY,
    BRAVE_PILOT,
    FREE_REVIVE,
    SUPPLY_BOX,
    TRAINING_CARD,
    RANDOM_BOOSTER,
    RANDOM_RARE_SHIP,
    RANDOM_EPIC_SHIP,
    NONE_ITEM
}
