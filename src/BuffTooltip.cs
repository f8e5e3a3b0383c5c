using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Calls its delegates with its id when pressed (down) and released (up), even on a button that is
/// not interactable; screens use it to show and hide a tooltip.
/// </summary>
public class BuffTooltip : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public int id;

    private UnityAction<int> actDown;
    private UnityAction<int> actUp;

    public void SetDelegateEvent(UnityAction<int> down, UnityAction<int> up = null)
    {
        actDown = down;
        actUp = up;
    }

    public void SetDelegateEvent(UnityAction<int> down, UnityAction<int> up, int id)
    {
        this.id = id;
        SetDelegateEvent(down, up);
    }

    public void RemoveDelegate()
    {
        actDown = null;
        actUp = null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (actDown != null)
        {
            actDown(id);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (actUp != null)
        {
            actUp(id);
        }
    }
}
