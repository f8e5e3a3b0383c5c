using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class BossTests
{
    static GameController Game
    {
        get { return GameController.Instance; }
    }

    /// <summary>
    /// A returning player (levels 1 to 7 won, the ship upgraded) plays level 8, whose boss wave is
    /// pointed at the boss and kept alone. The ship stays under the boss: open to its fire until shot
    /// down once, then revived and dodging the rest. The boss must fire in each of its three phases,
    /// die and end the level in a victory.
    /// </summary>
    [Theory]
    [InlineData("DarkValiant")]
    [InlineData("Nox")]
    [InlineData("Roach")]
    [InlineData("Cyclops")]
    [InlineData("Diptera")]
    [InlineData("Fulguros")]
    public void TheBossOfLevelEightFiresInEachPhaseShootsTheShipDownDiesAndTheLevelIsWon(string name)
    {
        Fresh.Home();
        for (int level = 1; level <= 7; level++)
        {
            Keeper.UpdateLevelProgress(level, true, 3);
        }
        for (int i = 0; i < 60; i++)
        {
            Keeper.UpgradeShip(Keeper.CurrentSelectedShipId);
        }
        Level eight = GameData.Instance.levels["8"];
        LevelWave bossWave = eight.levelWaves.Last();
        bossWave.waveName = "W_" + name;
        eight.levelWaves = new List<LevelWave> { bossWave };
        Fresh.Type("UIHomeController.OnClickUIHome btnPlay", "wait 1", "click Level8", "PopupLevelConfirm.Play_OnClick");
        Assert.True(Engine.RunUntil(() => Game && Game.enemies.Count > 0, 20f));
        BaseEnemy boss = Game.enemies[0];
        Assert.Equal(name, boss.name);
        Assert.Equal(EnemyType.Boss, boss.enemyType);
        MobBehavior mob = boss.GetComponent<MobBehavior>();

        // Enemy bullets that come out, counted by the phase they come out in.
        int[] fired = new int[3];
        HashSet<int> flying = new HashSet<int>();
        bool shotDown = false;
        Assert.True(Engine.RunUntil(() =>
        {
            if (Live<PopupDieCountDown>())
            {
                Fresh.Type("PopupDieCountDown.Revive_OnClick");
                shotDown = true;
            }
            Ship.invulnerable |= shotDown;
            if (!Ship.isDead && boss.gameObject.activeSelf)
            {
                Ship.myTransform.position = new Vector3(Mathf.Clamp(boss.myTransform.position.x, -4f, 4f), -5f);
            }
            HashSet<int> now = new HashSet<int>();
            foreach (Bullet bullet in Object.FindObjectsOfType<Bullet>())
            {
                if (bullet.gameObject.activeInHierarchy && bullet.gameObject.layer == LayerMask.NameToLayer("EnemyBullet"))
                {
                    now.Add(bullet.GetInstanceID());
                    if (!flying.Contains(bullet.GetInstanceID()) && mob.CurrentPhaseIndex < 3)
                    {
                        fired[mob.CurrentPhaseIndex]++;
                    }
                }
            }
            flying = now;
            return Live<PopupVictory>();
        }, 200f));
        Assert.True(shotDown);
        Assert.All(fired, count => Assert.True(count > 0));
        Assert.Equal(3, mob.CurrentPhaseIndex);
        Assert.False(boss.gameObject.activeSelf);
        Assert.Empty(Game.enemies);
        Assert.Equal(9, Keeper.GetMaxLevel());
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
