/*
 * Player progress: levels played, per-level stats, used loot boxes, endless waves and the chosen
 * ship.
 */
using System.Collections.Generic;

public class PlayerProgress {
    public int lastPlayedLevel;
    public int currentPlayableLevel = 1;
    public List<LevelProgress> levelProgress = new List<LevelProgress>();
    public List<int> usedLootBoxIds = new List<int>();
    public int maxEndlessPassedWave;
    public int sessionCount;
    public int currentSelectedShipId;
    public int weeklyPassedEndlessWaves;
}
