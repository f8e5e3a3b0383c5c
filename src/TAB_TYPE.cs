/// <summary>
/// Tabs of the home navigator.
/// </summary>
public enum TAB_TYPE
{
    TAB_SHOP,
    TAB_UPGRADE,
    TAB_PLAY,
    TAB_QUEST,
    TAB_GACHA
}
