/// <summary>
/// MegaSaw's rocket: launched downward, then it homes on its target.
/// </summary>
public class DiveMissile : HeatSeekingMissile
{
}
