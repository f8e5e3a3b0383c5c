/*
 * Backs a test overlay that pauses time while open. It lets the user preview and pick a background
 * and a camera colour, and show or hide the ship, regular enemies, bosses and the background
 * scroller. The background index is read from the scroller on open and written back with a map
 * reset on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestPanel : MonoBehaviour {
    [SerializeField]
    private Toggle shipToggle;
    [SerializeField]
    private Toggle enemyToggle;
    [SerializeField]
    private Toggle bossToggle;
    [SerializeField]
    private Toggle bgToggle;
    [SerializeField]
    private Color blue, green;
    [SerializeField]
    private Image bgImage;
    [SerializeField]
    private Sprite[] bgList;

    private int currentBgIndex;

    public void ShowTestPanel() {
        // A time scale of 0 freezes time-based movement while the panel is open; closing sets it
        // back to 1.
        Time.timeScale = 0;
        gameObject.SetActive(true);
        currentBgIndex = BgCellScroller.Instance.curIdMap;
        bgImage.sprite = bgList[currentBgIndex];
    }

    public void CloseTestPanel() {
        Time.timeScale = 1;
        gameObject.SetActive(false);
        BgCellScroller.Instance.curIdMap = currentBgIndex;
        BgCellScroller.Instance.ResetMap();
    }

    public void ResetButton() {
        Camera.main.backgroundColor = Color.black;
        // Every toggle is set on and then applied, so everything the panel hid is shown again.
        shipToggle.isOn = true;
        enemyToggle.isOn = true;
        bossToggle.isOn = true;
        bgToggle.isOn = true;
        ToggleShip();
        ToggleEnemy();
        ToggleBoss();
        ToggleBG();
    }

    public void SetCameraColor(string color) {
        // Any string other than blue or green leaves the colour as it is.
        if (color == "blue")
            Camera.main.backgroundColor = blue;
        else if (color == "green")
            Camera.main.backgroundColor = green;
    }

    public void NextBG() {
        // Wraps around: with four backgrounds, Next from 3 goes to 0 and Prev from 0 goes to 3.
        currentBgIndex = currentBgIndex + 1 >= bgList.Length ? 0 : currentBgIndex + 1;
        bgImage.sprite = bgList[currentBgIndex];
    }

    public void PrevBG() {
        currentBgIndex = currentBgIndex - 1 < 0 ? bgList.Length - 1 : currentBgIndex - 1;
        bgImage.sprite = bgList[currentBgIndex];
    }

    public void ToggleShip() {
        GameController.Instance.PlayerShip.CurrentShip.gameObject.SetActive(shipToggle.isOn);
    }

    public void ToggleEnemy() {
        foreach (BaseEnemy enemy in GameController.Instance.enemies)
            if (enemy.enemyType != EnemyType.Boss) enemy.gameObject.SetActive(enemyToggle.isOn);
    }

    public void ToggleBoss() {
        foreach (BaseEnemy enemy in GameController.Instance.enemies)
            if (enemy.enemyType == EnemyType.Boss) enemy.gameObject.SetActive(bossToggle.isOn);
    }

    public void ToggleBG() {
        BgCellScroller.Instance.gameObject.SetActive(bgToggle.isOn);
    }
}
