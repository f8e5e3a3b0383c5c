/*
 * Stores buff items in a ScriptableObject asset, each with an item name, display texts and a
 * leftHour value that defaults to 24.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BuffItem
{
    public ITEM_NAME itemName;
    public string name;
    public string desc;
    public float leftHour = 24f;
}

[System.Serializable]
public class InventBuff : ScriptableObject
{
    public List<BuffItem> listBuffItem;
}

public class MakeListBuff
{
}
