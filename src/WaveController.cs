/*
 * Runs one enemy wave at a time through a singleton set in Awake. StartWave takes pooled enemies,
 * sends each along its slot path with a DOTween path tween, hands out gold, and creates or
 * re-enables the behavior components kept in waveBehaviors. Each finished path calls
 * EnemyReachEndPoint; once no enemy is left outside the formation, formation-style waves go on to
 * FormationPhaseTwo (swing, swap, self and wave behaviors), while free and meteor waves loop or
 * drop their enemies. DifficultIncrease raises mob difficulty every two seconds, and OnWaveEnd
 * stops these loops and clears waveStarted so the next StartWave can run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class WaveController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if a scene holds several controllers, Instance returns whichever woke last.
    /// </summary>
    private static WaveController instance;
    [SerializeField] private GameWave wave;
    private Formation formation;
    /// <summary>
    /// One component per key, added to this GameObject the first time it is needed and re-enabled
    /// in later waves instead of being added again. Shoot also serves AimShooting, and Dive serves
    /// SDive, ODive and MassDive, so those four variant keys are never stored here.
    /// </summary>
    private Dictionary<BehaviorType, WaveBehavior> waveBehaviors = new Dictionary<BehaviorType, WaveBehavior>();
    /// <summary>
    /// Parent of every alive enemy that has reached a Formation, Elite or Stalk slot; Swing moves
    /// this transform so the whole block moves together.
    /// </summary>
    [SerializeField] private Transform enemyContainer;

    private bool difficultIncreasing;
    private bool waveStarted;
    /// <summary>
    /// Number of registered enemies not yet in formation. EnemyReachEndPoint recounts it from
    /// GameController's list, and CheckLoopEnemy resets it to the full count when a loop restarts.
    /// </summary>
    private int enemyToFormationCount;
    private int totalEnemyCount;
    
    /// <summary>
    /// Swing and Swap each run only while their flag is true; clearing a flag ends that loop at its
    /// next condition check.
    /// </summary>
    private bool swinging;
    private bool movingRight;
    private float swingSpeed = 0.55f;
    
    private bool swapping;
    private float swapFrequency;
    public static WaveController Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Null until the first StartWave has looked the formation up by name.
    /// </summary>
    public Formation CurrentFormation
    {
        get { return formation; }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
    }

    /// <summary>
    /// Ignored while a wave is running, so OnWaveEnd must come first. Enemies and enemySlots are
    /// paired by index, so enemySlots needs at least as many entries as enemies.
    /// </summary>
    public void StartWave(GameWave wave)
    {
        if (waveStarted)
        {
            return;
        }

        waveStarted = true;
        this.wave = wave;
        formation = GameData.Instance.formations[wave.formationName];
        enemyToFormationCount = wave.enemies.Count;
        totalEnemyCount = wave.enemies.Count;
        var diff = GameData.Instance.difficultScaling;
        for (int i = 0; i < wave.enemies.Count; i++)
        {
            var enemyPosition = wave.enemySlots[i];
            var enemy = wave.enemies[i];
            // The clone stays inactive and is placed at its path's first point before Init and
            // SetProp, so it appears at the start of its path when it is activated.
            var clone = Pooling.Instance.SpawnEnemy(enemy.enemyName);
            var baseEnemy = clone.GetComponent<BaseEnemy>();
            clone.SetActive(false);
            baseEnemy.myTransform.position = enemyPosition.enemyPath[0];
            baseEnemy.Init(enemy, enemyPosition);
            baseEnemy.SetProp(enemy, wave.mobDifficult, enemyPosition, diff);
            baseEnemy.isInFormation = false;
            // The first Hoarder takes all of hoarderGold and the field is then zeroed, so any
            // further Hoarder in the same wave gets 0.
            if (baseEnemy.enemyName.Equals("Hoarder"))
            {
                baseEnemy.goldCarry = (int) wave.hoarderGold;
                wave.hoarderGold = 0;
            }

            // Registered at once, even when its start is delayed, so the gold split and the
            // formation counts below already include it.
            GameController.Instance.AddEnemy(baseEnemy);
            if (enemyPosition.spawnDelay > 0)
            {
                StartCoroutine(SpawnEnemy(enemyPosition.spawnDelay, baseEnemy, enemyPosition));
            }
            else
            {
                baseEnemy.gameObject.SetActive(true);
                baseEnemy.isInFormation = false;
                // Duration is moveDuration times formationSpeed, e.g. 4 s × 0.5 = 2 s, so a larger
                // formationSpeed makes the path slower. The linear tween calls EnemyReachEndPoint
                // when it completes.
                baseEnemy.myTransform.DOPath(enemyPosition.enemyPath.ToArray(),
                    enemyPosition.moveDuration * wave.mobDifficult.formationSpeed, enemyPosition.pathType,
                    PathMode.Full3D, resolution: 5, gizmoColor: Color.green).SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        EnemyReachEndPoint(baseEnemy);
                    });
            }
        }

        // In boss waves all wave gold goes to the first Boss or MiniBoss in GameController's list,
        // and SpawnBoss is called only for a full Boss wave.
        if (wave.waveType.Equals(WaveType.Boss) || wave.waveType.Equals(WaveType.MiniBoss))
        {
            var boss = GameController.Instance.enemies
                .Where(enemy => enemy.enemyType.Equals(EnemyType.Boss) || enemy.enemyType.Equals(EnemyType.MiniBoss))
                .ToArray()[0].GetComponent<BaseEnemy>();
            boss.goldCarry = (int) wave.waveGold;
            if (wave.waveType.Equals(WaveType.Boss))
            {
                ((Boss) boss).SpawnBoss();

            }
        }
        else
        {
            // Gold goes to 20 % of all registered enemies (integer division), picked at random
            // among the non-Hoarders by sorting on fresh Guids. With 12 enemies, 12*20/100 = 2
            // carriers, and 100 wave gold gives 50 each, truncated by the int cast.
            var goldEnemies = GameController.Instance.enemies
                .Where(enemy => !enemy.enemyName.Equals("Hoarder"))
                .OrderBy(t => Guid.NewGuid()).Take(GameController.Instance.enemies.Count * 20 / 100).ToArray();

            var gold = wave.waveGold / goldEnemies.Length;
            for (int i = 0; i < goldEnemies.Length; i++)
            {
                goldEnemies[i].goldCarry = (int) gold;
            }
        }

        // The dive list is emptied each wave so dive variants from the previous wave do not carry
        // over; the loop below adds this wave's variants back.
        if (waveBehaviors.ContainsKey(BehaviorType.Dive))
        {
            ((WaveDive) waveBehaviors[BehaviorType.Dive]).diveTypes.Clear();
        }

        for (int i = 0; i < wave.behaviorTypes.Count; i++)
        {
            var behaT = wave.behaviorTypes[i];
            // Only plain keys can match here; variant types always go to the switch, which then
            // reuses the shared Shoot or Dive component if it exists.
            if (waveBehaviors.ContainsKey(behaT))
            {
                waveBehaviors[behaT].enabled = true;
                if (behaT == BehaviorType.Dive)
                {
                    ((WaveDive) waveBehaviors[BehaviorType.Dive]).diveTypes.Add(BehaviorType.Dive);
                }
            }
            else
            {
                switch (behaT)
                {
                    case BehaviorType.Shoot:
                        waveBehaviors.Add(behaT, gameObject.AddComponent<WaveAttack>());
                        break;
                    // AimShooting adds no component of its own; it turns on aiming on the shared
                    // Shoot component.
                    case BehaviorType.AimShooting:
                        if (waveBehaviors.ContainsKey(BehaviorType.Shoot))
                        {
                            waveBehaviors[BehaviorType.Shoot].enabled = true;
                        }
                        else
                        {
                            waveBehaviors.Add(BehaviorType.Shoot, gameObject.AddComponent<WaveAttack>());
                        }

                        ((WaveAttack) waveBehaviors[BehaviorType.Shoot]).aimShooting = true;
                        break;
                    case BehaviorType.Retreat:
                        waveBehaviors.Add(behaT, gameObject.AddComponent<WaveRetreat>());
                        break;
                    case BehaviorType.Dive:
                        waveBehaviors.Add(behaT, gameObject.AddComponent<WaveDive>());
                        ((WaveDive) waveBehaviors[BehaviorType.Dive]).diveTypes.Add(BehaviorType.Dive);
                        break;
                    // Each dive variant creates or re-enables the single Dive component and adds
                    // its type to that component's dive list.
                    case BehaviorType.SDive:
                        if (waveBehaviors.ContainsKey(BehaviorType.Dive))
                        {
                            waveBehaviors[BehaviorType.Dive].enabled = true;
                        }
                        else
                        {
                            waveBehaviors.Add(BehaviorType.Dive, gameObject.AddComponent<WaveDive>());
                        }

                        ((WaveDive) waveBehaviors[BehaviorType.Dive]).diveTypes.Add(BehaviorType.SDive);
                        break;
                    case BehaviorType.ODive:
                        if (waveBehaviors.ContainsKey(BehaviorType.Dive))
                        {
                            waveBehaviors[BehaviorType.Dive].enabled = true;
                        }
                        else
                        {
                            waveBehaviors.Add(BehaviorType.Dive, gameObject.AddComponent<WaveDive>());
                        }

                        ((WaveDive) waveBehaviors[BehaviorType.Dive]).diveTypes.Add(BehaviorType.ODive);
                        break;
                    case BehaviorType.MassDive:
                        if (waveBehaviors.ContainsKey(BehaviorType.Dive))
                        {
                            waveBehaviors[BehaviorType.Dive].enabled = true;
                        }
                        else
                        {
                            waveBehaviors.Add(BehaviorType.Dive, gameObject.AddComponent<WaveDive>());
                        }

                        ((WaveDive) waveBehaviors[BehaviorType.Dive]).diveTypes.Add(BehaviorType.MassDive);
                        break;
                    case BehaviorType.FreeShooting:
                        waveBehaviors.Add(behaT, gameObject.AddComponent<WaveFreeShooting>());
                        break;
                    case BehaviorType.Stalk:
                        waveBehaviors.Add(behaT, gameObject.AddComponent<WaveStalk>());
                        break;
                }
            }

            // The skill rate goes to the component that actually holds the behavior, with the same
            // type-to-key mapping that ReassignMobBevior uses.
            if (behaT.Equals(BehaviorType.SDive) || behaT.Equals(BehaviorType.ODive) || behaT.Equals(BehaviorType.MassDive))
            {
                waveBehaviors[BehaviorType.Dive].SetSkillRate(wave.mobDifficult, diff, wave.behaviorScript);
            }
            else if(behaT.Equals(BehaviorType.Shoot) || behaT.Equals(BehaviorType.AimShooting))
            {
                waveBehaviors[BehaviorType.Shoot].SetSkillRate(wave.mobDifficult, diff, wave.behaviorScript);
            }
            else
            {
                waveBehaviors[behaT].SetSkillRate(wave.mobDifficult, diff, wave.behaviorScript);
            }
        }

        // Called only after every enemy has been registered and every behavior configured.
        GameController.Instance.StartWave();
        // Free waves start FreeShooting here because FormationPhaseTwo skips that behavior.
        if (wave.waveType.Equals(WaveType.Free) && wave.behaviorTypes.Contains(BehaviorType.FreeShooting))
        {
            waveBehaviors[BehaviorType.FreeShooting].StartWaveBehavior();
        }
        
    }

    public void OnWaveEnd()
    {
        CancelSwing();
        CancelSwap();
        // Stopping by name works only because DifficultIncrease starts this coroutine by name.
        StopCoroutine(nameof(IncreaseMobDiff));
        difficultIncreasing = false;
        // Components are stopped but kept in the dictionary, so the next StartWave re-enables them
        // instead of adding new ones.
        foreach (var waveBehavior in waveBehaviors.Values)
        {
            waveBehavior.StopWaveBehavior();
        }
        
        UIInGame.Instance.WarningUI(false);
        waveStarted = false;
    }
    
    /// <summary>
    /// Each pass raises the current difficulty by 15 % and rebuilds the settings by interpolating
    /// between the two table entries that bracket it; for example 2.0 becomes 2.3, which lies
    /// between entries of 2 and 3. At or beyond the last entry it copies that entry and ends after
    /// this pass. If the new value is below the first entry, no bracket matches and only the
    /// difficulty field is set on a fresh object.
    /// </summary>
    private IEnumerator IncreaseMobDiff()
    {
        difficultIncreasing = true;
        do
        {
            var mDif = new MobBehaviorDifficult();
            mDif.difficulty = wave.mobDifficult.difficulty * 1.15f;

            if (mDif.difficulty >= GameData.Instance.difficultScaling
                .mobBehaviorDifficults[GameData.Instance.difficultScaling.mobBehaviorDifficults.Count - 1].difficulty)
            {
                mDif =new MobBehaviorDifficult(GameData.Instance.difficultScaling
                    .mobBehaviorDifficults[GameData.Instance.difficultScaling.mobBehaviorDifficults.Count - 1]);
                mDif.difficulty = GameData.Instance.difficultScaling
                    .mobBehaviorDifficults[GameData.Instance.difficultScaling.mobBehaviorDifficults.Count - 1].difficulty;

                // Ends the do-while after this pass, once the cap has been applied and the
                // behaviors updated.
                difficultIncreasing = false;
            }
            else
            {
                for (int i = 0; i < GameData.Instance.difficultScaling.mobBehaviorDifficults.Count - 1; i++)
                {
                    if (mDif.difficulty >= GameData.Instance.difficultScaling.mobBehaviorDifficults[i].difficulty &&
                        mDif.difficulty <= GameData.Instance.difficultScaling.mobBehaviorDifficults[i + 1].difficulty)
                    {
                        mDif.CalculateDifficult(GameData.Instance.difficultScaling.mobBehaviorDifficults[i],
                            GameData.Instance.difficultScaling.mobBehaviorDifficults[i + 1], 0);
                        break;
                    }
                }
            }


            // Replacing wave.mobDifficult also changes formationSpeed for paths started after this
            // point, such as looped restarts.
            wave.mobDifficult = mDif;

            ReassignMobBevior();
            // Scaled-time wait, so the ramp pauses whenever Time.timeScale is zero.
            yield return new WaitForSeconds(2);
        } while (difficultIncreasing);
    }

    public void DifficultIncrease()
    {
        // Once the game is over neither the warning UI nor the ramp starts.
        if (GameController.Instance.GameOver)
        {
            return;
        }
        UIInGame.Instance.WarningUI(true);
        StartCoroutine(nameof(IncreaseMobDiff));
    }

    /// <summary>
    /// Pushes the current wave.mobDifficult to every behavior of the wave, using the same key
    /// mapping as StartWave; each behavior's key must already exist in waveBehaviors.
    /// </summary>
    public void ReassignMobBevior()
    {
        var diffic = GameData.Instance.difficultScaling;
        for (int i = 0; i < wave.behaviorTypes.Count; i++)
        {
            var behaT = wave.behaviorTypes[i];
            if (behaT.Equals(BehaviorType.SDive) || behaT.Equals(BehaviorType.ODive) || behaT.Equals(BehaviorType.MassDive))
            {
                waveBehaviors[BehaviorType.Dive].SetSkillRate(wave.mobDifficult, diffic, wave.behaviorScript);
            }
            else if(behaT.Equals(BehaviorType.Shoot) || behaT.Equals(BehaviorType.AimShooting))
            {
                waveBehaviors[BehaviorType.Shoot].SetSkillRate(wave.mobDifficult, diffic, wave.behaviorScript);
            }
            else
            {
                waveBehaviors[behaT].SetSkillRate(wave.mobDifficult, diffic, wave.behaviorScript);
            }
        }
    }

    public void AllDive()
    {
        // Does nothing in a wave that has never had a dive behavior.
        if (waveBehaviors.ContainsKey(BehaviorType.Dive))
        {
            ((WaveDive)waveBehaviors[BehaviorType.Dive]).LastDive();
        }
    }

    public void EnemyDie(BaseEnemy enemy)
    {
        totalEnemyCount--;
        // An enemy killed on its path is handled as arriving dead, so the count of enemies still
        // outside the formation reaches zero and the formation phase can still start.
        if (!enemy.isInFormation)
        {
            EnemyReachEndPoint(enemy, false);
        }
    }

    /// <summary>
    /// Real-time wait, so spawn delays run even while Time.timeScale is zero; the enemy is marked
    /// out of formation before the wait so it counts as still arriving.
    /// </summary>
    private IEnumerator SpawnEnemy(float spawnDelay, BaseEnemy baseEnemy, EnemySlot enemySlot)
    {
        baseEnemy.isInFormation = false;
        yield return new WaitForSecondsRealtime(spawnDelay);

        baseEnemy.gameObject.SetActive(true);
        baseEnemy.myTransform.DOPath(enemySlot.enemyPath.ToArray(),
            enemySlot.moveDuration * wave.mobDifficult.formationSpeed, enemySlot.pathType, PathMode.TopDown2D
        , resolution:5, gizmoColor: Color.green
        ).SetEase(Ease.Linear).OnComplete(() =>
        {
            EnemyReachEndPoint(baseEnemy);
        });
    }

    /// <summary>
    /// Marks the enemy as arrived, recounts the enemies still outside the formation, and then acts
    /// on the formation's waveType, which can differ from the wave's own waveType. isAlive is false
    /// when EnemyDie calls this for a killed enemy.
    /// </summary>
    public void EnemyReachEndPoint(BaseEnemy baseEnemy, bool isAlive = true)
    {
        if (baseEnemy != null)
        {
            baseEnemy.isInFormation = true;
            enemyToFormationCount = GameController.Instance.enemies.Where(e => e.isInFormation == false).ToArray().Length;
            switch (formation.waveType)
            {
                case WaveType.Formation:
                {
                    if (isAlive)
                    {
                        // Only living enemies join the container that Swing moves.
                        baseEnemy.myTransform.SetParent(enemyContainer);
                    }
                    // When the last enemy arrives, a tutorial run posts EnemyInFormation instead
                    // of going straight to FormationPhaseTwo.
                    if (enemyToFormationCount <= 0)
                    {
                        if (GameController.Instance.showTutorial)
                        {
                            this.PostEvent(EventID.EnemyInFormation);
                        }
                        else
                        {
                            FormationPhaseTwo();
                        }
                    }
                }
                    break;
                case WaveType.Elite:
                {
                    if (isAlive)
                    {
                        baseEnemy.myTransform.SetParent(enemyContainer);
                    }
                    if (enemyToFormationCount <= 0)
                    {
                        if (GameController.Instance.showTutorial)
                        {
                            this.PostEvent(EventID.EnemyInFormation);
                        }
                        else
                        {
                            FormationPhaseTwo();
                        }
                    }
                }
                    break;
                case WaveType.Stalk:
                {
                    if (isAlive)
                    {
                        baseEnemy.myTransform.SetParent(enemyContainer);
                    }
                    if (enemyToFormationCount <= 0)
                    {
                        if (GameController.Instance.showTutorial)
                        {
                            this.PostEvent(EventID.EnemyInFormation);
                        }
                        else
                        {
                            FormationPhaseTwo();
                        }
                    }
                }
                    break;
                case WaveType.Free:
                    // Looping free waves put each living enemy back at its path start and let
                    // CheckLoopEnemy restart the whole group once all have finished; non-looping
                    // ones remove living enemies from GameController.
                    if (formation.looping)
                    {
                        if (isAlive)
                        {
                            baseEnemy.myTransform.position = baseEnemy.enemySlot.enemyPath[0];
                        }
                        CheckLoopEnemy();
                    }
                    else
                    {
                        if (isAlive)
                        {
                            GameController.Instance.RemoveEnemy(baseEnemy);
                        }
                    }

                    break;
                case WaveType.Meteor:
                    if (formation.looping)
                    {
                        if (isAlive)
                        {
                            baseEnemy.myTransform.position = baseEnemy.enemySlot.enemyPath[0];
                        }
                        CheckLoopEnemy();
                    }
                    else
                    {
                        if (isAlive)
                        {
                            GameController.Instance.RemoveEnemy(baseEnemy);
                        }
                    }

                    break;
                case WaveType.MiniBoss:
                    // Boss-type enemies start their own behavior on arrival, one by one, without
                    // waiting for the others.
                    baseEnemy.StartSelfBehavior();
                    break;
                case WaveType.Boss:
                    baseEnemy.StartSelfBehavior();
                    break;
            }
        }
    }

    /// <summary>
    /// Restarts the whole group only when no enemy is still on its path, so the paths run again in
    /// step with each other.
    /// </summary>
    public void CheckLoopEnemy()
    {
        if (formation.waveType == WaveType.Free || formation.waveType == WaveType.Meteor)
        {

            if (formation.looping)
            {
                if (enemyToFormationCount <= 0)
                {
                    // Reset to the full count at once so that further arrivals in this frame
                    // cannot trigger a second restart.
                    enemyToFormationCount = GameController.Instance.enemies.Count;
                    //loop them again
                    for (int i = 0; i < GameController.Instance.enemies.Count; i++)
                    {
                        // be is declared inside the loop body, so each OnComplete closure keeps
                        // its own enemy.
                        var be = GameController.Instance.enemies[i];
                        be.myTransform.position = be.enemySlot.enemyPath[0];
                        // Enemies with a spawn delay wait again through SpawnEnemy, and they stay
                        // visible at their path start while they wait.
                        if (be.enemySlot.spawnDelay > 0)
                        {
                            StartCoroutine(SpawnEnemy(be.enemySlot.spawnDelay, be, be.enemySlot));
                        }
                        else
                        {
                            be.isInFormation = false;
                            be.myTransform.DOPath(be.enemySlot.enemyPath.ToArray(),
                                be.enemySlot.moveDuration * wave.mobDifficult.formationSpeed, be.enemySlot.pathType,
                                PathMode.TopDown2D
                            , resolution:5, gizmoColor: Color.green
                            ).SetEase(Ease.Linear).OnComplete(() =>
                            {
                                EnemyReachEndPoint(be);
                            });
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs once the whole formation is in place: it starts the block movement, then enemy self
    /// behaviors, then wave behaviors.
    /// </summary>
    public void FormationPhaseTwo()
    {
        switch (formation.fMovement)
        {
            case FormationMovement.Idle:
                break;
            case FormationMovement.Swing:
                StartSwing();
                // A swinging formation also swaps slots when the wave asks for it, except in Stalk
                // waves.
                if (!wave.waveType.Equals(WaveType.Stalk) && wave.swap)
                {
                    StartSwap();
                }

                break;
            case FormationMovement.Circle:
                break;
            case FormationMovement.Swap:
                StartSwap();
                break;
        }

        for (int i = 0; i < GameController.Instance.enemies.Count; i++)
        {
            var be = GameController.Instance.enemies[i];

            // Only MiniBoss and BigCreep enemies start their self behavior here.
            if (be.enemyType.Equals(EnemyType.MiniBoss) || be.enemyType.Equals(EnemyType.BigCreep))
            {
                be.StartSelfBehavior();
            }
        }

        for (int i = 0; i < wave.behaviorTypes.Count; i++)
        {
            // Every dive variant starts the one shared Dive component, so a wave that lists
            // several variants starts it once for each of them.
            if (wave.behaviorTypes[i].Equals(BehaviorType.SDive) ||
                wave.behaviorTypes[i].Equals(BehaviorType.ODive) ||
                wave.behaviorTypes[i].Equals(BehaviorType.MassDive))
            {
                waveBehaviors[BehaviorType.Dive].StartWaveBehavior();
            }
            else
            {
                // FreeShooting is excluded because StartWave already started it for free waves.
                if (!wave.behaviorTypes[i].Equals(BehaviorType.FreeShooting) && waveBehaviors.ContainsKey(wave.behaviorTypes[i]))
                {
                    waveBehaviors[wave.behaviorTypes[i]].StartWaveBehavior();
                }
            }
        }
    }

    /// <summary>
    /// Current swing direction and speed, updated every frame by Swing.
    /// </summary>
    public bool MovingRight
    {
        get { return movingRight; }
    }

    public float SwingSpeed
    {
        get { return swingSpeed; }
    }

    /// <summary>
    /// The swinging guard keeps a second Swing coroutine from starting; passing false only clears
    /// the flag, and the running coroutine ends on its next check.
    /// </summary>
    public void StartSwing(bool start = true)
    {
        if (start)
        {
            if (!swinging)
            {
                swinging = true;
                StartCoroutine(Swing());
            }
        }
        else
        {
            swinging = false;
        }
    }

    /// <summary>
    /// After a one-second real-time pause the container swings left and right around x = 0 with
    /// easing at the ends. rightX is the centre-to-outer-column distance: 8 columns at 0.6 spacing
    /// give (4 − 0.5) × 0.6 = 2.1, so offset keeps the outer column 0.4 inside Static.MaxX.
    /// acceleration equals speed² / offset, so with offset 0.5 it is 0.55² / 0.5 = 0.605.
    /// </summary>
    private IEnumerator Swing()
    {
        yield return new WaitForSecondsRealtime(1);
        enemyContainer.position = Vector3.zero;

        var rightX = (formation.columnCount / 2f - 0.5f) * formation.spacingX;
        var offset = Static.MaxX - rightX - 0.4f;
        var swingMaxSpeed = 0.55f;
        var acceleration = swingMaxSpeed / (offset / swingMaxSpeed);
        swingSpeed = swingMaxSpeed;
        movingRight = false;
        do
        {
            var pos = enemyContainer.position;
            var delta = swingSpeed * Time.deltaTime;
            // Within ±offset/2 the speed stays as it is. Moving outward beyond that it slows down,
            // moving back inward it speeds up, and direction flips once x passes ±offset.
            if (movingRight)
            {
                pos.x += delta;
            }
            else
            {
                pos.x -= delta;
            }

            var x = pos.x;
            if (movingRight)
            {
                if (x > offset / 2)
                {
                    swingSpeed += -acceleration * Time.deltaTime;
                    if (x > offset)
                    {
                        movingRight = false;
                    }
                }
                else if (x < -offset / 2)
                {
                    swingSpeed += acceleration * Time.deltaTime;
                }
            }
            else
            {
                if (x > offset / 2)
                {
                    swingSpeed += acceleration * Time.deltaTime;
                }
                else if (x < -offset / 2)
                {
                    swingSpeed += -acceleration * Time.deltaTime;
                    if (x < -offset)
                    {
                        movingRight = true;
                    }
                }
            }

            enemyContainer.position = pos;
            yield return null;
        } while (swinging && GameController.Instance.enemies.Count > 0);

        // On exit the container is put back at the origin, so a later swing starts centred.
        swinging = false;
        enemyContainer.position = Vector3.zero;
    }

    private void CancelSwing()
    {
        swinging = false;
    }

    /// <summary>
    /// Starts at most one Swap loop and, when the formation holds a Hoarder, one HoarderSwap for
    /// the first one found; passing false only clears the flag.
    /// </summary>
    private void StartSwap(bool start = true)
    {
        if (start)
        {
            if (!swapping)
            {
                swapping = true;
                StartCoroutine(Swap());
                var hoarder = GameController.Instance.enemies.Where(enemy => enemy.enemyName.Equals("Hoarder")).ToArray();
                if (hoarder.Length > 0)
                {
                    StartCoroutine(HoarderSwap(hoarder[0]));
                }
            }
        }
        else
        {
            swapping = false;
        }
    }

    private IEnumerator Swap()
    {
        do
        {
            // The pause is 10 s divided by the enemy count, e.g. 20 enemies give 0.5 s, so on
            // average each enemy is picked about once every 10 s.
            yield return new WaitForSeconds(10f / GameController.Instance.enemies.Count);
            var enemies = GameController.Instance.enemies.Where(e => e.enemyType.Equals(EnemyType.Creep))
                .Where(e => e.isFree).OrderBy(t => Guid.NewGuid()).Take(1).ToArray();

            if (enemies.Length > 0)
            {
                var enemy = enemies[0];
                var slotId = enemy.enemySlot.slotId;
                // Slot ids have the form "column.row"; both parts are parsed as ints, so the id
                // must contain a dot with an integer on each side.
                var xId = int.Parse(slotId.Substring(0, slotId.IndexOf(".")));
                var yId = int.Parse(slotId.Substring(slotId.IndexOf(".") + 1, slotId.Length - slotId.IndexOf(".") - 1));
                // Neighbour range is one step each way, clamped to the grid: slot 0.0 in a larger
                // grid can pick x and y only from {0, 1}.
                var minX = xId - (xId > 0 ? 1 : 0);
                var maxX = xId + (xId < formation.columnCount - 1 ? 1 : 0);
                var minY = yId - (yId > 0 ? 1 : 0);
                var maxY = yId + (yId < formation.rowCount - 1 ? 1 : 0);
                var swapX = xId;
                var swapY = yId;
                var randTime = 8;
                System.Random rand = new System.Random();
                // Up to eight random tries to land on a cell other than the current one; if every
                // try hits the current cell, this round does nothing.
                do
                {
                    swapX = rand.Next(minX, maxX + 1);
                    swapY = rand.Next(minY, maxY + 1);
                    randTime--;
                } while (swapX == xId && swapY == yId && randTime > 0);

                if (swapX == xId && swapY == yId)
                {
                    // do nothing
                }
                else
                {
                    var swapSlotId = swapX + "." + swapY;
                    // A swap happens only if the target cell exists in the formation and a free
                    // Creep holds it.
                    if (formation.matrix.ContainsKey(swapSlotId))
                    {
                        var swapEnemies = GameController.Instance.enemies.Where(e => e.enemyType.Equals(EnemyType.Creep))
                            .Where(e => e.isFree && e.enemySlot.slotId == swapSlotId)
                            .Take(1).ToArray();
                        if (swapEnemies.Length > 0)
                        {
                            var first = (Vector2) enemy.myTransform.localPosition;
                            var second = (Vector2) swapEnemies[0].myTransform.localPosition;

                            // Both enemies stay busy during the one-second crossing, and the slot
                            // ids are exchanged only when each tween completes.
                            enemy.isDoingSomething = true;
                            enemy.myTransform.DOLocalMove(second, 1).OnComplete(() =>
                            {
                                enemy.isDoingSomething = false;
                                enemy.enemySlot.slotId = swapSlotId;
                            });
                            
                            swapEnemies[0].isDoingSomething = true;
                            swapEnemies[0].myTransform.DOLocalMove(first, 1).OnComplete(() =>
                            {
                                swapEnemies[0].isDoingSomething = false;
                                swapEnemies[0].enemySlot.slotId = slotId;
                            });
                        }
                    }
                }
            }
        } while (swapping && GameController.Instance.enemies.Count > 1);
    }

    /// <summary>
    /// Moves the Hoarder one step at a time through the grid, trading places with a free Creep at
    /// each step. xId and yId track its own cell and are updated when its tween completes, so the
    /// next step starts from where it ended up.
    /// </summary>
    private IEnumerator HoarderSwap(BaseEnemy hoarder)
    {
        // The Hoarder is marked busy when the coroutine begins.
        hoarder.isDoingSomething = true;
        var slotId = hoarder.enemySlot.slotId;
        var xId = int.Parse(slotId.Substring(0, slotId.IndexOf(".")));
        var yId = int.Parse(slotId.Substring(slotId.IndexOf(".") + 1, slotId.Length - slotId.IndexOf(".") - 1));

        do
        {
            var minX = xId - (xId > 0 ? 1 : 0);
            var maxX = xId + (xId < formation.columnCount - 1 ? 1 : 0);
            var minY = yId - (yId > 0 ? 1 : 0);
            var maxY = yId + (yId < formation.rowCount - 1 ? 1 : 0);
            var swapX = xId;
            var swapY = yId;
            var randTime = 8;
            System.Random rand = new System.Random();
            do
            {
                swapX = rand.Next(minX, maxX + 1);
                swapY = rand.Next(minY, maxY + 1);
                randTime--;
            } while (swapX == xId && swapY == yId && randTime > 0);

            if (swapX == xId && swapY == yId)
            {
                // do nothing
            }
            else
            {
                var swapSlotId = swapX + "." + swapY;
                // slotId is refreshed to the current cell so the partner Creep receives the cell
                // the Hoarder is leaving.
                slotId = xId + "." + yId;
                if (formation.matrix.ContainsKey(swapSlotId))
                {
                    var swapEnemies = GameController.Instance.enemies.Where(e => e.enemyType.Equals(EnemyType.Creep))
                        .Where(e => e.isFree && e.enemySlot.slotId == swapSlotId)
                        .Take(1).ToArray();
                    if (swapEnemies.Length > 0)
                    {
                        var first = (Vector2) hoarder.myTransform.localPosition;
                        var second = (Vector2) swapEnemies[0].myTransform.localPosition;

                        hoarder.myTransform.DOLocalMove(second, 1).OnComplete(() =>
                        {
                            hoarder.enemySlot.slotId = swapSlotId;
                            xId = swapX;
                            yId = swapY;
                        });
                            
                        swapEnemies[0].isDoingSomething = true;
                        swapEnemies[0].myTransform.DOLocalMove(first, 1).OnComplete(() =>
                        {
                            swapEnemies[0].isDoingSomething = false;
                            swapEnemies[0].enemySlot.slotId = slotId;
                        });
                    }
                }

                // Waits 1.5 s after choosing a different cell, which is longer than the one-second
                // move tweens.
                yield return new WaitForSeconds(1.5f);
            }
        } while (GameController.Instance.enemies.Count > 1 && hoarder.gameObject.activeSelf);
    }

    private void CancelSwap()
    {
        // Clearing the flag ends the Swap loop at its next condition check, after its pending wait
        // and one more pick.
        swapping = false;
        StopCoroutine(Swap());
    }
}
