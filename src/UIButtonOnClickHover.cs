using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Calls back with its id when released over the button, as the level map's buttons need.
/// </summary>
public class UIButtonOnClickHover : MonoBehaviour, IPointerUpHandler
{
    private UnityAction<int> actButtonUp;
    private int id;

    public void SetButtonUpCallBack(UnityAction<int> act, int id)
    {
        actButtonUp = act;
        this.id = id;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (actButtonUp != null)
        {
            actButtonUp(id);
        }
    }
}
