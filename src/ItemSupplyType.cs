/// <summary>
/// Kinds of supply shop item.
/// </summary>
public enum ItemSupplyType
{
    Gold,
    GoldAds,
    ShipParts,
    Buff,
    Booster,
    BoostersX5,
    BoostersX10,
    ClassicBox,
    FreeRevive,
    PilotTrainingCard
}
