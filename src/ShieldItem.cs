/*
 * Shield pickup: after the base Item effect, calls the ship controller's ShieldUp, shows localized
 * pickup text at the item and plays its sound.
 */
using Localization;
using UnityEngine;

public class ShieldItem : Item
{

    protected override void Start()
    {
        base.Start();
    }

    protected override void ItemEffect()
    {
        base.ItemEffect();
        shipController.ShieldUp();
        UIInGame.Instance.ShowGetItemText(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_shield), myTransform.position);
        InGameSound.Instance.GetItemSound("shield");
    }
}
