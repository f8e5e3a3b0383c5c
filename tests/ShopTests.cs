/*
 * Covers loot boxes, the crystal and supply shop, paid packs, back-to-main offers and the trading
 * license bonus. Most tests start from Tab, which sets an exact crystal count before opening a
 * tab. Expected balances are then computed from the rewards in LootBoxController's private list.
 * Until StoreStandIn.ApproveNextPurchaseForTest is called, a purchase leaves crystals and the
 * purchase count unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Fresh;

public class ShopTests
{
    static List<UIReward> Rewards()
    {
        // The cast throws if the private field is not a List<UIReward>.
        return (List<UIReward>)Engine.GetField(LootBoxController.Instance, "listRewardBox");
    }

    static int Sum(List<UIReward> rewards, params ITEM_NAME[] items)
    {
        // Totals sumReward over rewards whose item is listed; rewards of 5 small crystals and 10
        // gold, asked for CRYSTAL_SMALL_AMOUNT, total 5.
        return (int)rewards.Where(r => items.Contains(r.itemReward)).Sum(r => r.sumReward);
    }

    /// <summary>A returning player's home at that level, past the daily gift, holding the given crystals, with the given tab open.</summary>
    static void Tab(int level, int crystals, string tab)
    {
        Fresh.Returning(level);
        Fresh.Type("PopupDailyGift.Claim_OnClick", "wait 1");
        // Adds the difference, so holding 8 and asking for 30 adds 22, and asking for 4 adds -4.
        Keeper.AddCrystal(crystals - Keeper.Crystal);
        Fresh.Type("click " + tab, "wait 1");
    }

    [Fact]
    public void OneBoxOpensFreeFirstThenForFiveCrystals()
    {
        Tab(3, 8, "TAB_GACHA");
        int boxes = Keeper.GetNumberSupplyBox();
        Assert.True(boxes > 0);
        // The free box is used first, so the box count falls by one and crystals change only by
        // crystal rewards among its three.
        Fresh.Type("LootBoxController.Open1Box_OnClick", "wait 1");
        Assert.Equal(boxes - 1, Keeper.GetNumberSupplyBox());
        Assert.Equal(3, Rewards().Count);
        Assert.Equal(8 + Sum(Rewards(), ITEM_NAME.CRYSTAL_SMALL_AMOUNT, ITEM_NAME.CRYSTAL_MEDIUM_AMOUNT), Keeper.Crystal);
        // With no free boxes left, the next box must be paid with crystals.
        Keeper.AddFreeSupplyBox(-Keeper.GetNumberSupplyBox());
        int crystals = Keeper.Crystal;
        int gold = Keeper.Gold;
        // Ending the opening animation lets OpenAnother run; the second box costs 5 crystals, and
        // its crystal and gold rewards are added.
        Fresh.Type("wait 1", "PopupOpenBox.SetEndAni", "PopupOpenBox.OpenAnother_OnClick", "wait 5");
        Assert.NotNull(Object.FindObjectOfType<PopupOpenBox>());
        Assert.Equal(crystals - 5 + Sum(Rewards(), ITEM_NAME.CRYSTAL_SMALL_AMOUNT, ITEM_NAME.CRYSTAL_MEDIUM_AMOUNT), Keeper.Crystal);
        Assert.Equal(gold + Sum(Rewards(), ITEM_NAME.GOLD_SMALL_AMOUNT), Keeper.Gold);
        Fresh.Type("PopupOpenBox.ClosePopup_OnClick", "wait 1");
        Assert.Null(Object.FindObjectOfType<PopupOpenBox>());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TooFewCrystalsRefuseTheBoxAndLeadToTheCrystalShop()
    {
        Tab(3, 4, "TAB_GACHA");
        Keeper.AddFreeSupplyBox(-Keeper.GetNumberSupplyBox());
        // With no free box and only 4 crystals, box 2 does not open and the crystals are
        // untouched.
        Fresh.Type("LootBoxController.SelectBox_OnClick 2", "LootBoxController.Open1Box_OnClick", "wait 1");
        Assert.Null(Object.FindObjectOfType<PopupOpenBox>());
        Assert.Equal(4, Keeper.Crystal);
        // The not-enough popup's button closes it and opens the shop tab with the crystal packs
        // shown.
        Fresh.Type("PopupNotEnought.Switch_Center_OnClick", "wait 1");
        Assert.Null(Object.FindObjectOfType<PopupNotEnought>());
        Assert.True(Object.FindObjectOfType<ShopCrystalSupplyController>().mListViewCrystalsPacks.gameObject.activeInHierarchy);
        Assert.Equal(TAB_TYPE.TAB_SHOP, UIPlayerInfor.Instance.curTab);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void FiveBoxesTakeFiveFreeBoxesOrTwentyTwoCrystalsAndGiveAtMostTwoEpics()
    {
        Tab(3, 30, "TAB_GACHA");
        // Exactly five free boxes, so the five-box open uses them all and gives 15 rewards.
        Keeper.AddFreeSupplyBox(5 - Keeper.GetNumberSupplyBox());
        Fresh.Type("LootBoxController.SelectBox_OnClick 0", "LootBoxController.Open5Box_OnClick", "wait 1");
        Assert.Equal(0, Keeper.GetNumberSupplyBox());
        Assert.Equal(15, Rewards().Count);
        int crystals = Keeper.Crystal;
        Assert.Equal(30 + Sum(Rewards(), ITEM_NAME.CRYSTAL_SMALL_AMOUNT, ITEM_NAME.CRYSTAL_MEDIUM_AMOUNT), crystals);
        // The second five-box open, with no free boxes, costs 22 crystals.
        Fresh.Type("PopupOpen5Box.SetEndAni", "PopupOpen5Box.ClosePopup_OnClick", "wait 1", "LootBoxController.NextBox_OnClick",
            "LootBoxController.Open5Box_OnClick", "wait 1");
        Assert.NotNull(Object.FindObjectOfType<PopupOpen5Box>());
        Assert.Equal(crystals - 22 + Sum(Rewards(), ITEM_NAME.CRYSTAL_SMALL_AMOUNT, ITEM_NAME.CRYSTAL_MEDIUM_AMOUNT), Keeper.Crystal);
        // Twenty further draws of five boxes each give at most two epic rewards, and every epic is
        // Tempest pieces.
        for (int i = 0; i < 20; i++)
        {
            LootBoxController.Instance.GenItemLootBox(5);
            List<UIReward> epics = Rewards().Where(r => r.itemType == ITEM_TYPE.EPIC).ToList();
            Assert.True(epics.Count <= 2);
            Assert.All(epics, r => Assert.Equal(ITEM_NAME.TEMPEST_PIECES, r.itemReward));
        }
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void SupplyItemsAreBoughtWithGoldOnlyWhenItCovers()
    {
        Tab(5, 8, "TAB_SHOP");
        Fresh.Type("ShopCrystalSupplyController.SetActiveTab 1", "wait 1");
        ShopCrystalSupplyController shop = Object.FindObjectOfType<ShopCrystalSupplyController>();
        List<ItemSupplyProperties> items = SupplyKeeper.Instance.mListItemSupplyProperties;
        int i = items.FindIndex(p => p.TypeCurrency == ItemSupplyTypeCurrency.Gold && p.itemSupplyType == ItemSupplyType.ShipParts);
        GameObject slot = shop.mListViewSupply.GetChild(0).GetChild(i).gameObject;
        // Gold is set to one below the price after discount; a cost of 500 with 100 off leaves 399
        // gold.
        int cost = items[i].Cost - items[i].CostDiscount;
        Keeper.AddGold(cost - 1 - Keeper.Gold);
        shop.ItemSupplyOnClick(slot);
        Assert.True(shop.mPopupConfirmSupplyItemDontEnoughMoney.gameObject.activeSelf);
        Assert.False(shop.mPopupConfirmSupplyItem.gameObject.activeSelf);
        Fresh.Type("ShopCrystalSupplyController.SetActiveTab 1");
        // With gold exactly at the price, the purchase goes through, leaving 0 gold, adding
        // sumItem to the held count, deactivating the item and showing the slot's child 6.
        Keeper.AddGold(1);
        int pieces = Keeper.GetNumberItemRemainSupplyShop(items[i].itemName);
        shop.ItemSupplyOnClick(slot);
        Assert.True(shop.mPopupConfirmSupplyItem.gameObject.activeSelf);
        Fresh.Type("ShopCrystalSupplyController.ConfirmItemSupply", "wait 1");
        Assert.Equal(0, Keeper.Gold);
        Assert.Equal(pieces + items[i].sumItem, Keeper.GetNumberItemRemainSupplyShop(items[i].itemName));
        Assert.False(items[i].IsActive);
        Assert.True(slot.transform.GetChild(6).gameObject.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void APackIsGrantedOnlyWhenTheStoreIsPaid()
    {
        Tab(5, 8, "TAB_SHOP");
        Assert.Equal("--", GameObject.Find("crystal_small_1").GetComponent<UnityEngine.UI.Text>().text);
        // The unapproved purchase grants nothing: crystals stay 8 and no purchase is counted.
        Fresh.Type("ShopCrystalSupplyController.ItemCrystalsPacksOnClick crystal_small_1", "ShopCrystalSupplyController.OkConfirmItemInPopup", "wait 1");
        Assert.Equal(8, Keeper.Crystal);
        Assert.Equal(0, Keeper.GetSumPurchasedIAP());
        // Once approved, the same pack adds 20 crystals (8 becomes 28) and counts one purchase.
        StoreStandIn.ApproveNextPurchaseForTest();
        Fresh.Type("ShopCrystalSupplyController.OkConfirmItemInPopup", "wait 1");
        Assert.Equal(28, Keeper.Crystal);
        Assert.Equal(1, Keeper.GetSumPurchasedIAP());
        ShopCrystalSupplyController shop = Object.FindObjectOfType<ShopCrystalSupplyController>();
        Assert.True(shop.mPopupRewardsReceivedSupplyShop.gameObject.activeSelf);
        // The first Escape closes only the rewards popup and stays in the shop; the second returns
        // to play.
        Fresh.Type("key Escape");
        Assert.False(shop.mPopupRewardsReceivedSupplyShop.gameObject.activeSelf);
        Assert.Equal(TAB_TYPE.TAB_SHOP, UIPlayerInfor.Instance.curTab);
        Fresh.Type("key Escape");
        Assert.Equal(TAB_TYPE.TAB_PLAY, UIPlayerInfor.Instance.curTab);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void BackToMainOffersEachPackOnceAndSellItOnlyWhenPaid()
    {
        Tab(1, 8, "TAB_PLAY");
        Assert.False(PopupCustomOfferController.instance.gameObject.activeSelf);
        // Recording the starter pack as earned after the level 1 win, and raising the static flag,
        // lets the offer show on the next frames.
        Keeper.SetGetStaterPack1stWinLevel(1);
        Static.canShowPopupCustomOfferBackToMain = true;
        Fresh.Type("wait 1");
        Assert.True(GameObject.Find("OfferStarterPack").activeInHierarchy);
        // The unapproved purchase closes the offer and grants nothing. Once the flag is raised
        // again, the starter pack is no longer offered.
        Fresh.Type("PopupCustomOfferController.ShowPopupConfirmBuyPack OfferStarterPack", "PopupCustomOfferController.BuyPack OfferStarterPack", "wait 1");
        Assert.False(PopupCustomOfferController.instance.gameObject.activeSelf);
        Assert.Equal(8, Keeper.Crystal);
        Static.canShowPopupCustomOfferBackToMain = true;
        Fresh.Type("wait 1");
        Assert.Null(GameObject.Find("OfferStarterPack"));
        StoreStandIn.ApproveNextPurchaseForTest();
        // The approved brave pack adds 300 crystals (8 becomes 308).
        Fresh.Type("PopupCustomOfferController.BuyPack OfferBravePack", "wait 1");
        Assert.Equal(308, Keeper.Crystal);
        Assert.Equal(2, Keeper.CheckCanOfferBravePack());
        Assert.Equal(1, Keeper.GetSumPurchasedIAP());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void TheTradingLicenseGivesItsBonusForEachDay()
    {
        Fresh.Home();
        Keeper.CreateSubscriptionPackPurchaseTime();
        TrackingData tracking = (TrackingData)Engine.GetField(Keeper, "trackingData");
        // The start is moved back two days and 60 seconds, so two whole days are pending. That
        // gives 2000 gold and 2 boxes, and leaves no day unclaimed.
        tracking.subscriptionStartTime -= 2 * 24 * 3600 + 60;
        Fresh.Type("PopupDailyGift.Claim_OnClick", "wait 1");
        int gold = Keeper.Gold;
        int boxes = Keeper.GetNumberSupplyBox();
        Fresh.Type("TradingLicensePopup.Claim_OnClick", "wait 1");
        Assert.Equal(gold + 2000, Keeper.Gold);
        Assert.Equal(boxes + 2, Keeper.GetNumberSupplyBox());
        Assert.Equal(0, Keeper.NumberDayBonusSubscriptionPack());
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
