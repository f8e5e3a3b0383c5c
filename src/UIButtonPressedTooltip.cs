using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Calls back with its object and id when pressed, so a list item can show its tooltip.
/// </summary>
public class UIButtonPressedTooltip : MonoBehaviour, IPointerDownHandler
{
    private UnityAction<GameObject, int> actPressed;
    private int id;

    public void SetButtonPressedCallBack(UnityAction<GameObject, int> act, int id)
    {
        actPressed = act;
        this.id = id;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (actPressed != null)
        {
            actPressed(gameObject, id);
        }
    }
}
