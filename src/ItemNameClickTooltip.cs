using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tap on an item icon shows the item's localized tooltip above it.
/// </summary>
public class ItemNameClickTooltip : MonoBehaviour, IPointerClickHandler
{
    public ITEM_NAME itemName;

    [SerializeField]
    private Tooltip tooltip;

    public void OnPointerClick(PointerEventData eventData)
    {
        Vector3 pos = transform.position;
        tooltip.Show(new Vector3(pos.x, pos.y + 1f, 0));
        tooltip.SetContent(UILocalization.Instance.GetLocalizedValue(Static.GetTooltipTextby(itemName), tooltip.TextContent));
        tooltip.SetHideSelf();
        tooltip.SetHideTouchOut();
        tooltip.SetDelayHide(1.5f);
    }
}
