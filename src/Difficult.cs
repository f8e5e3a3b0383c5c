using System;

/// <summary>
/// A wave's difficulty and the HP, enemy type and behaviour factors worked out from it.
/// </summary>
[Serializable]
public class Difficult
{
    public int level;
    public float difficulty;
    public float mobHP;
    public float mobType;
    public float mobBehavior;
}
