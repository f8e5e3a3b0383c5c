/*
 * Runs the enemy diving phase of a wave. SetSkillRate sets the dive limit and cooldown, passes
 * speed, turn rate and acceleration to every Dive behavior, and builds cumulative weights over
 * diveTypes. Each Action normally sends random free Creeps in formation to dive until the number
 * already diving reaches the limit. While the train mode flag is set, it instead waits until no
 * enemy in the chosen row or column is diving, then launches that whole line in slot order.
 * LastDive separately sends every Creep and BigCreep into its special dive action.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WaveDive : WaveBehavior
{
    [SerializeField]
	private int divingLimit;
    private float defaultCoolDown;
    private float diveAmountMod;
    private float diveSpeedMod;

    public List<BehaviorType> diveTypes = new List<BehaviorType>();
    /// <summary>
    /// Maps each dive type to the running total of weights up to and including it, for weighted
    /// selection in StartDive.
    /// </summary>
    private Dictionary<BehaviorType, int> diveChoosen = new Dictionary<BehaviorType, int>();
    private int totalRandomValue;

    private bool traindiving;
    private int trainDiveIndex;
    private int trainDirection; //  0 ~ horizontal, 1 ~ vertical

    
	protected override void Start()
	{
        base.Start();
    }

    /// <summary>
    /// Resets to neutral first, so scripts with no case here keep both factors at 1.0.
    /// </summary>
    private void SetModifier(BehaviorScript behaviorScript)
    {
        diveAmountMod = 1.0f;
        diveSpeedMod = 1.0f;
        switch(behaviorScript)
        {
            case BehaviorScript.MixedDiveFocus:
                diveAmountMod = 1.5f;
                break;
            case BehaviorScript.MixedShootFocus:
                diveAmountMod = 0.5f;
                diveSpeedMod = 0.75f;
                break;
            case BehaviorScript.DiveOnlyStraight:
                diveAmountMod = 1.75f;
                diveSpeedMod = 1.25f;
                break;
            case BehaviorScript.DiveOnlyHoming:
                diveAmountMod = 1.5f;
                break;
        }
    }

    public override void SetSkillRate(MobBehaviorDifficult difficult, DifficultScaling diffScaling, BehaviorScript behaviorScript)
    {
        SetModifier(behaviorScript);
        float raw = diffScaling.maxDiveNumber * difficult.diveMaxNumber * diveAmountMod;
        float dec = raw - (int)raw;
        // Same randomized rounding as the shooting limit: raw 1.5 rounds to 1 or 2 with equal
        // chance.
        divingLimit = (int)raw + (UnityEngine.Random.value < dec ? 1 : 0);
        defaultCoolDown = diffScaling.diveCoolDown / difficult.diveCoolDown;
        coolDown = 0;

        BaseEnemy[] enemies = GameController.Instance.enemies.Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Dive)).ToArray();
        for (int i = 0; i < enemies.Length; ++i)
        {
            ((Dive)enemies[i].behaviors[BehaviorType.Dive]).SetDiveStat(diffScaling.initialSpeed * difficult.initialSpeed * diveSpeedMod,
                                                            diffScaling.turnRate * difficult.diveTurnRate,
                                                            diffScaling.diveAcceleration * difficult.acceleration * diveSpeedMod);
        }

        // Weights are rebuilt from scratch each call; Dictionary.Add throws if diveTypes lists a
        // type twice.
        diveChoosen.Clear();
        totalRandomValue = 0;
        for (int i = 0; i < diveTypes.Count; ++i)
        {
            // SDive and ODive get weight 5 against 100 for others, so with Dive and SDive listed
            // the totals are 100 and 105 and SDive is picked about 5 times in 105.
            int chanceVal = 100;
            if(diveTypes[i].Equals(BehaviorType.SDive) || diveTypes[i].Equals(BehaviorType.ODive))
            {
                chanceVal = 5;
            }

            totalRandomValue += chanceVal;
            diveChoosen.Add(diveTypes[i], totalRandomValue);

        }

    }

	public override void StopWaveBehavior()
	{
        base.StopWaveBehavior();
        // Dive types must be assigned again before the next SetSkillRate.
        diveTypes.Clear();
	}

    protected override void Action()
    {
        base.Action();

        if (!traindiving)
        {
            SingleDive();
        }
        else
        {
            // A horizontal train matches slot ids containing the index followed by a dot, a
            // vertical train the index preceded by one, such as "3." or ".3".
            string comp = trainDirection == 0 ? trainDiveIndex + "." : "." + trainDiveIndex;
            BaseEnemy[] enemies = GameController.Instance.enemies.Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Dive))
                .Where(enemy => enemy.enemySlot.slotId.Contains(comp))
                .Where(enemy => !enemy.behaviors[BehaviorType.Dive].isFree()).ToArray();
            // The train starts only when none of the matched line is already diving; until then
            // each frame checks again, since coolDown is not reset here.
            if (enemies.Length == 0)
            {
                enemies = GameController.Instance.enemies.Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Dive))
                .Where(enemy => enemy.enemySlot.slotId.Contains(comp)).ToArray();
                TrainDive(enemies);
            }
        }
    }
    private void SingleDive()
    {
        BaseEnemy[] diving = GameController.Instance.enemies.Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Dive))
                .Where(enemy => !enemy.behaviors[BehaviorType.Dive].isFree()).ToArray();
        BaseEnemy[] candidates = GameController.Instance.enemies.Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Dive))
            .Where(enemy => enemy.isFree)
            .Where(enemy => enemy.isInFormation)
            .Where(enemy => enemy.enemyType.Equals(EnemyType.Creep)).ToArray();
        Static.Shuffle(candidates);
        // With limit 4 and 1 enemy diving, up to 3 shuffled candidates dive; a zero or negative
        // count selects nobody.
        BaseEnemy[] divers = candidates.Take(divingLimit - diving.Length).ToArray();
        coolDown = defaultCoolDown;
        StartCoroutine(StartDive(divers));
    }

    private IEnumerator StartDive(BaseEnemy[] enemies)
	{
		for(int i=0; i<enemies.Length; ++i)
		{
            if (enemies[i].gameObject.activeSelf && enemies[i].isFree)
            {
                // Draws in 0 to totalRandomValue - 1 and takes the first type whose running total
                // exceeds it; if diveTypes is empty the draw is 0, the loop is skipped, and plain
                // Dive is used.
                int randomInt = UnityEngine.Random.Range(0, totalRandomValue);
                BehaviorType diveType = BehaviorType.Dive;
                for(int j=0; j<diveTypes.Count; ++j)
                {
                    if(randomInt < diveChoosen[diveTypes[j]])
                    {
                        diveType = diveTypes[j];
                        break;
                    }
                }
                enemies[i].behaviors[BehaviorType.Dive].Action(new object[] {diveType});
                // The half-second delay comes only after an enemy actually dives, so skipped
                // enemies cost no wait.
                yield return new UnityEngine.WaitForSeconds(0.5f);

            }
		}
	}

    private void TrainDive(BaseEnemy[] enemies)
    {
        //  sorting by id
        string comp = trainDirection == 0 ? trainDiveIndex + "." : "." + trainDiveIndex;
        for (int i=0; i<enemies.Length-1; ++i)
        {
            for(int j=i+1; j<enemies.Length; ++j)
            {
                // Orders by the number left after removing the line prefix, so "3.2", "3.0", "3.1"
                // become 0, 1, 2; int.Parse throws if that remainder is not an integer.
                if(int.Parse(enemies[i].enemySlot.slotId.Replace(comp, string.Empty)) > int.Parse(enemies[j].enemySlot.slotId.Replace(comp, string.Empty)))
                {
                    BaseEnemy t = enemies[i];
                    enemies[i] = enemies[j];
                    enemies[j] = t;
                }
            }
        }
        for (int i = 0; i < enemies.Length; ++i)
        {
            // Each enemy gets the first enemy after sorting as the extra argument along with the
            // type, path name and zero value.
            enemies[i].behaviors[BehaviorType.Dive].Action(new object[] { BehaviorType.TrainDive, "H_SDive", 0f, enemies[0] });
        }
        traindiving = false;
        coolDown = defaultCoolDown;
    }

    private void GroupDive(BaseEnemy[] enemies)
    {

    }
    
    /// <summary>
    /// Includes BigCreeps and ignores whether enemies are free or in formation.
    /// </summary>
    public void LastDive()
    {
        BaseEnemy[] enemies = GameController.Instance.enemies.Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Dive))
            .Where(enemy => enemy.enemyType.Equals(EnemyType.Creep) || enemy.enemyType.Equals(EnemyType.BigCreep)).ToArray();
    StartCoroutine(StartLastDive(enemies));
    }

    private IEnumerator StartLastDive(BaseEnemy[] enemies)
    {
        for (int i = 0; i < enemies.Length; ++i)
        {
            if (enemies[i].gameObject.activeSelf)
            {
                enemies[i].behaviors[BehaviorType.Dive].SpecialAction(new object[] { });
            }
            // The delay runs for inactive enemies too, so the spacing follows list order.
            yield return new UnityEngine.WaitForSeconds(0.2f);
        }
    }
}
