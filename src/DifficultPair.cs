using System;

/// <summary>
/// A row of DifficultScaling.difficults: the difficulty of a level and the HP, enemy type and
/// behaviour factors at that difficulty. Rows are sorted by level and difficulty.
/// </summary>
[Serializable]
public class DifficultPair
{
    public int level;
    public float difficulty;
    public float mobHP;
    public float mobType;
    public float mobBehavior;
}
