/// <summary>
/// Status texts of a pilot training upgrade step.
/// </summary>
public static class STRING_TRAING_UPGRADE
{
    public const string UNLOCK = "UNLOCK";
    public const string UPGRADE_BRONZE = "UPGRADE BRONZE";
    public const string UPGRADE_SILVER = "UPGRADE SILVER";
    public const string UPGRADE_GOLD = "UPGRADE GOLD";
}
