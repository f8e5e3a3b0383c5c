/// <summary>
/// Screens where a custom offer may pop up.
/// </summary>
public enum ScreenOffer
{
    START,
    BACK_TO_MAIN_MENU,
    DEFEAT
}
