/*
 * Checks the saved data on fresh launches. The level tables load, and user values survive a save
 * followed by a re-init. The saved gold part is written encrypted. Spending more gold than is held
 * is refused. An unreadable save gives a new keeper the same balance a fresh launch starts with.
 */
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void TheStartLoadsTheLevelDataAndTheUserDataSavesAndReadsBack()
    {
        Fresh.Home();
        GameData data = GameData.Instance;
        Assert.True(data.levels.Count >= 2);
        Assert.NotEmpty(data.waves);
        Assert.NotEmpty(data.formations);
        Assert.NotEmpty(data.enemies);
        Assert.NotEmpty(data.paths);
        Assert.NotEmpty(data.dropItems);
        Assert.Equal(8, data.ships.Count);
        Assert.NotNull(data.difficultScaling);
        Assert.True(data.bossScalings.Count > 0);
        Assert.Equal(1, data.GetNodeIntValue("isfirsttimeinit"));

        data.AddValue("lastlevel", 7);
        data.SaveUserData();
        data.Init();
        Assert.Equal(0, data.GetNodeIntValue("isfirsttimeinit"));
        Assert.Equal(7, data.GetNodeIntValue("lastlevel"));
    }

    [Fact]
    public void SavedPartsAreEncryptedAndReadBackThroughDecrypt()
    {
        Fresh.Home();
        DataKeeper keeper = GameData.Instance.dataKeeper;
        Assert.True(keeper.AddGold(250));
        keeper.SaveAllData();

        string saved = SaveLoad.LoadText(Static.strPathSavedRData, "00");
        Assert.DoesNotContain("realGold", saved);
        Assert.Contains("realGold", Static.Decrypt(saved));
        // A new DataKeeper reads and decrypts the saved part, so its balance includes the 250 gold
        // added above.
        Assert.Equal(keeper.Gold, new DataKeeper().Gold);
    }

    [Fact]
    public void SpendingMoreGoldThanHeldIsRefusedAndABrokenSaveStartsOver()
    {
        Fresh.Home();
        DataKeeper keeper = GameData.Instance.dataKeeper;
        int gold = keeper.Gold;
        Assert.False(keeper.AddGold(-(gold + 1)));
        Assert.Equal(gold, keeper.Gold);

        Assert.True(keeper.AddGold(900));
        keeper.SaveAllData();
        SaveLoad.SaveText(Static.strPathSavedRData, "00", "not a save");
        // The 900 gold saved above is lost: reading the overwritten file, a new DataKeeper falls
        // back to the balance captured before the spend was tried.
        Assert.Equal(gold, new DataKeeper().Gold);
    }
}
