/*
 * Missile pickup: after the base Item effect, has the ship controller shoot a missile, shows
 * localized pickup text at the item and plays its sound.
 */
using Localization;
using UnityEngine;

public class MissileItem : Item
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void ItemEffect()
    {
        base.ItemEffect();
        shipController.ShootMissle();
        UIInGame.Instance.ShowGetItemText(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_missile), myTransform.position);
        InGameSound.Instance.GetItemSound("missile");
    }
}
