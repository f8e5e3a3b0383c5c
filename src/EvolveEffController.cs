/*
 * Plays a ship evolve or unlock effect popup. ShowPopup activates the object, and OnEnable then
 * plays the matching sound, stops the home soundtrack, locks the screen and hides the continue
 * button. ShowPopup then shows the sprite of the stage before the ship's current evolve.
 * NotiChangeSpriteNextUpgrade swaps in the current stage sprite and NotiEndAnimation allows
 * closing. After that, Escape, a UI touch or Close hides the popup, unlocks the screen and
 * restarts the home soundtrack.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class EvolveEffController : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer sprShipUpgrade;

    [SerializeField]
    private GameObject objBtnConti;

    private GameObject objUI;

    int idShip;
    int curEvolve;

    bool canClose = false;

    /// <summary>
    /// Input is ignored until canClose is set. A touch counts only when its ray hits a 2D collider
    /// on the "UI" layer within 100 units.
    /// </summary>
    private void Update()
    {
        if(canClose)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                gameObject.SetActive(false);
                TutorialUnlock.Instance.LockScreen(false);
                OutGameSound.Instance.PlaySoundTrackHome();
            }

            if (Input.touchCount > 0)
            {
               if (Input.GetTouch(0).phase == TouchPhase.Began)
               {
                   // Construct a ray from the current touch coordinates
                   Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
                   RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 100f, LayerMask.GetMask("UI"));
                   if (hit)
                   {
                       TutorialUnlock.Instance.LockScreen(false);
                       gameObject.SetActive(false);
                       OutGameSound.Instance.PlaySoundTrackHome();
                   }
               }
            }
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        TutorialUnlock.Instance.LockScreen(false);
        OutGameSound.Instance.PlaySoundTrackHome();       
    }

    private void OnEnable()
    {
        if(objUI == null)
        {
            objUI = GameObject.Find("UICanvas");
        }

        if(gameObject.name.Contains("Unlock"))
        {
            OutGameSound.Instance.PlayUnlockSound();
        }
        else
        {
            OutGameSound.Instance.PlayEvolveSound();
        }

        canClose = false;
        objBtnConti.SetActive(false);

        OutGameSound.Instance.StopSoundTrackHome();
        TutorialUnlock.Instance.LockScreen(true);
    }

    public void NotiEndAnimation()
    {
        canClose = true;
        objBtnConti.SetActive(true);
    }

    public void NotiChangeSpriteNextUpgrade()
    {
        sprShipUpgrade.gameObject.SetActive(true);
        sprShipUpgrade.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteEvoleShip(idShip, curEvolve);
    }

    public void ShowPopup(int idShip)
    {
        // curEvolve is read after SetActive, so OnEnable has already run. With evolve 2, the stage
        // 1 sprite shows now and stage 2 shows after NotiChangeSpriteNextUpgrade; evolve 0 hides
        // the sprite until that call. idShip is stored last, so the swap has to come after this
        // returns.
        gameObject.SetActive(true);
        curEvolve = GameData.Instance.dataKeeper.GetShipEvolve(idShip);
        if (curEvolve <= 0)
        {
            sprShipUpgrade.gameObject.SetActive(false);
        }
        else
        {
            sprShipUpgrade.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteEvoleShip(idShip, curEvolve - 1);
        }

        this.idShip = idShip;
    }
}
