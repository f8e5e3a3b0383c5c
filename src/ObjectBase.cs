global using AnimatorState = ObjectBase.AnimatorState;

/// <summary>
/// Holds AnimatorState, the enemy animation states. The global alias above lets scripts name it
/// bare as well as ObjectBase.AnimatorState.
/// </summary>
public static class ObjectBase
{
    public enum AnimatorState
    {
        Idle,
        Flying,
        Attack,
        Action,
        Stunned,
        Dead
    }
}
