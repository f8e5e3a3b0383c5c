using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the ship and pulls in dropped items within magnetRange, or every item when
/// useMaxRange is set. A pulled item stays pulled until it is collected or removed.
/// </summary>
public class Magnet : MonoBehaviour
{
    [HideInInspector]
    public float magnetRange = 1.2f;
    [HideInInspector]
    public bool useMaxRange;
    [SerializeField]
    private float pullSpeed = 10f;

    private Transform myTransform;
    private List<Item> attractedItems = new List<Item>();

    private void Awake()
    {
        myTransform = transform;
    }

    private void FixedUpdate()
    {
        CheckItem();
        for (int i = attractedItems.Count - 1; i >= 0; i--)
        {
            Transform item = attractedItems[i].myTransform;
            item.position = Vector2.MoveTowards(item.position, myTransform.position, pullSpeed * Time.fixedDeltaTime);
        }
    }

    /// <summary>
    /// Starts pulling every dropped item that is in range and not pulled yet.
    /// </summary>
    public void CheckItem()
    {
        List<Item> items = GameController.Instance.items;
        for (int i = 0; i < items.Count; i++)
        {
            Item item = items[i];
            if (!item.attracted && (useMaxRange || Vector2.Distance(item.myTransform.position, myTransform.position) <= magnetRange))
            {
                item.attracted = true;
                attractedItems.Add(item);
            }
        }
    }

    public void RemoveItem(Item item)
    {
        attractedItems.Remove(item);
    }
}
