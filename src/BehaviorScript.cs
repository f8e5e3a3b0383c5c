/// <summary>
/// Wave behaviour presets: mixed, shoot-only and dive-only, plus stalk, free, asteroid, boss and
/// static waves.
/// </summary>
public enum BehaviorScript
{
    MixedBalance,
    MixedDiveFocus,
    MixedShootFocus,
    ShootOnlyStraight,
    ShootOnlyAim,
    DiveOnlyStraight,
    DiveOnlyHoming,
    StalkWave,
    FreeWave,
    AsteroidWave,
    FastAsteroidWave,
    BossWave,
    StaticWave
}
