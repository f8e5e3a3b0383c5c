/*
 * Selects the Tempest on the upgrade screen, tries it in the test scene and steps single frames.
 * Before each frame it snapshots enemy health and the bullets in flight. It stops at a frame where
 * exactly one Tempest bullet was spent and more than one enemy lost health. It then checks that
 * the bullet's own damage is 0 and that two enemies each lost the main gun's damage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Fresh;

public class ShipBulletTests
{
    [Fact]
    public void TheTempestsBulletStrikesForNothingItselfAndZapsTwoEnemiesNearItForTheMainGunDamage()
    {
        Fresh.Returning(2);
        Fresh.Type("click TAB_UPGRADE", "wait 1");
        // Five NextChoose steps move the selection to the Tempest, which the assertion on the
        // ship's name confirms.
        for (int i = 0; i < 5; i++)
        {
            Fresh.Type("UIUpgradeController.NextChoose_OnClick");
        }
        Fresh.Type("UIUpgradeController.ButtonTryShip");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneTestShip" && GameController.Instance && GameController.Instance.enemies.Count > 0, 20f));
        Assert.Equal("Tempest", Ship.CurrentShip.name);
        float damage = Field<float>(Ship.CurrentShip, "mainGunDamage");
        List<Bullet> bullets = Field<List<Bullet>>(Pooling.Instance, "bullets");

        // Frame by frame until one bullet alone is spent (it hit, or left the view) and enemies lost health.
        Bullet spent = null;
        List<float> losses = null;
        // At most 1000 frames; the loop ends at the first match, and losses stays null if none
        // occurs, failing the NotNull check.
        for (int frame = 0; frame < 1000 && losses == null; frame++)
        {
            Ship.invulnerable = true;
            Dictionary<BaseEnemy, float> health = GameController.Instance.enemies.ToDictionary(e => e, e => e.health.CurrentHealth);
            // A bullet is in flight when it is out of the pool with its collider enabled; being
            // back in the pool or losing the collider marks it spent.
            List<Bullet> flying = bullets.Where(b => !b.inPool && b.GetComponent<BoxCollider2D>().enabled).ToList();
            Engine.Frame();
            List<Bullet> gone = flying.Where(b => b.inPool || !b.GetComponent<BoxCollider2D>().enabled).ToList();
            List<float> lost = health.Where(h => h.Key.health.CurrentHealth < h.Value).Select(h => h.Value - h.Key.health.CurrentHealth).ToList();
            // Requiring exactly one spent bullet ties every health loss in that frame to it.
            if (gone.Count == 1 && gone[0] is TempestBullet && lost.Count > 1)
            {
                spent = gone[0];
                losses = lost;
            }
        }
        Assert.NotNull(losses);
        Assert.Equal(0, spent.damage);
        // Exactly two losses, each equal to the main gun damage.
        Assert.Equal(new[] { damage, damage }, losses);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
