/*
 * Gives read access to the in-app product list held by an InventoryIAP, with lookups by position
 * or by product name. Callers get the inventory's own list, so changes made through it show in
 * every later lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class IAPConfig
{
    InventoryIAP _inventIAP;
    public IAPConfig(InventoryIAP inventIAP)
    {
        _inventIAP = inventIAP;
    }

    public List<ProductConfig> GetListProduct()
    {
        return _inventIAP.listIAP;
    }

    /// <summary>
    /// An id at or past the end of the list gives an empty string.
    /// </summary>
    public string GetKeyProduct(int id)
    {
        string nameProduct = string.Empty;
        if (id < _inventIAP.listIAP.Count)
        {
            nameProduct = _inventIAP.listIAP[id].nameProduct;
        }

        return nameProduct;
    }

    /// <summary>
    /// With no match, a new empty list is returned. With several matches the last one wins;
    /// GetProductConfig works the same way but returns null when nothing matches.
    /// </summary>
    public List<UIReward> GetListRewardItem(string nameProduct)
    {
        List<UIReward> ltRw = new List<UIReward>();

        foreach (ProductConfig product in _inventIAP.listIAP)
        {
            if (product.nameProduct.Equals(nameProduct))
            {
                ltRw = product.listReward;
            }
        }

        return ltRw;
    }

    public ProductConfig GetProductConfig(string nameProduct)
    {
        ProductConfig pc = null;
        foreach (ProductConfig product in _inventIAP.listIAP)
        {
            if (product.nameProduct.Equals(nameProduct))
            {
                pc = product;
            }
        }

        return pc;
    }
}
