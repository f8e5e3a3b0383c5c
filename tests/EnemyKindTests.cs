using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class EnemyKindTests
{
    static GameController Game
    {
        get { return GameController.Instance; }
    }

    [Fact]
    public void EachSmallerEnemyKindFliesInWithItsCampaignWaveAttacksAndIsShotDown()
    {
        Fresh.Home();
        // Level 1, which can't be lost, flies each campaign wave and enemy set that holds these kinds once.
        GameData.Instance.levels["1"].levelWaves = GameData.Instance.levels.Values.SelectMany(l => l.levelWaves)
            .Where(w => w.waveName == "W_Creeps" || w.waveName == "W_Elites" || w.waveName == "W_MeteorNew")
            .GroupBy(w => w.waveName + w.enemySetIndex).Select(g => g.First()).ToList();
        string[] kinds = { "Abandon", "Crab", "CreepButter", "CreepSword", "Diver", "Soldier", "Shooter", "Shell", "ShieldBearer",
            "Vampire", "Voodoo", "MeteorNew" };
        HashSet<string> attacked = new HashSet<string>();
        HashSet<string> killed = new HashSet<string>();
        HashSet<GameObject> shots = new HashSet<GameObject>();
        List<BaseEnemy> live = new List<BaseEnemy>();
        bool holding = false;
        IQuest quest = GameData.Instance.questKeeper.GetQuest("ANY_ENEMY");
        float kills = quest.curProgress;
        Fresh.Type("UIHomeController.OnClickUIHome btnPlay", "wait 1", "click Level1", "PopupLevelConfirm.Play_OnClick");
        Assert.True(Engine.RunUntil(() => Game && Game.enemies.Count > 0, 20f));
        Assert.True(Engine.RunUntil(() =>
        {
            // Shot down: gone from the wave with no health left (MeteorNew's own meteors count for it).
            foreach (BaseEnemy gone in live.Where(e => !Game.enemies.Contains(e) && e.health.CurrentHealth <= 0))
            {
                killed.Add(gone is MeteorEnemyNew ? "MeteorNew" : gone.name);
            }
            live = Game.enemies.ToList();
            // An attack: a new enemy shot or shield where the enemy that fired it is, MeteorNew's meteors, a Diver's dive.
            foreach (GameObject shot in Object.FindObjectsOfType<Bullet>().Where(b => b.gameObject.layer == LayerMask.NameToLayer("EnemyBullet"))
                .Select(b => b.gameObject).Concat(Object.FindObjectsOfType<BearerShield>().Select(s => s.gameObject)).Where(shots.Add).ToArray())
            {
                BaseEnemy by = live.FirstOrDefault(e => Vector3.Distance(e.myTransform.position, shot.transform.position) < 0.5f);
                if (by)
                {
                    attacked.Add(by.name);
                }
            }
            shots.RemoveWhere(s => !s || !s.activeInHierarchy);
            attacked.UnionWith(live.Where(e => e is MeteorEnemyNew).Select(e => "MeteorNew"));
            attacked.UnionWith(live.Where(e => e is Diver && e.myTransform.position.y < 0).Select(e => e.name));
            // The ship is never hit, and holds its fire until each kind on screen has attacked.
            Ship.invulnerable = true;
            if (holding != live.Any(e => kinds.Contains(e.name) && !attacked.Contains(e.name)))
            {
                holding = !holding;
                if (holding)
                {
                    Ship.ShipStopShooting();
                }
                else
                {
                    Ship.ShipShoot();
                }
            }
            return Live<PopupVictory>();
        }, 400f));
        Assert.Equal(kinds, kinds.Where(attacked.Contains));
        Assert.Equal(kinds, kinds.Where(killed.Contains));
        // Every kill counts toward the kill quest.
        Assert.Equal(kills + Field<int>(UINaviInGame.instance, "numEnemyKilled"), quest.curProgress);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
