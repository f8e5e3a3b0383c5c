/*
 * Drives two tutorial prompts from events. On ShipInPosition it fades in a pointer beside the
 * player ship and lets the ship move, and the next mouse press fades it out and starts the level.
 * On EnemyInFormation it fades in the kill-all panel, and the next press fades it out. It then
 * revives the ship, makes it shoot, starts formation phase two and the wave timer, and clears the
 * tutorial flag both in memory and in PlayerPrefs. Fades use unscaled time, so they still run
 * while timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    [SerializeField]
    private GameObject pointerPanel;

    [SerializeField]
    private GameObject pointer;

    [SerializeField]
    private CanvasGroup killAllEnemy;

    [SerializeField]
    private CanvasGroup pointerCanvas;

    private bool showPointer;

    private bool showKillEnemy;

    /// <summary>
    /// These lambdas are kept in fields so OnDisable can remove the same delegate instances that
    /// Start registered.
    /// </summary>
    System.Action<object> shipInPosition;
    System.Action<object> enemyInFormation;

    // Start is called before the first frame update
    void Start()
    {
        shipInPosition = (e) =>
        {
            OnShipInPosition();
        };
        this.RegisterListener(EventID.ShipInPosition, shipInPosition);

        enemyInFormation = (e) =>
        {
            OnEnemyInFormation();
        };
        this.RegisterListener(EventID.EnemyInFormation, enemyInFormation);
    }

    private void OnDisable()
    {
        this.RemoveListener(EventID.ShipInPosition, shipInPosition);
        this.RemoveListener(EventID.EnemyInFormation, enemyInFormation);
    }

    // Update is called once per frame
    void Update()
    {
        // One press can hide both prompts if both are showing. Each flag is cleared before its
        // coroutine starts, so clicks during the fade-out do not start it again.
        if (Input.GetMouseButtonDown(0))
        {
            if (showPointer)
            {
                showPointer = false;
                StartCoroutine(HidePointer());
            }

            if (showKillEnemy)
            {
                showKillEnemy = false;
                StartCoroutine(HideKillEnemyPanel());
            }
        }
    }

    void OnShipInPosition()
    {
        StartCoroutine(ShowPointer());
    }

    IEnumerator ShowPointer()
    {
        pointerPanel.SetActive(true);

        Vector2 shipPosition = GameController.Instance.PlayerShip.myTransform.position;
        // The pointer is offset right and down from the ship, so a ship at (0, 0) puts the pointer
        // at (0.8, -0.4).
        shipPosition.x += 0.8f;
        shipPosition.y -= 0.4f;
        pointer.transform.position = shipPosition;

        pointerCanvas.alpha = 0;
        // Alpha rises by one per unscaled second, so the fade takes about a second before it snaps
        // to 1.
        do
        {
            pointerCanvas.alpha += Time.unscaledDeltaTime;
            yield return null;
        } while (pointerCanvas.alpha < 0.95f);

        pointerCanvas.alpha = 1;
        // Clicks only hide the pointer once this is set, which happens after the fade-in finishes.
        showPointer = true;
        GameController.Instance.PlayerShip.moveAble = true;
    }

    IEnumerator HidePointer()
    {
        do
        {
            // Fading out at double the rate takes about half a second.
            pointerCanvas.alpha -= 2 * Time.unscaledDeltaTime;
            yield return null;
        } while (pointerCanvas.alpha > 0.05f);

        pointerCanvas.alpha = 0;
        pointerPanel.SetActive(false);

        GameController.Instance.StartLevel();
    }

    void OnEnemyInFormation()
    {
        StartCoroutine(ShowKillEnemyPanel());
    }

    IEnumerator ShowKillEnemyPanel()
    {
        killAllEnemy.gameObject.SetActive(true);

        killAllEnemy.alpha = 0;
        do
        {
            killAllEnemy.alpha += Time.unscaledDeltaTime;
            yield return null;
        } while (killAllEnemy.alpha < 0.95f);

        killAllEnemy.alpha = 1;
        showKillEnemy = true;
    }

    IEnumerator HideKillEnemyPanel()
    {
        do
        {
            killAllEnemy.alpha -= 2 * Time.unscaledDeltaTime;
            yield return null;
        } while (killAllEnemy.alpha > 0.05f);

        killAllEnemy.alpha = 0;
        killAllEnemy.gameObject.SetActive(false);

        GameController.Instance.PlayerShip.invulnerable = false;
        GameController.Instance.PlayerShip.ShipRevive();
        GameController.Instance.PlayerShip.ShipShoot();
        WaveController.Instance.FormationPhaseTwo();

        GameController.Instance.StartWaveTimer();

        GameController.Instance.showTutorial = false;

        // The zero saved here persists alongside the in-memory showTutorial flag cleared above.
        PlayerPrefs.SetInt("ShowTutorial", 0);
    }
}
