/// <summary>
/// Kinds of enemy, from the plain creep up to the boss.
/// </summary>
public enum EnemyType
{
    Creep,
    BigCreep,
    Meteor,
    MiniBoss,
    Boss
}
