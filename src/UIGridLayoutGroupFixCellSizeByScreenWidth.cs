using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Widens cells to the screen width measured at the reference height.
/// </summary>
public class UIGridLayoutGroupFixCellSizeByScreenWidth : MonoBehaviour
{
    /*Tu tinh paddingfix*(width of screen) de do fix cell(x) voi grid(3)
    thuoc tinh cell.x*grid(3)+paddingfix*(width of screen)+(paddingfix+1)*(width of screen)
    = (Device Reference Resolution.width fix)
    */
    public int width = 720;
    public int height = 1280;
    public int numberGrid = 3;
    public int widthGrid = 190;

    // Start is called before the first frame update
    void Start()
    {
        GridLayoutGroup gridLayout = transform.GetComponent<GridLayoutGroup>();

        // E.g. a 1080x1920 screen with height 1280 gives width 720. Padding is (720-570)/4 = 37
        // and the cell is 720-74 = 646. Multiplying before dividing keeps integer precision.
        int paddingfixExtend = (Screen.width*height / Screen.height - widthGrid * numberGrid) / (numberGrid+1);
        int widthGridSplitExtend = Screen.width * height / Screen.height - 2 * paddingfixExtend;

        gridLayout.cellSize = new Vector2(widthGridSplitExtend, gridLayout.cellSize.y);
    }
}
