/*
 * Buys boosters from the level-confirm popup, starting from a fresh home screen. Escape closes the
 * purchase prompt and arms nothing. Buying the shield and the gun boosters arms both and leaves 80
 * gold. With 9 gold, the overload purchase brings up the not-enough popup, takes no gold and arms
 * nothing.
 */
using UnityEngine;
using Xunit;
using static Fresh;

public class BoosterPurchaseTests
{
    [Fact]
    public void AnEmptyBoosterSlotSellsTheBoosterForGoldArmedForPlayAndTooLittleGoldIsRefused()
    {
        Fresh.Home();
        Fresh.Type("UIHomeController.OnClickUIHome btnPlay", "wait 1", "click Level1",
            "PopupLevelConfirm.Booster_OnClick booster_shield", "key Escape", "wait 1");
        Assert.Null(Live<PopupConfirmBought>());
        Assert.True(Live<PopupLevelConfirm>());
        Assert.False(UIPlayerInfor.Instance.IsShieldBoostActived);

        Fresh.Type("PopupLevelConfirm.Booster_OnClick booster_shield", "PopupConfirmBought.Buy_OnClick",
            "PopupLevelConfirm.Booster_OnClick booster_gun", "PopupConfirmBought.Buy_OnClick", "wait 1");
        Assert.Equal(80, Keeper.Gold);
        Assert.True(UIPlayerInfor.Instance.IsShieldBoostActived && UIPlayerInfor.Instance.IsGunBoostActived);

        // AddGold takes the difference, which may be negative, so the balance becomes exactly 9
        // whatever it held before.
        Keeper.AddGold(9 - Keeper.Gold);
        Fresh.Type("PopupLevelConfirm.Booster_OnClick booster_overload", "PopupConfirmBought.Buy_OnClick", "wait 1");
        Assert.True(Live<PopupNotEnought>());
        Assert.Equal(9, Keeper.Gold);
        Assert.False(UIPlayerInfor.Instance.IsOverLoadBoostActived);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
