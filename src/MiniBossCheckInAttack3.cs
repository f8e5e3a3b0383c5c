/// <summary>
/// Shared state of the yellow miniboss's third attack: it lasts until COUNT_BULLET of its
/// SUM_BULLET shards have reached the screen edge.
/// </summary>
public static class MiniBossCheckInAttack3
{
    public static bool inAttack3;
    public static int COUNT_BULLET;
    public static int SUM_BULLET;
}
