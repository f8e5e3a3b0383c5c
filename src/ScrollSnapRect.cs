using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A horizontal list that snaps to one page at a time: the pages are the children of content. A
/// swipe moves one page and reports the new page through CallBackSwipe.
/// </summary>
public class ScrollSnapRect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private float decelerationRate = 10f;
    /// <summary>
    /// Screen distance a drag has to cover to count as a swipe.
    /// </summary>
    [SerializeField]
    private float swipeDistance = 50f;

    public UnityAction<int> CallBackSwipe;

    private float[] pagePositions = new float[0];
    private int currentPage;
    private bool lerp;
    private float lerpTo;
    private float pressPositionX;

    /// <summary>
    /// Reads the pages from content's children and shows the first one.
    /// </summary>
    public void SetContent()
    {
        pagePositions = new float[content.childCount];
        for (int i = 0; i < content.childCount; i++)
        {
            pagePositions[i] = -content.GetChild(i).localPosition.x;
        }
        currentPage = 0;
        lerp = false;
        if (pagePositions.Length > 0)
        {
            content.anchoredPosition = new Vector2(pagePositions[0], content.anchoredPosition.y);
        }
    }

    public void LerpToPage(int page)
    {
        currentPage = Mathf.Clamp(page, 0, pagePositions.Length - 1);
        lerpTo = pagePositions[currentPage];
        lerp = true;
    }

    private void Update()
    {
        if (!lerp)
        {
            return;
        }
        Vector2 pos = content.anchoredPosition;
        pos.x = Mathf.Lerp(pos.x, lerpTo, decelerationRate * Time.unscaledDeltaTime);
        if (Mathf.Abs(pos.x - lerpTo) < 0.25f)
        {
            pos.x = lerpTo;
            lerp = false;
        }
        content.anchoredPosition = pos;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressPositionX = Input.mousePosition.x;
        lerp = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        float distance = Input.mousePosition.x - pressPositionX;
        if (Mathf.Abs(distance) < swipeDistance)
        {
            LerpToPage(currentPage);
            return;
        }
        // Dragging left brings the next page in.
        LerpToPage(currentPage + (distance < 0 ? 1 : -1));
        if (CallBackSwipe != null)
        {
            CallBackSwipe(currentPage);
        }
    }
}
