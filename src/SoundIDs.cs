/// <summary>
/// Sound ids, imported with using static by PopupDetailEvolve. None is named anywhere yet.
/// </summary>
public enum SoundIDs
{
}
