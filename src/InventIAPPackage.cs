/*
 * Stores in-app purchase product settings as an asset: each ProductConfig holds a Unity IAP
 * ProductType, price, reward list and per-day reward, and defaults to available.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[System.Serializable]
public class ProductConfig
{
    public string nameProduct;
    public ProductType type;
	public float price;
	public List<UIReward> listReward;

    public ITEM_NAME rewardPerDay;
    public float sumRewardPerDay;
    public int sumDayExceed;
    public string priceString;
    public bool availableToPurchase = true;
}

[System.Serializable]
public class InventoryIAP : ScriptableObject
{
    public List<ProductConfig> listIAP;
}
