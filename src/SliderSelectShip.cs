/*
 * Horizontal ship picker with one item per owned ship, laid out at fixed width steps. Only the
 * first item is moved directly, by touch drag, tween or saved choice. UpdateQueueItem then places
 * every other item at its index times widthItem to the right of the first, so the whole row
 * follows. On touch release AutoSelectShip snaps the row to the nearest item and stores that ship
 * as current, and UpdateUI appends items for newly owned ships.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SliderSelectShip : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    [SerializeField] private GameObject prefabItemSlider;
    private List<GameObject> listItemSlider;
    private float basePosXFirstItem;
    private float posXTouchDown;
    private float widthItem;
    private bool isTouch;
    private bool isContentLoaded;
    private float deltaX;
    // Start is called before the first frame update
    void Start()
    {
        // New ships owned while this picker exists arrive through UpdateUI.
        EventDispatcher.Instance.RegisterListener(EventID.UpdateUI, UpdateUI);
        listItemSlider = new List<GameObject>();
        // Spacing between items equals the prefab's RectTransform width.
        widthItem = prefabItemSlider.GetComponent<RectTransform>().sizeDelta.x;
        for (int i = 0; i < UIPlayerInfor.Instance.GetListOwnedShip().Count; i++)
        {
            ShipInfo sf = UIPlayerInfor.Instance.GetListOwnedShip()[i];
            GameObject itemSlider = GameObject.Instantiate(prefabItemSlider, transform);
            itemSlider.transform.localPosition = new Vector3(i * widthItem, 0, 0);
            itemSlider.GetComponent<ItemSelectShip>().SetContent(sf.shipId);
            listItemSlider.Add(itemSlider);
        }
        isContentLoaded = true;
        // Scrolls to the saved choice, then snaps to that item and stores the same ship.
        UpdateCurSelectShip();
        AutoSelectShip();
    }

    private void OnEnable()
    {
        // Skips the first enable, which runs before Start has built the list.
        if (isContentLoaded)
        {
            UpdateCurSelectShip();
        }
    }

    private void UpdateUI(object obj)
    {
        for (int i = 0; i < UIPlayerInfor.Instance.GetListOwnedShip().Count; i++)
        {
            ShipInfo sf = UIPlayerInfor.Instance.GetListOwnedShip()[i];
            bool isFound = false;
            for (int j = 0; j < listItemSlider.Count; j++)
            {
                int idShip = listItemSlider[j].GetComponent<ItemSelectShip>().idShip;
                if (sf.shipId == idShip)
                {
                    isFound = true;
                }
            }
            if (!isFound)
            {
                GameObject itemSlider = GameObject.Instantiate(prefabItemSlider, transform);
                // Placement starts from the first item's current x, and UpdateQueueItem then
                // realigns the new item by its list index.
                float firstItemX = listItemSlider[0].transform.localPosition.x;
                itemSlider.transform.localPosition = new Vector3(firstItemX + i * widthItem, 0, 0);
                itemSlider.GetComponent<ItemSelectShip>().SetContent(sf.shipId);
                listItemSlider.Add(itemSlider);
            }
        }
    }

    private void UpdateCurSelectShip()
    {
        int curShipId = UIPlayerInfor.Instance.CurrentChosenShip.shipId;
        for (int j = 0; j < listItemSlider.Count; j++)
        {
            ItemSelectShip item = listItemSlider[j].GetComponent<ItemSelectShip>();
            if (item.idShip == curShipId)
            {
                // Moving the first item to -widthItem*j puts item j at x 0, the selected slot; for
                // example, j 2 with width 300 gives -600.
                listItemSlider[0].transform.localPosition = new Vector3(-widthItem * j, 0, 0);
            }
        }
    }
    void Update()
    {
        // Realigned both before and after touch handling so the row never lags the first item
        // within a frame.
        UpdateQueueItem();
        if (isTouch && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // Each drag starts with no recorded movement.
                deltaX = 0;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                MoveItemWithTouch();
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                posXTouchDown = 0;
                AutoSelectShip();
                isTouch = false;
                UpdateQueueItem();
                // deltaX holds only the x movement of the last moved frame, so a swipe counts for
                // analytics only if it was still moving more than 1.2 pixels when released.
                if (Mathf.Abs(deltaX) > 1.2f)
                {
                    AnalyticDataCollector.Instance.HomeSwipe();
                }
            }
        }
        UpdateQueueItem();
    }

    private void AutoSelectShip()
    {
        GameObject first = listItemSlider[0];
        Vector3 localPos = first.transform.localPosition;
        // Dragged right past the first item: snap back to it and select it.
        if (localPos.x > 0)
        {
            first.transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f);
            UIPlayerInfor.Instance.SetCurrentShip(first.GetComponent<ItemSelectShip>().idShip);
        }
        else
        {
            // With x -420 and width 300, -1.4 rounds to -1, so the row snaps to -300 and item 1 is
            // selected.
            float snapIndex = Mathf.Round(localPos.x / widthItem);
            first.transform.DOLocalMove(new Vector3(snapIndex * widthItem, 0, 0), 0.5f);
            int shipId = listItemSlider[(int)Mathf.Abs(snapIndex)].GetComponent<ItemSelectShip>().idShip;
            UIPlayerInfor.Instance.SetCurrentShip(shipId);
        }
    }

    private void MoveItemWithMouse()
    {
        if (posXTouchDown == 0)
        {
            posXTouchDown = Input.mousePosition.x;
        }
        deltaX = Input.mousePosition.x - posXTouchDown;
        posXTouchDown = Input.mousePosition.x;
    }

    private void MoveItemWithTouch()
    {       
        // Touch deltaPosition is in screen pixels and is added unscaled to local x.
        deltaX = Input.GetTouch(0).deltaPosition.x;
        listItemSlider[0].transform.localPosition += new Vector3(deltaX, 0, 0);
    }

    private void UpdateQueueItem()
    {
        for(int i = 0; i < listItemSlider.Count; i++)
        {
            if (i != 0)
            {
                listItemSlider[i].transform.localPosition = new Vector3(listItemSlider[0].transform.localPosition.x + widthItem * i,
                    listItemSlider[0].transform.localPosition.y, listItemSlider[0].transform.localPosition.z);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only pointer down arms touch handling; release is detected from the touch phase in
        // Update, which clears the flag.
        isTouch = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }
}
