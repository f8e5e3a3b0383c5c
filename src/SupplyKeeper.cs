/*
 * Builds, stores and reloads a nine-slot supply shop, with LoadContent as the entry point. Once
 * the shop unlock is reached, it either rolls a new shop from the supply shop config and saves it
 * encrypted, or loads the saved list. In both cases it then picks the item to show on the home
 * screen. CreateNewSupplyShop fills fixed and random slots, moves the ad-paid item to the sixth
 * slot and discounts two items. SelectItemSupplyInHome writes its choice into Static fields and
 * indexItemSupplySlect.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

[Serializable]
public class SupplyKeeper
{
    /// <summary>
    /// Copy read from the save file; LoadData fills it once and later calls reuse it.
    /// </summary>
    SupplyKeeper mLoadInstance;
    static SupplyKeeper mInstance;

    /// <summary>
    /// Set after the first create or load, so later LoadContent calls only reselect the home item.
    /// </summary>
    private bool mIsContentLoaded;

    [HideInInspector]
    public List<ItemSupplyProperties> mListItemSupplyProperties = new List<ItemSupplyProperties>();

    //Trong cua hang hien thi item sale(discount)
    public int indexItemSupplySlect = -1;

    public SupplyKeeper()
    {
        mIsContentLoaded = false;
        mLoadInstance = null;
    }

    static public SupplyKeeper Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new SupplyKeeper();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// JsonUtility writes the public fields, so the item list and the selected index are what reach
    /// the file. The folder is created first so it exists when SaveLoad.SaveText writes
    /// shop_data.txt.
    /// </summary>
    public void SaveSupplyShopData()
    {
        string jsonData = JsonUtility.ToJson(this);

        if (!Directory.Exists(Static.strPathSavedData))
        {
            Directory.CreateDirectory(Static.strPathSavedData);
        }

        //Encrypt Data
        jsonData = Static.Encrypt(jsonData);

        SaveLoad.SaveText(Static.strPathSavedData, "shop_data.txt", jsonData);
    }

    /// <summary>
    /// Does nothing until the shop unlock progression is reached. dataKeeper.IsRefreshSupplyShop
    /// decides whether a new shop is rolled, and only a newly rolled shop is saved.
    /// </summary>
    public void LoadContent()
    {
        if (!UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_SHOP, GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression()))
        {
            return;
        }

        if (!mIsContentLoaded)
        {
            bool isNewData = false;

            if (GameData.Instance.dataKeeper.IsRefreshSupplyShop())
            {
                CreateNewSupplyShop();
                isNewData = true;
            }
            else
            {
                LoadSupplyShop();
            }

            if (isNewData)
            {
                SaveSupplyShopData();
            }

            mIsContentLoaded = true;
        }

        // Runs on every call, even after loading, since the choice depends on current gold,
        // crystals and ad readiness.
        SelectItemSupplyInHome();
    }

    /// <summary>
    /// Picks the home-screen offer in two passes. The first takes the largest discount percentage
    /// among active, affordable items with a positive cost, skipping GoldAds items while no video
    /// ad is ready. The second pass runs only when nothing was found and takes the first active,
    /// affordable item.
    /// </summary>
    public void SelectItemSupplyInHome()
    {
        Static.itemNameSupplyInHomeSale = 0;
        Static.itemNameSupplyInHome = ITEM_NAME.NONE_ITEM;
        indexItemSupplySlect = -1;

        for (int i = 0; i < mListItemSupplyProperties.Count; i++)
        {
            if (mListItemSupplyProperties[i].Cost > 0
                && mListItemSupplyProperties[i].IsActive
                && CheckEnoughMoney(mListItemSupplyProperties[i])
                )
            {
                // Example: Cost 500 and CostDiscount 200 give 40. The Cost > 0 check above keeps
                // this from dividing by zero.
                float percentDiscount = (float)mListItemSupplyProperties[i].CostDiscount * 100 / (float)mListItemSupplyProperties[i].Cost;
                if (!AdsManager.Instance.VideoAdsReady() && mListItemSupplyProperties[i].TypeCurrency == ItemSupplyTypeCurrency.GoldAds)
                {
                    continue;
                }

                // The comparison is strictly greater, so ties keep the earlier item. An item with
                // no discount never beats the starting 0 and is left to the fallback pass.
                if (percentDiscount > Static.itemNameSupplyInHomeSale)
                {
                    Static.itemNameSupplyInHomeSale = (int)percentDiscount;
                    Static.itemNameSupplyInHome = mListItemSupplyProperties[i].itemName;
                    indexItemSupplySlect = i;
                }
            }
        }

        // The fallback ignores cost and ad readiness, and the sale percentage stays 0.
        if (indexItemSupplySlect == -1)
        {
            for (int i = 0; i < mListItemSupplyProperties.Count; i++)
            {
                if (mListItemSupplyProperties[i].IsActive
                    && CheckEnoughMoney(mListItemSupplyProperties[i]))
                {
                    Static.itemNameSupplyInHome = mListItemSupplyProperties[i].itemName;
                    indexItemSupplySlect = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Compares the price after discount with the matching balance; currencies other than Gold and
    /// Crystal always pass. Example: Cost 500 with CostDiscount 200 needs 300 gold.
    /// </summary>
    private bool CheckEnoughMoney(ItemSupplyProperties it)
    {
        int cost = it.Cost - it.CostDiscount;
        if (it.TypeCurrency == ItemSupplyTypeCurrency.Gold)
        {
            if (GameData.Instance.dataKeeper.Gold < cost)
            {
                return false;
            }
        }
        else if (it.TypeCurrency == ItemSupplyTypeCurrency.Crystal)
        {
            if (GameData.Instance.dataKeeper.Crystal < cost)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Rebuilds and saves when a refresh is due, without the unlock check or loaded flag that
    /// LoadContent uses.
    /// </summary>
    public void RefreshSupplyShopCreateNewData()
    {
        if (GameData.Instance.dataKeeper.IsRefreshSupplyShop())
        {
            CreateNewSupplyShop();

            SaveSupplyShopData();
        }
    }

    /// <summary>
    /// Reads the file only the first time and parses the decrypted text as a whole SupplyKeeper.
    /// Empty text yields a fresh instance with an empty item list.
    /// </summary>
    private void LoadData()
    {
        if (mLoadInstance == null)
        {
            string jsonData = SaveLoad.LoadText(Static.strPathSavedData, "shop_data.txt");

            //Decrypt Data
            jsonData = Static.Decrypt(jsonData);

            if (jsonData != string.Empty)
            {
                mLoadInstance = JsonUtility.FromJson<SupplyKeeper>(jsonData);
            }
            else
            {
                mLoadInstance = new SupplyKeeper();
            }
        }
    }

    /// <summary>
    /// Entries put in listMust are always shown. listRandom is shuffled and fills whatever slots
    /// remain out of nine.
    /// </summary>
    private void CreateNewSupplyShop()
    {
        List<ItemSupplyShopConfig> dataShop = UIConfig.Instance.GetSupplyShopConfig().GetItemSupplyShopConfig();

        List<ItemSupplyProperties> listMust = new List<ItemSupplyProperties>();
        List<ItemSupplyProperties> listRandom = new List<ItemSupplyProperties>();

        for (int i = 0; i < dataShop.Count; i++)
        {
            var item = dataShop[i];

            switch (item.type)
            {
                case ItemSupplyType.BoostersX5:
                    for (int j = 0; j < item.listItemSupplyProperties.Count; j++)
                    {
                        listMust.Add(item.listItemSupplyProperties[j]);
                    }
                    break;

                case ItemSupplyType.Gold:
                    // Needs at least two entries. With a 50% chance, one random entry is fixed and
                    // the next one, wrapping around, joins the pool; otherwise no gold entry is
                    // offered. Example: three entries and pos 2 give fixed [2] and pool [0].
                    if (item.listItemSupplyProperties.Count >= 2)
                    {
                        int rd = UnityEngine.Random.Range(0, 2);

                        if (rd == 0)
                        {
                            int pos = UnityEngine.Random.Range(0, item.listItemSupplyProperties.Count);
                            pos %= item.listItemSupplyProperties.Count;
                            listMust.Add(item.listItemSupplyProperties[pos]);

                            pos++;
                            pos %= item.listItemSupplyProperties.Count;
                            listRandom.Add(item.listItemSupplyProperties[pos]);
                        }
                    }
                    break;

                case ItemSupplyType.ShipParts:
                    // Needs at least three entries. The first three config entries get their
                    // itemName overwritten in place, so the config objects themselves carry the
                    // rolled rewards.
                    if (item.listItemSupplyProperties.Count >= 3)
                    {
                        List<UIReward> rareRewards = UIConfig.Instance.GetLootBoxConfig().GetLootBoxRare();
                        List<UIReward> epicRewards = UIConfig.Instance.GetLootBoxConfig().GetLootBoxEpic();

                        if (rareRewards.Count >= 2)
                        {
                            // The two rare picks are neighbours with wrap-around, and index 0 is
                            // bumped to 1, so rareRewards[0] is never used. Example: four rewards
                            // and index1 3 give index2 0, which then becomes 1.
                            int index1 = UnityEngine.Random.Range(0, rareRewards.Count);
                            index1 %= rareRewards.Count;
                            int index2 = index1 + 1;
                            index2 %= rareRewards.Count;

                            if(index1 == 0)
                            {
                                index1++;
                                index1 %= rareRewards.Count;
                            }

                            if(index2 == 0)
                            {
                                index2++;
                                index2 %= rareRewards.Count;
                            }

                            item.listItemSupplyProperties[0].itemName = rareRewards[index1].itemReward;
                            item.listItemSupplyProperties[1].itemName = rareRewards[index2].itemReward;
                        }

                        // The upper bound is exclusive, so the epic pick is any index from 1 to
                        // Count - 1.
                        int index = UnityEngine.Random.Range(1, epicRewards.Count);
                        item.listItemSupplyProperties[2].itemName = epicRewards[index].itemReward;

                        // With a 50% chance, one ship-part entry goes to the pool and the rest are
                        // fixed; otherwise all of them are fixed.
                        if (UnityEngine.Random.Range(0,2) == 0)
                        {
                            int pos = UnityEngine.Random.Range(0, item.listItemSupplyProperties.Count);
                            pos %= item.listItemSupplyProperties.Count;
                            
                            for (int j = 0; j < item.listItemSupplyProperties.Count; j++)
                            {
                                if (j == pos)
                                {
                                    listRandom.Add(item.listItemSupplyProperties[j]);
                                }
                                else
                                {
                                    listMust.Add(item.listItemSupplyProperties[j]);
                                }
                            }
                        }
                        else
                        {
                            for (int j = 0; j < item.listItemSupplyProperties.Count; j++)
                            {
                                listMust.Add(item.listItemSupplyProperties[j]);
                            }
                        }

                    }
                    break;

                case ItemSupplyType.Buff:
                    break;

                // Classic boxes and free revives only compete for leftover slots.
                case ItemSupplyType.ClassicBox:
                    for (int j = 0; j < item.listItemSupplyProperties.Count; j++)
                    {
                        listRandom.Add(item.listItemSupplyProperties[j]);
                    }
                    break;

                case ItemSupplyType.FreeRevive:
                    for (int j = 0; j < item.listItemSupplyProperties.Count; j++)
                    {
                        listRandom.Add(item.listItemSupplyProperties[j]);
                    }
                    break;

                case ItemSupplyType.GoldAds:
                    for (int j = 0; j < item.listItemSupplyProperties.Count; j++)
                    {
                        listMust.Add(item.listItemSupplyProperties[j]);
                    }
                    break;
                default:
                    break;
            }
        }

        Static.Shuffle(listRandom);

        // The shuffled pool must hold at least 9 - listMust.Count entries. When nine or more
        // entries are fixed, nothing is added.
        int randomSlotCount = (9 - listMust.Count);
        for (int i = 0; i < randomSlotCount; i++)
        {
            listMust.Add(listRandom[i]);
        }

        // Each slot gets its own copy, so the discounts below change only this shop and not the
        // config entries.
        mListItemSupplyProperties.Clear();
        for (int j = 0; j < listMust.Count; j++)
        {
            ItemSupplyProperties sp = listMust[j];
            ItemSupplyProperties item = new ItemSupplyProperties
            {
                itemName = sp.itemName,
                Cost = sp.Cost,
                TypeCurrency = sp.TypeCurrency,
                IsActive = sp.IsActive,
                CostDiscount = sp.CostDiscount,
                timeBuff = sp.timeBuff,
                sumItem = sp.sumItem,
                itemSupplyType = sp.itemSupplyType
            };

            mListItemSupplyProperties.Add(item);
        }

        //Chuyen vao index 5 (vi tri thu 6)
        //1. Tim kiem Goldsale
        for (int i = 0; i < mListItemSupplyProperties.Count; i++)
        {
            // The first GoldAds-paid item is swapped into index 5, the sixth slot, which needs at
            // least six items.
            if (mListItemSupplyProperties[i].TypeCurrency == ItemSupplyTypeCurrency.GoldAds)
            {
                ItemSupplyProperties item = new ItemSupplyProperties
                {
                    itemName = mListItemSupplyProperties[i].itemName,
                    Cost = mListItemSupplyProperties[i].Cost,
                    TypeCurrency = mListItemSupplyProperties[i].TypeCurrency,
                    IsActive = mListItemSupplyProperties[i].IsActive,
                    CostDiscount = mListItemSupplyProperties[i].CostDiscount,
                    timeBuff = mListItemSupplyProperties[i].timeBuff,
                    sumItem = mListItemSupplyProperties[i].sumItem,
                    itemSupplyType = mListItemSupplyProperties[i].itemSupplyType
                };

                mListItemSupplyProperties[i] = mListItemSupplyProperties[5];
                mListItemSupplyProperties[5] = item;
                break;
            }
        }

        //tim kiem item ban
        List<int> indexListItemSale = new List<int>();

        for (int i = 0; i < mListItemSupplyProperties.Count; i++)
        {
            // Candidates are shuffled and the first two get a random discount.
            if (mListItemSupplyProperties[i].TypeCurrency == ItemSupplyTypeCurrency.Gold 
                || mListItemSupplyProperties[i].itemSupplyType != ItemSupplyType.GoldAds)
            {
                indexListItemSale.Add(i);
            }
        }
        Static.Shuffle(indexListItemSale);

        int count = 2;

        for (int i = 0; i < indexListItemSale.Count; i++)
        {
            if (i < count)
            {
                int per = 0;
                switch (UnityEngine.Random.Range(0,3))
                {
                    case 0: per = 20; break;
                    case 1: per = 40; break;
                    case 2: per = 60; break;
                    default: break;
                }

                // Adds 20, 40 or 60 percent of the remaining price to the existing discount, using
                // integer division. Example: Cost 1000, CostDiscount 100 and 40 percent give 900 *
                // 40 / 100 + 100 = 460.
                mListItemSupplyProperties[indexListItemSale[i]].CostDiscount = ((mListItemSupplyProperties[indexListItemSale[i]].Cost)
                   - (mListItemSupplyProperties[indexListItemSale[i]].CostDiscount)) * per / 100
                   + mListItemSupplyProperties[indexListItemSale[i]].CostDiscount;
            }
        }

        // Records the creation time before reselecting the home item from the new list.
        GameData.Instance.dataKeeper.CreateNewSupplyShopTime();

        SelectItemSupplyInHome();
    }

    /// <summary>
    /// Uses the loaded instance's list object itself rather than a copy.
    /// </summary>
    private void LoadSupplyShop()
    {
        LoadData();

        mListItemSupplyProperties = mLoadInstance.mListItemSupplyProperties;
    }
}
