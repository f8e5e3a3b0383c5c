/*
 * Plays one boss fight for each inline case through the game's own menus and engine loop, then
 * checks how it ends. Progress, ship evolution and upgrades are set through Keeper first, and
 * level 8 is cut down to its renamed last wave. The callback given to Engine.RunUntil records each
 * newly appearing enemy shot under the boss phase current at that frame, steers the ship, revives
 * it and stops at the victory popup. The recorded names, phase index, death count, max level and
 * exception count are asserted afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class BossTests
{
    /// <summary>
    /// A returning player (levels 1 to 7 won, the ship evolved and upgraded) plays level 8, whose
    /// last wave, kept alone, brings the boss. In each phase the ship waits aside until the phase's
    /// shots have come, then flies under the boss and fires until the phase changes; shot down once,
    /// it is revived and dodges from then on. Shots are the boss's bullets, zones and lasers as they
    /// appear, by object name, a phase apart by '|'.
    /// </summary>
    [Theory]
    [InlineData("Golem", "GolemMeteor(Clone)|GolemMeteor(Clone)|GolemMeteor(Clone)")]
    [InlineData("DarkValiant", "DarkValiantMainBullet DarkValiantTurretBullet|DarkValiantMainBullet DarkValiantTurretBullet DarkValiantMissle|DarkValiantMainBullet DarkValiantTurretBullet")]
    [InlineData("Nox", "NoxRing|EnemyBullet(Clone)|EnemyBullet(Clone)")]
    [InlineData("Roach", "EnemyBullet(Clone) LeftLaser RightLaser|EnemyBullet(Clone)|EnemyBullet(Clone)")]
    [InlineData("Cyclops", "EnemyBullet(Clone) VolleyMissile|VolleyMissile LeftLaser RightLaser|EnemyBullet(Clone) VolleyMissile LeftLaser RightLaser")]
    [InlineData("Diptera", "EnemyBullet(Clone)|EnemyBullet(Clone)|EnemyBullet(Clone)")]
    [InlineData("Fulguros", "EnemyBullet(Clone)|leftShard EnemyBullet(Clone)|rightShard EnemyBullet(Clone)")]
    [InlineData("Gravox", "EnemyBullet(Clone) ToxicZone|EnemyBullet(Clone)|EnemyBullet(Clone) ToxicZone")]
    [InlineData("MegaSaw", "EnemyBullet(Clone) MegaSawBlastBullet|EnemyBullet(Clone) BouncingSaw MegaSawMissile|BouncingSaw MegaSawMissile MegaSawBlastBullet")]
    [InlineData("Olipedra", "EnemyBullet(Clone)|EnemyBullet(Clone)|EnemyBullet(Clone) leftLazer rightLazer")]
    [InlineData("Overlord", "EnemyBullet(Clone)|EnemyBullet(Clone) OverlordBullet OverlordBulletRing|EnemyBullet(Clone) OverlordBullet OverlordBulletRing")]
    [InlineData("Vision", "EnemyBullet(Clone) visionBlade|EnemyBullet(Clone) VisionElectricBullet|EnemyBullet(Clone) visionBlade VisionElectricBullet")]
    public void LevelEightsLastWaveBringsTheBossThatAttacksInEachPhaseShootsTheShipDownAndDiesToAVictory(string boss, string shots)
    {
        Fresh.Home();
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
        Level eight = GameData.Instance.levels["8"];
        LevelWave bossWave = eight.levelWaves.Last();
        // The wave name selects the boss, so every case reuses level 8's last wave, and replacing
        // the list with this one wave skips the earlier waves.
        bossWave.waveName = "W_" + boss;
        eight.levelWaves = new List<LevelWave> { bossWave };
        Fresh.Type("UIHomeController.OnClickUIHome btnPlay", "wait 1", "click Level8", "PopupLevelConfirm.Play_OnClick");
        GameController game = null;
        // The assignment inside the lambda keeps the controller for later use; the condition holds
        // only once an enemy named like the boss exists, within 20 seconds.
        Assert.True(Engine.RunUntil(() => (game = GameController.Instance) && game.enemies.Any(e => e.name == boss), 20f));
        // Single throws if anything besides the boss is listed, so the cut-down level must bring
        // the boss alone.
        BaseEnemy enemy = game.enemies.Single();
        Assert.Equal(EnemyType.Boss, enemy.enemyType);
        MobBehavior mob = enemy.GetComponent<MobBehavior>();

        // For Nox, "NoxRing|EnemyBullet(Clone)|EnemyBullet(Clone)" gives three phases: {NoxRing},
        // {EnemyBullet(Clone)} and {EnemyBullet(Clone)}.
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
            // Only objects absent on the previous frame count, so a bullet lingering into the next
            // phase is not credited to it; phases past the last expected one record nothing, which
            // keeps the index in range.
            foreach (GameObject shot in now.Where(s => !live.Contains(s) && phase < seen.Length))
            {
                seen[phase].Add(shot.name);
            }
            live = now;
            // Counts only the frame on which the ship goes from alive to dead, not every frame it
            // stays dead.
            if (Ship.isDead && !dead)
            {
                deaths++;
            }
            dead = Ship.isDead;
            if (Live<PopupDieCountDown>())
            {
                Fresh.Type("PopupDieCountDown.Revive_OnClick");
            }
            // Shot down once, the ship dodges from then on.
            Ship.invulnerable |= deaths > 0;
            // Until every expected name of this phase has been seen, the ship sits 3 units to the
            // side of the boss; after that it lines up with the boss on x so its fire hits. Past
            // the last phase, shown is always true.
            bool shown = phase >= expected.Length || expected[phase].All(seen[phase].Contains);
            Ship.myTransform.position = new Vector3(enemy.myTransform.position.x + (shown ? 0 : 3), Ship.myTransform.position.y);
            return Live<PopupVictory>();
        }, 300f));

        for (int i = 0; i < expected.Length; i++)
        {
            // Subset requires every expected name to have been seen but allows other shots in the
            // same phase.
            Assert.Subset(seen[i], new HashSet<string>(expected[i]));
        }
        // After the boss dies the phase index equals the phase count, which is 3 for every case
        // here.
        Assert.Equal(expected.Length, mob.CurrentPhaseIndex);
        Assert.True(deaths > 0);
        Assert.DoesNotContain(enemy, game.enemies);
        Assert.False(enemy.gameObject.activeSelf);
        // Winning level 8 after levels 1 to 7 makes 9 the highest level reached.
        Assert.Equal(9, Keeper.GetMaxLevel());
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
