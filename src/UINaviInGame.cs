/*
 * Runs the in-game HUD and its popups for one play session. Awake caches the chosen ship, mode and
 * level, and Start hides every popup and resets the counters. Escape presses and app focus changes
 * are routed to whichever popup is open, and pausing is done through Time.timeScale. A death goes
 * through a two second delay into either the revive countdown or a lose popup, and an offer button
 * is shown only when an offer exists. The class also counts kills for a percentage and fills
 * power-up bar slots using a shared effect animation, and other scripts reach it through the
 * static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class UINaviInGame : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points to the most recently awakened HUD; popups and game logic
    /// call back into the HUD through it.
    /// </summary>
    public static UINaviInGame instance;

    [SerializeField]
    Sprite spPowerActive;
    [SerializeField]
    Sprite spPowerInActive;

    [SerializeField]
    Button btn_menu;

    [SerializeField]
    GameObject popupMenu;             //chua Popup Menu In Game
    [SerializeField]
    GameObject popupWarning;         //chua Popup Warning Boss
    [SerializeField]
    GameObject bar_power;
    [SerializeField]
    PopupDefeat popupLose;
    [SerializeField]
    PopupVictory popupVictory;
    [SerializeField]
    GameObject popupDieCountDown;       //chua popup khi player chet (kiem tien hoi sinh)
    [SerializeField]
    GameObject popupQuestInGame;
    [SerializeField]
    PopupGameOverEndless popupGameOverEndless;
    [SerializeField]
    public PopupEndTestShip popupEndTestShip;

    [SerializeField]
    TutorialUnlock tutUnlock;

    /// <summary>
    /// While true, focus changes neither freeze time nor open the menu; ReviveAdsC clears it half a
    /// second after ReviveAds is called.
    /// </summary>
    public bool watchingAds;
    int numEnemyKilled;
    int sumEnemyInGame;     //so luong enemy
    /// <summary>
    /// Start puts this back to 3 whatever the inspector holds; ShowPopupRevive reads it to choose
    /// between the revive countdown and a lose popup, and nothing in this class lowers it.
    /// </summary>
    public int reviveCount = 3;     //so luong lan duoc hoi sinh

    /// <summary>
    /// Number of filled power-bar slots, which is also the child index NextPowerUpPosition returns
    /// for the next slot to fill.
    /// </summary>
    int numPowerActived;        //number power are actived
    ShipInfo mShip;
    MODE_PLAY mode;

    int curLevel;
    [SerializeField]
    Animation aniUpPower;

    private void Awake()
    {
        instance = this;
        // Without UIPlayerInfor the cached fields keep their defaults, and the ship getters below
        // then return their fixed fallback values.
        if (UIPlayerInfor.Instance != null)
        {
            mShip = UIPlayerInfor.Instance.CurrentChosenShip;
            mode = UIPlayerInfor.Instance.CurModePlay;
            curLevel = UIPlayerInfor.Instance.CurrentLevel;
        }
    }
    private void Start()
    {
        // Every popup starts hidden so that the Escape and focus checks, which test activeSelf,
        // begin from a known state.
        popupMenu.SetActive(false);
        popupLose.gameObject.SetActive(false);
        popupVictory.gameObject.SetActive(false);
        popupWarning.SetActive(false);
        popupDieCountDown.gameObject.SetActive(false);
        popupGameOverEndless.gameObject.SetActive(false);
        popupQuestInGame.SetActive(false);
        numEnemyKilled = 0;
        sumEnemyInGame = 0;
        reviveCount = 3;
        bar_power.SetActive(true);
        tutUnlock.ResetTut();

        UIConfig.Instance.GetCampaignRewardConfig().GetRewardLevel2(curLevel);

        // The test-ride flag on UIPlayerInfor is set only by an exact match on the active scene's
        // name.
        if (SceneManager.GetActiveScene().name.Equals("SceneTestShip"))
        {
            UIPlayerInfor.Instance.isTestRide = true;
        }
    }

    private void Update()
    {
        // Escape is handled in priority order: open result popups go back to the menu first, then
        // the revive countdown surrenders, then the end-test popup quits, and only then is the
        // pause menu toggled.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //nếu đang hiện popup victory hoặc lose
            //hoặc popup lose endless
            if (popupVictory.gameObject.activeSelf || popupLose.gameObject.activeSelf
                || popupGameOverEndless.gameObject.activeSelf)
            {
                // These are separate ifs, not else-ifs, so if more than one result popup is open,
                // each one's handler runs.
                if (popupVictory.gameObject.activeSelf)
                {
                    popupVictory.BackMenu_OnClick();
                }
                if (popupLose.gameObject.activeSelf)
                {
                    popupLose.MainMenu_OnClick();
                }
                if (popupGameOverEndless.gameObject.activeSelf)
                {
                    popupGameOverEndless.MainMenu_OnClick();
                }
            }
            //nếu không, mà có đang pop up countdown die show ra
            else if (popupDieCountDown.activeSelf)
            {
                //nhấn surrender
                popupDieCountDown.GetComponent<PopupDieCountDown>().Surrender_OnClick();
            }
            else if (popupEndTestShip.gameObject.activeSelf)
            {
                popupEndTestShip.Quit();
            }
            //nếu không, chua hiện bảng in game, show ra
            else if (!popupMenu.activeSelf)
            {
                ShowPopupMenu();
            }
            //nếu đang hiện rồi, nhấn resume để tắt popup
            else
            {
                popupMenu.GetComponent<PopupMenuInGame>().Resume_OnClick();
            }
        }
    }
    /// <summary>
    /// Losing focus freezes time, and regaining focus opens the pause menu, which keeps time at 0
    /// until the player resumes.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        //bat popup menu khi an home sang app khac
        if (!focus)
        {
            // Neither step happens while a result popup or the revive popup is open, during an ad,
            // or after game over, so those screens are not paused or covered by the menu.
            if (popupVictory.gameObject.activeSelf || popupLose.gameObject.activeSelf
                || popupGameOverEndless.gameObject.activeSelf || popupDieCountDown.activeSelf
                || watchingAds || GameController.Instance.GameOver)
            { }
            else Time.timeScale = 0;
        }
        else
        {
            if (popupVictory.gameObject.activeSelf || popupLose.gameObject.activeSelf
                || popupGameOverEndless.gameObject.activeSelf || popupDieCountDown.activeSelf
                || watchingAds || GameController.Instance.GameOver)
            { }
            else if (!popupMenu.activeSelf)
                ShowPopupMenu();
        }


    }

    //Danh cho viec xem qc hoi sinh
    public void ReviveAds()
    {
        StartCoroutine(ReviveAdsC());
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so while Time.timeScale is 0 the flag is not cleared.
    /// </summary>
    IEnumerator ReviveAdsC()
    {
        yield return new WaitForSeconds(0.5f);
        watchingAds = false;
    }
    /// <summary>
    /// The screen is kept awake while paused, and the player ship stops taking movement input.
    /// </summary>
    public void ShowPopupMenu()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        popupMenu.SetActive(true);
        Time.timeScale = 0;
        GameController.Instance.pausing = true;
        GameController.Instance.PlayerShip.moveAble = false;
        InGameSound.Instance.ButtonClick();
    }

    /// <summary>
    /// Restores normal time and the system sleep timeout, undoing ShowPopupMenu.
    /// </summary>
    public void HidePopupMenu()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        popupMenu.SetActive(false);
        Time.timeScale = 1;
        GameController.Instance.pausing = false;
        GameController.Instance.PlayerShip.moveAble = false;
    }

    public void ShowPopupWarning()
    {
        popupWarning.SetActive(true);
    }

    public void ShowPopupVictory(bool status1, bool status2, bool status3, params int[] goldReward)
    {
        popupVictory.ShowPopupVictory(status1, status2, status3, goldReward);
    }

    /// <summary>
    /// Only positive amounts become reward entries; for example, a goldReward of {0, 250} adds one
    /// entry of 250 gold.
    /// </summary>
    public void ShowPopupLoseEndless(int wave, params int[] goldReward)
    {
        for (int i = 0; i < goldReward.Length; i++)
        {
            if (goldReward[i] > 0)
            {
                popupGameOverEndless.SetAReward(ITEM_NAME.GOLD_SMALL_AMOUNT, goldReward[i]);
            }
        }
        popupGameOverEndless.SetWavePass(wave);
        popupGameOverEndless.ShowPopupGameOver();


        //show custom offer
        PopupCustomOfferController popupCustomOfferController = LayerManager.CreateLayer<PopupCustomOfferController>();
        // The offer layer is created only to ask which defeat offers are available, and the offer
        // button is shown only when that list is not empty.
        List<ItemCrystalsPacksData> listItem = popupCustomOfferController.GetListItemCanOffer(ScreenOffer.DEFEAT);
        
        if (listItem.Count > 0 )
            buttonOffer.gameObject.SetActive(true);
        else
            buttonOffer.gameObject.SetActive(false);
    }

    [SerializeField]
    GameObject buttonOffer;
    
    
    /// <summary>
    /// Opens the defeat offer and hides the button, so it cannot be pressed again until another
    /// lose popup turns it back on.
    /// </summary>
    public void ShowPopupCustomOffer()
    {
        //show custom offer
        PopupCustomOfferController popupCustomOfferController = LayerManager.CreateLayer<PopupCustomOfferController>();
        
        popupCustomOfferController.Show(LAYER_TYPE.POPUP);
        popupCustomOfferController.ShowPopupCustomOffer(ScreenOffer.DEFEAT);

        buttonOffer.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Stores the kill percentage, then activates the lose popup after one second of scaled time.
    /// </summary>
    public void ShowPopupLose(float percent)
    {
        popupLose.SetPercent(percent);
        StartCoroutine(ActivePopupLose());
    }

    public void ShowPopupLose()
    {
        popupLose.ShowPopupDefeat();
        
        
        
        //show custom offer
        PopupCustomOfferController popupCustomOfferController = LayerManager.CreateLayer<PopupCustomOfferController>();
        List<ItemCrystalsPacksData> listItem = popupCustomOfferController.GetListItemCanOffer(ScreenOffer.DEFEAT);

        if (listItem.Count > 0 )
            buttonOffer.gameObject.SetActive(true);
        else
            buttonOffer.gameObject.SetActive(false);
    }

    /// <summary>
    /// The percentage is stored on the lose popup now, so it is ready if ShowPopupRevive falls
    /// through to a lose popup.
    /// </summary>
    public void ShowPopupDieCownDown(float percent)
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        popupLose.SetPercent(percent);
        StartCoroutine(ShowPopupRevive());
    }

    IEnumerator ShowPopupRevive()
    {
        yield return new WaitForSeconds(2f);
        // After two seconds: if revives remain, the countdown is shown; otherwise endless mode
        // shows the endless result with the current wave and collected gold, and any other mode
        // shows the campaign lose popup.
        if (reviveCount > 0)
        {
            popupDieCountDown.SetActive(true);
        }
        else if (GameController.Instance.isEndless)
        {
            // The cast to EndlessController depends on isEndless being true only for that
            // controller type; any other type throws InvalidCastException.
            ShowPopupLoseEndless(((EndlessController)GameController.Instance).CurrentWaveNumber, GameController.Instance.collectedGold);
        }
        else
        {
            ShowPopupLose();
        }
    }

    IEnumerator ActivePopupLose()
    {
        yield return new WaitForSeconds(1f);
        popupLose.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns a percentage from 0 to 100; for example, 12 kills out of 40 gives 30. When
    /// sumEnemyInGame is 0, float division gives NaN or infinity instead of throwing.
    /// </summary>
    public float GetPercentKiller()
    {
        float per = ((float)numEnemyKilled / (float)sumEnemyInGame) * 100;
        return per;
    }

    public void AddEnemyKilled()
    {
        numEnemyKilled++;
    }

    public void SetSumEnemyInGame(int sum)
    {
        sumEnemyInGame = sum;
    }

    public void HidePopupLose()
    {
        popupLose.gameObject.SetActive(false);
    }

    /// <summary>
    /// With no cached ship, these getters fall back to ship id 1, evolve 0, power 0 and level 1.
    /// </summary>
    public int GetShipBattle()
    {
        if (mShip != null)
            return mShip.shipId;
        return 1;
    }

    public int GetNumEvolveShip()
    {
        if (mShip != null)
            return mShip.evolve;
        return 0;
    }

    public float GetPowerShip()
    {
        if (mShip != null)
            return mShip.power;
        return 0;
    }

    public int GetLevelShip()
    {
        if (mShip != null)
            return mShip.level;
        return 1;
    }

    public MODE_PLAY GetCurMode()
    {
        return mode;
    }

    /// <summary>
    /// True once the level has at least one star. It reads the level live from UIPlayerInfor, not
    /// the curLevel cached in Awake.
    /// </summary>
    public bool isLevelPassed
    {
        get
        {
            int star = GameData.Instance.dataKeeper.GetStarRatingByLevel(UIPlayerInfor.Instance.CurrentLevel);
            if (star > 0)
               return true;
            return false;
        }
    }

    public int GetCurLevel()
    {
        return curLevel;
    }

    public ShipInfo GetCurrentShip()
    {
        return mShip;
    }

    /// <summary>
    /// Once every child slot is filled, numPowerActived equals childCount and GetChild fails.
    /// </summary>
    public Vector3 NextPowerUpPosition()
    {
        return bar_power.transform.GetChild(numPowerActived).position;
    }

    public void SetPowerBarCount()
    {
        // Shows only the first MaxPowerUp slots; for example, MaxPowerUp 3 with 5 children leaves
        // children 0 to 2 visible.
        for (int i = 0; i < bar_power.transform.childCount; i++)
        {
            bar_power.transform.GetChild(i).gameObject.SetActive(i < GameController.Instance.PlayerShip.MaxPowerUp);
        }
    }

    public void InCreaseNumPowerActived()
    {
        // At the cap nothing on the bar changes.
        if (numPowerActived < GameController.Instance.PlayerShip.MaxPowerUp)
        {
            bar_power.SetActive(true);
            numPowerActived++;
            // Every filled slot gets the active sprite again, but the effect plays only on the
            // newest one, at index numPowerActived minus 1.
            for (int i = 0; i < numPowerActived; i++)
            {
                bar_power.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = spPowerActive;
                if (i == numPowerActived - 1)
                {
                    StartCoroutine(ShowEffPowerUp(i));    
                }
            }
        }
        // The quest collect is counted even when the bar is already full.
        QuestDataCollection.Instance.CollectPowerUp();
    }

    public void HideWarning()
    {
        if (popupWarning != null)
            popupWarning.SetActive(false);
    }

    /// <summary>
    /// Moves the single shared effect onto the slot and plays both animations. After 2.5 seconds of
    /// scaled time it hides the effect and sets the slot to opaque white.
    /// </summary>
    IEnumerator ShowEffPowerUp(int id)
    {
        Vector3 pos = bar_power.transform.GetChild(id).position;
        aniUpPower.transform.position = pos;
        aniUpPower.gameObject.SetActive(true);
        aniUpPower.Play();
        bar_power.transform.GetChild(id).GetComponent<Animation>().Play();
        yield return new WaitForSeconds(2.5f);
        aniUpPower.gameObject.SetActive(false);
        bar_power.transform.GetChild(id).GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Calls Quit on the end-test popup directly, the same call Escape makes while that popup is
    /// open.
    /// </summary>
    public void ShowPopupEndTestShip()
    {
        popupEndTestShip.Quit();
    }

    public void ShowPopupQuestInGame()
    {
        // The quest popup opens only when SetContent reports that it filled in content.
        if (popupQuestInGame.GetComponent<QuestInGame>().SetContent())
        {
            popupQuestInGame.SetActive(true);
        }
    }
}
