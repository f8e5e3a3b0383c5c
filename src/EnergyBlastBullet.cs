/// <summary>
/// MegaSaw's slow energy blast. It flies and returns as any enemy bullet does.
/// </summary>
public class EnergyBlastBullet : BossBullet
{
}
