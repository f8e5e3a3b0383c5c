/// <summary>
/// Loot boxes, in the order of LootBoxController's box ids (0 Classic, 1 Tempest, 2 Proximo).
/// </summary>
public enum BOX_TYPE
{
    CLASSIC_BOX,
    TEMPEST_BOX,
    PROXIMO_BOX
}
