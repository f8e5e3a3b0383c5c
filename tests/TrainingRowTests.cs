/*
 * Opens the pilot training rows as a returning level 2 player holding one training card, then
 * opens the second row's skill detail. Every row shows 1 of 2 cards, and the detail shows the
 * pilot shield skill, its unlock status, its card progress and 105 power.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fresh;

/// <summary>A pilot training row: its cards, and the skill's detail that it opens.</summary>
public class TrainingRowTests
{
    static string Label(object target, string field)
    {
        // The cast throws if the named private field is not a Text.
        return ((Text)Engine.GetField(target, field)).text;
    }

    [Fact]
    public void ATrainingRowShowsItsCardsAndOpensTheSkillsDetail()
    {
        Fresh.Returning(2);
        Keeper.EarnTrainingCard(1);
        Fresh.Type("click TAB_UPGRADE", "wait 1", "UIUpgradeController.SwitchTab_Onclick btn_tab_upgrade_pilot", "wait 1",
            "ItemTraining#2.GetMore_OnClick");
        Assert.All(Object.FindObjectsOfType<ItemTraining>(), row => Assert.Equal("1/2", Label(row, "lb_progress_collect")));
        PopupDetailTraining popup = Object.FindObjectOfType<PopupDetailTraining>();
        Assert.Equal("PILOT_SHIELD", Label(popup, "lb_name"));
        Assert.Equal(STRING_TRAING_UPGRADE.UNLOCK, Label(popup, "lb_status"));
        Assert.Equal("1/2", Label(popup, "lb_num_card_progress"));
        Assert.Equal("105", Label(popup, "lb_power_up"));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
