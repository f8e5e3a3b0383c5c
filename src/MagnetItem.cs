/*
 * Magnet pickup: after the base Item effect, calls the ship controller's magnet upgrade, shows
 * localized pickup text at the item and plays its sound.
 */
using Localization;
using UnityEngine;

public class MagnetItem : Item
{

    protected override void Start()
    { 
        base.Start();
    }

    protected override void ItemEffect()
    {
        base.ItemEffect();
        shipController.MagnetUpgrade();
        UIInGame.Instance.ShowGetItemText(LocalizationManager.Instance.GetLocalizedValue (LocalizationKey.txt_magnet), myTransform.position);
        InGameSound.Instance.GetItemSound("magnet");
    }
}
