/// <summary>
/// Ways a formation can move: idle, swing, circle or swap.
/// </summary>
public enum FormationMovement
{
    Idle,
    Swing,
    Circle,
    Swap
}
