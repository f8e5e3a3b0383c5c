/*
 * Plays level 1 as a player whose daily item quest is swapped for the gold-rush quest. The ship is
 * placed under falling coins until gold is collected. The test then waits for victory to see the
 * speed-run quest move from 0 to 1 only when the level is won.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class QuestCountTests
{
    static QuestKeeper Quests
    {
        get { return GameData.Instance.questKeeper; }
    }

    [Fact]
    public void CoinsPickedUpCountTheGoldRushAndALevelWonWithEveryWaveInTimeCountsTheSpeedRun()
    {
        Fresh.Home();
        // A returning player whose daily item quest is the gold rush.
        IQuest goldRush = new QuestItem(QUEST_ITEM.PICK_GOLD, true);
        // Replaces the first QuestItem in the daily list in place, keeping the list's order and
        // size.
        Quests.listDailyQuest[Quests.listDailyQuest.FindIndex(q => q is QuestItem)] = goldRush;
        IQuest speedRun = Quests.GetQuest("PASS_WAVE_WITH_TIME");
        Fresh.Type("UIHomeController.OnClickUIHome btnPlay", "wait 1", "click Level1", "PopupLevelConfirm.Play_OnClick");
        GameController game = null;
        // The ship follows the falling coins along the bottom of the screen.
        Assert.True(Engine.RunUntil(() =>
        {
            game = GameController.Instance;
            Coin coin = game ? game.items.OfType<Coin>().FirstOrDefault() : null;
            if (coin)
            {
                // The position is set directly each frame rather than steered, so no touch input
                // is needed.
                Ship.myTransform.position = new Vector3(coin.myTransform.position.x, -5f);
            }
            return game && game.collectedGold > 0;
        }, 90f));
        // Gold-rush progress must be at least 1 and no more than the gold this level collected.
        Assert.InRange(goldRush.curProgress, 1, game.collectedGold);
        Assert.Equal(0, speedRun.curProgress);
        Assert.True(Engine.RunUntil(() => Live<PopupVictory>(), 400f));
        Assert.Equal(1, speedRun.curProgress);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
