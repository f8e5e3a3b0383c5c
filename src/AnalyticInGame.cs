using System.Collections.Generic;
using UnityEngine;

public class AnalyticInGame
{
    public int item_life_coll;
    public int item_bomb_coll;
    public int item_ship_coll;
    public int item_shield_coll;

    public int item_life;
    public int item_bomb;
    public int item_ship;
    public int item_shield;

    public int reward_gold;
    public int reward_gem;
    public int reward_gold_drop;

    public int duration;
    public int wave_passed;
    
    public int view_ads_bonus;
    
    public int revive_ads;
    public int revive_gem;
    
    public int level;
    public int revive_times;
    public string levelType;
    public string reward_piece;

    /// <summary>
    /// Holds the wave numbers of the first four deaths in the order they happened; Die fills it and
    /// uses deadCount as the next slot.
    /// </summary>
    public int[] deathPoints = new int[4];

    public int booster_gunupgrade;
    public int booster_shield;
    public int booster_overload;

    public Dictionary<int,int> bossDeadPhases = new Dictionary<int, int>();

    public float boss_duration;
    public float miniboss_duration;
    
    int levelStartTime;
    int levelEndTime;

    #region CLEAR DATA
    /// <summary>
    /// Counts the deaths stored in deathPoints and is also the index of the next free slot; it
    /// never goes above deathPoints.Length.
    /// </summary>
    int deadCount = 0;
    public void ClearData()
    {
        item_life_coll = 0;
        item_bomb_coll = 0;
        item_ship_coll = 0;
        item_shield_coll = 0;

        item_life = 0;
        item_bomb = 0;
        item_ship = 0;
        item_shield = 0;

        reward_gold = 0;
        reward_gem = 0;
        reward_gold_drop = 0;
        reward_piece = string.Empty;

        duration = 0;
        wave_passed = 0;

        view_ads_bonus = 0;
        revive_ads = 0;
        revive_times = 0;
        revive_gem = 0;

        deadCount = 0;

        boss_duration = 0;
        miniboss_duration = 0;

        booster_gunupgrade = 0;
        booster_shield = 0;
        booster_overload = 0;
        
        deathPoints = new int[4];
        
        // Puts boss phases 1 to 4 back at zero so DieAtBossPhase can read and increment them;
        // until ClearData first runs, the dictionary is empty.
        bossDeadPhases.Clear();
        bossDeadPhases.Add(1, 0);
        bossDeadPhases.Add(2, 0);
        bossDeadPhases.Add(3, 0);
        bossDeadPhases.Add(4, 0);
    }
    #endregion

    public void StartLevel(int currentLevel)
    {
        // Resets every per-level counter before the new level is set; level and levelType are not
        // reset by ClearData, so they are overwritten here.
        ClearData();
        level = currentLevel;

        // Levels repeat in groups of eight: level 12 gives 12 % 8 = 4, a miniboss; level 16 gives
        // 0, a boss; level 13 gives 5, a normal level.
        if (level % 8 == 4)
        {
            levelType = "miniboss";
        }
        else if (level % 8 == 0)
        {
            levelType = "boss";
        }
        else
        {
            levelType = "normal";
        }
        // EndLevel reads this start time, so duration is the seconds spent in this level only if
        // StartLevel ran first.
        levelStartTime = Static.CurrentTimeInSecond;
    }

    public void EndLevel()
    {
        levelEndTime = Static.CurrentTimeInSecond;
        duration = levelEndTime - levelStartTime;
    }

    public void SetBossMiniBossDuration(WaveType waveType, float duration)
    {
        // Any wave type other than Boss or MiniBoss leaves both durations unchanged.
        if (waveType.Equals(WaveType.Boss))
        {
            boss_duration = duration;
        }
        else if (waveType.Equals(WaveType.MiniBoss))
        {
            miniboss_duration = duration;
        }
    }

    public void KillEnemy(string enemyName = "creep")
    {

    }

    public void Reward(int gold, int gem, int goldDrop, string rewardPiece)
    {
        reward_gold = gold;
        reward_gem = gem;
        reward_gold_drop = goldDrop;
        reward_piece = rewardPiece;
    }

    public void PassWave()
    {
        wave_passed++;
    }

    public void Revive(bool ads, bool free, int gem)
    {
        if (ads)
        {
            // Works as a flag, not a count: after several ad revives it stays at 1, while
            // revive_times counts each revive.
            revive_ads = 1;
            AnalyticDataCollector.Instance.viewVideosRevive++;
        }
        else
        {
            AnalyticDataCollector.Instance.SpentGem(SpentOn.revive, gem);
        }

        // The gem amount is added on ad revives too, not only when gems are spent.
        revive_gem += gem;
        revive_times++;
    }

    public void Die(int waveNumer)
    {
        // Only the first four deaths are stored; any later death is dropped without notice.
        if (deadCount < deathPoints.Length)
        {
            deathPoints[deadCount] = waveNumer;
            deadCount++;
        }
    }
    
    public void DieAtBossPhase(int phase)
    {
        // Phase must be 1 to 4, the keys that ClearData adds; any other key makes the indexer read
        // throw KeyNotFoundException.
        bossDeadPhases[phase] = bossDeadPhases[phase] + 1;
    }
}
