using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class LateBossTests
{
    /// <summary>
    /// A returning player with an upgraded ship plays level 8, whose last wave the level data points
    /// at the boss. In each phase the ship waits aside until the phase's shots have come, then flies
    /// under the boss and fires until the phase changes; shot down once, it is revived.
    /// Shots are the boss's bullets, zones and lasers as they appear, by object name, a phase
    /// apart by '|'.
    /// </summary>
    [Theory]
    [InlineData("Gravox", "EnemyBullet(Clone) ToxicZone|EnemyBullet(Clone)|EnemyBullet(Clone) ToxicZone")]
    [InlineData("MegaSaw", "EnemyBullet(Clone) MegaSawBlastBullet|EnemyBullet(Clone) BouncingSaw MegaSawMissile|BouncingSaw MegaSawMissile MegaSawBlastBullet")]
    [InlineData("Olipedra", "EnemyBullet(Clone)|EnemyBullet(Clone)|EnemyBullet(Clone) leftLazer rightLazer")]
    [InlineData("Overlord", "EnemyBullet(Clone)|EnemyBullet(Clone) OverlordBullet OverlordBulletRing|EnemyBullet(Clone) OverlordBullet OverlordBulletRing")]
    [InlineData("Vision", "EnemyBullet(Clone) visionBlade|EnemyBullet(Clone) VisionElectricBullet|EnemyBullet(Clone) visionBlade VisionElectricBullet")]
    public void LevelEightsLastWaveBringsTheBossThatAttacksInEachPhaseShootsTheShipDownAndDiesToAVictory(string boss, string shots)
    {
        Fresh.Home();
        Keeper.SetCurrentLevelUnlock(8);
        Fresh.SeeEveryUnlock();
        for (int level = 1; level <= 7; level++)
        {
            Keeper.UpdateLevelProgress(level, true, 3);
        }
        Keeper.EvolveShip(0);
        Keeper.EvolveShip(0);
        while (Keeper.GetShipLevel(0) < 40)
        {
            Keeper.UpgradeShip(0);
        }
        List<LevelWave> waves = GameData.Instance.levels["8"].levelWaves;
        waves[waves.Count - 1].waveName = "W_" + boss;
        Fresh.Type("UIHomeController.OnClickUIHome btnPlay", "wait 1", "click Level8", "PopupLevelConfirm.Play_OnClick");
        GameController game = null;
        // The ship dodges the earlier waves (a test can't steer it by touch).
        Assert.True(Engine.RunUntil(() => (game = GameController.Instance) && (Ship.invulnerable = true) && game.enemies.Any(e => e.name == boss), 200f));
        Ship.invulnerable = false;
        BaseEnemy enemy = game.enemies.Single();
        MobBehavior mob = enemy.GetComponent<MobBehavior>();

        string[][] expected = shots.Split('|').Select(p => p.Split(' ')).ToArray();
        HashSet<string>[] seen = expected.Select(p => new HashSet<string>()).ToArray();
        HashSet<GameObject> live = new HashSet<GameObject>();
        int deaths = 0;
        bool dead = false;
        Assert.True(Engine.RunUntil(() =>
        {
            // Each shot counts for the phase in which it comes out.
            HashSet<GameObject> now = new HashSet<GameObject>(Object.FindObjectsOfType<Bullet>()
                .Where(b => b.gameObject.layer == LayerMask.NameToLayer("EnemyBullet") && b.transform.parent == null).Select(b => b.gameObject)
                .Concat(Object.FindObjectsOfType<LaserBeam>().Where(l => l.GetComponent<LineRenderer>().enabled).Select(l => l.gameObject)));
            int phase = mob.CurrentPhaseIndex;
            foreach (GameObject shot in now.Where(s => !live.Contains(s) && phase < seen.Length))
            {
                seen[phase].Add(shot.name);
            }
            live = now;
            if (Ship.isDead && !dead)
            {
                deaths++;
            }
            dead = Ship.isDead;
            if (Live<PopupDieCountDown>())
            {
                Live<PopupDieCountDown>().Revive_OnClick();
            }
            // Shot down once, the ship dodges from then on.
            Ship.invulnerable |= deaths > 0;
            bool shown = phase >= seen.Length || expected[phase].All(seen[phase].Contains);
            Ship.myTransform.position = new Vector3(enemy.myTransform.position.x + (shown ? 0 : 3), Ship.myTransform.position.y);
            return Live<PopupVictory>();
        }, 300f));

        for (int i = 0; i < expected.Length; i++)
        {
            Assert.Subset(seen[i], new HashSet<string>(expected[i]));
        }
        Assert.Equal(expected.Length, mob.CurrentPhaseIndex);
        Assert.True(deaths > 0);
        // Its last blast went off, and the boss left the wave.
        Assert.Contains(Pooling.Instance.myTransform.Find("BossExplode_Die2").GetComponentsInChildren<ParticleSystem>(true), p => p.isPlaying);
        Assert.DoesNotContain(enemy, game.enemies);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
