using UnityEngine;

/// <summary>
/// One reward entry: the item, how many, its rarity and the background sprite of its slot.
/// </summary>
[System.Serializable]
public class UIReward
{
    public ITEM_NAME itemReward;
    public float sumReward;
    public ITEM_TYPE itemType;
    public Sprite BGReward;

    public UIReward(ITEM_NAME itemReward, float sumReward)
    {
        this.itemReward = itemReward;
        this.sumReward = sumReward;
    }
}
