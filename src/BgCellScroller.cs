using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game background: cells stacked upwards scroll down at speedScroll and wrap to the top.
/// curIdMap picks the map sprite; a new map scrolls in cell by cell as the cells wrap.
/// </summary>
public class BgCellScroller : MonoBehaviour
{
    private static BgCellScroller instance;

    public float speedScroll = 1f;
    public int curIdMap;

    [SerializeField]
    private List<Sprite> listMap = new List<Sprite>();
    [SerializeField]
    private List<SpriteRenderer> listCell = new List<SpriteRenderer>();
    [SerializeField]
    private float cellHeight = 20f;

    /// <summary>
    /// The scene's scroller, made when the scene has none.
    /// </summary>
    public static BgCellScroller Instance
    {
        get
        {
            if (!instance)
            {
                new GameObject("BgCellScroller").AddComponent<BgCellScroller>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        ResetMap();
    }

    private void Update()
    {
        float step = speedScroll * Time.deltaTime;
        foreach (SpriteRenderer cell in listCell)
        {
            Vector3 pos = cell.transform.localPosition;
            pos.y -= step;
            if (pos.y <= -cellHeight)
            {
                pos.y += cellHeight * listCell.Count;
                SetSpriteMap(cell);
            }
            cell.transform.localPosition = pos;
        }
    }

    private void SetSpriteMap(SpriteRenderer cell)
    {
        if (curIdMap < listMap.Count)
        {
            cell.sprite = listMap[curIdMap];
        }
    }

    /// <summary>
    /// Puts every cell back in place with the sprite of curIdMap.
    /// </summary>
    public void ResetMap()
    {
        for (int i = 0; i < listCell.Count; i++)
        {
            listCell[i].transform.localPosition = new Vector3(0f, i * cellHeight, 0f);
            SetSpriteMap(listCell[i]);
        }
    }

    /// <summary>
    /// Moves on to the next map, wrapping after the last.
    /// </summary>
    public void EndlessNextMap()
    {
        curIdMap = listMap.Count > 0 ? (curIdMap + 1) % listMap.Count : 0;
    }
}
