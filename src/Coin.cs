using UnityEngine;

/// <summary>
/// Gold dropped by an enemy; collecting it adds coinValue to the level's gold.
/// </summary>
public class Coin : Item
{
    [HideInInspector]
    public int coinValue;

    protected override void ItemEffect()
    {
        GameController.Instance.collectedGold += coinValue;
        QuestDataCollection.Instance.PickGold();
        base.ItemEffect();
    }
}
