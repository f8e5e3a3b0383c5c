using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A ship of the ship picker on the level map: its sprite and name, with the selected sprite while
/// chosen.
/// </summary>
public class ItemSelectShipInMap : MonoBehaviour
{
    [SerializeField] private Image imgShip;
    [SerializeField] private Text nameShip;
    [HideInInspector]
    public int idShip;

    public void SetContent(int idShip)
    {
        this.idShip = idShip;
        nameShip.text = UIConfig.Instance.GetUpgradeConfig().GetShipConfig(idShip).nameShip.ToString();
        SetUnSelected();
    }

    public void SetSelected()
    {
        imgShip.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteShipSelected(idShip);
    }

    public void SetUnSelected()
    {
        imgShip.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteDefaultShip(idShip);
    }
}
