global using DirectPoint = AnalyticDataCollection.DirectPoint;

/// <summary>
/// Holds DirectPoint, the analytics entry points of a screen. The global alias above lets scripts
/// name it bare as well as AnalyticDataCollection.DirectPoint.
/// </summary>
public static class AnalyticDataCollection
{
    public enum DirectPoint
    {
        home,
        splash,
        map,
        backfrom_map,
        endless,
        endlevel,
        upgrade,
        replay,
        previous_level,
        defeat_popup,
        nav_play,
        nav_gacha,
        nav_quest,
        nav_shop,
        nav_upgrade
    }
}
