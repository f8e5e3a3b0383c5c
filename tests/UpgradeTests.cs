/*
 * Runs xUnit scenarios over the ship upgrade screens: levelling, evolving, unlocking ships with
 * pieces, pilot training and the ship picker. Each test prepares a save through Fresh or Keeper,
 * plays a script of clicks, handler names, keys and waits through Fresh.Type, then checks stored
 * progress through Keeper and UIPlayerInfor and screen state through private fields read with
 * Engine.GetField. Live screens are found after the script's waits, so each lookup follows the
 * step that opens that screen. Engine.ExceptionCount checks that nothing threw while the script
 * ran.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Fresh;

public class UpgradeTests
{
    /// <summary>
    /// Reads the singleton on every access, so it sees whichever instance is current after a
    /// relaunch.
    /// </summary>
    static UIPlayerInfor Player
    {
        get { return UIPlayerInfor.Instance; }
    }

    /// <summary>
    /// The field must hold a Text; any other component type fails the cast with an exception.
    /// </summary>
    static string Label(Component c, string field)
    {
        return ((Text)Engine.GetField(c, field)).text;
    }

    /// <summary>
    /// Accepts a field of any Component type, so tests can check activeSelf on buttons and images
    /// alike.
    /// </summary>
    static GameObject Part(Component c, string field)
    {
        return ((Component)Engine.GetField(c, field)).gameObject;
    }

    /// <summary>A returning player's upgrade tab, evolving unlocked too.</summary>
    static UIUpgradeController UpgradeTab()
    {
        // The one-second wait lets the tab build before Live looks it up.
        Fresh.Returning(5);
        Fresh.Type("click TAB_UPGRADE", "wait 1");
        return Live<UIUpgradeController>();
    }

    [Fact]
    public void TheDailyGiftsGoldBuysOneLevelAndTheNextAsksForGold()
    {
        Fresh.Returning(2);
        Fresh.Type("PopupDailyGift.Claim_OnClick", "wait 1");
        // Taken after the gift claim, so only exceptions raised from here on count against the
        // test.
        int errors = Engine.ExceptionCount;
        Fresh.Type("click TAB_UPGRADE", "wait 1", "UIUpgradeController.UIUpgrade_LevelUp_OnClick", "wait 1");
        UIUpgradeController tab = Live<UIUpgradeController>();
        Assert.Equal(2, Keeper.GetShipLevel(0));
        Assert.Equal(100, Keeper.Gold);
        Assert.Equal("Lv.2", Label(tab, "lb_level"));
        Assert.Equal("Power: 1100", Label(tab, "lb_power"));
        // Child 2 of the gold button holds the next cost; 1300 is more than the 100 gold left,
        // which is why the next click is refused.
        Assert.Equal("1300", Part(tab, "btn_level_up_gold").transform.GetChild(2).GetComponent<Text>().text);
        Assert.Null(Live<PopupNotEnought>());

        // With 100 of 1300 gold, the level and gold stay unchanged and the shortage popup opens.
        Fresh.Type("UIUpgradeController.UIUpgrade_LevelUp_OnClick", "wait 1");
        Assert.Equal(2, Keeper.GetShipLevel(0));
        Assert.Equal(100, Keeper.Gold);
        Assert.Equal("Not enough gold", Label(Live<PopupNotEnought>(), "txt_content"));
        Assert.Equal(errors, Engine.ExceptionCount);
    }

    [Fact]
    public void TheTutorialsLevelUpIsFreeOnceAndTheEvolveStageCapsTheLevel()
    {
        Fresh.Home();
        Keeper.SetCurrentLevelUnlock(2);
        // Relaunching after setting the unlocked level lets the upgrade unlock be applied at
        // startup.
        Fresh.Relaunch();
        Fresh.Type("click TAB_UPGRADE", "wait 1", "UIUpgradeController.UIUpgrade_LevelUp_OnClick", "wait 1");
        Assert.Equal(2, Keeper.GetShipLevel(0));
        // Gold stays at 100 and the first-time flag below is cleared, so this first level-up cost
        // nothing.
        Assert.Equal(100, Keeper.Gold);
        Assert.False(Keeper.IsFirstTimeProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP.ToString()));
        Fresh.Type("UIUpgradeController.UIUpgrade_LevelUp_OnClick", "wait 1");
        Assert.Equal(2, Keeper.GetShipLevel(0));
        Assert.NotNull(Live<PopupNotEnought>());

        // Escape closes the popup before the level is raised directly through Keeper, without
        // spending gold.
        Fresh.Type("key Escape");
        while (Keeper.GetShipLevel(0) < Player.GetMaxLevelForEvolve(0))
        {
            Keeper.UpgradeShip(0);
        }
        // Switching away and back shows the tab again after the Keeper changes.
        Fresh.Type("click TAB_PLAY", "click TAB_UPGRADE", "wait 1");
        UIUpgradeController tab = Live<UIUpgradeController>();
        Button levelUp = (Button)Engine.GetField(tab, "btn_level_up_gold");
        Assert.False(levelUp.interactable);
        // At the evolve cap the button is disabled and child 3 shows the cap text.
        Assert.Equal("Max level", levelUp.transform.GetChild(3).GetComponent<Text>().text);

        // Two evolves lift the cap, so the loop can take the ship to 60.
        for (int i = 0; i < 2; i++)
        {
            Keeper.EvolveShip(0);
        }
        while (Keeper.GetShipLevel(0) < 60)
        {
            Keeper.UpgradeShip(0);
        }
        Fresh.Type("click TAB_PLAY", "click TAB_UPGRADE", "wait 1",
            "UIUpgradeController.UIUpgrade_LevelUp_OnClick", "wait 1");
        // At 60 a click changes neither level nor gold and opens no popup; the tooltip reports the
        // top instead.
        Assert.Equal(60, Keeper.GetShipLevel(0));
        Assert.Equal(100, Keeper.Gold);
        Assert.Null(Live<PopupNotEnought>());
        Assert.Equal("Fully upgraded", ((GameObject)Engine.GetField(tab, "toolTip")).GetComponent<Tooltip>().TextContent.text);
        // Here the count must be zero for the whole run, setup included.
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void EvolvingSpendsTheNextStagesPiecesRaisesTheLevelCapAndPlaysTheEffectUntilContinue()
    {
        UIUpgradeController tab = UpgradeTab();
        // Tops ship 0 up to exactly 20 pieces whatever it held; the evolve uses all 20.
        Player.AddShipPeice(0, 20 - Player.GetShipPieceQuantity(0));
        Fresh.Type("wait 1", "UIUpgradeController.Evolve_OnClick", "wait 1");
        Assert.Equal(1, Keeper.GetShipEvolve(0));
        Assert.Equal(0, Player.GetShipPieceQuantity(0));
        Assert.Equal("B", Label(tab, "lb_ship_rank_evolve"));
        Assert.Equal("1/30", ((GameObject)Engine.GetField(tab, "listItemUpgrade")).GetComponentsInChildren<ItemUpgrade>()[0].transform.GetChild(1).GetComponent<Text>().text);
        // The lock screen stays up while the effect plays and is off again once it closes.
        GameObject lockScreen = (GameObject)Engine.GetField(TutorialUnlock.Instance, "lockScreen");
        Assert.True(lockScreen.activeSelf);

        // The effect's clip shows the next stage's ship, then Continue; until then the back key is ignored.
        EvolveEffController effect = Live<EvolveEffController>();
        Assert.Equal("EvolveScene(Clone)", effect.name);
        // Escape in the first second leaves the effect running with Continue still hidden.
        Fresh.Type("key Escape", "wait 1");
        Assert.True(effect.isActiveAndEnabled);
        Assert.False(Field<GameObject>(effect, "objBtnConti").activeSelf);
        // After another 1.5 seconds the new ship sprite and Continue are both shown.
        Fresh.Type("wait 1.5");
        Assert.True(Part(effect, "sprShipUpgrade").activeSelf);
        Assert.True(Field<GameObject>(effect, "objBtnConti").activeSelf);
        // Escape now closes the effect; the next evolve, with no pieces left, is refused and the
        // stage stays 1.
        Fresh.Type("key Escape", "UIUpgradeController.Evolve_OnClick", "wait 1");
        Assert.Null(Live<EvolveEffController>());
        Assert.False(lockScreen.activeSelf);
        Assert.Same(tab, Live<UIUpgradeController>());
        Assert.Equal(1, Keeper.GetShipEvolve(0));
        Assert.Equal("Not enough pieces", Label(Live<PopupNotEnought>(), "txt_content"));

        // Holding the last stage's pieces, the ship's cell shows that it can evolve again.
        Player.AddShipPeice(0, 40);
        // Escape closes the shortage popup, and the tab switch shows the cells again with the new
        // pieces.
        Fresh.Type("key Escape", "click TAB_PLAY", "click TAB_UPGRADE", "wait 1");
        Assert.True(Field<Animation>(((GameObject)Engine.GetField(tab, "listItemUpgrade")).GetComponentsInChildren<ItemUpgrade>()[0], "aniCanEvolve").gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void PiecesUnlockTheShownShipWhichBecomesTheOneToFly()
    {
        UIUpgradeController tab = UpgradeTab();
        // Five steps from ship 0 reach ship 5, which the name check below confirms.
        for (int i = 0; i < 5; i++)
        {
            Fresh.Type("UIUpgradeController.NextChoose_OnClick");
        }
        Assert.Equal("TEMPEST", Label(tab, "lb_ship_name"));
        // Nine pieces, one short of the ten that unlock needs, so the ship stays locked.
        Player.AddShipPeice(5, 9 - Player.GetShipPieceQuantity(5));
        Fresh.Type("wait 1", "UIUpgradeController.Evolve_OnClick", "wait 1");
        Assert.False(Player.HasOwnShip(5));
        Assert.NotNull(Live<PopupNotEnought>());

        // The tenth piece unlocks the ship, uses all ten, and makes it the chosen ship, flagged as
        // new.
        Player.AddShipPeice(5, 1);
        Fresh.Type("key Escape", "UIUpgradeController.Evolve_OnClick", "wait 1");
        Assert.True(Player.HasOwnShip(5));
        Assert.Equal(0, Player.GetShipPieceQuantity(5));
        Assert.Equal(5, Player.CurrentChosenShip.shipId);
        Assert.True(Keeper.IsNewShip(5));
        // Unlocking plays UnlockScene rather than EvolveScene.
        Assert.Equal("UnlockScene(Clone)", Live<EvolveEffController>().name);
        Fresh.Type("wait 3", "EvolveEffController.Close");
        Assert.Null(Live<EvolveEffController>());
        Assert.False(((GameObject)Engine.GetField(TutorialUnlock.Instance, "lockScreen")).activeSelf);

        // Ten more steps from ship 5 land on ship 7, as the CurrentTestShip check shows.
        for (int i = 0; i < 10; i++)
        {
            Fresh.Type("UIUpgradeController.NextChoose_OnClick");
        }
        Fresh.Type("UIUpgradeController.ButtonTryShip", "wait 2");
        Assert.Equal(7, Player.CurrentTestShip);
        Assert.Equal("SceneTestShip", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void ThePilotLearnsEachLevelInTurnWithCards()
    {
        UpgradeTab();
        // With no training cards yet, Learn is disabled.
        Fresh.Type("UIUpgradeController.SwitchTab_Onclick btn_tab_upgrade_pilot", "wait 1");
        TabPilotTraining training = Live<TabPilotTraining>();
        Assert.False(((Button)Engine.GetField(training, "btnLearn")).interactable);

        // Four cards; picking gun3 before gun2 shows a status message and hides Learn.
        Keeper.EarnTrainingCard(4);
        Fresh.Type("click gun3");
        Assert.Equal("Learn the previous level first", Label(training, "txt_status_learned"));
        Assert.False(Part(training, "btnLearn").activeSelf);
        Fresh.Type("click gun1");
        Fresh.Type("TabPilotTraining.Learn_OnClick");
        Fresh.Type("click gun2");
        Assert.True(((Button)Engine.GetField(training, "btnLearn")).interactable);
        // Learning gun1 and then gun2 spends all four cards and leaves level 2, and gun3's child 2
        // becomes visible.
        Fresh.Type("TabPilotTraining.Learn_OnClick");
        Assert.Equal(2, Keeper.GetGunUpgradeLevel());
        Assert.Equal(0, Keeper.TrainingCardAmount);
        Assert.Equal("0", Label(training, "txt_sum_card"));
        Assert.True(GameObject.Find("gun3").transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheShipPickerSetsTheShipToFlyAndTheProfileListsShipsAndSkills()
    {
        Fresh.Home();
        // Gives ownership of ship 2 and pilot levels 1 and 3 directly, without playing through
        // them.
        Player.AddShipPeice(2, 10);
        Player.UnlockShip(2);
        Keeper.EarnTrainingCard(4);
        Keeper.GunUpgradeLevelUp(1);
        Keeper.GunUpgradeLevelUp(3);
        Fresh.Type("UIHomeController.OnClickUIHome btnPlay", "wait 1", "UICampaignController.SelectShip_Onclick", "wait 1",
            "PopupSelectShip.NextShip_OnClick", "PopupSelectShip.NextShip_OnClick", "wait 1");
        // Stepping in the picker changes both the chosen ship and the saved selection right away.
        Assert.Equal(2, Player.CurrentChosenShip.shipId);
        Assert.Equal(2, Keeper.CurrentSelectedShipId);
        // A single step back from ship 2 returns to ship 0 here, and OK closes the picker.
        Fresh.Type("PopupSelectShip.PreShip_OnClick", "PopupSelectShip.Ok_OnClick", "wait 1");
        Assert.Equal(0, Player.CurrentChosenShip.shipId);
        Assert.Null(Live<PopupSelectShip>());

        Fresh.Type("UINavigatorController.ShowPlayerInfor_OnClick", "wait 1");
        PopupUserInfor info = Live<PopupUserInfor>();
        // Owned ships 0 and 2 give two entries in the ship list.
        Assert.Equal(2, ((GameObject)Engine.GetField(info, "listViewShip")).transform.childCount);
        Transform pilot = ((GameObject)Engine.GetField(info, "listViewPilot")).transform;
        Assert.Equal(1, pilot.childCount);
        Transform rank = pilot.GetChild(0).GetChild(1);
        // In the one pilot entry, rank child 1 is shown and child 2 hidden after learning levels 1
        // and 3.
        Assert.True(rank.GetChild(1).gameObject.activeSelf);
        Assert.False(rank.GetChild(2).gameObject.activeSelf);
        Assert.True(((GameObject)Engine.GetField(info, "fbLoginButton")).activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
