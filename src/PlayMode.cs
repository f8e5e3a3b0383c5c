/// <summary>
/// Game modes counted by analytics.
/// </summary>
public enum PlayMode
{
    campaign,
    endless,
    boss
}
