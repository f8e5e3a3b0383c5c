/*
 * Ties one booster type to the saved stock in GameData.dataKeeper and to the armed set in
 * UIPlayerInfor. SetSelected records the choice through SetActiveBoost and swaps the slot and item
 * sprites. GetBoosterCount and AddBooster pick the dataKeeper counter by type, and any type other
 * than SHIELD or OVERLOAD uses the gun counter. Purchases go through PopupConfirmBought and spend
 * gold through UIPlayerInfor.AddGold.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A booster slot of the level popup. A tap arms the booster for the next level while the player
/// holds one, a second tap disarms it; with none held it opens the purchase, whose buy adds one and
/// arms it. PopupLevelConfirm consumes the armed ones on Play. Boosters granted by the defeat popup
/// (listBoosterPreActived) start armed.
/// </summary>
public class ItemBooster : MonoBehaviour
{
    [SerializeField]
    private BOOSTER_TYPE type;
    [SerializeField]
    private Image img_slot;
    [SerializeField]
    private Image img_item;

    private bool isSelected;

    void OnEnable()
    {
        // Each time the slot is shown, it restarts from the pre-armed list, so an earlier choice
        // not in that list is unarmed again through SetActiveBoost.
        SetSelected(UIPlayerInfor.Instance.listBoosterPreActived.Contains(type));
    }

    public void SelectItem()
    {
        // Disarming never needs stock, so only an unarmed slot with zero or fewer held opens the
        // purchase.
        if (!isSelected && GetBoosterCount() <= 0)
        {
            ShowConfirmBought();
            return;
        }
        SetSelected(!isSelected);
    }

    private void ShowConfirmBought()
    {
        BoosterConfig config = UIConfig.Instance.GetBoostConfig().GetListBooster().Find(b => b.type == type);
        PopupConfirmBought popup = LayerManager.CreateLayer<PopupConfirmBought>();
        popup.Show(LAYER_TYPE.POPUP);
        popup.ShowContent(config.name, config.price, config.spSlotFill, config.spFill);
        popup.SetCallBackBuyItem(() =>
        {
            // Gold is checked only when buy is tapped, not when the popup opens, so a player short
            // of gold still sees the offer and then the not-enough-gold popup.
            if (GameData.Instance.dataKeeper.Gold >= config.price)
            {
                UIPlayerInfor.Instance.AddGold(-config.price);
                // The stock is added before arming, so the booster is held by the time
                // PopupLevelConfirm consumes it.
                AddBooster();
                SetSelected(true);
            }
            else
            {
                PopupNotEnought popupNotEnough = LayerManager.CreateLayer<PopupNotEnought>();
                popupNotEnough.Show(LAYER_TYPE.POPUP);
                popupNotEnough.SetTextContent("txt_tooltip_not_enought_gold");
                popupNotEnough.SetTextCenterButton("btn_ok");
                popupNotEnough.SetActionCenterButton(() => { });
            }
        });
    }

    private void AddBooster()
    {
        switch (type)
        {
            case BOOSTER_TYPE.SHIELD:
                GameData.Instance.dataKeeper.AddBoosterShield();
                break;
            case BOOSTER_TYPE.OVERLOAD:
                GameData.Instance.dataKeeper.AddBoosterOverload();
                break;
            default:
                GameData.Instance.dataKeeper.AddBoosterGun();
                break;
        }
    }

    private void SetSelected(bool selected)
    {
        isSelected = selected;
        UIPlayerInfor.Instance.SetActiveBoost(type, isSelected);
        BoosterConfig config = UIConfig.Instance.GetBoostConfig().GetListBooster().Find(b => b.type == type);
        if (config != null)
        {
            img_slot.sprite = isSelected ? config.spSlotFill : config.spSlotEmtry;
            img_item.sprite = isSelected ? config.spFill : config.spEmtry;
        }
    }

    private int GetBoosterCount()
    {
        switch (type)
        {
            case BOOSTER_TYPE.SHIELD:
                return GameData.Instance.dataKeeper.BoosterShieldCount;
            case BOOSTER_TYPE.OVERLOAD:
                return GameData.Instance.dataKeeper.BoosterOverloadCount;
            default:
                return GameData.Instance.dataKeeper.BoosterGunCount;
        }
    }
}
