/// <summary>
/// Creep whose Dive behaviour is the Diver kind: it always seeks the ship, faster from the start.
/// While isChargeDiving is set, Dive leaves its movement alone.
/// </summary>
public class Diver : Creep
{
    public bool isChargeDiving;

    protected override void SetDiverType(Dive dive)
    {
        dive.diverType = Dive.DiverType.Diver;
    }
}
