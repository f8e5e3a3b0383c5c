/// <summary>
/// Tooltip looks.
/// </summary>
public enum TOOLTIP_TYPE
{
    NORMAL
}
