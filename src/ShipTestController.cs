/*
 * Runs a game session for trying out a ship instead of normal play. On Start it loads data, events
 * and pools, then either loads a fixed level at once or, in test mode, shows a level picker.
 * LoadTestLevel rebuilds the level's drop table and waves, then sets up the chosen test ship at
 * evolve 1 and level 2. Losing revives the ship, and LevelWin shows a test-end popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;


/// <summary>
/// added to test ship to avoid affect current game
/// </summary>
public class ShipTestController : GameController
{
    public override bool isTestShip => true;

    int startWithLevel = -100;
    protected override void Start()
    {
        showTutorial = false;
        // Turns the per-second increase into a per-physics-step amount: with 0.5 per second and a
        // 0.02 fixed step, each step adds 0.01.
        powerupDropRateIncreasePerSec = powerupDropRateIncreasePerSec * Time.fixedDeltaTime;

        InitTestShipMode();
        
    }


    protected override void OnApplicationQuit()
    {
    }
    
    void InitTestShipMode()
    {
        random = new System.Random(); // we found out that Time.time function return a static value when check shield status  => cause item shield not drop
        GameData.Instance.LoadData();
        RegisterEvent();
        LoadObjectToPool();

        if (!Static.testMode)
        {
            // Outside test mode the level key comes from startWithLevel, so a level keyed "-100"
            // must exist in the loaded levels.
            LoadTestLevel(startWithLevel.ToString());
        }else
        {
            UIInGame.Instance.LoadLevelButton();
        }
    }

    public void LoadTestLevel(string levelNumber)
    {

        currentLevelNumber = levelNumber;
        currentLevel = GameData.Instance.levels[currentLevelNumber];

        levelDropItems.Clear();
        foreach (LevelDropItem t_leveldropItem in currentLevel.levelDropItems)
        {
            LevelDropItem item = new LevelDropItem();
            item.itemName = t_leveldropItem.itemName;
            item.maxItemPerLevel = t_leveldropItem.maxItemPerLevel;
            // Each drop entry is copied into a new item, taking its own rate when useCustom is set
            // and the shared item rate from GameData otherwise.
            if (t_leveldropItem.useCustom)
                item.dropRate = t_leveldropItem.dropRate;
            else
                item.dropRate = GameData.Instance.dropItems[t_leveldropItem.itemId].itemDropRate;
            levelDropItems.Add(item);
        }
        waveLists.Clear();
        // levelNumber must parse as an integer, because it also selects the enemy difficulty and
        // is logged as the played level.
        LoadEnemyByDifficult(int.Parse(levelNumber));

        // Visual
        floatingBG.SetActive(true);


        // Loading ship
        string shipName = (UIPlayerInfor.Instance.CurrentTestShip+1).ToString();
        // A name without an S gets the Ship0 prefix so it matches a key in GameData's ship table.
        if (!shipName.Contains("S"))
        {
            shipName = "Ship0" + shipName;
        }

        int level = 2;

        PlayerShip.SetupShip(GameData.Instance.ships[shipName], 1, level);
        PlayerShip.CurrentShip.PlayFlyinAnimation();
        InGameSound.Instance.PlayShipEngine(1f, true);
        InGameSound.Instance.PlayAmbienceWind();
        InGameSound.Instance.PlaySoundTrack();
        
        // Log record play level
        GameData.Instance.dataKeeper.PlayLevel(int.Parse(levelNumber));
    }

    protected override IEnumerator WaveEnd()
    {
        WaveController.Instance.OnWaveEnd();
        int waveRating = StopWaveTiming();

        // While waves remain and the pause flag is set, the powerup countdown stops for the gap
        // between waves.
        if (currentWaveIndex < waveLists.Count - 1 && dropItemPauseCountDownWhileWaveEnd) {
            powerupCountDownRate = 0;
        }

        yield return new WaitForSeconds(.05f); // delay to get all coint

        bool lastWaveWasBoss = false;
        if (waveLists[currentWaveIndex].waveType.Equals(WaveType.Boss) ||
            waveLists[currentWaveIndex].waveType.Equals(WaveType.MiniBoss)) {
            lastWaveWasBoss = true;
        } else {
            UIInGame.Instance.WaveEndText(waveRating);
        }

        // After the last wave a normal wave waits 1.25 seconds before winning, while a boss wave
        // wins at once.
        if (currentWaveIndex + 1 >= waveLists.Count) {
            //no more wave -> win
            if (!lastWaveWasBoss)
                yield return new WaitForSeconds(1.25f);
            GameWin();
            
        } else {
            // With nextWaveDelay 2, the index advances after 2 seconds and the next wave starts 3
            // seconds after that.
            yield return new WaitForSeconds(nextWaveDelay);
            currentWaveIndex++;
            if (waveLists[currentWaveIndex].dropPowerUp)
                DropCertainItem(waveLists[currentWaveIndex].powerUpName);

            // add wave number
            if (GameData.Instance.formations[waveLists[currentWaveIndex].formationName].waveType.Equals(WaveType.Boss))
            {
                UINaviInGame.instance.ShowPopupWarning();
                InGameSound.Instance.StopSoundTrack();
                InGameSound.Instance.PlayBossSoundTrack();
                
            }else UIInGame.Instance.StartWaveText(currentWaveIndex + 1, waveLists.Count);

            yield return new WaitForSeconds(nextWaveDelay+1);

            WaveController.Instance.StartWave(waveLists[currentWaveIndex]);
        }
    }

    public override void GameLose()
    {
        // Losing revives the player, so a test run does not end in defeat.
        PlayerShip.Revive();
    }

    public override void LevelWin()
    {
        UINaviInGame.instance.ShowPopupEndTestShip();
    }

    public override bool IsLastWave => false;

    protected override IEnumerator WaveTimer()
    {
        while (waveTiming) {
            waveTimer += Time.deltaTime;
            waveTimerText.text = waveTimer.ToString("00");

            // Past maxTimePerWave the flag is set once; this loop never clears it.
            if (waveTimer >= maxTimePerWave && !difficultIncreaseTriggered) {
                difficultIncreaseTriggered = true;
            }

            yield return null;
        }
    }

    public override void EnemyDie(BaseEnemy enemy)
    {
        base.EnemyDie(enemy);
    }
}
