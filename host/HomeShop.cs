/*
 * Builds the home scene's shop tab, inactive under the layer manager, and hands its pack lists to
 * the shop controller. ShopPart makes each named object and parents it. ShopPack adds a pack's
 * button, data and price label, and fills its rewards from the IAP config by product id. Crystal,
 * small and big packs are gathered in three lists, which are set on the controller by field name
 * once every part exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The shop tab (the gacha tab and the shop popups are prefabs): the header's sub-tab buttons,
    /// the nine supply slots, the packs, each with the rewards of its store product, and the
    /// purchase popups. Parts named like a field of the controller are linked to it by name.
    /// </summary>
    static partial void HomeShop(GameObject layers)
    {
        // The sub-tab buttons are scene roots, not children of the shop tab.
        Root("btn_tab_crystals_packs", typeof(Button));
        Root("btn_tab_supplyshop", typeof(Button));
        GameObject shop = Root("Tab_Shop");
        shop.SetActive(false);
        shop.transform.SetParent(layers.transform, false);
        shop.transform.GetChild(0);
        Transform supply = ShopPart(shop.transform, "mListViewSupply").GetChild(0);
        for (int i = 0; i < 9; i++)
        {
            ShopPart(supply, i.ToString(), typeof(Button), typeof(UIButtonPressedTooltip));
        }
        Transform packs = ShopPart(shop.transform, "mListViewCrystalsPacks").GetChild(0).GetChild(0);
        List<ItemCrystalsPacksData> crystal = new List<ItemCrystalsPacksData>();
        foreach (string id in new[] { "crystal_small_1", "crystal_small_2", "crystal_medium_5", "crystal_medium_10", "crystal_medium_dailybonus_5",
            "crystal_medium_dailybonus_10", "crystal_large_20", "crystal_large_50", "crystal_extralarge_100" })
        {
            // Crystal packs are named by their product id, and all of them get priority 0.
            crystal.Add(ShopPack(packs, id, id, TypeCrystalsPacks.Crystal, 0));
        }
        // Small packs in order of priority; the big pack of a kind shows the first of that kind.
        string[,] offers = { { "starterpack_3", "StarterPack", "starterPackObj" }, { "trading_license_7", "SubscriptionPack", "tradingLicensePackObj" },
            { "brave_pack_20", "BravePack", "bravePackObj" }, { "reinforcement_pack_5", "ReinforcementPack", "reinforcementPackObj" },
            { "reinforcement_pack_10", "ReinforcementPack", null }, { "enhancement_pack_10", "EnhancementPack", "enhancementPackObj" },
            { "survival_kit_2", "SurvivalKit", "survivalKitPackObj" }, { "rare_evolve_pack_5", "EvolvePackRareShip", "evolveRarePackObj" },
            { "rare_evolve_pack_10", "EvolvePackRareShip", null }, { "epic_evolve_pack_10", "EvolvePackEpicShip", "evolveEpicPackObj" },
            { "epic_evolve_pack_20", "EvolvePackEpicShip", null } };
        List<ItemCrystalsPacksData> small = new List<ItemCrystalsPacksData>();
        List<ItemCrystalsPacksData> big = new List<ItemCrystalsPacksData>();
        // Priority counts down from the row count. With 11 rows, starterpack_3 gets 11 and
        // epic_evolve_pack_20 gets 1. A row with a third name also gets a big pack under the shop
        // object, with the same id and priority, so reinforcement_pack_5 and its big pack both get
        // 8.
        for (int i = 0; i < offers.GetLength(0); i++)
        {
            TypeCrystalsPacks type = (TypeCrystalsPacks)System.Enum.Parse(typeof(TypeCrystalsPacks), offers[i, 1]);
            small.Add(ShopPack(packs, offers[i, 0], offers[i, 0], type, offers.GetLength(0) - i));
            if (offers[i, 2] != null)
            {
                big.Add(ShopPack(shop.transform, offers[i, 2], offers[i, 0], type, offers.GetLength(0) - i));
            }
        }
        // This pack object gets two price labels, the general one from ShopPack and the trade
        // license one, and it is kept in none of the three lists.
        ShopPack(shop.transform, "mTrSubscriptionPack", "trading_license_7", TypeCrystalsPacks.SubscriptionPack, 0).gameObject.AddComponent<UpdatePriceStringIapTradeLicense>();
        Transform popups = ShopPart(shop.transform, "popupPurchases");
        // Each public controller field whose name starts with mPopup gets an inactive object of
        // that name under popupPurchases, so the controller can link it by name.
        foreach (System.Reflection.FieldInfo f in typeof(ShopCrystalSupplyController).GetFields())
        {
            if (f.Name.StartsWith("mPopup"))
            {
                ShopPart(popups, f.Name).gameObject.SetActive(false);
            }
        }
        // The shop object is inactive, so the controller's Awake waits for activation, which comes
        // after the lists below are set.
        ShopCrystalSupplyController controller = shop.AddComponent<ShopCrystalSupplyController>();
        Engine.SetField(controller, "mListCrylstalPack", crystal);
        Engine.SetField(controller, "mListSmallPack", small);
        Engine.SetField(controller, "mListBigPack", big);
    }

    /// <summary>
    /// Makes a scene root and reparents it, keeping its local position, rotation and scale.
    /// </summary>
    static Transform ShopPart(Transform parent, string name, params System.Type[] components)
    {
        Transform t = Root(name, components).transform;
        t.SetParent(parent, false);
        return t;
    }

    /// <summary>A pack's button: its data, and its price label.</summary>
    static ItemCrystalsPacksData ShopPack(Transform parent, string name, string id, TypeCrystalsPacks type, int priority)
    {
        ItemCrystalsPacksData pack = ShopPart(parent, name, typeof(Button), typeof(ItemCrystalsPacksData)).GetComponent<ItemCrystalsPacksData>();
        pack.gameObject.AddComponent<UpdatePriceStringIap>();
        pack.mProductId = id;
        pack.typeCrystalsPacks = type;
        pack.priority = priority;
        pack.level_max = 1000;
        // Each reward's sum is cast to int, which drops any fraction.
        foreach (UIReward reward in UIConfig.Instance.GetIAPConfig().GetListRewardItem(id))
        {
            pack.mListItemReward.Add(new ItemCystalsPacksValue { itemName = reward.itemReward, sumItem = (int)reward.sumReward });
            // Each reward overwrites sum_ship_parts, so the last reward's sum is the one kept.
            if (type == TypeCrystalsPacks.EvolvePackRareShip || type == TypeCrystalsPacks.EvolvePackEpicShip)
            {
                pack.sum_ship_parts = (int)reward.sumReward;
            }
        }
        return pack;
    }
}
