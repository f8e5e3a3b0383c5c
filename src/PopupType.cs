/// <summary>
/// Kinds of PopupManager popup.
/// </summary>
public enum PopupType
{
    Inform,
    Confirm
}
