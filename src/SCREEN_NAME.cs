/// <summary>
/// Scenes that FaderScene and LoadingController switch between.
/// </summary>
public enum SCREEN_NAME
{
    HOME,
    LEVELMAP,
    PLAY,
    ENDLESSPLAY,
    GACHA,
    TESTSHIP
}
