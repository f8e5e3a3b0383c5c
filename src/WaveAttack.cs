/*
 * Runs the enemy shooting phase of a wave on top of the cooldown loop inherited from WaveBehavior.
 * SetSkillRate must run first: it turns the difficulty data and the behavior script into a bullet
 * limit, a cooldown and a bullet-speed factor handed to every shooting enemy. Each Action then
 * picks up to a random number of free, on-screen Creep shooters and fires them one at a time in a
 * coroutine. Mass-shoot scripts spread the shots across formation columns, while the other scripts
 * simply take the first eligible enemies.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WaveAttack : WaveBehavior
{
	/// <summary>
	/// Upper bound for the random shot count per volley, rounded randomly from a fractional product
	/// in SetSkillRate.
	/// </summary>
	private int bulletLimit;
    private float defaultCoolDown;
    private float bulletSpeedMod;
    private float bulletAmountMod;
    private float bulletCoolDownMod;

    /// <summary>
    /// Read by StartAttack to choose AimShoot over Shoot, and cleared in StopWaveBehavior.
    /// </summary>
    public bool aimShooting;
    public bool massShoot;
	
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Every modifier is reset to neutral first, so scripts with no case here (for example the
    /// dive-only ones) keep 1.0 and massShoot stays false.
    /// </summary>
    private void SetModifier(BehaviorScript behaviorScript)
    {
        bulletSpeedMod = 1.0f;
        bulletAmountMod = 1.0f;
        bulletCoolDownMod = 1.0f;
        massShoot = false;

        switch(behaviorScript)
        {
            case BehaviorScript.MixedDiveFocus:
                bulletSpeedMod = 0.5f;
                break;
            case BehaviorScript.MixedShootFocus:
                bulletSpeedMod = 1.25f;
                break;
            case BehaviorScript.ShootOnlyStraight:
                bulletSpeedMod = 1.25f;
                bulletAmountMod = 1.5f;
                bulletCoolDownMod = 0.5f;
                massShoot = true;
                break;
            case BehaviorScript.ShootOnlyAim:
                bulletSpeedMod = 1.25f;
                bulletAmountMod = 1.25f;
                bulletCoolDownMod = 0.75f;
                massShoot = true;
                break;
        }
    }

    public override void SetSkillRate(MobBehaviorDifficult difficult, DifficultScaling diffScaling, BehaviorScript behaviorScript)
    {
        SetModifier(behaviorScript);
        // Randomized rounding keeps the fractional part as a chance: raw 2.3 gives 2 about 70% of
        // the time and 3 about 30%.
        float raw = diffScaling.maxBulletNumber * difficult.bulletMaxNumber * bulletAmountMod;
        float dec = raw - (int)raw;
        bulletLimit = (int)raw + (UnityEngine.Random.value < dec ? 1 : 0);
        // A higher difficulty value gives a shorter wait: a scaling of 2 with difficulty 1 and the
        // ShootOnlyStraight modifier 0.5 gives 1 second between volleys.
        defaultCoolDown = (diffScaling.bulletCoolDown / difficult.bulletCoolDown) * bulletCoolDownMod;
        // Zero cooldown makes the first volley fire on the next loop frame.
        coolDown = 0;

        BaseEnemy[] enemies = GameController.Instance.enemies.Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Shoot)).ToArray();
        for (int i = 0; i < enemies.Length; ++i)
        {
            enemies[i].ReassignMobBevior(difficult, diffScaling, bulletSpeedMod);
        }
    }

    public override void StopWaveBehavior()
    {
        base.StopWaveBehavior();
        aimShooting = false;
    }

    protected override void Action()
    {
        base.Action();

        // Int Random.Range excludes its upper bound, so times is 1 to bulletLimit; with
        // bulletLimit 0 both bounds are 1 and times is still 1.
        int times = UnityEngine.Random.Range(1, bulletLimit + 1);

        if(massShoot)
        {
            int columnCount = WaveController.Instance.CurrentFormation.columnCount;

            //  get random shoot order
            int[] shootOrder = new int[columnCount];
            for(int i = 0; i < columnCount; ++i)
            {
                shootOrder[i] = i;
            }
            Static.Shuffle(shootOrder);

            List<BaseEnemy> shootableEnemies = GameController.Instance
                                             .enemies.Where(enemy => enemy.enemyType.Equals(EnemyType.Creep))
                                             .Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Shoot))
                                             .Where(enemy => enemy.isFree)
                                             .Where(enemy => enemy.inScreen).ToList();

            List<BaseEnemy> selectedEnemies = new List<BaseEnemy>();

            // Caps the outer loop at 50 passes over the columns.
            int safe = 50;
            if(shootableEnemies.Count < times)
            {
                times = shootableEnemies.Count;
            }
            // Each pass walks the shuffled column order and takes one random enemy per column
            // whose slotId contains "." plus the column index, so shots spread over columns before
            // a column gives a second shooter.
            while(times > 0 && shootableEnemies.Count > 0 && safe>0)
            {
                safe--;
                for (int i = 0; i < shootOrder.Length; ++i)
                {
                    BaseEnemy[] enemies = shootableEnemies.Where(enemy => enemy.enemySlot.slotId.Contains("." + shootOrder[i])).ToArray();
                    if (enemies.Length > 0)
                    {
                        Static.Shuffle(enemies);
                        BaseEnemy selected = enemies[0];
                        selectedEnemies.Add(selected);
                        times--;
                        shootableEnemies.Remove(selected);
                        if (times == 0 || shootableEnemies.Count == 0)
                            break;
                    }
                }
            }
            // The cooldown restarts as soon as the volley is scheduled, not when its last shot
            // fires.
            coolDown = defaultCoolDown;
            StartCoroutine(StartAttack(selectedEnemies.ToArray()));
        }
        else
        {
            // Take counts the bullets already in play against times, so once that count reaches
            // times the count is zero or less and nobody fires this round.
            BaseEnemy[] shooters = GameController.Instance
                .enemies.Where(enemy => enemy.enemyType.Equals(EnemyType.Creep))
                .Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Shoot))
                .Where(enemy => enemy.isFree)
                .Where(enemy => enemy.inScreen)
                .Take(times - GameController.Instance.enemyBullets.Count).ToArray();
            Static.Shuffle(shooters);
            coolDown = defaultCoolDown;
            StartCoroutine(StartAttack(shooters));
        }
        
    }
    /// <summary>
    /// Each enemy is checked again when its turn comes, because it may have been disabled or become
    /// busy during the wait.
    /// </summary>
    private IEnumerator StartAttack(BaseEnemy[] enemies)
    {
        for(int i = 0; i < enemies.Length; ++i)
        {
            if(enemies[i].gameObject.activeSelf && enemies[i].isFree)
            {
                if(aimShooting)
                {
                    enemies[i].behaviors[BehaviorType.Shoot].Action(new object[] { ActionType.AimShoot });
                }
                else
                {
                    enemies[i].behaviors[BehaviorType.Shoot].Action(new object[] { ActionType.Shoot });
                }
            }
            // Waits 0.25 to 0.75 seconds between shooters, since the int Range gives 25 to 75.
            yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(25, 76) / 100f);
        }
    }
}
