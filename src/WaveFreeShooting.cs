/*
 * Fires free shots from random Creeps that are free, on screen and inside a horizontal band that
 * stays 1.5 units clear of the screen edges. SetSkillRate doubles the usual shot count and halves
 * the cooldown through a constant factor of 2, and each Action launches the chosen shooters one by
 * one in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WaveFreeShooting : WaveBehavior
{
	private int bulletLimit;
    private float defaultCoolDown;
    private const float behaviourModifier = 2.0f;

    private float maxX;
    private float minX;

    protected override void Start()
    {
        base.Start();
        // Set in Start, so shooters selected before Start runs see both bounds as zero.
        maxX = Static.MaxX - 1.5f;
        minX = Static.MinX + 1.5f;
    }

    public override void SetSkillRate(MobBehaviorDifficult difficult, DifficultScaling diffScaling, BehaviorScript behaviorScript)
    {
        // With a product of 1.2, raw is 2.4, giving a limit of 2 or, about 40% of the time, 3.
        float raw = diffScaling.maxBulletNumber * difficult.diveMaxNumber * behaviourModifier;
        float dec = raw - (int)raw;
        bulletLimit = (int)raw + (UnityEngine.Random.value < dec ? 1 : 0);
        defaultCoolDown = diffScaling.bulletCoolDown / difficult.bulletCoolDown / behaviourModifier;
        coolDown = 0;
    }

    protected override void Action()
    {
        base.Action();

        int times = UnityEngine.Random.Range(1, bulletLimit + 1);
        BaseEnemy[] shooters = GameController.Instance.enemies.Where(enemy => enemy.enemyType.Equals(EnemyType.Creep))
            .Where(enemy => enemy.behaviors.ContainsKey(BehaviorType.Shoot))
            .Where(enemy => enemy.isFree)
            .Where(enemy => enemy.inScreen)
            .Where(enemy => enemy.myTransform.position.x < maxX && enemy.myTransform.position.x > minX).OrderBy(t => System.Guid.NewGuid())
            .Take(times - GameController.Instance.enemyBullets.Count).ToArray();
        coolDown = defaultCoolDown;
        StartCoroutine(StartAttack(shooters));
    }
    private IEnumerator StartAttack(BaseEnemy[] enemies)
    {
        for (int i = 0; i < enemies.Length; ++i)
        {
            // Unlike WaveAttack, the on-screen check is repeated at each turn.
            if (enemies[i].gameObject.activeSelf && enemies[i].isFree && enemies[i].inScreen)
            {
                enemies[i].behaviors[BehaviorType.Shoot].Action(new object[] { ActionType.ShootFree });
            }
            yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(25, 76) / 100f);
        }
    }
}
