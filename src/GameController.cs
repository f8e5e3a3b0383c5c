/*
 * Runs one campaign level as a scene singleton. On start it loads saved data, fills object pools,
 * and builds each wave of the chosen level from the level table. Enemy HP, enemy evolution and
 * behaviour are scaled by a per-level difficulty curve, and the level's gold is split across the
 * waves. Play then moves wave by wave: RemoveEnemy posts a WaveEnd event when the last tracked
 * enemy goes, and that event runs a coroutine that rates the wave, clears enemy bullets, and
 * either starts the next wave after delays or wins the level. Public methods add to and remove
 * from the shared lists of enemies, enemy bullets and dropped items.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

#region GameController class

/******************************************
*                                         
*           GameController CLASS          
*                                         
*****************************************/

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last GameController to wake is the one every caller reaches through
    /// Instance.
    /// </summary>
    private static GameController instance;
    public static GameController Instance => instance;
    #region Variable

    [SerializeField] protected Level currentLevel;
    public string currentLevelNumber;
    public int currentWaveIndex;
    /// <summary>
    /// One-based wave number for display, e.g. index 0 shows as wave 1.
    /// </summary>
    public virtual int CurrentWaveNumber => currentWaveIndex + 1;

    /// <summary>
    /// Filled by LoadEnemyByDifficult with one GameWave per entry of the level's wave table, in
    /// play order. currentWaveIndex indexes into it.
    /// </summary>
    protected List<GameWave> waveLists = new List<GameWave>();
    public List<GameWave> WaveLists => waveLists;

    private bool gameOver = false;
    public bool GameOver
    {
        get => gameOver;
        set => gameOver = value;
    }

    /// <summary>
    /// When true, StartWave resets the wave but does not start the WaveTimer coroutine.
    /// </summary>
    public bool showTutorial = true;

    public bool pausing;

    public virtual bool isEndless => false;

    /// <summary>
    /// Virtual so a subclass can override it; when true, DropGold drops nothing.
    /// </summary>
    public virtual bool isTestShip => false;

    #region FloatingNebula
    [SerializeField] protected GameObject floatingBG = null;
    #endregion Floating background

    #region TUTORIAL

    [SerializeField]
    protected GameObject tutorialCanvas;

    #endregion

    #region Time

    /// <summary>
    /// Seconds spent in the current wave. WaveTimer advances it each frame while waveTiming is
    /// true, and StartWave resets it to zero.
    /// </summary>
    protected float waveTimer;
    [SerializeField] protected float nextWaveDelay = 1f;
    /// <summary>
    /// In a timed wave, WaveTimer asks WaveController for a difficulty increase after this many
    /// seconds, at most once per wave.
    /// </summary>
    protected float maxTimePerWave = 30f;
    protected bool difficultIncreaseTriggered = false;
    public bool DifficultIncreaseTriggered => difficultIncreaseTriggered;
    /// <summary>
    /// Keeps the WaveTimer loop running; StopWaveTiming clears it.
    /// </summary>
    public bool waveTiming = false;

    public Text waveTimerText;

    /// <summary>
    /// Sum of all wave timers. StopWaveTiming adds to it and StartLevel resets it.
    /// </summary>
    float totalPlayTime = 0;
    #endregion Time

    #region Rating
    /// <summary>
    /// Counts of waves rated great (rating 1) and cool (rating 1 or 2). LevelWin compares them with
    /// the wave count to set its all-great and all-cool flags.
    /// </summary>
    protected int greatRatingCount = 0;
    protected int coolRatingCount = 0;
    #endregion

    #region Object Reference

    /// <summary>
    /// Names of pooled prefabs. LoadObjectToPool fills six instances per effect, five per bullet
    /// and one per item.
    /// </summary>
    [SerializeField] private string[] effectNames;

    [SerializeField] private string[] bulletNames;

    [SerializeField]
    private string[] itemNames;
    /// <summary>
    /// Per-level copy of the drop table, built in LoadLevel and read by the weighted picks in
    /// DropItem and HoarderDropItem.
    /// </summary>
    protected List<LevelDropItem> levelDropItems = new List<LevelDropItem>();

    /// <summary>
    /// Live enemies. When RemoveEnemy empties this list the WaveEnd event fires, so an enemy that
    /// is never added here does not hold the wave open.
    /// </summary>
    public List<BaseEnemy> enemies = new List<BaseEnemy>();
    public List<Bullet> enemyBullets = new List<Bullet>();
    /// <summary>
    /// Dropped items and coins on the field. DropItem rolls a power-up only while fewer than two of
    /// these exist, coins included.
    /// </summary>
    public List<Item> items = new List<Item>();
    public int collectedGold;

    #endregion

    #region Effect

    protected System.Random random;

    #endregion

    protected ShipController playerShip;
    public ShipController PlayerShip => playerShip;

    #region DropItem 

    /// <summary>
    /// Level difficulty from Formula.GetLevelDifficulty, stored before the wave builder caps it at
    /// the scaling table's top row.
    /// </summary>
    public float bossDifficult = 0;
    /// <summary>
    /// When set, WaveEnd sets powerupCountDownRate to zero between waves; StartWave sets it back to
    /// one.
    /// </summary>
    public bool dropItemPauseCountDownWhileWaveEnd;
    /// <summary>
    /// Hoarders still to place while waves are built. LoadEnemyByDifficult loads it from the level
    /// and ReplaceCreepWithHoarder decrements it.
    /// </summary>
    private int hoarderCount = 2;
    public bool isWon = true;
    protected float defaultPowerUpDropRate = 5f;
    protected float powerupDropRateIncreasePerSec = 3f;
    /// <summary>
    /// Chance in percent, rolled against Random.Range(0, 100), that a qualifying kill drops a
    /// power-up. FixedUpdate raises it every physics step, and it falls back to
    /// defaultPowerUpDropRate after each drop and at the start of each wave and level.
    /// </summary>
    [SerializeField] protected float currentPowerUpDropRate = 5f;
    public float dropItemDisappearRate = 1;
    public float powerupCountDownRate = 1;
    #endregion DropItem 
    #endregion Variable

    #region Unity function
    /// <summary>
    /// Runs before Start, so the singleton and playerShip are in place when InitNormalMode builds
    /// the level. A sleepTimeout of -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen
    /// on during play.
    /// </summary>
    protected virtual void Awake()
    {
        instance = this;
        Screen.sleepTimeout = -1;
        waveTimerText.text = "00";

        playerShip = FindObjectOfType<ShipController>();
    }

    protected virtual void Start()
    {
        // Turns the per-second growth into a per-physics-step amount for FixedUpdate. E.g. 3 per
        // second with a fixedDeltaTime of 0.02 gives 0.06 per step. Running this a second time
        // would shrink it again, which is why it sits in Start.
        powerupDropRateIncreasePerSec *= Time.fixedDeltaTime;

        AnalyticDataCollector.Instance.PlayNewGame(PlayMode.campaign);
        AnalyticDataCollector.Instance.LevelStart(UINaviInGame.instance.GetCurLevel());
        AnalyticsManager.Instance.LevelStart(UINaviInGame.instance.GetCurLevel());
        // Records in PlayerPrefs that a campaign game has been played.
        PlayerPrefs.SetInt("playedcampaign", 1);

        InitNormalMode();
    }

    private void OnDisable()
    {
        SoundManager.Instance.StopAllMusic();
    }

    protected virtual void OnApplicationQuit()
    {
    }
    #endregion Unity function

    #region Init
    /// <summary>
    /// Saved data is loaded and the WaveEnd listener registered before LoadLevel, because LoadLevel
    /// reads GameData tables. In test mode no level is loaded here; the level picker button is
    /// shown instead.
    /// </summary>
    void InitNormalMode()
    {
        showTutorial = false;

        if (showTutorial && !Static.testMode && UINaviInGame.instance.GetCurLevel() == 1)
        {
            tutorialCanvas.SetActive(true);
        }
        
        random = new System.Random();
        GameData.Instance.LoadData();
        RegisterEvent();

        LoadObjectToPool();

        if (!Static.testMode)
        {
            LoadLevel(UINaviInGame.instance.GetCurLevel().ToString());
        }
        else
        {
            UIInGame.Instance.LoadLevelButton();
        }
    }
    protected void RegisterEvent()
    {
        // The listener delegate is kept in the waveEnd field, and each WaveEnd event starts a
        // fresh WaveEnd coroutine on this object.
        waveEnd = param =>
        {
            StartCoroutine(WaveEnd());
        };
        this.RegisterListener(EventID.WaveEnd, waveEnd);
    }
    private Action<object> waveEnd = null;
    #endregion

    /// <summary>
    /// Runs once per physics step, so the drop chance grows with elapsed time until a drop or a new
    /// wave resets it.
    /// </summary>
    private void FixedUpdate()
    {
        currentPowerUpDropRate += powerupDropRateIncreasePerSec;
    }

    #region level function
    /// <summary>
    /// Sets up the chosen level: drop table, waves and enemy pools, then the player ship, intro
    /// text and sounds. levelNumber must be a key of GameData.Instance.levels and must parse as an
    /// integer.
    /// </summary>
    public void LoadLevel(string levelNumber)
    {
        currentLevelNumber = levelNumber;
        currentLevel = GameData.Instance.levels[currentLevelNumber];

        levelDropItems.Clear();
        // Each entry is built fresh. It takes the level's own dropRate when useCustom is set,
        // otherwise the global rate of the drop item with that itemId.
        foreach (LevelDropItem levelDropItem in currentLevel.levelDropItems)
        {
            LevelDropItem copyLevelDropItem = new LevelDropItem();
            copyLevelDropItem.itemName = levelDropItem.itemName;
            copyLevelDropItem.maxItemPerLevel = levelDropItem.maxItemPerLevel;
            copyLevelDropItem.dropRate = levelDropItem.useCustom
                ? levelDropItem.dropRate
                : GameData.Instance.dropItems[levelDropItem.itemId].itemDropRate;
            levelDropItems.Add(copyLevelDropItem);

        }

        waveLists.Clear();
        LoadEnemyByDifficult(int.Parse(levelNumber));

        floatingBG.SetActive(true);

        if (Static.testMode)
        {
            // Test mode builds the key from the ship index, e.g. index 2 gives Ship03.
            var shipId = "Ship0" + (PlayerShip.CurrentShipIndex + 1);
            PlayerShip.CurrentShip.SetupShip(GameData.Instance.ships[shipId], PlayerShip.CurrentShip.currentShipEvolve, PlayerShip.CurrentShip.currentShipLevel);
        }
        else
        {
            var shipInfo = UINaviInGame.instance.GetCurrentShip();
            // The selected ship's id plus one becomes the key, prefixed with Ship0 unless it
            // already contains S.
            var shipId = (shipInfo.shipId + 1) + string.Empty;
            if (!shipId.Contains("S"))
            {
                shipId = "Ship0" + shipId;
            }
            PlayerShip.SetupShip(GameData.Instance.ships[shipId], shipInfo.level, shipInfo.evolve);
        }
        PlayerShip.CurrentShip.PlayFlyinAnimation();
        UIInGame.Instance.ShowText(string.Format(UILocalization.Instance.GetLocalizedValue("txt_current_level"), levelNumber));
        UIInGame.Instance.SetTextStyle("txt_current_level");
        InGameSound.Instance.PlayShipEngine(1, true);
        InGameSound.Instance.PlayAmbienceWind();
        InGameSound.Instance.PlaySoundTrack();
        GameData.Instance.dataKeeper.PlayLevel(int.Parse(levelNumber));
    }

    /// <summary>
    /// Builds waveLists for a level. The level difficulty is capped at the last row of the scaling
    /// table. HP, mob-type and mob-behaviour multipliers then come from
    /// Static.DifficultStatCalculate, using the two table rows whose difficulties bracket it. Each
    /// multiplier stays 1 if no pair of rows brackets the difficulty.
    /// </summary>
    protected void LoadEnemyByDifficult(int levelNumber)
    {
        DifficultScaling difficultScaling = GameData.Instance.difficultScaling;
        float levelDiff = Formula.GetLevelDifficulty(levelNumber);
        bossDifficult = levelDiff;
        if (levelDiff >= difficultScaling.difficults[difficultScaling.difficults.Count - 1].difficulty)
        {
            levelDiff = difficultScaling.difficults[difficultScaling.difficults.Count - 1].difficulty;
        }

        hoarderCount = currentLevel.hoarderCount;
        // Gold split, e.g. a total of 1000 with two hoarders: levelGold is 400, the hoarder pool
        // is 15*2*400/100 = 120, which leaves 280 for waves and 60 per hoarder, and the level
        // reward is 600. Level numbers of zero or below are priced as level 8.
        var levelTotalGold = Formula.GoldByLevel(levelNumber > 0 ? levelNumber : 8, levelDiff);
        float levelGold = levelTotalGold * 0.4f;
        float hoarderGold = 15 * hoarderCount * levelGold / 100;
        levelGold -= hoarderGold;
        hoarderGold /= hoarderCount;
        currentLevel.levelReward = (int)(levelTotalGold * 0.6f);
        currentLevel.levelGold = (int)levelGold;
        float hpDifficult = 1;
        float mobDifficult = 1;
        float mobBehaviorDifficult = 1;
        for (int i = 0; i < difficultScaling.difficults.Count; i++)
        {
            if (levelDiff >= difficultScaling.difficults[i].difficulty && levelDiff <= difficultScaling.difficults[i + 1].difficulty)
            {
                hpDifficult = Static.DifficultStatCalculate(levelDiff,
                    difficultScaling.difficults[i].difficulty,
                    difficultScaling.difficults[i + 1].difficulty,
                    difficultScaling.difficults[i].mobHP,
                    difficultScaling.difficults[i + 1].mobHP);

                mobDifficult = Static.DifficultStatCalculate(levelDiff,
                    difficultScaling.difficults[i].difficulty,
                    difficultScaling.difficults[i + 1].difficulty,
                    difficultScaling.difficults[i].mobType,
                    difficultScaling.difficults[i + 1].mobType);

                mobBehaviorDifficult = Static.DifficultStatCalculate(levelDiff,
                    difficultScaling.difficults[i].difficulty,
                    difficultScaling.difficults[i + 1].difficulty,
                    difficultScaling.difficults[i].mobBehavior,
                    difficultScaling.difficults[i + 1].mobBehavior);
                break;
            }
        }

        float baseMod = difficultScaling.baseMod;
        float modChange = difficultScaling.modChange;

        bool lastWaveIsBoss = false;

        // Counts Formation and Elite waves, the only ones that can get a hoarder. The builder
        // decrements it as it passes each one.
        int creepFormationCount = 0;
        for (int j = 0; j < currentLevel.levelWaves.Count; j++)
        {
            LevelWave levelWave = currentLevel.levelWaves[j];
            Wave wave = GameData.Instance.waves[levelWave.waveName];
            if (wave.waveType.Equals(WaveType.Formation) || wave.waveType.Equals(WaveType.Elite))
            {
                creepFormationCount++;
            }
        }
        #region build wave data
        // Largest count of each enemy name in any single wave. LoadEnemyToPool creates that many
        // instances per name in advance.
        Dictionary<string, int> maxEnemyPerWave = new Dictionary<string, int>();
        for (int i = 0; i < currentLevel.levelWaves.Count; i++)
        {
            LevelWave levelWave = currentLevel.levelWaves[i];
            Wave wave = GameData.Instance.waves[levelWave.waveName];
            Formation formation = GameData.Instance.formations[wave.formationName];

            GameWave waveData;
            waveData = new GameWave();
            waveData.waveType = wave.waveType;
            waveData.behaviorTypes = new List<BehaviorType>(levelWave.waveBehaviors);
            waveData.behaviorScript = levelWave.behaviorScript;
            if (wave.waveType.Equals(WaveType.Boss))
            {
                lastWaveIsBoss = true;
            }
            // Growth by wave index i: difficulty scales by 1.15^i times the current baseMod, and
            // HP by 1.184^i. So wave index 2 has about 1.32 and 1.40 times the first wave's
            // values, before baseMod and the HP modifier below.
            float waveDiff = levelDiff * Mathf.Pow(1.15f, i) * baseMod;
            Difficult waveDifficult = new Difficult();
            waveDifficult.level = levelNumber;
            waveDifficult.difficulty = waveDiff;
            waveDifficult.mobHP = hpDifficult * Mathf.Pow(1.184f, i);
            float hpMod = 1;
            // HP modifier from the value stored under Static.abtestingKey: 1 gives 0.8, 2 gives
            // 1.2, and 0 or any other value keeps 1.
            switch (PlayerPrefs.GetInt(Static.abtestingKey, 0))
            {
                case 0:
                    hpMod = 1f;
                    break;
                case 1:
                    hpMod = 0.8f;
                    break;
                case 2:
                    hpMod = 1.2f;
                    break;
            }
            waveDifficult.mobHP *= hpMod;
            waveDifficult.mobType = mobDifficult;
            waveDifficult.mobBehavior = mobBehaviorDifficult;
            MobBehaviorDifficult mobBehaviorDiff = new MobBehaviorDifficult();
            // Behaviour stats come from the mobBehaviorDifficults table at this baseMod-scaled
            // value. At or above the last row the row is copied; otherwise CalculateDifficult
            // works between the bracketing rows with the formation's enemy count.
            mobBehaviorDiff.difficulty = waveDifficult.mobBehavior * baseMod;
            if (mobBehaviorDiff.difficulty >= difficultScaling.mobBehaviorDifficults[difficultScaling.mobBehaviorDifficults.Count - 1].difficulty)
            {
                mobBehaviorDiff = new MobBehaviorDifficult(difficultScaling.mobBehaviorDifficults[difficultScaling.mobBehaviorDifficults.Count - 1]);
            }
            else
            {
                for (int k = 0; k < difficultScaling.mobBehaviorDifficults.Count; k++)
                {
                    if (mobBehaviorDiff.difficulty >= difficultScaling.mobBehaviorDifficults[k].difficulty && mobBehaviorDiff.difficulty <= difficultScaling.mobBehaviorDifficults[k + 1].difficulty)
                    {
                        mobBehaviorDiff.CalculateDifficult(difficultScaling.mobBehaviorDifficults[k], difficultScaling.mobBehaviorDifficults[k + 1], formation.enemyList.Count);
                        break;
                    }
                }
            }
            waveData.mobDifficult = mobBehaviorDiff;
            waveData.waveDifficult = waveDifficult;

            waveData.formationName = wave.formationName;
            List<EnemySlot> enemySlots = new List<EnemySlot>();
            List<Enemy> waveEnemies = new List<Enemy>();
            // Each formation slot is copied and paired with the Enemy named by the slot's
            // placeHolder in the level wave's enemy set. If a lookup throws, the chain of keys is
            // logged and no Enemy is added for that slot.
            for (int k = 0; k < formation.enemyList.Count; k++)
            {
                EnemySlot slot;
                slot = new EnemySlot();
                slot.Copy(formation.enemyList[k]);
                enemySlots.Add(slot);
                try
                {
                    waveEnemies.Add(new Enemy(GameData.Instance.enemies[wave.enemySets[levelWave.enemySetIndex].enemies[slot.placeHolder]]));
                }
                catch (Exception e)
                {
                    Debug.Log(wave.waveName);
                    Debug.Log(slot.placeHolder);
                    Debug.Log(wave.enemySets[levelWave.enemySetIndex].enemies[slot.placeHolder]);
                    Debug.Log(GameData.Instance.enemies[wave.enemySets[levelWave.enemySetIndex].enemies[slot.placeHolder]]);
                    Debug.Log(e.Message);
                }
            }
            // Enemies evolve only when the enemy set allows difficulty scaling and the level wave
            // also asks for evolved enemies.
            if (wave.enemySets[levelWave.enemySetIndex].useDifficultScaling && levelWave.evolveEnemy)
            {
                SetEnemyByWaveDiffcult(ref enemySlots, ref waveEnemies, formation, waveDifficult);
            }
            waveData.enemySlots = new List<EnemySlot>(enemySlots);
            if (wave.waveType.Equals(WaveType.Formation) || wave.waveType.Equals(WaveType.Elite))
            {
                // While fewer hoarders remain than Formation and Elite waves are left, each such
                // wave rolls hoarderAppearRatePerWave percent. Once hoarders equal or outnumber
                // those waves, the threshold is 100 and the roll always passes, so the remaining
                // hoarders go into the remaining waves whenever each has a creep to replace.
                if (hoarderCount > 0)
                {
                    int rand = UnityEngine.Random.Range(0, 100);
                    if (rand < (hoarderCount < creepFormationCount ? currentLevel.hoarderAppearRatePerWave : 100))
                    {
                        ReplaceCreepWithHoarder(ref waveEnemies, ref waveData, hoarderGold);
                    }
                }
                creepFormationCount--;
            }
            waveData.enemies = new List<Enemy>(waveEnemies);
            for (int k = 0; k < waveData.enemies.Count; k++)
            {
                Enemy enemy = waveData.enemies[k];
                EnemySlot slot = waveData.enemySlots[k];
                // Multipliers below 1 are skipped, so scaling can only raise baseHP.
                if (waveDifficult.mobHP >= 1)
                {
                    enemy.baseHP *= waveDifficult.mobHP;
                }
                waveData.enemies[k] = enemy;
                waveData.enemySlots[k] = slot;
            }
            Dictionary<string, int> waveEnemyCount = new Dictionary<string, int>();
            for (int k = 0; k < waveData.enemies.Count; k++)
            {
                Enemy enemy = waveData.enemies[k];
                if (waveEnemyCount.ContainsKey(enemy.enemyName))
                {
                    waveEnemyCount[enemy.enemyName]++;
                }
                else
                {
                    waveEnemyCount.Add(enemy.enemyName, 1);
                }
            }
            var enemyNames = new List<string>(waveEnemyCount.Keys).ToArray();
            foreach (var enemyName in enemyNames)
            {
                if (maxEnemyPerWave.ContainsKey(enemyName))
                {
                    if (maxEnemyPerWave[enemyName] < waveEnemyCount[enemyName])
                    {
                        maxEnemyPerWave[enemyName] = waveEnemyCount[enemyName];
                    }
                }
                else
                {
                    maxEnemyPerWave.Add(enemyName, waveEnemyCount[enemyName]);
                }
            }
            // baseMod bounces between the table's baseMod and maxMod: on overshoot the step flips
            // and is applied twice to come back inside. E.g. base 1, step 0.1, max 1.2 runs 1.1,
            // 1.2, then 1.3 flips to 1.1, then 1.0, then 0.9 flips to 1.1.
            baseMod += modChange;
            if (baseMod > difficultScaling.maxMod ||
                baseMod < difficultScaling.baseMod)
            {
                modChange *= -1;
                baseMod += 2 * modChange;
            }

            // These overrides set the value the next wave uses. After wave index 6, 16, 26 and so
            // on it drops to 0.65, and the last wave always gets 1.
            var evenStage = i + 2;
            if (evenStage % 10 == 8)
            {
                baseMod = 0.65f;
            }
            if (i + 1 == currentLevel.levelWaves.Count - 1)
            {
                baseMod = 1;
            }
            waveData.swap = levelWave.swap;

            waveData.dropPowerUp = levelWave.dropPowerUp;
            waveData.powerUpName = levelWave.powerUpName;

            waveLists.Add(waveData);

        }
        // Gold is split into equal shares. If any wave is of Boss type, two extra shares are added
        // and both go to the last wave. E.g. five waves with a boss and 280 gold make seven shares
        // of 40: the first four waves get 40 each and the last gets 120.
        int waveCount = waveLists.Count;
        if (lastWaveIsBoss)
        {
            waveCount += 2;
        }
        float goldPerWave = levelGold / waveCount;
        for (int i = 0; i < waveCount; i++)
        {
            int wave = i;
            if (wave > waveLists.Count - 1)
            {
                wave = waveLists.Count - 1;
                var waveData = waveLists[wave];
                waveData.waveGold += goldPerWave;
                waveLists[wave] = waveData;
            }
            else
            {
                var waveData = waveLists[wave];
                waveData.waveGold = goldPerWave;
                waveLists[wave] = waveData;
            }
        }
        #endregion
        LoadEnemyToPool(maxEnemyPerWave);

    }

    /// <summary>
    /// Evolves random enemies until the wave's summed difficultPoint reaches mobType times its
    /// starting sum; with a mobType of 1 or less the loop never runs. Each evolution also turns the
    /// mirror slot in the same row into the evolved enemy. The loop gives up after as many
    /// non-evolvable picks as there are enemies, counted over the whole call.
    /// </summary>
    protected void SetEnemyByWaveDiffcult(ref List<EnemySlot> enemySlots, ref List<Enemy> waveEnemies, Formation formation, Difficult waveDifficult)
    {
        int enemyDifficult = GetEnemyPoint(waveEnemies);
        float totalEnemyPoint = enemyDifficult * waveDifficult.mobType;
        int noEvolveCount = 0;
        while (enemyDifficult < totalEnemyPoint)
        {
            int randomId = UnityEngine.Random.Range(0, waveEnemies.Count);

            if (waveEnemies[randomId].EvolveAble())
            {
                string evolveTo = waveEnemies[randomId].evolveTo;
                waveEnemies[randomId] = new Enemy(GameData.Instance.enemies[evolveTo]);

                var slot = enemySlots[randomId];
                // Slot ids are split at the first dot, and the part after it is the column. The
                // mirror column is columnCount minus column minus 1. E.g. with 5 columns, slot 2.0
                // mirrors to 2.4, while 2.2 mirrors to itself.
                var enmOffset = 1 + int.Parse(slot.slotId.Substring(slot.slotId.IndexOf(".") + 1, slot.slotId.Length - (slot.slotId.IndexOf(".") + 1)));
                var symEnmOffset = formation.columnCount - enmOffset;
                var symEnmId = slot.slotId.Substring(0, slot.slotId.IndexOf(".") + 1) + symEnmOffset;
                for (int i = 0; i < enemySlots.Count; i++)
                {
                    if (enemySlots[i].slotId == symEnmId)
                    {
                        waveEnemies[i] = new Enemy(GameData.Instance.enemies[evolveTo]);
                        break;
                    }
                }
                enemyDifficult = GetEnemyPoint(waveEnemies);
            }
            else
            {
                noEvolveCount++;
                if (noEvolveCount >= waveEnemies.Count)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Swaps one random Creep, shuffled by fresh GUIDs, for a Hoarder and gives the wave this
    /// hoarder's gold. A wave with no Creep is left as it is, and hoarderCount stays unchanged.
    /// </summary>
    protected void ReplaceCreepWithHoarder(ref List<Enemy> waveEnemies, ref GameWave gameWave, float hoarderGold)
    {
        var shuffledCreeps = waveEnemies.Where(e => e.enemyType.Equals(EnemyType.Creep))
                                 .OrderBy(t => Guid.NewGuid()).ToList();

        var creep = shuffledCreeps.FirstOrDefault();
        if (creep != null)
        {
            var hoarder = new Enemy(GameData.Instance.enemies["Hoarder"]);
            gameWave.hoarderGold = hoarderGold;
            waveEnemies[waveEnemies.IndexOf(creep)] = hoarder;
            hoarderCount--;
        }
    }

    /// <summary>
    /// For each enemy name, one loaded instance plus count minus one clones go into the pool,
    /// giving count instances in all. enemyName is set before cloning, so the clones copy it. One
    /// Hoarder is always pooled as well.
    /// </summary>
    protected void LoadEnemyToPool(Dictionary<string, int> enemyList)
    {
        List<string> keys = new List<string>(enemyList.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            Enemy enemyData = GameData.Instance.enemies[keys[i]];

            GameObject enemyPrefab = Instantiate(AssetLoader.Load<GameObject>("Prefabs/Enemies/" + enemyData.enemyName));
            BaseEnemy enm = enemyPrefab.GetComponent<BaseEnemy>();
            enm.SetPreference();
            enm.enemyName = enemyData.enemyName;
            Enumerable.Range(0, enemyList[keys[i]] - 1).ToList().ForEach(
                delegate (int arg)
                {
                    GameObject obj = Instantiate(enemyPrefab);
                    Pooling.Instance.ReturnObject(enemyData.enemyName, obj);
                }
            );
            Pooling.Instance.ReturnObject(enemyData.enemyName, enemyPrefab);
        }
        var hoarderPrefab = Instantiate(AssetLoader.Load<GameObject>("Prefabs/Enemies/Hoarder"));
        var hoarder = hoarderPrefab.GetComponent<BaseEnemy>();
        hoarder.SetPreference();
        hoarder.enemyName = "Hoarder";
        Pooling.Instance.ReturnObject("Hoarder", hoarderPrefab);
    }

    /// <summary>
    /// Sum of difficultPoint over the list; an empty list gives 0.
    /// </summary>
    protected int GetEnemyPoint(List<Enemy> enemyList)
    {
        int result = 0;
        for (int i = 0; i < enemyList.Count; i++)
        {
            result += enemyList[i].difficultPoint;
        }
        return result;
    }

    protected void LoadObjectToPool()
    {
        // Each prefab is spawned and returned at once, so the instances already exist in the pool
        // before play.
        for (int i = 0; i < effectNames.Length; i++)
        {
            Pooling.Instance.ReturnObject(effectNames[i], Pooling.Instance.SpawnObject(effectNames[i], "Effects/"));
            Pooling.Instance.ReturnObject(effectNames[i], Pooling.Instance.SpawnObject(effectNames[i], "Effects/"));
            Pooling.Instance.ReturnObject(effectNames[i], Pooling.Instance.SpawnObject(effectNames[i], "Effects/"));
            Pooling.Instance.ReturnObject(effectNames[i], Pooling.Instance.SpawnObject(effectNames[i], "Effects/"));
            Pooling.Instance.ReturnObject(effectNames[i], Pooling.Instance.SpawnObject(effectNames[i], "Effects/"));
            Pooling.Instance.ReturnObject(effectNames[i], Pooling.Instance.SpawnObject(effectNames[i], "Effects/"));
        }
        for (int i = 0; i < bulletNames.Length; i++)
        {
            Pooling.Instance.ReturnObject(bulletNames[i], Pooling.Instance.SpawnObject(bulletNames[i], "Bullets/"));
            Pooling.Instance.ReturnObject(bulletNames[i], Pooling.Instance.SpawnObject(bulletNames[i], "Bullets/"));
            Pooling.Instance.ReturnObject(bulletNames[i], Pooling.Instance.SpawnObject(bulletNames[i], "Bullets/"));
            Pooling.Instance.ReturnObject(bulletNames[i], Pooling.Instance.SpawnObject(bulletNames[i], "Bullets/"));
            Pooling.Instance.ReturnObject(bulletNames[i], Pooling.Instance.SpawnObject(bulletNames[i], "Bullets/"));
        }

        for (int i = 0; i < itemNames.Length; i++)
        {
            Pooling.Instance.ReturnObject(itemNames[i], Pooling.Instance.SpawnObject(itemNames[i], "Items/"));
        }
    }

    /// <summary>
    /// Resets per-level counters and the drop chance, shows the boss warning or the wave text for
    /// the first wave, and hands that GameWave to WaveController. waveLists must already be built,
    /// or index 0 throws.
    /// </summary>
    public virtual void StartLevel()
    {
        greatRatingCount = 0;
        coolRatingCount = 0;
        totalPlayTime = 0;
        currentWaveIndex = 0;
        currentPowerUpDropRate = defaultPowerUpDropRate;

        if (GameData.Instance.formations[waveLists[currentWaveIndex].formationName].waveType.Equals(WaveType.Boss))
        {
            UINaviInGame.instance.ShowPopupWarning();
        }
        else
        {
            UIInGame.Instance.StartWaveText(currentWaveIndex + 1, waveLists.Count);
        }
        WaveController.Instance.StartWave(waveLists[currentWaveIndex]);
        UIInGame.Instance.ShowUI();
    }

    protected virtual IEnumerator WaveEnd()
    {
        // The timer is read before StopWaveTiming so the wave's duration is still available for
        // analytics and quests.
        float waveTime = waveTimer;
        WaveController.Instance.OnWaveEnd();
        int waveRating = StopWaveTiming();

        if (currentWaveIndex < waveLists.Count - 1)
        {
            if (dropItemPauseCountDownWhileWaveEnd)
            {
                powerupCountDownRate = 0;
            }
        }
        else
        {
            PlayerShip.DisableAllHitBox();
        }

        // Enemy bullets are returned to the pool and the list cleared before the short pause.
        for (int i = 0; i < enemyBullets.Count; i++)
        {
            Pooling.Instance.ReturnObject(enemyBullets[i].gameObject.name, enemyBullets[i].gameObject);
        }
        enemyBullets.Clear();

        yield return new WaitForSeconds(0.05f);

        // Boss and MiniBoss waves skip the rating text.
        bool lastWaveWasBoss = false;
        if (waveLists[currentWaveIndex].waveType.Equals(WaveType.Boss) || waveLists[currentWaveIndex].waveType.Equals(WaveType.MiniBoss))
        {
            lastWaveWasBoss = true;
        }
        else
        {
            UIInGame.Instance.WaveEndText(waveRating);
        }

        AnalyticDataCollector.Instance.analIngame.SetBossMiniBossDuration(waveLists[currentWaveIndex].waveType, waveTime);
        AnalyticDataCollector.Instance.analIngame.PassWave();
        // Last wave: an ending that is not a boss waits 1.5 seconds, then the magnet goes to full
        // range and GameWin runs. Otherwise the next wave starts after nextWaveDelay, then an
        // optional fixed power-up drop and the banner or boss warning, then a further
        // nextWaveDelay + 1 seconds.
        if (currentWaveIndex + 1 >= waveLists.Count)
        {
            if (!lastWaveWasBoss)
            {
                yield return new WaitForSeconds(1.5f);
            }
            PlayerShip.SetUseMaxMagnetRange(true);
            QuestDataCollection.Instance.NotiUserPassLevel(UIPlayerInfor.Instance.CurrentLevel);
            GameWin();
        }
        else
        {
            QuestDataCollection.Instance.PassWaveCampaignMode(waveTime);
            // Wait for next wave
            yield return new WaitForSeconds(nextWaveDelay);

            // The index advances only after the first delay, so the drop, banner and StartWave all
            // read the upcoming wave.
            currentWaveIndex++;

            if (waveLists[currentWaveIndex].dropPowerUp)
            {
                DropCertainItem(waveLists[currentWaveIndex].powerUpName);
            }

            // This check reads the waveType of the wave's formation, while lastWaveWasBoss reads
            // the GameWave's own waveType.
            if (GameData.Instance.formations[waveLists[currentWaveIndex].formationName].waveType.Equals(WaveType.Boss))
            {
                UINaviInGame.instance.ShowPopupWarning();
                InGameSound.Instance.StopSoundTrack();
                InGameSound.Instance.PlayBossSoundTrack();
            }
            else
            {
                UIInGame.Instance.StartWaveText(currentWaveIndex + 1, waveLists.Count);
            }
            yield return new WaitForSeconds(nextWaveDelay + 1);

            WaveController.Instance.StartWave(waveLists[currentWaveIndex]);
        }
    }
    #endregion level function

    #region Wave function and check

    /// <summary>
    /// Resets per-wave state and starts the timer coroutine only when showTutorial is false. The
    /// meteor seed combines level and wave, e.g. level 12 at wave index 3 gives 12003.
    /// </summary>
    public virtual void StartWave()
    {
        gameOver = false;
        currentPowerUpDropRate = defaultPowerUpDropRate;
        waveTiming = true;
        difficultIncreaseTriggered = false;
        waveTimer = 0;
        if (!showTutorial)
        {
            StartWaveTimer();
        }
        powerupCountDownRate = 1;
        Static.seedRandomWaveMeteorNew = currentWaveIndex + int.Parse(currentLevelNumber) * 1000;
    }

    public void StartWaveTimer()
    {
        StartCoroutine(WaveTimer());
    }

    /// <summary>
    /// Returns the wave rating. Untimed waves (Boss, MiniBoss, Meteor, or a formation without
    /// timeLimiting) and waves of up to 15 seconds get 1, up to 22 seconds gets 2, and anything
    /// longer gets 3. Rating 1 counts as both great and cool, 2 as cool only; e.g. an 18-second
    /// timed wave rates 2.
    /// </summary>
    public virtual int StopWaveTiming()
    {
        waveTiming = false;
        totalPlayTime += waveTimer;

        if (waveLists[currentWaveIndex].waveType.Equals(WaveType.Boss)
            || waveLists[currentWaveIndex].waveType.Equals(WaveType.MiniBoss)
            || waveLists[currentWaveIndex].waveType.Equals(WaveType.Meteor)
            || !GameData.Instance.formations[waveLists[currentWaveIndex].formationName].timeLimiting)
        {
            greatRatingCount++;
            coolRatingCount++;
            return 1;
        }

        if (waveTimer <= 15f)
        {
            greatRatingCount++;
            coolRatingCount++;
            return 1;
        }
        else if (waveTimer <= 22f)
        {
            coolRatingCount++;
            return 2;
        }

        return 3;
    }

    /// <summary>
    /// Loops once per frame until StopWaveTiming clears waveTiming. Untimed waves show an infinity
    /// sign and never ask for the increase, but still set difficultIncreaseTriggered after
    /// maxTimePerWave.
    /// </summary>
    protected virtual IEnumerator WaveTimer()
    {
        bool untimedWave = waveLists[currentWaveIndex].waveType.Equals(WaveType.Boss)
                           || waveLists[currentWaveIndex].waveType.Equals(WaveType.MiniBoss)
                           || waveLists[currentWaveIndex].waveType.Equals(WaveType.Meteor)
                           || !GameData.Instance.formations[waveLists[currentWaveIndex].formationName].timeLimiting;
        if (untimedWave)
        {
            waveTimerText.text = "∞";
        }
        while (waveTiming)
        {
            waveTimer += Time.deltaTime;
            if (!untimedWave)
            {
                // Shown as two whole digits, e.g. 7.4 seconds shows as 07.
                waveTimerText.text = waveTimer.ToString("00");
            }

            if (waveTimer >= maxTimePerWave && !difficultIncreaseTriggered)
            {
                difficultIncreaseTriggered = true;
                if (!untimedWave)
                {
                    WaveController.Instance.DifficultIncrease();
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// After five seconds, clears every tracked enemy's isDoingSomething flag and has
    /// WaveController order them all to dive.
    /// </summary>
    protected IEnumerator CheckRemainEnemy()
    {
        yield return new WaitForSeconds(5f);

        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            enemies[i].isDoingSomething = false;
        }
        WaveController.Instance.AllDive();
    }
    #endregion Wave function

    #region Game result
    /// <summary>
    /// In test mode or on level 1 the ship revives instead. Otherwise progress is finished waves
    /// over the total, plus the current wave's share scaled by how far it got. E.g. ten waves,
    /// index 4, 15 of 20 enemies gone: 0.4 + 0.1 * 0.75 = 0.475. On a boss wave the share is scaled
    /// by the boss's GetHealthLeftPercent instead.
    /// </summary>
    public virtual void GameLose()
    {
        if (Static.testMode || currentLevel.levelNumber.Equals("1"))
        {
            PlayerShip.Revive();
            return;
        }

        isWon = false;
        float progress = (float)currentWaveIndex / waveLists.Count;
        var formation = GameData.Instance.formations[waveLists[currentWaveIndex].formationName];
        if (formation.waveType.Equals(WaveType.Boss))
        {
            BaseEnemy boss = enemies.Where(enemy => enemy.enemyType.Equals(EnemyType.Boss)).FirstOrDefault();
            if (boss != null)
            {
                progress += 1f / waveLists.Count * boss.health.GetHealthLeftPercent();
            }
        }
        else
        {
            progress += 1f / waveLists.Count * ((float)(waveLists[currentWaveIndex].enemies.Count - enemies.Count) / (float)waveLists[currentWaveIndex].enemies.Count);
        }
        UINaviInGame.instance.ShowPopupDieCownDown(progress);

        AnalyticDataCollector.Instance.analIngame.Die(currentWaveIndex + 1);
        // Analytics gets the boss's one-based phase, or 4 when no boss is left in the enemy list.
        if (waveLists[currentWaveIndex].waveType == WaveType.Boss)
        {
            var boss = enemies.Where(enemy => enemy.enemyType.Equals(EnemyType.Boss)).FirstOrDefault();
            if (boss != null)
            {
                var bossController = boss.GetComponent<MobBehavior>();
                AnalyticDataCollector.Instance.analIngame.DieAtBossPhase(bossController.CurrentPhaseIndex + 1);
            }
            else
            {
                AnalyticDataCollector.Instance.analIngame.DieAtBossPhase(4);
            }
        }
    }

    /// <summary>
    /// Marks the game as won and over, runs the ship's exit coroutine and opens the quest popup.
    /// The victory popup is shown separately by LevelWin.
    /// </summary>
    protected void GameWin()
    {
        isWon = true;
        gameOver = true;
        StartCoroutine(PlayerShip.ToInfinityAndBeyond());
        UINaviInGame.instance.ShowPopupQuestInGame();
    }
    public virtual void LevelWin()
    {
        // The reward array holds the collected gold, plus levelReward only when the level has not
        // been passed before. The two flags are true when every wave was rated cool or great.
        if (UINaviInGame.instance.isLevelPassed)
        {
            UINaviInGame.instance.ShowPopupVictory(true, coolRatingCount == waveLists.Count,
                greatRatingCount == waveLists.Count, new int[] { collectedGold });
        }
        else
        {
            UINaviInGame.instance.ShowPopupVictory(true, coolRatingCount == waveLists.Count, greatRatingCount == waveLists.Count, new int[] { collectedGold, currentLevel.levelReward });
        }
    }

    #endregion Game result

    #region Enemy and Item function

    public virtual bool IsLastWave
    {
        get
        {
            // True at or past the last index, and also when waveLists is empty.
            return currentWaveIndex >= waveLists.Count - 1;
        }
    }

    #region Enemy function

    public void AddEnemy(BaseEnemy baseEnemy)
    {
        enemies.Add(baseEnemy);
    }

    public void RemoveEnemy(BaseEnemy enemy, bool killed = true)
    {
        enemies.Remove(enemy);
        // Tweens are killed before the enemy dies and goes back to the pool, so no DOTween
        // animation keeps driving a pooled object. Removing the last tracked enemy posts WaveEnd.
        enemy.myTransform.DOKill();
        enemy.Die(killed);
        Pooling.Instance.ReturnObject(enemy.name, enemy.gameObject, 0);

        if (enemies.Count == 0)
        {
            // Post wave end
            this.PostEvent(EventID.WaveEnd);
        }
    }

    #endregion Enemy function

    #region Bullet function

    public void AddEnemyBullet(Bullet bullet)
    {
        enemyBullets.Add(bullet);
    }

    public void RemoveBullet(Bullet bullet)
    {
        // Player bullets go back through the pool's ReturnBullet and are not tracked in any list
        // here.
        Pooling.Instance.ReturnBullet(bullet, 0);
    }

    public void RemoveEnemyBullet(Bullet bullet)
    {
        enemyBullets.Remove(bullet);
        Pooling.Instance.ReturnObject(bullet.name, bullet.gameObject);
    }

    #endregion Bullet function

    #region Check func

    public virtual void EnemyDie(BaseEnemy enemy)
    {
        // Enemies no longer in the list are ignored, so a second death call for the same enemy
        // does nothing.
        if (!enemies.Contains(enemy))
        {
            return;
        }

        // Hoarders are recognised by GameObject name. They drop a weighted item with no chance
        // roll, on top of the normal drop.
        if (enemy.name.Equals("Hoarder"))
        {
            HoarderDropItem(enemy);
        }
        // Drops run before RemoveEnemy, so DropItem's count still includes this enemy.
        DropItem(enemy, enemy.myTransform.position);
        DropGold(enemy, enemy.myTransform.position);

        RemoveEnemy(enemy, true);
        WaveController.Instance.EnemyDie(enemy);
        WaveController.Instance.CheckLoopEnemy();

        if (UINaviInGame.instance != null)
        {
            UINaviInGame.instance.AddEnemyKilled();
        }
    }

    public void ClearAllEnemy()
    {
        // Removes every enemy as not killed, without posting WaveEnd. Iterating backwards keeps
        // indices valid while the list shrinks.
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            BaseEnemy enemy = enemies[i];
            enemies.Remove(enemy);
            enemy.myTransform.DOKill();
            enemy.Die(false);
            Pooling.Instance.ReturnObject(enemy.name, enemy.gameObject, 0);
        }
    }
    public void ClearAllEnemyCheckWaveEnd()
    {
        // Clears through RemoveEnemy, so WaveEnd is posted once, when the last enemy goes.
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            BaseEnemy enemy = enemies[i];
            RemoveEnemy(enemy, false);
        }
    }
    #endregion Check func

    #region Drop item and gold
    private void AddDropItem(Item item)
    {
        items.Add(item);
    }

    /// <summary>
    /// Remove item that disappear in scene.
    /// </summary>
    public void RemoveDropItem(Item item)
    {
        // The item is also removed from the ship magnet's tracking before it is pooled.
        items.Remove(item);
        playerShip.magnet.RemoveItem(item);
        Pooling.Instance.ReturnObject(item.name, item.gameObject);
    }

    private void DropItem(BaseEnemy enemy, Vector3 position)
    {
        // Ordinary enemies roll only while at least three enemies are tracked, this one included;
        // Boss and MiniBoss always roll. A roll also needs Random.Range(0, 100) below
        // currentPowerUpDropRate and fewer than two items on the field.
        if (!enemy.enemyType.Equals(EnemyType.Boss) &&
            !enemy.enemyType.Equals(EnemyType.MiniBoss) &&
            enemies.Count < 3)
        {
            return;
        }
        if (UnityEngine.Random.Range(0, 100) < currentPowerUpDropRate && items.Count < 2)
        {
            // Weighted pick over cumulative rates, skipping items already on the field, gun
            // upgrades at max power and shields while shielded. E.g. rates 50, 30, 20 give bounds
            // 50, 80, 100, and a roll of 65 picks the second. Rates are truncated to int. If every
            // item is skipped, the sum is 0, Random.Range(0, 0) returns 0 and nothing drops, but
            // the rate still resets.
            int dropRateSum = 0;
            List<string> itemNames = new List<string>();
            List<int> dropRateList = new List<int>();
            for (int i = 0; i < levelDropItems.Count; i++)
            {
                LevelDropItem ldi = levelDropItems[i];
                if (items.Where(item => item.itemName == ldi.itemName).FirstOrDefault() != null)
                {
                    continue;
                }
                switch (ldi.itemName)
                {
                    case "ItemGunUpgrade":
                        if (playerShip.CurrentPowerUp >= playerShip.MaxPowerUp)
                        {
                            continue;
                        }
                        break;
                    case "ItemShield":
                        if (playerShip.Shielding)
                        {
                            continue;
                        }
                        break;
                }
                dropRateSum += (int)ldi.dropRate;
                itemNames.Add(ldi.itemName);
                dropRateList.Add(dropRateSum);
            }
            int randDropValue = UnityEngine.Random.Range(0, dropRateSum);
            for (int j = 0; j < dropRateList.Count; j++)
            {
                if (randDropValue < dropRateList[j])
                {
                    var dropItem = Pooling.Instance.SpawnObject(itemNames[j], "Items/").GetComponent<Item>();
                    dropItem.myTransform.position = position;
                    dropItem.InititalScatter();
                    dropItem.itemName = itemNames[j];
                    AddDropItem(dropItem);
                    break;
                }
            }
            currentPowerUpDropRate = defaultPowerUpDropRate;
        }
    }

    /// <summary>
    /// Same weighted pick as DropItem, without the chance roll or the enemy and item count limits,
    /// spawning at the hoarder's position.
    /// </summary>
    public void HoarderDropItem(BaseEnemy hoarder)
    {
        int dropRateSum = 0;
        List<string> itemNames = new List<string>();
        List<int> dropRateList = new List<int>();
        for (int i = 0; i < levelDropItems.Count; i++)
        {
            LevelDropItem ldi = levelDropItems[i];
            if (items.Where(item => item.itemName == ldi.itemName).FirstOrDefault() != null)
            {
                continue;
            }
            switch (ldi.itemName)
            {
                case "ItemGunUpgrade":
                    if (playerShip.CurrentPowerUp >= playerShip.MaxPowerUp)
                    {
                        continue;
                    }
                    break;
                case "ItemShield":
                    if (playerShip.Shielding)
                    {
                        continue;
                    }
                    break;
            }
            dropRateSum += (int)ldi.dropRate;
            itemNames.Add(ldi.itemName);
            dropRateList.Add(dropRateSum);
        }
        int randDropValue = UnityEngine.Random.Range(0, dropRateSum);
        for (int j = 0; j < dropRateList.Count; j++)
        {
            if (randDropValue < dropRateList[j])
            {
                var dropItem = Pooling.Instance.SpawnObject(itemNames[j], "Items/").GetComponent<Item>();
                dropItem.myTransform.position = hoarder.myTransform.position;
                dropItem.InititalScatter();
                dropItem.itemName = itemNames[j];
                AddDropItem(dropItem);
                break;
            }
        }
    }

    /// <summary>
    /// Spawns the named item at x 0 on Static.MaxY. WaveEnd uses it for a wave's fixed power-up.
    /// </summary>
    public void DropCertainItem(string itemName)
    {
        var drop = Pooling.Instance.SpawnObject(itemName, "Items/").GetComponent<Item>();
        drop.myTransform.position = new Vector3(0, Static.MaxY, 0);
        drop.InititalScatter();
        drop.itemName = itemName;
        AddDropItem(drop);
    }
    /// <summary>
    /// Breaks the enemy's goldCarry into coins. Each step takes the first Static.CoinValues entry,
    /// in array order, that fits the remaining gold, and index i spawns prefab Coin(4 - i), so
    /// index 0 is Coin4. When no entry fits, the last index is used with the whole remainder as its
    /// value.
    /// </summary>
    public void DropGold(BaseEnemy enemy, Vector3 position)
    {
        if (isTestShip)
        {
            return;
        }

        int goldCarry = enemy.goldCarry;

        // goldCarry is zeroed before coins spawn and set back to the leftover, which is 0 after
        // the loop, so the same gold cannot be dropped twice.
        enemy.goldCarry = 0;
        while (goldCarry > 0)
        {
            int goldValue = goldCarry;
            int coinType = 0;

            for (int i = 0; i < Static.CoinValues.Length; i++)
            {
                coinType = i;
                if (goldCarry >= Static.CoinValues[i])
                {
                    goldValue = Static.CoinValues[i];
                    break;
                }
                else
                {
                    goldValue = goldCarry;
                }
            }

            var coin = Pooling.Instance.SpawnObject("Coin" + (4 - coinType), "Items/").GetComponent<Coin>();
            coin.myTransform.position = position;
            coin.InititalScatter();
            coin.itemName = "Coin";
            coin.coinValue = goldValue;
            AddDropItem(coin);
            goldCarry -= goldValue;
        }
        enemy.goldCarry = goldCarry;
        // Bosses also scatter seven extra Coin1 pickups worth 1 each.
        if (enemy.enemyType.Equals(EnemyType.Boss))
        {
            for (int i = 0; i < 7; i++)
            {
                var coin = Pooling.Instance.SpawnObject("Coin" + 1, "Items/").GetComponent<Coin>();
                coin.myTransform.position = position;
                coin.InititalScatter();
                coin.itemName = "Coin";
                coin.coinValue = 1;
                AddDropItem(coin);
            }
        }
    }
    #endregion Drop item and gold
    #endregion Enemy and Item function

    #region Enemy in scene

    /// <summary>
    /// Finds the on-screen enemy closest to source by squared distance, only within 225, i.e. 15
    /// units. Returns null if no enemy is that close.
    /// </summary>
    public Transform EnemyNearestToObject(Transform source, Transform currentTarget = null)
    {
        Transform target = null;
        float minDistance = 225f;
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].inScreen)
            {
                float distance = Vector3.SqrMagnitude(enemies[i].myTransform.position - source.position);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    target = enemies[i].myTransform;
                }
            }

        }
        return target;
    }

    public Transform ShipTransform => playerShip.myTransform;

    #endregion Enemy in scene

    public virtual GameWave CurrentGameWave
    {
        get
        {
            // Throws if currentWaveIndex is outside waveLists, e.g. before any level has been
            // loaded.
            return waveLists[currentWaveIndex];
        }
    }

}

#endregion GameController class
