using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pack of the crystal shop, set on its button. The limits gate when the pack is offered: the
/// player's level range, purchases made, revives used this hour and hours since the pack first
/// showed; 0 turns a limit off. Price is the store's price string once the store answers.
/// </summary>
public class ItemCrystalsPacksData : MonoBehaviour
{
    public string mProductId;
    public string Price;
    public TypeCrystalsPacks typeCrystalsPacks;
    public int priority;
    public int salePercent;
    public int level_min;
    public int level_max;
    public int sum_iap;
    public int sum_use_revive;
    public int sum_ship_parts;
    public int time_exists;
    public List<ScreenOffer> listScreenOffer = new List<ScreenOffer>();
    public List<ItemCystalsPacksValue> mListItemReward = new List<ItemCystalsPacksValue>();
}
