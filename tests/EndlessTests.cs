/*
 * Plays endless mode. The helpers open endless, keep the ship unhittable until a chosen wave, and
 * then ram it into an enemy to end the run. The tests check several things. Endless unlocks with
 * level progress. Waves get harder and count toward the endless quests. A game over pays the
 * collected gold and records the best wave. Dying after reaching wave 6 pays a 500-gold reward
 * only once on the same day. Trying an unowned ship flies a free-revive test level that pays
 * nothing and then returns to the upgrade tab.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Fresh;

public class EndlessTests
{
    /// <summary>
    /// The cast throws InvalidCastException when the live controller is not an EndlessController,
    /// so use this only inside an endless run.
    /// </summary>
    static EndlessController Endless
    {
        get { return (EndlessController)GameController.Instance; }
    }

    /// <summary>A returning player's home with endless unlocked; home's endless button, then Play.</summary>
    static void StartEndless()
    {
        // Level 6 is enough to unlock endless; the first test shows the button becoming
        // interactable at that level.
        Fresh.Returning(6);
        PlayEndless();
    }

    static void PlayEndless()
    {
        Fresh.Type("UIHomeController.Endless_OnClick", "wait 1", "UIEndLessController.PlayEndless_OnClick");
        // Waits up to 20 s for three things together: the endless scene active, its controller
        // present and enemies spawned. Callers can then read wave state at once.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneEndless" && GameController.Instance && Endless.enemies.Count > 0, 20f));
    }

    /// <summary>The ship dodges every shot (a test can't steer it by touch) until that wave has come.</summary>
    static void FlyTo(int wave, float seconds)
    {
        // The condition is polled repeatedly, so invulnerability is set again on every poll. It is
        // cleared once the wave is reached, so a later crash can kill the ship.
        Assert.True(Engine.RunUntil(() =>
        {
            Ship.invulnerable = true;
            return Endless.CurrentWaveNumber == wave && Endless.enemies.Count > 0;
        }, seconds));
        Ship.invulnerable = false;
    }

    /// <summary>
    /// Flies the ship into an enemy on screen while the wave has more left (its end would bring the
    /// next one), or into the mini-boss of wave 5, before any reward tier; until then the ship
    /// dodges every shot.
    /// </summary>
    static int Crash()
    {
        GameController game = GameController.Instance;
        Assert.True(Engine.RunUntil(() =>
        {
            Ship.invulnerable = true;
            int inScreen = game.enemies.Count(e => e.inScreen);
            // Example: on wave 3 with one enemy on screen it keeps waiting; on wave 5 a single
            // on-screen enemy is enough.
            return !Ship.Shielding && (inScreen >= 2 || inScreen == 1 && game.CurrentWaveNumber == 5);
        }, 60f));
        Ship.invulnerable = false;
        // A contact begins on entering: the ship steps off whatever it dodged through, then onto an enemy.
        bool away = true;
        Assert.True(Engine.RunUntil(() =>
        {
            BaseEnemy enemy = game.enemies.FirstOrDefault(e => e.inScreen);
            if (!Ship.isDead && enemy)
            {
                // The ship alternates between a point far below at y −20 and the enemy's position,
                // so every second frame starts a fresh contact.
                Ship.myTransform.position = away ? new Vector3(0f, -20f) : enemy.myTransform.position;
                away = !away;
            }
            return Ship.isDead;
        }, 2f));
        // The wave the ship died on; the game-over test expects it to be recorded as the highest
        // passed endless wave.
        return game.CurrentWaveNumber;
    }

    static void Die()
    {
        Crash();
        Assert.True(Engine.RunUntil(() => Live<PopupDieCountDown>(), 4f));
        // Surrendering and then waiting 6 s is what brings up the endless game-over popup.
        Fresh.Type("PopupDieCountDown.Surrender_OnClick", "wait 6");
    }

    [Fact]
    public void EndlessOpensAtItsUnlockAndARunOfRisingWavesEndsInAGameOverThatKeepsTheGoldTheBestWaveAndTheQuests()
    {
        Fresh.Home();
        Button button = Field<Button>(Live<UIHomeController>(), "btnEndless");
        Assert.False(button.interactable);
        // Relaunching as a returning player at level 6 unlocks the button.
        Fresh.Returning(6);
        Assert.True(Field<Button>(Live<UIHomeController>(), "btnEndless").interactable);
        Fresh.Type("UIHomeController.Endless_OnClick", "wait 1");
        UIEndLessController tab = Live<UIEndLessController>();
        Assert.Equal("1", Field<Text>(tab, "lb_level").text);
        Assert.Equal("Best wave: 0", Field<Text>(tab, "lb_best_wave").text);

        // Gold before the run, so the payout can be checked as exactly the gold collected.
        int gold = Keeper.Gold;
        IQuest quest = GameData.Instance.questKeeper.GetQuest("PASS_WAVE_X_ENDLESS");
        PlayEndless();
        Assert.Equal(1, Endless.CurrentWaveNumber);
        // Mob HP on wave 1; it is compared on wave 3 to show that the waves get harder.
        float hp = Endless.CurrentGameWave.waveDifficult.mobHP;
        FlyTo(3, 60f);
        Assert.True(Endless.CurrentGameWave.waveDifficult.mobHP > hp);
        // Reaching wave 3 counts two passed waves in both the plain and the weekly endless quest.
        Assert.Equal(2, quest.curProgress);
        Assert.Equal(2, GameData.Instance.questKeeper.GetQuest("PASS_WAVE_X_ENDLESS_WEEKLY").curProgress);

        int wave = Crash();
        Assert.True(Engine.RunUntil(() => Live<PopupDieCountDown>(), 4f));
        // No free first revival in endless: it costs a crystal.
        Assert.Equal("1", Field<Text>(Live<PopupDieCountDown>(), "lb_price_revive").text);
        Fresh.Type("PopupDieCountDown.Surrender_OnClick", "wait 6");
        PopupGameOverEndless over = Live<PopupGameOverEndless>();
        Assert.True(over);
        Assert.Empty(Endless.enemies);
        // The reward list holds one entry when any gold was collected, and none otherwise.
        Assert.Equal(Endless.collectedGold > 0 ? 1 : 0, Field<GameObject>(over, "listViewReward").transform.childCount);
        Assert.Equal(gold + Endless.collectedGold, Keeper.Gold);
        Assert.Equal(wave, Keeper.GetHighestEndlessPassedWave());
        Assert.Equal(0, Keeper.NumEndlessRewardReceived);

        Fresh.Type("PopupGameOverEndless.MainMenu_OnClick");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomeScene", 10f));
        Engine.RunFor(1f);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PassingFiveWavesPastTheMiniBossWinsTheFirstEndlessRewardOnce()
    {
        StartEndless();
        int gold = Keeper.Gold;
        FlyTo(5, 120f);
        // Wave 5 opens with the mini-boss as its first enemy.
        Assert.Equal(EnemyType.MiniBoss, Endless.enemies[0].enemyType);
        FlyTo(6, 150f);
        Die();
        Assert.Equal(1, Keeper.NumEndlessRewardReceived);
        // Example: with 1000 gold at the start and 120 collected, the balance after death is 1620.
        Assert.Equal(gold + Endless.collectedGold + 500, Keeper.Gold);

        // Replayed the same day, the same waves win no reward again.
        gold = Keeper.Gold;
        // Retry reloads the endless scene; the wait below is the same one PlayEndless does.
        Fresh.Type("PopupGameOverEndless.Retry_Onclick");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneEndless" && GameController.Instance && Endless.enemies.Count > 0, 20f));
        FlyTo(6, 150f);
        Die();
        // Only the collected gold is added this time.
        Assert.Equal(gold + Endless.collectedGold, Keeper.Gold);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TryingAnUnownedShipFliesTheTestLevelRevivedFreeWithNoGoldNorQuestsThenReturnsToTheUpgradeTab()
    {
        Fresh.Returning(2);
        int gold = Keeper.Gold;
        int crystal = Keeper.Crystal;
        // Two steps forward in the upgrade tab select ship 2, which a level-2 player does not own;
        // Try then opens the test level.
        Fresh.Type("click TAB_UPGRADE", "wait 1", "UIUpgradeController.NextChoose_OnClick",
            "UIUpgradeController.NextChoose_OnClick", "UIUpgradeController.ButtonTryShip");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneTestShip" && GameController.Instance && GameController.Instance.enemies.Count > 0, 20f));
        GameController game = GameController.Instance;
        // The test level's number is the string "-100".
        Assert.Equal("-100", game.currentLevelNumber);
        Assert.Equal("RedTail", Ship.CurrentShip.name);
        Assert.False(UIPlayerInfor.Instance.HasOwnShip(2));
        Crash();
        // The ship comes back within 3 s and no countdown popup appears, so reviving costs nothing
        // here.
        Assert.True(Engine.RunUntil(() => !Ship.isDead, 3f));
        Assert.Null(Live<PopupDieCountDown>());
        // Reaching wave index 1 shows that enemies are killed, yet no gold or kill-quest progress
        // is counted.
        Assert.True(Engine.RunUntil(() => game.currentWaveIndex == 1, 30f));
        Assert.True(Field<int>(UINaviInGame.instance, "numEnemyKilled") > 0);
        Assert.Equal(0, game.collectedGold);
        Assert.Equal(0, GameData.Instance.questKeeper.GetQuest("ANY_ENEMY").curProgress);

        // The test level goes home on its own within 60 s, and the upgrade tab still has the tried
        // ship selected.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "HomeScene", 60f));
        Engine.RunFor(1f);
        Assert.Equal(2, Field<int>(Live<UIUpgradeController>(), "currentItemShipChoose"));
        Assert.Equal(gold, Keeper.Gold);
        Assert.Equal(crystal, Keeper.Crystal);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
