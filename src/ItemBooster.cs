using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A booster slot of the level popup. A tap arms the booster for the next level while the player
/// holds one, a second tap disarms it; PopupLevelConfirm consumes the armed ones on Play. Boosters
/// granted by the defeat popup (listBoosterPreActived) start armed.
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
        SetSelected(UIPlayerInfor.Instance.listBoosterPreActived.Contains(type));
    }

    public void SelectItem()
    {
        if (!isSelected && GetBoosterCount() <= 0)
        {
            return;
        }
        SetSelected(!isSelected);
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
