/*
 * Overload pickup: after the base Item effect, calls the ship controller's OverLoad, shows
 * localized pickup text at the item and plays its sound.
 */
using Localization;
using UnityEngine;

public class OverLoadItem : Item
{

    protected override void Start()
    {
        base.Start();
    }

    protected override void ItemEffect()
    {
        base.ItemEffect();
        shipController.OverLoad();
        UIInGame.Instance.ShowGetItemText(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_overload), myTransform.position);
        InGameSound.Instance.GetItemSound("overload");
    }
}
