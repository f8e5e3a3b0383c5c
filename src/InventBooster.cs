/*
 * Stores booster settings as a ScriptableObject asset: each BoosterConfig pairs a booster type
 * with a name, a price and slot sprites.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BoosterConfig
{
    public BOOSTER_TYPE type;
    public string name;
    public float price;
    public Sprite spSlotFill;
    public Sprite spSlotEmtry;
    public Sprite spEmtry;
    public Sprite spFill;
}

public class InventBooster : ScriptableObject
{
    public List<BoosterConfig> listBooster;
}
