/*
 * End-to-end campaign tests. Every test starts from a fresh launch with Fresh.Home, drives the
 * game with typed taps and key presses, advances engine time, and then checks saved progress,
 * popups and the live GameController. StartLevel, Crash, Win, Dodge and WinReviving each step the
 * engine until a condition holds or a game-time limit runs out; a false result from RunUntil fails
 * the test. StartLevel needs the home screen up, and the other helpers need a level already
 * running.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Fresh;

public class CampaignTests
{
    /// <summary>
    /// Read fresh on each access, because the instance changes as scenes load.
    /// </summary>
    static GameController Game
    {
        get { return GameController.Instance; }
    }

    static Button LevelButton(int level)
    {
        // Map children are in level order, so level 2 is child index 1. The private levelMap field
        // is read by reflection through Field.
        return Field<Transform>(Live<UICampaignController>(), "levelMap").GetChild(level - 1).GetComponent<Button>();
    }

    /// <summary>Home's play button, the level on the map, then Play, until the first wave flies in.</summary>
    static void StartLevel(int level, params string[] inPopup)
    {
        // The wait gives the map a second to appear before the level's button is tapped.
        Fresh.Type("UIHomeController.OnClickUIHome btnPlay", "wait 1", "click Level" + level);
        // Popup commands such as booster and ship-switch taps are typed after the map tap and
        // before Play, so they apply to this start.
        Fresh.Type(inPopup);
        Fresh.Type("PopupLevelConfirm.Play_OnClick");
        // The `Game &&` check covers frames where no controller exists yet.
        Assert.True(Engine.RunUntil(() => Game && Game.enemies.Count > 0, 20f));
    }

    /// <summary>Flies the ship into an enemy on screen (a test can't steer it by touch).</summary>
    static void Crash()
    {
        // Waits for a moment when a collision can kill: no post-revive invulnerability, no shield,
        // and an enemy on screen to meet.
        Assert.True(Engine.RunUntil(() => !Ship.invulnerable && !Ship.Shielding && Game.enemies.Any(e => e.inScreen), 30f));
        Ship.myTransform.position = Game.enemies.First(e => e.inScreen).myTransform.position;
        Assert.True(Engine.RunUntil(() => Ship.isDead, 1f));
    }

    static void Win()
    {
        // Up to 400 seconds of play for the victory; the further 8 seconds run before tests read
        // the popup and saved data.
        Assert.True(Engine.RunUntil(() => Live<PopupVictory>(), 400f));
        Engine.RunFor(8f);
    }

    [Fact]
    public void ClearingLevelOneWinsItsRewardsAndStarsAndUnlocksLevelTwoOnTheMap()
    {
        Fresh.Home();
        Fresh.Type("UIHomeController.OnClickUIHome btnPlay", "wait 1", "click Level2");
        // Level 2 is still locked, so tapping it opens no confirm popup.
        Assert.False(LevelButton(2).enabled);
        Assert.Null(Live<PopupLevelConfirm>());
        int gold = Keeper.Gold;
        StartLevel(1);
        Assert.Equal(4, Game.WaveLists.Count);
        Assert.True(Engine.RunUntil(() => Game.enemies.Any(e => e.name == "Magbolt"), 200f));
        Win();

        PopupVictory victory = Live<PopupVictory>();
        int stars = Keeper.GetStarRatingByLevel(1);
        Assert.InRange(stars, 1, 3);
        GameObject starView = Field<GameObject>(victory, "g_star");
        // Counts the active children among the first three under g_star; that count must match the
        // saved rating.
        Assert.Equal(stars, Enumerable.Range(0, 3).Count(i => starView.transform.GetChild(i).gameObject.activeSelf));
        Assert.Equal(Game.collectedGold, victory.rewardGoldDrop);
        Assert.True(victory.rewardGold > 0);
        // The check is `>=` rather than equality, so gold credited in other ways still passes.
        Assert.True(Keeper.Gold >= gold + victory.rewardGoldDrop + victory.rewardGold);
        // A max level of 2 means level 2 is now open.
        Assert.Equal(2, Keeper.GetMaxLevel());

        Fresh.Type("PopupVictory.BackMenu_OnClick");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomeScene" && Live<UICampaignController>(), 10f));
        Engine.RunFor(1f);
        Assert.True(LevelButton(2).enabled);
        Assert.False(LevelButton(3).enabled);
        // The navigator's gold label must show the saved gold formatted with comma separators, as
        // FormatNumberAddChar produces it.
        Assert.Equal(Static.FormatNumberAddChar(Keeper.Gold, ",", 999999999), Field<Text>(Live<UINavigatorController>(), "lb_gold").text);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheAutomaticFireKillsEnemiesLevelOneCantBeLostAndTheShipPicksUpTheDroppedCoinsAndPowerUps()
    {
        Fresh.Home();
        StartLevel(1);
        // numEnemyKilled is private and read by reflection; a kill within 10 seconds with no input
        // shows the automatic fire works.
        Assert.True(Engine.RunUntil(() => Field<int>(UINaviInGame.instance, "numEnemyKilled") > 0, 10f));
        Crash();
        // Level 1 can't be lost: the ship comes back on its own and no revival countdown opens.
        Assert.True(Engine.RunUntil(() => !Ship.isDead, 3f));
        Engine.RunFor(2f);
        Assert.Null(Live<PopupDieCountDown>());
        // The ship follows the falling drops along the bottom of the screen.
        Assert.True(Engine.RunUntil(() =>
        {
            // Picks a coin until some gold is collected, then any other drop, so both kinds get
            // picked up.
            Item drop = Game.items.FirstOrDefault(i => Game.collectedGold == 0 ? i is Coin : !(i is Coin));
            if (drop)
            {
                // y = -5 is the ship's row at the bottom of the screen; only x follows the drop.
                Ship.myTransform.position = new Vector3(drop.myTransform.position.x, -5f);
            }
            // Either a gun upgrade or a shield counts as a picked-up power-up.
            return Game.collectedGold > 0 && (Ship.CurrentPowerUp > 0 || Ship.Shielding);
        }, 90f));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>Runs the level that long while no shot can reach the ship.</summary>
    static void Dodge(float seconds)
    {
        // The predicate always returns false, so this runs the full time; invulnerability is set
        // again every frame and the ignored result is not a failure.
        Engine.RunUntil(() =>
        {
            Ship.invulnerable = true;
            return false;
        }, seconds);
        // Cleared afterwards, so later hits count again.
        Ship.invulnerable = false;
    }

    /// <summary>
    /// The pickups' rules as the ship meets them: a shield on a broken one mends it; a shield that
    /// broke and went out leaves no countdown behind to shorten the next; a power-up that lands
    /// during overload keeps the guns at the top level; two in flight stop at the cap; a damage buff
    /// held at the start ends when its time is up.
    /// </summary>
    [Fact]
    public void ShieldsPowerUpsOverloadAndTheDamageBuffKeepTheirRulesInALevel()
    {
        Fresh.Home();
        // A buff time short enough to run out before the check near the end of the test.
        Keeper.AddBuffTime(ITEM_NAME.DAMAGE_BOOST.ToString(), 5 / 3600f);
        StartLevel(1);
        BaseShip ship = Ship.CurrentShip;
        // While the buff is held, the ship's damage multiplier is 1.3.
        Assert.Equal(1.3f, Field<float>(ship, "damageBuff"));
        Assert.True(Engine.RunUntil(() => !Ship.invulnerable && !Ship.Shielding, 10f));
        // Shield, hit, shield again: the second shield mends the broken one, which is still up 4
        // seconds later.
        Ship.ShieldUp();
        Ship.ShipGetHit();
        Ship.ShieldUp();
        Dodge(4f);
        Assert.True(Ship.Shielding);
        // This hit breaks the shield, and within 3 seconds it has gone out.
        Ship.ShipGetHit();
        Dodge(3f);
        Assert.False(Ship.Shielding);
        // This new shield lasts the full 10 seconds, showing no leftover countdown from the broken
        // one cut it short.
        Ship.ShieldUp();
        Dodge(10f);
        Assert.True(Ship.Shielding);

        // Which multiplier carries the gun level depends on the ship's gunUpDamage flag.
        string gunLevel = Field<bool>(ship, "gunUpDamage") ? "damageMultiply" : "gunCoolDownSpeedMultiple";
        int power = Ship.CurrentPowerUp;
        Ship.OverLoad();
        Ship.PowerUp();
        Assert.True(Engine.RunUntil(() => Ship.CurrentPowerUp == power + 1, 3f));
        Assert.True(Ship.overLoading);
        // During overload the guns sit at the top level, for example 1 + 0.35 × 4 = 2.4 if
        // MaxPowerUp were 4, even though the real level rose by one.
        Assert.Equal(1 + 0.35f * Ship.MaxPowerUp, Field<float>(ship, gunLevel));
        // Raises the ship to one below the cap; the two power-ups that follow must stop at
        // MaxPowerUp.
        while (Ship.CurrentPowerUp < Ship.MaxPowerUp - 1)
        {
            Ship.PowerUp();
            Dodge(3f);
        }
        Ship.PowerUp();
        Ship.PowerUp();
        Dodge(3f);
        Assert.Equal(Ship.MaxPowerUp, Ship.CurrentPowerUp);
        Assert.Equal(1f, Field<float>(ship, "damageBuff"));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void DyingInLevelTwoOffersARevivalButNoAdThenSurrenderingShowsTheDefeatAndLeadsBackToTheMap()
    {
        Fresh.Home();
        // Level 1 marked won with 3 stars, so level 2 can be started.
        Keeper.UpdateLevelProgress(1, true, 3);
        StartLevel(2);
        Crash();
        Assert.True(Engine.RunUntil(() => Live<PopupDieCountDown>(), 3f));
        PopupDieCountDown revive = Live<PopupDieCountDown>();
        // The revival countdown pauses the game with a time scale of 0.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Field<Button>(revive, "btn_ReviveAds").gameObject.activeSelf);
        Assert.True(Field<Button>(revive, "btn_Surrender").gameObject.activeSelf);

        // Surrendering restores the time scale and clears the wave before the defeat popup.
        Fresh.Type("PopupDieCountDown.Surrender_OnClick", "wait 3");
        Assert.True(Live<PopupDefeat>());
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Game.enemies);
        Fresh.Type("PopupDefeat.MainMenu_OnClick");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomeScene" && Live<UICampaignController>(), 10f));
        // A defeat keeps the max level and counts the play, but gives no stars.
        Assert.Equal(2, Keeper.GetMaxLevel());
        Assert.Equal(1, Keeper.GetLevelPlayedTimes(2));
        Assert.Equal(0, Keeper.GetStarRatingByLevel(2));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheFirstRevivalIsFreeTheNextCostsTwoCrystalsAndLettingTheCountdownRunOutIsADefeat()
    {
        Fresh.Home();
        Keeper.UpdateLevelProgress(1, true, 3);
        StartLevel(2);
        Crash();
        Assert.True(Engine.RunUntil(() => Live<PopupDieCountDown>(), 3f));
        Fresh.Type("PopupDieCountDown.Revive_OnClick");
        Assert.True(Engine.RunUntil(() => !Ship.isDead && !Ship.invulnerable, 5f));
        // A revived ship returns to (0, -5).
        Assert.True(Vector3.Distance(new Vector3(0, -5), Ship.myTransform.position) < 0.01f);
        // The free revival leaves the balance here; the next revival's price of 2 takes it to 6.
        Assert.Equal(8, Keeper.Crystal);

        Crash();
        Assert.True(Engine.RunUntil(() => Live<PopupDieCountDown>(), 3f));
        Assert.Equal("2", Field<Text>(Live<PopupDieCountDown>(), "lb_price_revive").text);
        Fresh.Type("PopupDieCountDown.Revive_OnClick");
        Assert.Equal(6, Keeper.Crystal);
        // Only the paid revival shows up in reviveCount.
        Assert.Equal(1, UINaviInGame.instance.reviveCount);

        Crash();
        Assert.True(Engine.RunUntil(() => Live<PopupDieCountDown>(), 3f));
        // The price doubles from 2 to 4.
        Assert.Equal("4", Field<Text>(Live<PopupDieCountDown>(), "lb_price_revive").text);
        // Six seconds without a tap let the countdown run out; no crystals are spent.
        Fresh.Type("wait 6");
        Assert.Null(Live<PopupDieCountDown>());
        Assert.True(Live<PopupDefeat>());
        Assert.Equal(6, Keeper.Crystal);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheBackKeyPausesTheLevelResumeGoesOnAndQuitLeavesForTheMap()
    {
        Fresh.Home();
        StartLevel(1);
        Fresh.Type("key Escape");
        Assert.True(Live<PopupMenuInGame>());
        Assert.Equal(0f, Time.timeScale);
        Vector3 enemyPosition = Game.enemies[0].myTransform.position;
        Fresh.Type("wait 2");
        // With the time scale at 0, the first enemy does not move over 2 seconds.
        Assert.Equal(enemyPosition, Game.enemies[0].myTransform.position);

        Fresh.Type("PopupMenuInGame.Resume_OnClick", "wait 1");
        Assert.Null(Live<PopupMenuInGame>());
        Assert.Equal(1f, Time.timeScale);
        Fresh.Type("key Escape", "PopupMenuInGame.Back_MainMenu");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomeScene" && Live<UICampaignController>(), 10f));
        // Quitting unlocks nothing but still counts as a play of level 1.
        Assert.Equal(1, Keeper.GetMaxLevel());
        Assert.Equal(1, Keeper.GetLevelPlayedTimes(1));
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ArmedBoostersAreSpentOnPlayAndStartTheLevelShieldedWithTwoGunUpgradesInTheOwnedShipSwitchedTo()
    {
        Fresh.Home();
        Keeper.AddBoosterShield(1);
        Keeper.AddBoosterGun(1);
        Keeper.AddBoosterOverload(1);
        Keeper.UnlockShip(1, SHIP_NAME.SPITFIRE);
        Keeper.UnlockShip(5, SHIP_NAME.TEMPEST);
        // Overload is tapped twice, which turns it off again, so it stays in stock and the ship
        // starts without overload; two ship switches reach the Tempest.
        StartLevel(1, "PopupLevelConfirm.Booster_OnClick booster_shield", "PopupLevelConfirm.Booster_OnClick booster_gun",
            "PopupLevelConfirm.Booster_OnClick booster_overload", "PopupLevelConfirm.Booster_OnClick booster_overload",
            "PopupLevelConfirm.SwitchShip_OnClick", "PopupLevelConfirm.SwitchShip_OnClick");
        Assert.Equal("Tempest", Ship.CurrentShip.name);
        Assert.Equal(0, Keeper.BoosterShieldCount);
        Assert.Equal(0, Keeper.BoosterGunCount);
        Assert.Equal(1, Keeper.BoosterOverloadCount);
        // The shield and gun boosters apply at the start: shielded, with power-up 2.
        Assert.True(Engine.RunUntil(() => Ship.Shielding && Ship.CurrentPowerUp == 2, 5f));
        Assert.False(Ship.overLoading);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    /// <summary>Plays on to the victory, tapping the revive whenever the ship is shot down.</summary>
    static void WinReviving()
    {
        Assert.True(Engine.RunUntil(() =>
        {
            // Taps only while the revive button is interactable; the predicate runs every frame
            // until victory.
            if (Live<PopupDieCountDown>() && Field<Button>(Live<PopupDieCountDown>(), "btn_Revive").interactable)
            {
                Fresh.Type("PopupDieCountDown.Revive_OnClick");
            }
            return Live<PopupVictory>();
        }, 400f));
        Engine.RunFor(8f);
    }

    [Fact]
    public void EachVictorysNextLevelPlaysTheFollowingLevelOnPastLevelTwo()
    {
        Fresh.Home();
        // Enough crystals to pay for the rising revival prices across three levels.
        Keeper.AddCrystal(100);
        StartLevel(1);
        for (int level = 2; level <= 4; level++)
        {
            WinReviving();
            // Winning the level before `level` unlocks `level`.
            Assert.Equal(level, Keeper.GetMaxLevel());
            Fresh.Type("PopupVictory.NextLevel_Onclick", "PopupLevelConfirm.Play_OnClick");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneInGame" && Game && Game.enemies.Count > 0, 20f));
            Assert.Equal(level.ToString(), Game.currentLevelNumber);
            // The new run loads exactly the waves that GameData lists for that level.
            Assert.Equal(GameData.Instance.levels[level.ToString()].levelWaves.Count, Game.WaveLists.Count);
        }
        Assert.InRange(Keeper.GetStarRatingByLevel(3), 1, 3);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
