/// <summary>
/// Shop packs. None means no pack.
/// </summary>
public enum TypeCrystalsPacks
{
    None,
    Crystal,
    StarterPack,
    SubscriptionPack,
    ReinforcementPack,
    EnhancementPack,
    SurvivalKit,
    BravePack,
    EvolvePackRareShip,
    EvolvePackEpicShip
}
