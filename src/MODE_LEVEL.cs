/// <summary>
/// Level mode kept by UIPlayerInfor. No mode is named anywhere yet.
/// </summary>
public enum MODE_LEVEL
{
}
