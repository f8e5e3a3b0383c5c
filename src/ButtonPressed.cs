using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Ids and tab of a list or navigator button, acting on release: an active button calls its up
/// event while it is interactable; one marked notActive calls its disable event with its tab.
/// </summary>
public class ButtonPressed : MonoBehaviour, IPointerUpHandler
{
    public int id;
    public int idInListView;
    public bool notActive;
    public TAB_TYPE tabType;

    private UnityAction<Button> actButtonUp;
    private UnityAction<TAB_TYPE> actButtonDisable;

    public void SetEventButtonUp(UnityAction<Button> act)
    {
        actButtonUp = act;
    }

    public void SetEventButtonDisable(UnityAction<TAB_TYPE> act)
    {
        actButtonDisable = act;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (notActive)
        {
            if (actButtonDisable != null)
            {
                actButtonDisable(tabType);
            }
            return;
        }
        Button button = GetComponent<Button>();
        if (actButtonUp != null && button.interactable)
        {
            actButtonUp(button);
        }
    }
}
