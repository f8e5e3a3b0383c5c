using UnityEngine;

/// <summary>
/// A reward cell of the level popup. PopupLevelConfirm sets the status to true for a reward the
/// level no longer gives this time, which shows the cell's tooltip marker.
/// </summary>
public class ItemReward : MonoBehaviour
{
    [SerializeField]
    private GameObject g_ToolTip;

    public void SetStatus(bool isActive)
    {
        g_ToolTip.SetActive(isActive);
    }
}
