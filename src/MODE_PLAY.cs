/// <summary>
/// Where the player is: home screen, campaign or endless.
/// </summary>
public enum MODE_PLAY
{
    HOME,
    CAMPAIGN,
    ENDLESS
}
