/// <summary>
/// Where gold and gems come from. Analytics stores the int value and prints ToString().
/// </summary>
public enum EarnSource
{
    campaign,
    endless,
    daily_quest,
    weekly_quest,
    gacha,
    purchase
}
