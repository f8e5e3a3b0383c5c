using UnityEngine;
using UnityEngine.UI;

public class UIGridLayoutGroupFixSpacingByScreenWidth : MonoBehaviour
{
    /*
    (device width)-(witdh cell)xn=(so padding * padding width extend)
    */
    public int width = 720;
    public int height = 1280;

    // Start is called before the first frame update
    void Start()
    {
        GridLayoutGroup gridLayout = transform.GetComponent<GridLayoutGroup>();

        // The leftover width is split into constraintCount+1 gaps. E.g. 720 wide with three 200
        // cells gives (720-600)/4 = 30; the result is negative if the cells exceed the width.
        int paddingfixExtend = (Screen.width * height / Screen.height - (int)gridLayout.cellSize.x * gridLayout.constraintCount) / (gridLayout.constraintCount+1);

        gridLayout.spacing = new Vector2(paddingfixExtend, gridLayout.spacing.y);
    }
}
