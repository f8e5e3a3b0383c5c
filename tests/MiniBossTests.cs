using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class MiniBossTests
{
    /// <summary>
    /// A returning player (levels 1 to 3 won, the ship upgraded ten times) plays level 4, whose last
    /// wave is pointed at the kind's wave. The ship dodges every shot (a test can't steer it by
    /// touch) except at the mini-boss's arrival until it first brings the ship down; after the free
    /// revival it dodges again until the mini-boss's hit boxes break, and the level is won. What the
    /// mini-boss fires in its wave is listed by type (a laser by its beam).
    /// </summary>
    [Theory]
    [InlineData("Coral", "BossBullet BubbleBullet EggBullet")]
    [InlineData("MiniBossYellow", "BossBullet MiniBossYellowBullet MiniBossYellowBullet2")]
    [InlineData("SuperDiver", "BossBullet ToxicZone")]
    [InlineData("SuperShooter", "BossBullet ToxicZone")]
    [InlineData("SuperTank", "BossBullet LaserBeam ToxicZone")]
    [InlineData("RazorBall", "BossBullet")]
    [InlineData("Rocketeer", "BossBullet CurveMissile RocketeerHomingMissile")]
    public void TheMiniBossOfLevelFoursLastWaveShootsInEachPhaseBreaksAndTheLevelIsWon(string kind, string shots)
    {
        Fresh.Home();
        for (int level = 1; level <= 3; level++)
        {
            Keeper.UpdateLevelProgress(level, true, 3);
        }
        for (int i = 0; i < 10; i++)
        {
            Keeper.UpgradeShip(0);
        }
        GameData.Instance.levels["4"].levelWaves.Last().waveName = "W_" + kind;
        Fresh.Type("UIHomeController.OnClickUIHome btnPlay", "wait 1", "click Level4", "PopupLevelConfirm.Play_OnClick");
        GameController game = null;
        Assert.True(Engine.RunUntil(() => game = GameController.Instance, 10f));
        Assert.True(Engine.RunUntil(() =>
        {
            Ship.invulnerable = true;
            return game.enemies.Any(e => e.enemyType == EnemyType.MiniBoss);
        }, 120f));
        BaseEnemy boss = game.enemies.Single();
        Assert.Equal(kind, boss.name);
        Ship.invulnerable = false;
        Assert.True(Engine.RunUntil(() => Ship.isDead, 60f));
        Assert.True(Engine.RunUntil(() => Live<PopupDieCountDown>(), 4f));
        Fresh.Type("PopupDieCountDown.Revive_OnClick");

        SortedSet<string> fired = new SortedSet<string>(System.StringComparer.Ordinal);
        int enemyBullet = LayerMask.NameToLayer("EnemyBullet");
        Assert.True(Engine.RunUntil(() =>
        {
            Ship.invulnerable = true;
            if (Time.frameCount % 10 == 0)
            {
                fired.UnionWith(Object.FindObjectsOfType<Bullet>().Where(b => b.gameObject.layer == enemyBullet).Select(b => b.GetType().Name));
                fired.UnionWith(Object.FindObjectsOfType<LaserBeam>().Where(l => Field<bool>(l, "shooting")).Select(l => "LaserBeam"));
            }
            return !game.enemies.Contains(boss);
        }, 150f));
        Assert.Equal(shots, string.Join(" ", fired));
        Assert.All(boss.GetComponentsInChildren<MiniBossHitBox>(true), h => Assert.True(h.isBroken));
        Assert.True(Engine.RunUntil(() => Live<PopupVictory>(), 10f));
        Assert.Equal(5, Keeper.GetMaxLevel());
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
