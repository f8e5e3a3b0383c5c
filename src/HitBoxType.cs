/// <summary>
/// Kind of boss hit box.
/// </summary>
public enum HitBoxType
{
    Vunerable
}
