/*
 * Runs endless mode, where waves are generated one at a time and never run out. InitEndless loads
 * game data, fills the object pools, shuffles a formation pool for each wave type and name pools
 * for bosses, minibosses and elites, sets up the player ship, picks a starting wave from the
 * ship's stats and builds the first wave. LoadWave chooses what comes next: a miniboss or boss on
 * every fifth real wave, otherwise a weighted random behavior that differs from the previous one.
 * LoadWaveWithFormation then turns the chosen formation into a GameWave with gold, interpolated
 * difficulty and concrete enemies, and stores it in currentGameWave and currentFormation.
 * StartLevel and the WaveEnd coroutine pass that stored wave to WaveController, and WaveEnd calls
 * LoadWave again after each wave, so a wave is always built before it is started.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Debug = UnityEngine.Debug;
using UnityEngine;

/// <summary>
/// IsLastWave is always false, so play continues until the player loses.
/// </summary>
public class EndlessController : GameController {

	#region Variable

	/// <summary>
	/// WaveEnd turns this object off and then on after each boss or miniboss wave, so its
	/// components get a fresh OnEnable each time.
	/// </summary>
	[SerializeField] private GameObject switchBG;
    /// <summary>
    /// Holds the most recent wave built by LoadWaveWithFormation. StartLevel, WaveEnd,
    /// StopWaveTiming, WaveTimer and CurrentGameWave all read it.
    /// </summary>
    [SerializeField] private GameWave currentGameWave;
    [SerializeField] private Formation currentFormation;
    /// <summary>
    /// A weighted table: percento is each entry's weight. LoadWave leaves out entries whose
    /// behaviorScript equals lastBehaviorScript before it picks one.
    /// </summary>
    [SerializeField] private RandomBehavior[] randomBehaviors;

    /// <summary>
    /// Starts at the value from Formula.GetEndlessStartWaveNumber. It drives the difficulty
    /// exponent, the five-wave behavior mod cycle and the wave number shown to the player.
    /// </summary>
    private int currentWave = 1;
    /// <summary>
    /// Always starts at 1 and decides the boss cadence, so the first miniboss comes on the fifth
    /// wave actually played, whatever wave number the run starts at. WaveEnd raises it together
    /// with currentWave.
    /// </summary>
    private int realWave = 1;

    /// <summary>
    /// Stops two hoarder waves from coming in a row among the wave types that can hold one. Boss,
    /// miniboss, free, meteor and stalk waves leave it unchanged.
    /// </summary>
    private bool hoarderSpawnLastWave = false;
    /// <summary>
    /// Set when a boss wave is queued, so WaveEnd knows to switch back to the normal soundtrack on
    /// the next non-boss wave.
    /// </summary>
    private bool lastWaveWasBoss;

    /// <summary>
    /// Each pool is walked in order through its index below and reshuffled when the index wraps.
    /// bossFormations is never shuffled, and LoadWave only ever uses its first element.
    /// </summary>
    private Formation[] normalFormations;
    private Formation[] freeFormations;
    private Formation[] meteorFormations;
    private Formation[] eliteFormations;
    private Formation[] miniBossFormations;
    private Formation[] bossFormations;
    private Formation[] stalkFormations;

    /// <summary>
    /// Creep, meteor and elite names are drawn by random index. Boss and miniboss names are walked
    /// in order by bossIndex and miniBossNameIndex.
    /// </summary>
    private string[] creepNames;
    private string[] bossNames;
    private string[] minibossNames;
    private string[] meteorsNames;
    private string[] eliteEnemyNames;

    // Calculate Gold
    private int normalWaveCount = 0;
    /// <summary>
    /// Each counter is passed by ref to Formula.GetEndlessWaveGold for its own category, so each
    /// category keeps a separate count. normalWaveCount covers every type that is not boss,
    /// miniboss or elite, and hoarderWaveCount is used whenever a hoarder spawns.
    /// </summary>
    private int eliteWaveCount = 0;
    private int miniBossWaveCount = 0;
    private int bossWaveCount = 0;
    private int hoarderWaveCount = 0;

    /// <summary>
    /// bossIndex indexes bossNames, not bossFormations. miniBossNameIndex is kept apart from
    /// miniBossIndex because the miniboss name and formation arrays can differ in length and wrap
    /// at different times.
    /// </summary>
    private int normalIndex = 0;
    private int freeIndex = 0;
    private int meteorIndex = 0;
    private int eliteIndex = 0;
    private int miniBossIndex = 0;
    private int bossIndex = 0;
    private int stalkIndex = 0;
    private int miniBossNameIndex = 0;

    /// <summary>
    /// These starting values are used only when the first wave's currentWave % 5 is 2, 3 or 4.
    /// Otherwise LoadWave overwrites them from difficultScaling before they are read. A value of 0
    /// overwrites only waveBehaviorMod.
    /// </summary>
    private float waveBehaviorMod = 0.65f;
    private float modChange = 0.35f;

    /// <summary>
    /// Starting at BossWave means the very first random pick also leaves out any table entry with
    /// the BossWave script.
    /// </summary>
    private BehaviorScript lastBehaviorScript = BehaviorScript.BossWave;

    #endregion

    #region Property

    public override bool isEndless { get { return true; } }
    public override int CurrentWaveNumber { get { return currentWave; } }

    #endregion

    #region Unity Methods

    /// <summary>
    /// The drop rate increase is converted from per second to per fixed step, so this must run only
    /// once. For example, 0.5 per second with a fixedDeltaTime of 0.02 becomes 0.01 per step.
    /// </summary>
    protected override void Start()
    {
        powerupDropRateIncreasePerSec = powerupDropRateIncreasePerSec * Time.fixedDeltaTime;
        showTutorial = false;
        AnalyticDataCollector.Instance.PlayNewGame(PlayMode.endless);
        PlayerPrefs.SetInt("playedendless", 1);
        InitEndless();
    }

    #endregion

	#region Init Endless

	/// <summary>
	/// This override is empty, so the base controller's quit handling does not run in endless mode.
	/// </summary>
	protected override void OnApplicationQuit()
	{
	}

    /// <summary>
    /// The order matters. Data is loaded before any filtering, the name arrays and pools exist
    /// before LoadWave, the ship is set up before its stats are read for the start wave, and
    /// LoadWave runs before StartLevel needs currentGameWave.
    /// </summary>
    private void InitEndless()
    {
        // One shared generator serves LoadWave, LoadWaveWithFormation and EnemyNameByPlaceHolder.
        random = new System.Random();
        GameData.Instance.LoadData();
        RegisterEvent();
        LoadObjectToPool();
        currentWave = 1;
        realWave = 1;

        List<Formation> allFormations = new List<Formation>(GameData.Instance.formations.Values);
	    // Each pool keeps only formations of one wave type that are not marked inTesting. OrderBy
	    // on a fresh Guid per element shuffles the pool.
	    normalFormations = allFormations.Where(f => f.waveType.Equals(WaveType.Formation) && !f.inTesting)
	        .OrderBy(t => System.Guid.NewGuid()).ToArray();
        stalkFormations = allFormations.Where(f => f.waveType.Equals(WaveType.Stalk) && !f.inTesting)
	        .OrderBy(t => System.Guid.NewGuid()).ToArray();
	    freeFormations = allFormations.Where(f => f.waveType.Equals(WaveType.Free) && !f.inTesting)
	        .OrderBy(t => System.Guid.NewGuid()).ToArray();
	    meteorFormations = allFormations.Where(f => f.waveType.Equals(WaveType.Meteor) && !f.inTesting)
	        .OrderBy(t => System.Guid.NewGuid()).ToArray();
	    eliteFormations = allFormations.Where(f => f.waveType.Equals(WaveType.Elite) && !f.inTesting)
	        .OrderBy(t => System.Guid.NewGuid()).ToArray();
	    miniBossFormations = allFormations.Where(f => f.waveType.Equals(WaveType.MiniBoss) && !f.inTesting)
	        .OrderBy(t => System.Guid.NewGuid()).ToArray();
	    // Left in data order and not shuffled, because boss waves always take element 0.
	    bossFormations = allFormations.Where(f => f.waveType.Equals(WaveType.Boss) && !f.inTesting).ToArray();

        // The indices are reset so that every pool is read from its start after being freshly
        // shuffled.
        normalIndex = 0;
        freeIndex = 0;
        meteorIndex = 0;
        eliteIndex = 0;
        miniBossIndex = 0;
        bossIndex = 0;
        stalkIndex = 0;

	    // Enemies marked developing are left out of every name array, so they can never be picked
	    // for a wave.
	    creepNames = GameData.Instance.enemies.Values
	        .Where(enemy => enemy.enemyType.Equals(EnemyType.Creep) && !enemy.developing)
	        .Select(enemy => enemy.enemyName).ToArray();
	    bossNames = GameData.Instance.enemies.Values
	        .Where(enemy => enemy.enemyType.Equals(EnemyType.Boss) && !enemy.developing)
	        .Select(enemy => enemy.enemyName)
	        .OrderBy(t => System.Guid.NewGuid()).ToArray();
	    minibossNames = GameData.Instance.enemies.Values
	        .Where(enemy => enemy.enemyType.Equals(EnemyType.MiniBoss) && !enemy.developing)
	        .Select(enemy => enemy.enemyName)
	        .OrderBy(t => System.Guid.NewGuid()).ToArray();
	    meteorsNames = GameData.Instance.enemies.Values
	        .Where(enemy => enemy.enemyType.Equals(EnemyType.Meteor) && !enemy.developing)
	        .Select(enemy => enemy.enemyName).ToArray();
	    eliteEnemyNames = GameData.Instance.enemies.Values
	        .Where(enemy => enemy.enemyType.Equals(EnemyType.BigCreep) && !enemy.developing)
	        .Select(enemy => enemy.enemyName)
	        .OrderBy(t => System.Guid.NewGuid()).ToArray();

        LoadEnemyToPool();

        // The drop list is rebuilt from scratch. Each data drop item becomes one level entry with
        // its data drop rate and a maxItemPerLevel of -1.
        levelDropItems.Clear();
        foreach (DropItem di in GameData.Instance.dropItems.Values)
        {
            LevelDropItem ldi = new LevelDropItem();
            ldi.itemName = di.itemName;
            ldi.maxItemPerLevel = -1;
            ldi.dropRate = di.itemDropRate;
            levelDropItems.Add(ldi);
        }
        floatingBG.SetActive(true);


        // Outside test mode, the ship comes from the menu selection along with its level and
        // evolve. For example, shipId 2 gives key "3", and the prefix turns it into "Ship03".
        if(!Static.testMode)
        {
            var currentShip = UINaviInGame.instance.GetCurrentShip();
            string key = (currentShip.shipId + 1) + string.Empty;
            if (!key.Contains("S"))
            {
                key = "Ship0" + key;
            }
            this.PlayerShip.SetupShip(GameData.Instance.ships[key], currentShip.level, currentShip.evolve);
        }
        else {
            // In test mode, the key is built from the index of the ship already on PlayerShip.
            string shipKey = "Ship0" + (this.PlayerShip.CurrentShipIndex + 1);
            this.PlayerShip.CurrentShip.SetupShip(GameData.Instance.ships[shipKey], this.PlayerShip.CurrentShip.currentShipEvolve, 1);
        }

        this.PlayerShip.CurrentShip.PlayFlyinAnimation();
        InGameSound.Instance.PlayShipEngine(1, true);
        InGameSound.Instance.PlayAmbienceWind();
        InGameSound.Instance.PlaySoundTrack();

        // The start wave depends on the selected ship's level, evolve and rarityMod. Only
        // currentWave moves, while realWave stays 1, so stronger ships start at higher difficulty
        // but still meet the first miniboss five waves in.
        currentWave = Formula.GetEndlessStartWaveNumber(
            UINaviInGame.instance.GetCurrentShip().level,
            UINaviInGame.instance.GetCurrentShip().evolve,
            GameData.Instance.ships["Ship" + (UINaviInGame.instance.GetCurrentShip().shipId + 1).ToString("00")].rarityMod);
        // Builds the first wave so that StartLevel has a currentGameWave and currentFormation to
        // use.
        LoadWave();
        AnalyticDataCollector.Instance.EndlessPlay(currentWave);
        AnalyticsManager.Instance.EndlessPlay(string.Empty, UINaviInGame.instance.GetCurrentShip().shipName.ToString());

    }
    #endregion

    /// <summary>
    /// Picks the next formation, builds it through LoadWaveWithFormation, and advances and
    /// reshuffles the pool it came from.
    /// </summary>
    private void LoadWave()
    {
        // Cycles waveBehaviorMod over every five values of currentWave. A remainder of 1 resets it
        // to the base, 0 sets it to the max, and any other remainder steps it by modChange,
        // reversing when it leaves the range. For example, with base 0.6, max 1.0 and change 0.3,
        // wave 1 gives 0.6 and wave 2 gives 0.9. Wave 3 would reach 1.2, so the step flips and the
        // mod becomes 0.6. Wave 4 would fall to 0.3, so the step flips again and the mod becomes
        // 0.9. Wave 5 gives 1.0.
        int step = currentWave % 5;
        if (step == 1)
        {
            waveBehaviorMod = GameData.Instance.difficultScaling.baseMod;
            modChange = GameData.Instance.difficultScaling.modChange;
        }
        else if (step == 0)
        {
            waveBehaviorMod = GameData.Instance.difficultScaling.maxMod;
        }
        else
        {
            waveBehaviorMod += modChange;
            if (waveBehaviorMod > GameData.Instance.difficultScaling.maxMod || waveBehaviorMod < GameData.Instance.difficultScaling.baseMod)
            {
                modChange *= -1;
                waveBehaviorMod += 2 * modChange;
            }
        }

        // Check for difficultScaling wave
        int specialWave = realWave % 5;
        // A real wave divisible by 5 is special. Waves 5, 15, 25 and so on are miniboss waves, and
        // waves 10, 20 and so on are boss waves.
        if (specialWave == 0)
        {
            // Set before LoadWaveWithFormation so the new GameWave gets the BossWave script and
            // therefore an empty behavior list.
            lastBehaviorScript = BehaviorScript.BossWave;
            // Spawn Boss / MiniBoss Wave
            if (realWave % 10 == 5)
            {
                // The indices are advanced only after loading, because EnemyNameByPlaceHolder
                // reads minibossNames[miniBossNameIndex] while the wave is being built.
                Formation miniBossFormation = miniBossFormations[miniBossIndex];
                LoadWaveWithFormation(miniBossFormation);

                miniBossIndex++;
                if (miniBossIndex >= miniBossFormations.Length)
                {
                    miniBossIndex = 0;
                    miniBossFormations = miniBossFormations
                        .OrderBy(t => System.Guid.NewGuid()).ToArray();
                }

                miniBossNameIndex++;
                if (miniBossNameIndex >= minibossNames.Length)
                {
                    miniBossNameIndex = 0;
                    minibossNames = minibossNames
                        .OrderBy(t => System.Guid.NewGuid()).ToArray();
                }
            }
            else
            {
                // Always the first boss formation. Variety comes from bossNames[bossIndex], which
                // is read during the load and advanced afterwards.
                Formation bossFormation = bossFormations[0];
                LoadWaveWithFormation(bossFormation);

                bossIndex++;
                if (bossIndex >= bossNames.Length)
                {
                    bossIndex = 0;
                    bossNames = bossNames
                     .OrderBy(t => System.Guid.NewGuid()).ToArray();
                }
            }
            // Stays BossWave, so the next random pick leaves out BossWave entries.
            lastBehaviorScript = BehaviorScript.BossWave;
            Static.seedRandomWaveMeteorNew = currentWave;
            return;
        }

        // Load Random Wave
        List<RandomBehavior> availableRandomBehavior = new List<RandomBehavior>();
        // Builds cumulative thresholds without the previous script, so the same script never comes
        // twice in a row. For example, with weights A=50, B=30 and C=20 and a previous script of
        // B, the list is A→50 and C→70, and totalPercent is 70.
        int totalPercent = 0;

        for (int i = 0; i < randomBehaviors.Length; i++)
        {
            if (!randomBehaviors[i].behaviorScript.Equals(lastBehaviorScript))
            {
                RandomBehavior r = new RandomBehavior();
                r.behaviorScript = randomBehaviors[i].behaviorScript;
                totalPercent += randomBehaviors[i].percento;
                r.percento = totalPercent;
                r.waveType = randomBehaviors[i].waveType;
                availableRandomBehavior.Add(r);
            }
        }

        RandomBehavior randombehavior = null;

        // Next returns a value from 0 to totalPercent-1. The first entry whose threshold is above
        // it wins: with the thresholds above, 49 picks A and 55 picks C.
        int randPercent = random.Next(0, totalPercent);
        for (int i = 0; i < availableRandomBehavior.Count; i++)
        {
            if (randPercent < availableRandomBehavior[i].percento)
            {
                randombehavior = availableRandomBehavior[i];
                break;
            }
        }

        // Recorded both for the next exclusion and because LoadWaveWithFormation copies it into
        // the wave's behaviorScript.
        lastBehaviorScript = randombehavior.behaviorScript;
        // The chosen entry's wave type picks the pool. Every type other than Stalk, Meteor and
        // Free goes to the normal or elite split.
        switch (randombehavior.waveType)
        {
            case WaveType.Stalk:
                Formation stalkFormation = stalkFormations[stalkIndex];
                LoadWaveWithFormation(stalkFormation);
                stalkIndex++;
                if (stalkIndex >= stalkFormations.Length)
                {
                    stalkIndex = 0;
                    stalkFormations = stalkFormations
                        .OrderBy(t => System.Guid.NewGuid()).ToArray();
                }
                break;

            case WaveType.Meteor:
                Formation meteorFormation = meteorFormations[meteorIndex];
                LoadWaveWithFormation(meteorFormation);
                meteorIndex++;
                if (meteorIndex >= meteorFormations.Length)
                {
                    meteorIndex = 0;
                    meteorFormations = meteorFormations
                        .OrderBy(t => System.Guid.NewGuid()).ToArray();
                }
                break;

            case WaveType.Free:
                Formation freeFormation = freeFormations[freeIndex];
                LoadWaveWithFormation(freeFormation);
                freeIndex++;
                if (freeIndex >= freeFormations.Length)
                {
                    freeIndex = 0;
                    freeFormations = freeFormations
                        .OrderBy(t => System.Guid.NewGuid()).ToArray();;
                }
                break;

            default:
                // Load Normal/Elite Wave
                if (random.Next(100) < 30)
                {
                    Formation eliteFormation = eliteFormations[eliteIndex];
                    LoadWaveWithFormation(eliteFormation);

                    eliteIndex++;
                    if (eliteIndex >= eliteFormations.Length)
                    {
                        eliteIndex = 0;
                        eliteFormations = eliteFormations
                            .OrderBy(t => System.Guid.NewGuid()).ToArray();
                    }
                }
                else
                {
                    Formation normalFormation = normalFormations[normalIndex];
                    LoadWaveWithFormation(normalFormation);

                    normalIndex++;
                    if (normalIndex >= normalFormations.Length)
                    {
                        normalIndex = 0;
                        normalFormations = normalFormations
                            .OrderBy(t => System.Guid.NewGuid()).ToArray();
                    }
                }
           
                break;
        }

        Static.seedRandomWaveMeteorNew = currentWave;
    }

    /// <summary>
    /// Builds a complete GameWave from one formation and stores it as the current wave. It reads
    /// lastBehaviorScript, currentWave, waveBehaviorMod and the boss and miniboss name indices, so
    /// LoadWave must set these before the call.
    /// </summary>
    private void LoadWaveWithFormation(Formation formation)
    {
        DifficultScaling scale = GameData.Instance.difficultScaling;

        GameWave gameWave = new GameWave();
        gameWave.waveType = formation.waveType;
        gameWave.behaviorScript = lastBehaviorScript;
        SetDefaultBehaviorValue(ref gameWave);


        // Check if spawn hoarder
        bool spawnHoarder = false;
        // Only waves that are not boss, miniboss, free, meteor or stalk can hold a hoarder, such
        // as the normal and elite pools. Such a wave gets one with a 25% chance, but never
        // straight after a hoarder wave.
        if (!formation.waveType.Equals(WaveType.Boss) &&
            !formation.waveType.Equals(WaveType.MiniBoss) &&
            !formation.waveType.Equals(WaveType.Free) &&
            !formation.waveType.Equals(WaveType.Meteor) &&
            !formation.waveType.Equals(WaveType.Stalk))
        {
            if (!hoarderSpawnLastWave)
            {
                if (random.Next(0, 100) < 25)
                {
                    hoarderSpawnLastWave = true;
                    spawnHoarder = true;
                }
                else
                {
                    hoarderSpawnLastWave = false;
                }
            }
            else
            {
                hoarderSpawnLastWave = false;
            }
        }


        // With a hoarder, the gold comes from the hoarder counter and is moved out of waveGold
        // into goldChange. For example, a formula result of 120 leaves waveGold at 0 and
        // goldChange at 120, and goldChange is later passed to ReplaceCreepWithHoarder.
        float goldChange = 0;
        if (spawnHoarder)
        {
            gameWave.waveGold = Formula.GetEndlessWaveGold(formation.waveType, spawnHoarder, ref hoarderWaveCount);
            goldChange = gameWave.waveGold;
            gameWave.waveGold -= goldChange;
        }
        else
        {
            switch (formation.waveType)
            {
                case WaveType.Boss:
                    gameWave.waveGold = Formula.GetEndlessWaveGold(formation.waveType, spawnHoarder, ref bossWaveCount);
                    break;
                case WaveType.MiniBoss:
                    gameWave.waveGold = Formula.GetEndlessWaveGold(formation.waveType, spawnHoarder, ref miniBossWaveCount);
                    break;
                case WaveType.Elite:
                    gameWave.waveGold = Formula.GetEndlessWaveGold(formation.waveType, spawnHoarder, ref eliteWaveCount);
                    break;
                default:
                    gameWave.waveGold = Formula.GetEndlessWaveGold(formation.waveType, spawnHoarder, ref normalWaveCount);
                    break;
            }
        }

        // Difficulty grows geometrically with currentWave. For example, a first-wave value of 1
        // and a scale factor of 1.1 give 1.21 on wave 3. bossDifficult receives the value before
        // it is clamped to the last table entry.
        float difFactor = GameData.Instance.difficultScaling.endlessFirstWaveDif *
                                  Mathf.Pow(GameData.Instance.difficultScaling.endlessScaleFactor, currentWave - 1);
        Difficult difficult = new Difficult();
        difficult.level = 1;
        bossDifficult = difFactor;
        if (difFactor >= scale.difficults[scale.difficults.Count - 1].difficulty)
        {
            difFactor = scale.difficults[scale.difficults.Count - 1].difficulty;
        }
        difficult.difficulty = difFactor;

        // Find Difficult
        for (int i = 0; i < scale.difficults.Count; i++)
        {
            // Finds the table segment whose two ends bracket difFactor and passes both ends'
            // difficulty and stat values to Static.DifficultStatCalculate. If difFactor is below
            // the first entry, no segment matches and the stats stay as the new Difficult object
            // left them.
            if (difFactor >= scale.difficults[i].difficulty && difFactor <= scale.difficults[i + 1].difficulty)
            {
                // Calculate
                difficult.mobHP = Static.DifficultStatCalculate(difFactor,
                    scale.difficults[i].difficulty, scale.difficults[i + 1].difficulty,
                    scale.difficults[i].mobHP, scale.difficults[i + 1].mobHP);
                difficult.mobType = Static.DifficultStatCalculate(difFactor,
                    scale.difficults[i].difficulty, scale.difficults[i + 1].difficulty,
                    scale.difficults[i].mobType, scale.difficults[i + 1].mobType);
                difficult.mobBehavior = Static.DifficultStatCalculate(difFactor,
                    scale.difficults[i].difficulty, scale.difficults[i + 1].difficulty,
                    scale.difficults[i].mobBehavior, scale.difficults[i + 1].mobBehavior);
                break;
            }
        }

        float abMod = 1f;

        // The A/B group stored in PlayerPrefs scales mob HP. Group 0, a missing key or any unknown
        // group gives 1, group 1 gives 0.8, and group 2 gives 1.2.
        switch (PlayerPrefs.GetInt(Static.abtestingKey, 0))
        {
            case 0:
                abMod = 1f; break;
            case 1:
                abMod = 0.8f; break;
            case 2:
                abMod = 1.2f; break;
        }

        difficult.mobHP *= abMod;

        MobBehaviorDifficult mobBehaviorDifficult = new MobBehaviorDifficult();
        // The interpolated behavior difficulty is multiplied by the five-wave cycle mod. At or
        // above the last table entry, a copy of that entry is used. Otherwise the bracketing pair
        // and the formation's enemy count go to CalculateDifficult.
        mobBehaviorDifficult.difficulty = difficult.mobBehavior * waveBehaviorMod;

        if (mobBehaviorDifficult.difficulty >= scale.mobBehaviorDifficults[scale.mobBehaviorDifficults.Count - 1].difficulty)
        {
            mobBehaviorDifficult = new MobBehaviorDifficult(scale.mobBehaviorDifficults[scale.mobBehaviorDifficults.Count - 1]);
        }
        else
        {
            for (int i = 0; i < scale.mobBehaviorDifficults.Count; i++)
            {
                if (mobBehaviorDifficult.difficulty >= scale.mobBehaviorDifficults[i].difficulty && mobBehaviorDifficult.difficulty <= scale.mobBehaviorDifficults[i + 1].difficulty)
                {
                    mobBehaviorDifficult.CalculateDifficult(scale.mobBehaviorDifficults[i], scale.mobBehaviorDifficults[i + 1], formation.enemyList.Count);
                    break;
                }
            }
        }
        gameWave.mobDifficult = mobBehaviorDifficult;
        gameWave.waveDifficult = difficult;


        gameWave.formationName = formation.formationName;

        // Load formation

        List<EnemySlot> enemySlots = new List<EnemySlot>();
        // enemySlots and enemies are built in step, so index i of each refers to the same
        // formation slot, and the HP loop below depends on that pairing. Each slot goes through
        // Copy into a new EnemySlot before the lists are handed on.
        List<Enemy> enemies = new List<Enemy>();
        for (int i = 0; i < formation.enemyList.Count; i++)
        {
            EnemySlot enemySl = new EnemySlot();
            enemySl.Copy(formation.enemyList[i]);
            enemySlots.Add(enemySl);
            enemies.Add(new Enemy(GameData.Instance.enemies[EnemyNameByPlaceHolder(enemySl.placeHolder, formation.waveType)]));
        }

        // Passed by ref so the method can replace either list.
        SetEnemyByWaveDiffcult(ref enemySlots, ref enemies, formation, difficult);

        gameWave.enemySlots = new List<EnemySlot>(enemySlots);

        if (spawnHoarder)
        {
            // Runs after enemySlots has been copied into the wave and receives the gold that was
            // taken out of waveGold.
            ReplaceCreepWithHoarder(ref enemies, ref gameWave, goldChange);
        }

        gameWave.enemies = new List<Enemy>(enemies);

        // The multiplier is applied only when it is at least 1. For example, mobHP 1.5 in group 1
        // becomes 1.2 and is applied, while 1.1 becomes 0.88 and leaves base HP unchanged. Each
        // element is written back, so the change holds even if Enemy or EnemySlot is a value type.
        for (int i = 0; i < gameWave.enemies.Count; i++)
        {
            Enemy enemy = gameWave.enemies[i];
            EnemySlot slot = gameWave.enemySlots[i];
            if (difficult.mobHP >= 1)
            {
                enemy.baseHP *= difficult.mobHP;
            }
            gameWave.enemies[i] = enemy;
            gameWave.enemySlots[i] = slot;
        }

        // StartLevel and WaveEnd use these to start the wave and to choose between the boss
        // warning and the wave text.
        currentGameWave = gameWave;
        currentFormation = formation;
    }

    /// <summary>
    /// Replaces the behavior list with a new one for the script. Scripts with no additions, such as
    /// the asteroid, boss and static ones, leave it empty. The wave is passed by ref so the
    /// assignment reaches the caller whether GameWave is a class or a struct.
    /// </summary>
    private void SetDefaultBehaviorValue(ref GameWave wave)
    {
        wave.behaviorTypes = new List<BehaviorType>();
        switch (wave.behaviorScript)
        {
            case BehaviorScript.MixedBalance:
                wave.behaviorTypes.Add(BehaviorType.Shoot);
                wave.behaviorTypes.Add(BehaviorType.AimShooting);
                wave.behaviorTypes.Add(BehaviorType.Dive);
                wave.behaviorTypes.Add(BehaviorType.ODive);
                wave.behaviorTypes.Add(BehaviorType.SDive);
                break;
            case BehaviorScript.MixedDiveFocus:
                wave.behaviorTypes.Add(BehaviorType.MassDive);
                wave.behaviorTypes.Add(BehaviorType.Shoot);
                wave.behaviorTypes.Add(BehaviorType.AimShooting);
                break;
            case BehaviorScript.MixedShootFocus:
                wave.behaviorTypes.Add(BehaviorType.MassDive);
                wave.behaviorTypes.Add(BehaviorType.Shoot);
                wave.behaviorTypes.Add(BehaviorType.AimShooting);
                break;
            case BehaviorScript.ShootOnlyStraight:
                wave.behaviorTypes.Add(BehaviorType.Shoot);
                break;
            case BehaviorScript.ShootOnlyAim:
                wave.behaviorTypes.Add(BehaviorType.Shoot);
                wave.behaviorTypes.Add(BehaviorType.AimShooting);
                break;
            case BehaviorScript.DiveOnlyStraight:
                wave.behaviorTypes.Add(BehaviorType.MassDive);
                break;
            case BehaviorScript.DiveOnlyHoming:
                wave.behaviorTypes.Add(BehaviorType.Dive);
                wave.behaviorTypes.Add(BehaviorType.ODive);
                wave.behaviorTypes.Add(BehaviorType.SDive);
                break;
            case BehaviorScript.StalkWave:
                wave.behaviorTypes.Add(BehaviorType.Stalk);
                wave.behaviorTypes.Add(BehaviorType.Shoot);
                break;
            case BehaviorScript.FreeWave:
                wave.behaviorTypes.Add(BehaviorType.FreeShooting);
                break;
            case BehaviorScript.AsteroidWave:
                break;
            case BehaviorScript.FastAsteroidWave:
                break;
            case BehaviorScript.BossWave:
                break;
            case BehaviorScript.StaticWave:
                break;
        }
    }

    /// <summary>
    /// Boss and miniboss names come from the current name index, which LoadWave advances only after
    /// the wave is built, and meteor waves draw a random meteor name. For other waves the
    /// placeholder must be an integer string, or int.Parse throws FormatException. Placeholders 4
    /// to 6 draw a random elite name, unlisted ones draw a random creep, and random.Next(1, 3)
    /// yields 1 or 2, giving for example "MeteorM2".
    /// </summary>
    private string EnemyNameByPlaceHolder(string placeHolder, WaveType waveType)
    {
        string enemyName = string.Empty;
        if (waveType.Equals(WaveType.Boss))
        {
            enemyName = bossNames[bossIndex];
        }
        else if (waveType.Equals(WaveType.MiniBoss))
        {
            enemyName = minibossNames[miniBossNameIndex];
        }
        else if (waveType.Equals(WaveType.Meteor))
        {
            enemyName = meteorsNames[random.Next(0, meteorsNames.Length)];
        }
        else
        {
            switch (int.Parse(placeHolder))
            {
                case 1:
                    enemyName = "Worker1";
                    break;
                case 2:
                    enemyName = "Worker2";
                    break;
                case 3:
                    enemyName = "Worker3";
                    break;
                case 35:
                    enemyName = "Stalker";
                    break;
                case 11:
                    enemyName = "MeteorL";
                    break;
                case 12:
                    enemyName = "MeteorM" + random.Next(1, 3);
                    break;
                case 13:
                    enemyName = "MeteorS" + random.Next(1, 3);
                    break;
                default:
                    if (int.Parse(placeHolder) == 4 || int.Parse(placeHolder) == 5 || int.Parse(placeHolder) == 6)
                    {
                        enemyName = eliteEnemyNames[random.Next(0, eliteEnemyNames.Length)];
                    }
                    else
                    {
                        enemyName = creepNames[random.Next(0, creepNames.Length)];
                    }
                    break;
            }
        }
        return enemyName;
    }

	/// <summary>
	/// For each enemy not marked developing, loads a template from "Prefabs/Enemies/&lt;name&gt;",
	/// sets it up, clones it 20 times for creeps and once for others, and returns the clones and
	/// the template to the pool under the enemy's name. A creep therefore starts with 21 pooled
	/// objects and any other enemy with 2.
	/// </summary>
	private void LoadEnemyToPool()
	{
		foreach (Enemy enemy in GameData.Instance.enemies.Values) {
            if (enemy.developing)
                continue;

            string prefabPath = "Prefabs/Enemies/" + enemy.enemyName;

            GameObject enemyPrefab = Instantiate(AssetLoader.Load<GameObject>(prefabPath));

            BaseEnemy script = enemyPrefab.GetComponent<BaseEnemy>();
            script.SetPreference();
            script.enemyName = enemy.enemyName;

            int counter = enemy.enemyType.Equals(EnemyType.Creep) ? 20 : 1;
            Enumerable.Range(0, counter).ToList().ForEach(obj =>
            {
                // Cloned from the template after SetPreference and the enemyName assignment, so
                // each copy starts from the set-up template.
                GameObject enemyObject = Instantiate(enemyPrefab);
                Pooling.Instance.ReturnObject(enemy.enemyName, enemyObject, 0f);
            });
            Pooling.Instance.ReturnObject(enemy.enemyName, enemyPrefab, 0f);
        }
    }

    /// <summary>
    /// Depends on InitEndless having built the first wave. A boss wave shows the warning popup
    /// instead of the wave number.
    /// </summary>
    public override void StartLevel()
    {
        currentPowerUpDropRate = defaultPowerUpDropRate;

        if (currentFormation.waveType.Equals(WaveType.Boss))
        {
            UINaviInGame.instance.ShowPopupWarning();
        }
        else
        {
            UIInGame.Instance.StartWaveText(CurrentWaveNumber, 0);
        }
        WaveController.Instance.StartWave(currentGameWave);

        UIInGame.Instance.ShowUI();
    }

    /// <summary>
    /// Ends the current wave and queues the next one. It records quest progress, rates the wave,
    /// returns enemy bullets to the pool, shows the rating, and after a boss or miniboss plays the
    /// background switch and moves to the next map. It then builds the next wave, shows its intro
    /// and starts it.
    /// </summary>
    protected override IEnumerator WaveEnd()
    {

		QuestDataCollection.Instance.PassWaveEndlessMode();
        WaveController.Instance.OnWaveEnd();
        int waveRating = StopWaveTiming();

        if (dropItemPauseCountDownWhileWaveEnd)
        {
            powerupCountDownRate = 0;
        }

        // Bullets are pooled by their GameObject name, and the list is cleared afterwards so no
        // returned bullet stays referenced.
        for (int i = 0; i < enemyBullets.Count; i++)
        {
            Pooling.Instance.ReturnObject(enemyBullets[i].gameObject.name, enemyBullets[i].gameObject, 0f);
        }

        enemyBullets.Clear();

        yield return new WaitForSeconds(0.05f);
        UIInGame.Instance.WaveEndText(waveRating);

        yield return new WaitForSeconds(nextWaveDelay);

        // currentFormation still refers to the wave that just ended, because LoadWave has not yet
        // replaced it.
        if (currentFormation.waveType.Equals(WaveType.Boss) || currentFormation.waveType.Equals(WaveType.MiniBoss))
        {
            switchBG.SetActive(false);
            switchBG.SetActive(true);

            yield return new WaitForSeconds(1f);
            BgCellScroller.Instance.EndlessNextMap();
            yield return new WaitForSeconds(1.16f);
        }

        // Both counters rise before LoadWave so the new wave uses the new difficulty and the boss
        // cadence.
        currentWave++;
        realWave++;

        LoadWave();
        AnalyticDataCollector.Instance.EndlessWavePass();

        // After LoadWave, currentFormation refers to the upcoming wave, so this check decides its
        // intro and music.
        if (currentFormation.waveType.Equals(WaveType.Boss))
        {
            UINaviInGame.instance.ShowPopupWarning();

            InGameSound.Instance.StopSoundTrack();
            InGameSound.Instance.PlayBossSoundTrack();
            lastWaveWasBoss = true;
        }
        else
        {
            UIInGame.Instance.StartWaveText(CurrentWaveNumber, 0);

            if(lastWaveWasBoss == true)
            {
                InGameSound.Instance.StopSoundTrack();
                InGameSound.Instance.PlaySoundTrack();
                lastWaveWasBoss = false;
            }
        }

        // The next wave starts nextWaveDelay + 1 seconds after its intro is shown.
        yield return new WaitForSeconds(nextWaveDelay + 1f);
        WaveController.Instance.StartWave(currentGameWave);
    }

    /// <summary>
    /// Rates the finished wave from 1 to 3. Boss, miniboss and meteor waves, and formations without
    /// timeLimiting, always rate 1. Timed waves rate 1 at 15 seconds or less and 2 at 22 seconds or
    /// less, and above that rate 3. For example, 18 seconds returns 2 and raises only
    /// coolRatingCount.
    /// </summary>
    public override int StopWaveTiming()
    {
        waveTiming = false;
        if ((currentGameWave.waveType.Equals(WaveType.Boss)
            || currentGameWave.waveType.Equals(WaveType.MiniBoss)
            || currentGameWave.waveType.Equals(WaveType.Meteor))
            || !GameData.Instance.formations[currentGameWave.formationName].timeLimiting)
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

        if (waveTimer <= 22f)
        {
            coolRatingCount++;
            return 2;
        }

        return 3;
    }

	/// <summary>
	/// Shows the death countdown popup with a 0.5 second delay. Nothing else happens here when the
	/// player loses.
	/// </summary>
	public override void GameLose()
	{
		float delay = 0.5f;

        UINaviInGame.instance.ShowPopupDieCownDown(delay);

	}

    public override bool IsLastWave { get { return false; } }

	/// <summary>
	/// Adds frame time and shows it as two digits, so 7.6 seconds is shown as "08". Once
	/// maxTimePerWave is passed, WaveController.DifficultIncrease is called for timeLimiting
	/// formations that are not boss or miniboss waves. The flag is set here and never cleared in
	/// this loop, so the increase fires at most once while it stays set.
	/// </summary>
	protected override IEnumerator WaveTimer()
    {
        while (waveTiming)
        {
            waveTimer += Time.deltaTime;
            waveTimerText.text = waveTimer.ToString("00");
            if (waveTimer >= maxTimePerWave && !difficultIncreaseTriggered)
            {
                difficultIncreaseTriggered = true;
                if (GameData.Instance.formations[currentGameWave.formationName].timeLimiting
                    && (!currentGameWave.waveType.Equals(WaveType.Boss)
                    && !currentGameWave.waveType.Equals(WaveType.MiniBoss)))
                {
                    WaveController.Instance.DifficultIncrease();
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// The base handling runs first, and then the kill is reported to analytics.
    /// </summary>
    public override void EnemyDie(BaseEnemy enemy)
    {
        base.EnemyDie(enemy);
        AnalyticDataCollector.Instance.EndlessEnemyKill();
    }

    public override GameWave CurrentGameWave {
        get
        {
            return currentGameWave;
        }
    }
}
