using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A text bubble shown at a world position. It hides after a delay, on a tap on itself, on a touch
/// anywhere, or when NOTI_HIDE_TOOL_TIP is posted, as the caller sets it up.
/// </summary>
public class Tooltip : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Text txtContent;
    [SerializeField]
    private RectTransform rectContent;

    private TOOLTIP_TYPE toolTipType = TOOLTIP_TYPE.NORMAL;
    private bool hideSelf;
    private bool hideTouchOut;
    private Coroutine corDelayHide;
    private int frameShow;

    public Text TextContent
    {
        get
        {
            return txtContent;
        }
    }

    private void OnEnable()
    {
        frameShow = Time.frameCount;
        EventDispatcher.Instance.RegisterListener(EventID.NOTI_HIDE_TOOL_TIP, OnHideToolTip);
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener(EventID.NOTI_HIDE_TOOL_TIP, OnHideToolTip);
        hideSelf = false;
        hideTouchOut = false;
        corDelayHide = null;
    }

    private void OnHideToolTip(object obj)
    {
        Hide();
    }

    private void Update()
    {
        // The touch that opened the tooltip does not close it.
        if (hideTouchOut && Input.GetMouseButtonDown(0) && Time.frameCount != frameShow)
        {
            Hide();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (hideSelf)
        {
            Hide();
        }
    }

    public void Show(Vector3 position)
    {
        transform.position = position;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    public void SetContent(string content)
    {
        txtContent.text = content;
    }

    public void SetContentSize(Vector2 size)
    {
        rectContent.sizeDelta = size;
    }

    public void SetToolTipType(TOOLTIP_TYPE type)
    {
        toolTipType = type;
    }

    /// <summary>
    /// Draws the tooltip above its siblings.
    /// </summary>
    public void SetHightest()
    {
        transform.SetAsLastSibling();
    }

    public void SetHideSelf()
    {
        hideSelf = true;
    }

    public void SetHideTouchOut()
    {
        hideTouchOut = true;
    }

    /// <summary>
    /// Hides after delay seconds; a new call restarts the wait.
    /// </summary>
    public void SetDelayHide(float delay = 1f)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (corDelayHide != null)
        {
            StopCoroutine(corDelayHide);
        }
        corDelayHide = StartCoroutine(DelayHide(delay));
    }

    private IEnumerator DelayHide(float delay)
    {
        yield return new WaitForSeconds(delay);
        corDelayHide = null;
        Hide();
    }
}
