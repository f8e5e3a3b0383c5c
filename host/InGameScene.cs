using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The campaign level being played.</summary>
    static void InGame()
    {
        InGameScene(typeof(GameController)).SetActive(true);
    }

    /// <summary>
    /// The ships under the player's ShipController, in ship id order (Ship01 ...), each named like its
    /// ship data, with its main gun count at evolve 0, 1 and 2.
    /// </summary>
    static readonly (Type type, string name, int[] guns)[] shipModels =
    {
        (typeof(ShipValiant), "Valiant", new[] { 3, 4, 5 }), (typeof(ShipSpitfire), "Spitfire", new[] { 4, 4, 6 }),
        (typeof(ShipRedTail), "RedTail", new[] { 2, 3, 5 }), (typeof(ShipProximo), "Proximo", new[] { 3, 3, 5 }),
        (typeof(ShipFizard), "Fizard", new[] { 3, 3, 5 }), (typeof(ShipTempest), "Tempest", new[] { 3, 6, 6 }),
        (typeof(ShipCryo), "Cryo", new[] { 3, 3, 5 }), (typeof(ShipCorvus), "Corvus", new[] { 3, 3, 5 }),
    };

    /// <summary>
    /// The root objects of a scene where a level is flown (campaign, endless, ship test): the HUD and
    /// its popups, the player's ship with its ships, the wave controller, and the game controller of
    /// the given type, returned inactive with its pooled names set, for the caller to set its own
    /// values and activate.
    /// </summary>
    public static GameObject InGameScene(Type controller)
    {
        Common();
        Camera.main.orthographicSize = Static.MaxY;
        // The collision matrix: a side's bullets pass through its own side.
        Physics2D.IgnoreLayerCollision(9, 10);
        Physics2D.IgnoreLayerCollision(8, 11);
        Physics2D.IgnoreLayerCollision(10, 11);

        GameObject ui = Root("UIInGame");
        ui.SetActive(false);
        UIInGame hud = ui.AddComponent<UIInGame>();
        Engine.SetField(hud, "itemTextPrefabs", Blanks<GameObject>(ui, "itemText", 3));
        Engine.SetField(hud, "itemNameTexts", Blanks<Text>(ui, "itemName", 3));
        Engine.SetField(hud, "bossHealthPhases", Blanks<Image>(ui, "bossHealthPhase", 4));
        ui.SetActive(true);
        Root("ItemUI", typeof(ItemUI));

        GameObject navi = Root("UINaviInGame");
        navi.SetActive(false);
        GameObject menu = Child(navi, "popupMenu");
        menu.SetActive(false);
        foreach (string toggle in new[] { "tog_sound", "tog_music", "tog_control" })
        {
            Blanks<Transform>(Child(menu, toggle, typeof(Toggle)), "part", 3);
        }
        menu.AddComponent<PopupMenuInGame>();
        // The revive popup links the pause menu, as in the scene.
        GameObject template = Engine.CreateAsset("popupDieCountDown", new[] { typeof(PopupDieCountDown) });
        Engine.SetField(template.GetComponent<PopupDieCountDown>(), "popupMenu", menu.GetComponent<PopupMenuInGame>());
        GameObject die = UnityEngine.Object.Instantiate(template, navi.transform);
        die.name = "popupDieCountDown";
        die.SetActive(false);
        UnityEngine.Object.Destroy(template);
        foreach ((string name, Type type) in new[] { ("popupLose", typeof(PopupDefeat)), ("popupVictory", typeof(PopupVictory)),
            ("popupQuestInGame", typeof(QuestInGame)), ("popupWarning", typeof(PopupWarning)),
            ("popupGameOverEndless", typeof(PopupGameOverEndless)), ("popupEndTestShip", typeof(PopupEndTestShip)) })
        {
            GameObject popup = Child(navi, name);
            popup.SetActive(false);
            popup.AddComponent(type);
        }
        Blanks<Image>(Child(navi, "bar_power"), "power", 5);
        navi.AddComponent<UINaviInGame>();
        navi.SetActive(true);

        GameObject player = Root("Ship", typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Magnet));
        player.SetActive(false);
        player.tag = "Ship";
        player.layer = 9;
        // The ship's hit box is its small cockpit, not the whole sprite.
        player.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        player.transform.position = new Vector3(0, -5);
        Lightning(player);
        ShipController ship = player.AddComponent<ShipController>();
        Engine.SetField(ship, "inScreenPosition", new Vector3(0, -5));
        Engine.SetField(ship, "startPosition", new Vector3(0, -10));
        GameObject hangar = Child(player, "Ships");
        List<BaseShip> ships = new List<BaseShip>();
        foreach ((Type type, string name, int[] guns) in shipModels)
        {
            ships.Add(ShipModel(Child(hangar, name), type, guns));
        }
        Engine.SetField(ship, "listShips", ships);
        player.SetActive(true);

        Root("WaveController", typeof(WaveController));
        GameObject game = Root("GameController");
        game.SetActive(false);
        Component gc = game.AddComponent(controller);
        Engine.SetField(gc, "effectNames", new[] { "EnemyExplode" });
        Engine.SetField(gc, "bulletNames", new[] { "EnemyBullet" });
        Engine.SetField(gc, "itemNames", new[] { "Coin1", "Coin2", "Coin3", "Coin4", "ItemGunUpgrade", "ItemShield" });
        return game;
    }

    /// <summary>
    /// A ship: one model a evolve stage (shown by SetupShip) with its main guns in a row and a turning turret,
    /// a fly-in of 1.5 s, and the values its class reads at setup.
    /// </summary>
    static BaseShip ShipModel(GameObject go, Type type, int[] guns)
    {
        BaseShip ship = (BaseShip)go.AddComponent(type);
        ShipLevel[] levels = new ShipLevel[guns.Length];
        Transform[] turrets = new Transform[guns.Length];
        for (int e = 0; e < levels.Length; e++)
        {
            GameObject model = Child(go, "Evolve" + e, typeof(Animator));
            model.SetActive(false);
            Transform[] mainGuns = Blanks<Transform>(model, "Gun", guns[e]);
            for (int i = 0; i < mainGuns.Length; i++)
            {
                mainGuns[i].localPosition = new Vector3((i - (mainGuns.Length - 1) / 2f) * 0.3f, 0.6f);
            }
            turrets[e] = Child(model, "turret").transform;
            levels[e] = new ShipLevel { ship = model, mainGuns = mainGuns, turret = Blanks<Transform>(turrets[e].gameObject, "gun", 1),
                flyInAnimation = new AnimationClip { length = 1.5f } };
        }
        Engine.SetField(ship, "shipLevels", levels);
        switch (ship)
        {
            case ShipValiant _:
                Engine.SetField(ship, "turrets", turrets);
                break;
            case ShipSpitfire _:
                Engine.SetField(ship, "turretBulletName", "SpitfireMissile");
                Engine.SetField(ship, "overloadMissile", "SpitfireMissile");
                break;
            case ShipCryo _:
                Engine.SetField(ship, "turretBulletName", "CryoIce");
                for (int e = 0; e < 4; e++)
                {
                    Engine.SetField(ship, "mainGunIces" + e, Blanks<SpriteRenderer>(go, "ice" + e, 2));
                }
                break;
            case ShipFizard _:
                Engine.SetField(ship, "turretBulletName", "HeatSeekingMissile");
                Engine.SetField(ship, "specialBullet", "FizardBullet");
                for (int e = 1; e <= 3; e++)
                {
                    Engine.SetField(ship, "subGunE" + e, Blanks<Transform>(go, "subGun" + e, 2));
                }
                break;
            case ShipTempest _:
                Engine.SetField(ship, "lightningManager", Lightning(go));
                Engine.SetField(ship, "specialBulletName", "TempestBullet");
                Engine.SetField(ship, "specialMiddleBulletName", "TempestBullet");
                Engine.SetField(ship, "turretChainCounts", new[] { 2, 3, 4 });
                break;
            case ShipProximo _:
                Engine.SetField(ship, "turretBulletName", "ProximoEnergySphere");
                Engine.SetField(ship, "specialBullet", "ProximoBullet");
                break;
            case ShipCorvus _:
                Engine.SetField(ship, "turretBulletName", "CorvusShuriken");
                break;
        }
        return ship;
    }

    /// <summary>The chain lightning of a ship, which hops between enemies.</summary>
    static LightningManager Lightning(GameObject ship)
    {
        LightningManager lightning = Child(ship, "lightningManager", typeof(LightningManager)).GetComponent<LightningManager>();
        Engine.SetField(lightning, "enemyMask", (LayerMask)LayerMask.GetMask("Enemy"));
        return lightning;
    }

    /// <summary>Blank scene objects under a parent, named name0, name1 ..., as a component type.</summary>
    static T[] Blanks<T>(GameObject parent, string name, int count) where T : UnityEngine.Object
    {
        T[] items = new T[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = Child(parent, name + i);
            items[i] = typeof(T) == typeof(GameObject) ? go as T : go.GetComponent(typeof(T)) as T;
        }
        return items;
    }
}
