/*
 * Shows the defeat screen after a failed campaign level and handles its buttons. ShowPopupDefeat
 * is the entry point: it activates the object, starts two coroutines (the animated kill percentage
 * and the rewarded-ad booster check), logs the level end, switches the audio to the defeat track,
 * enables the upgrade button only when it is unlocked, and marks the game over. ShowPercentTimer
 * compares against curPercent on every frame, so SetPercent should run before or while it
 * animates. Left unset, the target stays 1. The Upgrade, MainMenu and Retry handlers each send the
 * same loss analytics and start their transition once, guarded by their own click flag.
 */
using Fabric.Crashlytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupDefeat : MonoBehaviour
{
    [SerializeField]
    private Text lb_percent_killer;
    [SerializeField]
    private Slider m_progress;
    [SerializeField]
    private Tooltip toolTip;

    /// <summary>
    /// Target fill for the progress bar, in the 0 to 1 range the slider uses; it stays 1 until
    /// SetPercent changes it, so by default the bar runs to 100%.
    /// </summary>
    private float curPercent = 1;

    [SerializeField]
    private Button btnUpgrade;
    [SerializeField]
    private Button btnMenu;
    [SerializeField]
    private Button btnBooster;
    [SerializeField]
    private Button btnQuestProgress;
    /// <summary>
    /// One-shot guards: after the first click, a handler stops sending analytics and starting
    /// screen transitions, so rapid taps during the fade cannot repeat them.
    /// </summary>
    private bool isClickUpgrade = false;
    private bool isClickBack = false;
    private bool isClickRetry = false;
    [SerializeField]
    private Transform popupReceivedBooster;

    private void Start()
    {
        // Fixes the slider to 0..1 and makes it non-interactable, so it only displays the animated
        // percentage.
        m_progress.minValue = 0;
        m_progress.maxValue = 1;
        m_progress.interactable = false;
    }

    public void ShowPopupDefeat()
    {
        gameObject.SetActive(true);
        // Resets the bar so the coroutine animates it up from 0 each time the popup is shown.
        m_progress.value = 0;
        StartCoroutine(ShowPercentTimer());
        AnalyticDataCollector.Instance.LevelEnd();
        AnalyticDataCollector.Instance.EndCampaign(false, 0, 0, 0, 0);
        InGameSound.Instance.NoiseScape(false);
        SoundManager.Instance.StopAllEffectSound();
        SoundManager.Instance.MuteSound(false);
        SoundManager.Instance.MuteLoopSound();
        InGameSound.Instance.StopSoundTrack();
        InGameSound.Instance.PlayDefeat();

        // The upgrade button is usable only once the upgrade-ship progression is unlocked for the
        // player's current level. While locked, it stays visible but disabled, and its BuffTooltip
        // hooks show the unlock explanation instead.
        if (!UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP, GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression()))
        {
            btnUpgrade.interactable  =false;
            btnUpgrade.GetComponent<BuffTooltip>().SetDelegateEvent(ShowToolTip, HideToolTip, 0);


        }
        else {
            btnUpgrade.interactable = true;
            // Unhooks the tooltip callbacks so an unlocked button no longer pops up the lock
            // explanation.
            btnUpgrade.GetComponent<BuffTooltip>().RemoveDelegate();
        }
        toolTip.gameObject.SetActive(false);

        StartCoroutine(CheckShowBooster());

        if (UINaviInGame.instance != null)
            UINaviInGame.instance.HideWarning();
        GameController.Instance.ClearAllEnemy();
        GameController.Instance.GameOver = true;
        // Any exception from turning off the warning UI is recorded to Crashlytics and swallowed,
        // so it does not propagate out of ShowPopupDefeat.
        try {
            UIInGame.Instance.WarningUI(false);
        } catch (System.Exception e) {
            Crashlytics.RecordCustomException("PopupDefeat","Turn Off WarningUI Exception",e.Message);
        }

    }
    /// <summary>
    /// Polls for a ready rewarded video every 0.1 s of real time for about half a second. On the
    /// first ready result it shows the booster button and logs the impression; if none becomes
    /// ready, the button stays hidden. Real-time waits keep the polling going even when
    /// Time.timeScale is 0.
    /// </summary>
    IEnumerator CheckShowBooster() {
        float time = 0.5f;
        bool checking = true;
        btnBooster.gameObject.SetActive(false);
        do {
            time -= 0.1f;
            yield return new WaitForSecondsRealtime(0.1f);
            if (AdsManager.Instance.VideoAdsReady())
            {
                btnBooster.gameObject.SetActive(true);
                checking = false;
                AnalyticsManager.Instance.ShowAdsBooster(UIPlayerInfor.Instance.CurrentLevel);
            }
            else  if (time <= 0)
            {
                checking = false;
            }
           

        } while (checking);
    }

    /// <summary>
    /// Opens the tooltip 2.5 world units above the upgrade button with the unlock-progression text.
    /// The IsShowing check keeps repeated calls from moving or refilling it. The id argument is not
    /// used.
    /// </summary>
    void ShowToolTip(int id)
    {
        if (!toolTip.IsShowing())
        {
            Vector3 pos = btnUpgrade.transform.position;
            toolTip.Show(new Vector3(pos.x, pos.y + 2.5f, 0));
            toolTip.SetContent(UINavigatorController.GetToolTipContentProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP,toolTip.TextContent));
        }
    }

    /// <summary>
    /// Passes 1 to SetDelayHide instead of hiding at once; the null check covers an unassigned or
    /// destroyed tooltip reference.
    /// </summary>
    void HideToolTip(int id)
    {
        if (toolTip != null)
        {
            toolTip.SetDelayHide(1);
        }
    }

    /// <summary>
    /// Calls the counterparts of the audio calls in ShowPopupDefeat, so the next screen does not
    /// inherit the defeat audio state.
    /// </summary>
    private void OnDisable()
    {
        InGameSound.Instance.StopNoiseScape(false);
        SoundManager.Instance.MuteSound(true);
        SoundManager.Instance.UnMuteLoopSound();
    }

    public void SetPercent(float percent)
    {
        curPercent = percent;
    }

    /// <summary>
    /// Animates the label and bar from 0 toward curPercent at half a unit per second of scaled
    /// time, so a full 1.0 takes about two seconds. Each frame shows the value before adding to it,
    /// and the cast truncates: curPe 0.456 shows "45%".
    /// </summary>
    IEnumerator ShowPercentTimer()
    {
        float delayTime = 0.02f;
        yield return new WaitForSeconds(delayTime);
        float curPe = 0;
        do
        {
            lb_percent_killer.text = (int)(curPe * 100) + "%";
            m_progress.value = curPe;
            curPe += 0.5f * Time.deltaTime;
            yield return null;
        } while (curPe < curPercent);
    }

    /// <summary>
    /// Sends loss analytics with the defeat popup as the upgrade entry point, selects the upgrade
    /// tab and fades to the home screen. The last CustomLevelEnd argument is 3 minus reviveCount,
    /// which PopupDieCountDown lowers by one on each revive.
    /// </summary>
    public void Upgrade_OnClick()
    {
        SoundManager.Instance.StopAllSound();
        if (!isClickUpgrade)
        {
            AnalyticDataCollector.Instance.upgradeDirectPoint = AnalyticDataCollection.DirectPoint.defeat_popup;
            AnalyticDataCollector.Instance.mapDirectPoint = AnalyticDataCollection.DirectPoint.endlevel;
            AnalyticsManager.Instance.LevelEnd("lose", 0, "levelmap");
            AnalyticsManager.Instance.CustomLevelEnd(UIPlayerInfor.Instance.CurrentLevel, "lose", 3 - UINaviInGame.instance.reviveCount);
            UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_UPGRADE;
            FaderScene.Instance.GotoScreen(SCREEN_NAME.HOME);
            isClickUpgrade = true;
        }
        InGameSound.Instance.ButtonMainMenu();
    }

    /// <summary>
    /// Sends the same loss analytics as Upgrade_OnClick, but without the upgrade entry point, then
    /// fades to the level map.
    /// </summary>
    public void MainMenu_OnClick()
    {
        SoundManager.Instance.StopAllSound();
        if (!isClickBack)
        {
            AnalyticDataCollector.Instance.mapDirectPoint = AnalyticDataCollection.DirectPoint.endlevel;
            AnalyticsManager.Instance.LevelEnd("lose", 0, "levelmap");
            AnalyticsManager.Instance.CustomLevelEnd(UIPlayerInfor.Instance.CurrentLevel, "lose", 3 - UINaviInGame.instance.reviveCount);
            InGameSound.Instance.ButtonMainMenu();
            FaderScene.Instance.GotoScreen(SCREEN_NAME.LEVELMAP);
            isClickBack = true;
        }
    }

    /// <summary>
    /// Hides this popup and opens a PopupLevelConfirm for the current level. The play screen is
    /// reloaded only when that popup invokes its next-level callback.
    /// </summary>
    public void Retry_Onclick()
    {
        SoundManager.Instance.StopAllSound();
        InGameSound.Instance.ButtonReplay();
        if (!isClickRetry)
        {
            gameObject.SetActive(false);
            AnalyticDataCollector.Instance.levelDirectPoint = AnalyticDataCollection.DirectPoint.previous_level;
            AnalyticsManager.Instance.LevelEnd("lose", 0, "ingame");
            AnalyticsManager.Instance.CustomLevelEnd(UIPlayerInfor.Instance.CurrentLevel, "lose", 3 - UINaviInGame.instance.reviveCount);
            InGameSound.Instance.ButtonReplay();
            var popupLv = LayerManager.CreateLayer<PopupLevelConfirm>();
            popupLv.ShowStatus(UIPlayerInfor.Instance.CurrentLevel);
            popupLv.Show(LAYER_TYPE.POPUP);
            popupLv.SetCallBackNextLevel(() => { FaderScene.Instance.GotoScreen(SCREEN_NAME.PLAY); });
            isClickRetry = true;
        }

    }
    
    /// <summary>
    /// Grants random bonus gold scaled by the gold collected this run, in bands: under 200 draws
    /// from 200 to 2x, 200-499 from 200 to 1.5x, 500-999 from 300 to 1.2x, and 1000 and up from 600
    /// to the collected amount. For example, 300 collected draws from 200 to 450, and 1500 draws
    /// from 600 to 1500. The result is truncated to int for AddGold.
    /// </summary>
    public void Bonus_OnClick()
    {
        float goldCanEarn = GameController.Instance.collectedGold;
        float goldEarn = 0;
        
        if(goldCanEarn<200)
        {
            goldEarn = Random.Range(200f, 2f * goldCanEarn);
        }else if(200<=goldCanEarn && goldCanEarn<500)
        {
            goldEarn = Random.Range(200f, 1.5f *goldCanEarn);
        }
        else if(500<=goldCanEarn && goldCanEarn < 1000)
        {
            goldEarn = Random.Range(300f, 1.2f * goldCanEarn);
        }
        else if(goldCanEarn >=1000)
        {
            goldEarn = Random.Range(600f, goldCanEarn);
        }

        UIPlayerInfor.Instance.AddGold((int)goldEarn, false);
    }
    /// <summary>
    /// Plays a rewarded video and, only on a successful result, grants one booster picked from the
    /// configured list. The int Random.Range excludes its upper bound, so r is always a valid
    /// index. The booster is added to the pre-activated list, the button is hidden and the received
    /// popup shows its sprites. The click analytics and sound run at once, before the ad result
    /// arrives.
    /// </summary>
    public void BoosterOnClick() {
        AdsManager.Instance.ShowRewardVideoAds((result) => {
            if (result) {
                var  listBooster = UIConfig.Instance.GetBoostConfig().GetListBooster();
                int r = 0;
                r = Random.Range(0, listBooster.Count);
                BoosterConfig booster = listBooster[r];
                switch (booster.type)
                {
                    case BOOSTER_TYPE.GUN:
                        UIPlayerInfor.Instance.AddReward(ITEM_NAME.DAMAGE_BOOST, 1);
                        UIPlayerInfor.Instance.listBoosterPreActived.Add(BOOSTER_TYPE.GUN);
                        break;
                    case BOOSTER_TYPE.SHIELD:
						UIPlayerInfor.Instance.AddReward(ITEM_NAME.SHIELD_BOOST, 1);
						UIPlayerInfor.Instance.listBoosterPreActived.Add(BOOSTER_TYPE.SHIELD);
                        break;
                    case BOOSTER_TYPE.OVERLOAD:
						UIPlayerInfor.Instance.AddReward(ITEM_NAME.OVERLOAD_BOOST, 1);
						UIPlayerInfor.Instance.listBoosterPreActived.Add(BOOSTER_TYPE.OVERLOAD);
                        break;
                }
                btnBooster.gameObject.SetActive(false);
                // Relies on the received-booster popup's child order: the slot image is the third
                // child of its first child, and the fill image is that image's first child.
                popupReceivedBooster.GetChild(0).GetChild(2).GetComponent<Image>().sprite = booster.spSlotFill;
                popupReceivedBooster.GetChild(0).GetChild(2).GetChild(0).GetComponent<Image>().sprite = booster.spFill;
                popupReceivedBooster.gameObject.SetActive(true);

                AnalyticsManager.Instance.ShowAdsBoosterClickComplete();
            }
        });
        AnalyticsManager.Instance.ShowAdsBoosterClick(UIPlayerInfor.Instance.CurrentLevel);
        OutGameSound.Instance.PlaySoundClickButton();
    }
    /// <summary>
    /// Opens the quest progress popup as its own layer, leaving this popup as it is.
    /// </summary>
    public void ShowQuestProgress() {
        var popup = LayerManager.CreateLayer<PopupQuestProgress>();
        popup.Show(LAYER_TYPE.POPUP);
    }
}
