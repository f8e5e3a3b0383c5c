/*
 * Periodically starts the stalk action on every free Creep that has a Stalk behavior, spaced 0.1
 * seconds apart. SetSkillRate sets the interval and gives all stalking enemies a pair of
 * accelerations spread around a difficulty-scaled average.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WaveStalk : WaveBehavior {

    [SerializeField]
    private float defaultCoolDown = 0.5f;

    protected override void Start()
    {
        base.Start();
    }

    public override void SetSkillRate(MobBehaviorDifficult difficult, DifficultScaling diffScaling, BehaviorScript behaviorScript)
    {
        base.SetSkillRate(difficult, diffScaling, behaviorScript);
        defaultCoolDown = diffScaling.stalkCoolDown / difficult.stalkCoolDown;

        BaseEnemy[] enemies = GameController.Instance.enemies.Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Stalk)).ToArray();
        float averAcc = difficult.stalkAccel * diffScaling.stalkAccel;
        // An average of 3 gives 2.01 and 3.99; the same array instance is assigned to every Stalk
        // behavior.
        float[] acc = new float[] { averAcc * 0.67f, averAcc * 1.33f };
        for(int i=0; i<enemies.Length; ++i)
        {
            ((Stalk)enemies[i].behaviors[BehaviorType.Stalk]).accels = acc;
        }
    }

    protected override void Action()
    {
        base.Action();
        BaseEnemy[] enemies = GameController.Instance
            .enemies.Where(enemy => enemy.enemyType.Equals(EnemyType.Creep))
            .Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Stalk))
            .Where(enemy => enemy.isFree)
            .ToArray();
    

        // Because every free Creep is picked each time, a short interval can restart stalking
        // before the previous staggered pass finishes.
        coolDown = defaultCoolDown;
        StartCoroutine(Stalk(enemies));
    }

    private IEnumerator Stalk(BaseEnemy[] enemies)
    {
        for (int i = 0; i < enemies.Length; ++i)
        {
            if (enemies[i].gameObject.activeSelf)
            {
                enemies[i].behaviors[BehaviorType.Stalk].Action(new object[] { ActionType.Stalk });
            }
            yield return new UnityEngine.WaitForSeconds(0.1f);
        }
    }
}
