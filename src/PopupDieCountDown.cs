/*
 * Runs the revive prompt shown when the player's ship dies. Each time it is enabled, it works out
 * the crystal price, chooses between an ad-revive and a surrender button, freezes game time and
 * starts a five-second countdown. A crystal revive or a completed ad revives the ship and posts
 * REVIVE_SHIP. Countdown expiry, surrender or a failed ad routes to the test-ship quit, the
 * endless lose popup or the normal lose popup, checked in that order. numRevive and
 * realRevivePrice persist between enables, which is what makes later revives cost more.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupDieCountDown : MonoBehaviour
{
    [SerializeField]
    private Text lb_countDown;
    [SerializeField]
    private Text lb_price_revive;
    [SerializeField]
    private Button btn_Revive;
    [SerializeField]
    private Button btn_Surrender;
    [SerializeField]
    private Button btn_ReviveAds;
    [SerializeField]
    private Text txt_crystal;
    [SerializeField]
    private PopupMenuInGame popupMenu;

    private float timeCountDown = 5;
    private int numRevive = 0;
	private float priceRevive = 1;
    /// <summary>
    /// Price before the free rules apply. It doubles on each enable after a revive, so successive
    /// paid revives cost 1, 2, 4, 8 crystals.
    /// </summary>
    private float realRevivePrice = 1;
    private bool useFreeRevive = false;
	private bool isTestShip = false;

    private void Start()
    {
        lb_countDown.color = new Color(0.93f, 0.87f, 0.35f, 1);
    }

    private void OnEnable()
    {
        btn_Revive.interactable = true;
        btn_ReviveAds.interactable = true;

        useFreeRevive = false;
        isTestShip = false;
        // A test-ship run resets the revive count and makes every death free, so it always takes
        // the first-death branch below.
        if(GameController.Instance.isTestShip)
        {
            useFreeRevive = true;
            numRevive = 0;
            priceRevive = 0;
            isTestShip = true;
        }
        // Started by name so the StopCoroutine calls with the same string can cancel it.
        StartCoroutine("StartCownDownTime");

        if (numRevive == 0)
        {
            if (!isTestShip)
            {
                if (GameData.Instance.dataKeeper.GetNumberFreeRevive() > 0)
                {
                    useFreeRevive = true;
                    priceRevive = 0;
                }
                else
                {
                    useFreeRevive = false;
                    realRevivePrice = 1;
                }
            }
            if (AdsManager.Instance.VideoAdsReady() && !isTestShip)
            {
                btn_ReviveAds.gameObject.SetActive(true);
                btn_Surrender.gameObject.SetActive(false);
                AnalyticsManager.Instance.ShowAdsRevive(UINaviInGame.instance.GetCurLevel());
            }
            else
            {
                btn_ReviveAds.gameObject.SetActive(false);
                btn_Surrender.gameObject.SetActive(true);
            }
            // Precedence makes this (level 4 or lower and not endless) or a free revive. Level 3
            // in the campaign is free even with no stored free revives, while endless pays
            // realRevivePrice unless one is stored.
            if (UIPlayerInfor.Instance.CurrentLevel <= 4 && !GameController.Instance.isEndless || useFreeRevive)
            {
                priceRevive = 0;
            }
            else
            {
                priceRevive = realRevivePrice;
            }

        }
        else
        {
            // Each revive after the first doubles the price and removes the ad option, leaving
            // surrender.
            realRevivePrice *= 2;
            btn_ReviveAds.gameObject.SetActive(false);
            btn_Surrender.gameObject.SetActive(true);
            priceRevive = realRevivePrice;
        }

        // If the balance is below the price, the button is disabled and its price text turns red;
        // a price of 0 always passes.
        if (GameData.Instance.dataKeeper.Crystal < priceRevive)
        {
            btn_Revive.interactable = false;
            btn_Revive.transform.GetChild(0).GetChild(1).GetComponent<Text>().color = Color.red;
        }
        else
        {
            btn_Revive.interactable = true;
            btn_Revive.transform.GetChild(0).GetChild(1).GetComponent<Text>().color = Color.white;
        }
        // Child 0 of the button shows the crystal price and child 1 the free variant; only one of
        // them is active.
        if (priceRevive > 0)
        {
            lb_price_revive.text = priceRevive.ToString("0");
            btn_Revive.transform.GetChild(0).gameObject.SetActive(true);
            btn_Revive.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            btn_Revive.transform.GetChild(0).gameObject.SetActive(false);
            btn_Revive.transform.GetChild(1).gameObject.SetActive(true);
        }

        txt_crystal.text = "" + GameData.Instance.dataKeeper.Crystal;
		// Freezes gameplay while the prompt is open. OnDisable restores 1, so every path that
		// hides this object resumes time.
		Time.timeScale = 0;
        SoundManager.Instance.MuteSound(false);
    }

    private void OnDisable()
    {
        Time.timeScale = 1;
        SoundManager.Instance.MuteSound(true);
    }

    /// <summary>
    /// Shows [05] down to [01], one step per real-time second, and finishes after five seconds.
    /// WaitForSecondsRealtime is needed because Time.timeScale is 0 while this runs.
    /// </summary>
    IEnumerator StartCownDownTime()
    {
        timeCountDown = 5;
        lb_countDown.text = string.Format("[{0}]", timeCountDown.ToString("00"));
        do
        {
            lb_countDown.text = string.Format("[{0}]", timeCountDown.ToString("00"));
            timeCountDown -= 1;
            yield return new WaitForSecondsRealtime(1.0f);
        } while (timeCountDown > 0);

        gameObject.SetActive(false);
        if (isTestShip)
        {
            UINaviInGame.instance.popupEndTestShip.Quit();
        }
		else if(GameController.Instance.isEndless)
		{
			UINaviInGame.instance.ShowPopupLoseEndless(GameController.Instance.CurrentWaveNumber, new int[]{ GameController.Instance.collectedGold });
		}else{
            ShowPopupLose();
        }
    }
    void ShowPopupLose()
    {
        gameObject.SetActive(false);
        if (UINaviInGame.instance != null)
        {
            UINaviInGame.instance.ShowPopupLose();
        }
    }

	/// <summary>
	/// Cancels the countdown so it cannot close the prompt while the ad plays. Whatever the result,
	/// the callback then notifies UINaviInGame and hides this object.
	/// </summary>
	public void ReviveAds(){
        UINaviInGame.instance.watchingAds = true;
        StopCoroutine("StartCownDownTime");
        InGameSound.Instance.ButtonRevive();
        AnalyticsManager.Instance.ShowAdsReviveClick(UINaviInGame.instance.GetCurLevel());

        AdsManager.Instance.ShowRewardVideoAds((result) => {
            if (result)
            {
                ReviveAdsSuccess();
            }
            else
            {
                btn_ReviveAds.interactable = false;
                ReviveAdsFail();
            }

            UINaviInGame.instance.ReviveAds();
            AnalyticsManager.Instance.ShowAdsReviveClickComplete();
            gameObject.SetActive(false);
        });
    }

    void ReviveAdsSuccess()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GameController.Instance.PlayerShip.Revive();
        EventDispatcher.Instance.PostEvent(EventID.REVIVE_SHIP, false);
        // Counts the revive in UINaviInGame's counter, which the loss analytics read, and in
        // numRevive, which raises the price on the next death.
        UINaviInGame.instance.reviveCount -= 1;
        numRevive++;
        if (!isTestShip)
        {
            QuestDataCollection.Instance.UseRevive();
            AnalyticDataCollector.Instance.analIngame.Revive(true, false, 0);
        }
    }
    void ReviveAdsFail() {
        if (isTestShip)
        {
            UINaviInGame.instance.popupEndTestShip.Quit();
        }
        else if (GameController.Instance.isEndless)
        {
            UINaviInGame.instance.ShowPopupLoseEndless(GameController.Instance.CurrentWaveNumber, new int[] { GameController.Instance.collectedGold });
        }
        else
        {
            ShowPopupLose();
        }
    }

    /// <summary>
    /// Hides the prompt first, which restores timeScale through OnDisable, then revives and deducts
    /// priceRevive crystals (nothing when free). A stored free revive is consumed only outside
    /// test-ship runs, and clearing useFreeRevive spends it once.
    /// </summary>
    public void Revive_OnClick()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        gameObject.SetActive(false);

        StopCoroutine("StartCownDownTime");
        GameController.Instance.PlayerShip.Revive();
        EventDispatcher.Instance.PostEvent(EventID.REVIVE_SHIP, false);
        UINaviInGame.instance.reviveCount -= 1;
		UIPlayerInfor.Instance.AddCrystal(-priceRevive);
        numRevive++;
        InGameSound.Instance.ButtonRevive();
        if (!isTestShip)
        {
			AnalyticDataCollector.Instance.analIngame.Revive(false, priceRevive == 0, (int)priceRevive);
            QuestDataCollection.Instance.UseRevive();
            if (useFreeRevive)
            {
                GameData.Instance.dataKeeper.AddFreeRevive(-1);
                useFreeRevive = false;
            }
        }
    }
    /// <summary>
    /// Ends the prompt without reviving, routing the same way as countdown expiry.
    /// </summary>
    public void Surrender_OnClick()
    {
        gameObject.SetActive(false);
        StopCoroutine("StartCownDownTime");
        InGameSound.Instance.ButtonClick();
		if(isTestShip)
		{
			UINaviInGame.instance.popupEndTestShip.Quit();
		}
		else if(GameController.Instance.isEndless)
		{
			UINaviInGame.instance.ShowPopupLoseEndless(GameController.Instance.CurrentWaveNumber, new int[]{ GameController.Instance.collectedGold });
		}else{
			ShowPopupLose();
		}
    }
}
