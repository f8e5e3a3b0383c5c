using System;
using System.Collections.Generic;

/// <summary>
/// A wave ready to play, built by GameController or EndlessController: enemies[i] flies to
/// enemySlots[i], with the wave's difficulty, behaviours and gold.
/// </summary>
[Serializable]
public class GameWave
{
    public WaveType waveType;
    public string formationName;
    public BehaviorScript behaviorScript;
    public List<BehaviorType> behaviorTypes = new List<BehaviorType>();
    public List<Enemy> enemies = new List<Enemy>();
    public List<EnemySlot> enemySlots = new List<EnemySlot>();
    public Difficult waveDifficult;
    public MobBehaviorDifficult mobDifficult;
    public float waveGold;
    public float hoarderGold;
    public bool swap;
    public bool dropPowerUp;
    public string powerUpName;
}
