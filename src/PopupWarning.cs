/*
 * Shows a warning object each time it becomes active, and hides it again 5.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupWarning : MonoBehaviour
{
    private float timeShow = 5.5f;
    public void Show()
    {
        gameObject.SetActive(true);
        StartCoroutine(HidePopup());
    }

    /// <summary>
    /// Show runs here, so enabling the object from anywhere starts the hide timer.
    /// </summary>
    private void OnEnable()
    {
        Show();
    }

    IEnumerator HidePopup()
    {
        yield return new WaitForSeconds(timeShow);
        gameObject.SetActive(false);
    }
}
