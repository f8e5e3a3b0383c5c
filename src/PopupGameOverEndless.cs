/*
 * Drives the end-of-run summary for endless mode. SetWavePass records the wave reached and flags a
 * new record. ShowPopupGameOver then hides the content and stops play, and starts a coroutine that
 * reveals the new-record badge, moves the title, grants wave rewards and finally shows the
 * buttons. SetAReward creates one entry per granted reward and keeps gold entries in
 * listItemDoubleGold, which DoubleGoldSuccess boosts after a rewarded video. Each of the three
 * navigation buttons uses a flag, so its screen change starts only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using Firebase.Analytics;
using Fabric.Crashlytics;

public class PopupGameOverEndless : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabReward = null;
    [SerializeField]
    private GameObject objLabel = null;
    [SerializeField]
    private GameObject objNewRecord = null;
    [SerializeField]
    private GameObject g_reward = null;
    [SerializeField]
    private GameObject g_button = null;
    [SerializeField]
    private GameObject listViewReward = null;
    [SerializeField]
    private Animator animatorSummury = null;
    [SerializeField]
    private Animator animatorNewRecord = null;
    [SerializeField]
    private Tooltip toolTip;

    [SerializeField]
    private Text lb_wave = null;

    [SerializeField]
    private Button btnMenu = null;
    [SerializeField]
    private Button btnUpgrade = null;
    [SerializeField]
    private Button btnDoubleGold = null;
    [SerializeField]
    private Button btnQuestProg = null;

    /// <summary>
    /// Gold reward entries in creation order; only these are boosted by the double-gold ad.
    /// </summary>
    private List<GameObject> listItemDoubleGold = new List<GameObject>();

    private int curWavePass;
    /// <summary>
    /// Set by SetWavePass and read by ShowDelayNewRecord about 1.8 seconds after ShowPopupGameOver
    /// starts, so SetWavePass has to be called before then.
    /// </summary>
    private bool isHasNewRecord;
    /// <summary>
    /// Each flag is set on the first press of its button and never cleared here, so repeat presses
    /// still play sounds but start no second screen change.
    /// </summary>
    private bool isClickBack;
    private bool isClickRetry;
    private bool isClickUpgrade;
    /// <summary>
    /// Show popup when player gameover
    /// </summary>
    public void ShowPopupGameOver()
    {
        // Everything that StartShowContent reveals is hidden first, so the reveal always starts
        // from an empty panel.
        HideAllContent();

        gameObject.SetActive(true);

        StartCoroutine(StartShowContent());

        AnalyticDataCollector.Instance.EndlessEnd(((EndlessController)GameController.Instance).CurrentWaveNumber);
        AnalyticDataCollector.Instance.RewardEndless(GameController.Instance.collectedGold, 0, 0);
        // The upgrade button is clickable only once the upgrade-ship progression step is unlocked.
        // While it is locked, its BuffTooltip gets ShowToolTip and HideToolTip as handlers; once
        // it is unlocked, those handlers are removed.
        if (!UIConfig.Instance.GetUnlockConfig().CheckAbleUnlockProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP,GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression ()))
        {
            btnUpgrade.interactable = false;
            btnUpgrade.GetComponent<BuffTooltip>().SetDelegateEvent(ShowToolTip, HideToolTip,0);
        }
        else
        {
            btnUpgrade.interactable = true;
            btnUpgrade.GetComponent<BuffTooltip>().RemoveDelegate();
        }

        toolTip.gameObject.SetActive(false);

        // Effect sounds are stopped and loop sounds muted for the summary; OnDisable calls the
        // opposite mute methods when the popup is disabled.
        SoundManager.Instance.StopAllEffectSound();
        SoundManager.Instance.MuteSound(false);
        SoundManager.Instance.MuteLoopSound();

        InGameSound.Instance.StopSoundTrack();
        InGameSound.Instance.PlayDefeat();

        // notify gameover to controller
        GameController.Instance.ClearAllEnemy();
        // With enemies cleared, the ship is stopped from moving and shooting before GameOver is
        // set.
        GameController.Instance.PlayerShip.moveAble = false;
        GameController.Instance.PlayerShip.ShipStopShooting();
        GameController.Instance.GameOver = true;
        //stop warning effect
        try
        {
            // A failure while turning off the warning UI is recorded to Crashlytics and swallowed,
            // so the rest of the popup still runs.
            UIInGame.Instance.WarningUI(false);
        }
        catch (Exception e)
        {
            Crashlytics.RecordCustomException("PopupGameOverEndless", "Turn Off WarningUI Exception", e.Message);
        }
    }
    /// <summary>
    /// Receives the reward.
    /// </summary>
    private void GetRewardWavePassed()
    {
        // The starting wave depends on the chosen ship's level, evolve and the rarityMod of its
        // GameData entry. That entry's key is "Ship" plus the 1-based id padded to two digits,
        // e.g. shipId 4 gives "Ship05".
        int startWaveNumber = Formula.GetEndlessStartWaveNumber(UIPlayerInfor.Instance.CurrentChosenShip.level,
                                               UIPlayerInfor.Instance.CurrentChosenShip.evolve,
                                                    GameData.Instance.ships["Ship" + (UINaviInGame.instance.GetCurrentShip().shipId + 1).ToString("00")].rarityMod);
        // Rewards
        int curWaveNumber = ((EndlessController)GameController.Instance).CurrentWaveNumber;
        // Only waves beyond the starting wave count. Example: a start of 3 and a current wave of
        // 17 give 14 passed waves.
        int realPassedWave = curWaveNumber - startWaveNumber;

        // One reward slot per five passed waves, with truncation: 14 passed waves give 2 slots,
        // indices 0 and 1. A start above the current wave gives 0 or less, and the loop below does
        // not run.
        int rewardTimeCanReceive = realPassedWave / 5;

        int[] endlessRewards = GameData.Instance.dataKeeper.EndlessRewardReceived;
        // At most six slots are checked, and a slot is granted only while its entry in
        // EndlessRewardReceived is 0.
        for (int i = 0; i < rewardTimeCanReceive && i < 6; i++)
        {
            if (endlessRewards[i] == 0)
            {
                EndlessReward endlessReward = UIConfig.Instance.GetEndlessConfig().GetReward(i);
                SetAReward(endlessReward.reward, endlessReward.sumReward);
            }

        }

        // The save call gets the full slot count computed above, not the number of slots newly
        // granted in this run.
        GameData.Instance.dataKeeper.SaveEndlessRewardTimeReceived(rewardTimeCanReceive);
    }

    private void ShowToolTip(int id)
    {
        if (!toolTip.IsShowing())
        {
            var pos = btnMenu.transform.position;
            // The tooltip is placed 120 units above the menu button's position.
            toolTip.transform.position = new Vector3(pos.x, pos.y + 120, pos.z);
            toolTip.gameObject.SetActive(true);
            toolTip.SetContent("Upgrade not unlocked");
        }
    }

    private void HideToolTip(int id)
    {
        toolTip.SetDelayHide();
    }
    private void OnDisable()
    {
        SoundManager.Instance.MuteSound(true);
        SoundManager.Instance.UnMuteLoopSound();
    }
    /// <summary>
    /// Start show all content
    /// </summary>
    IEnumerator StartShowContent()
    {
        // Timeline: a 1.8 s wait, 0.3 s more if there is a new record, 1.0 s for the title move,
        // 1.0 s for the rewards and 0.5 s before the buttons. The buttons appear after about 4.6 s
        // with a record and 4.3 s without one.
        yield return new WaitForSeconds(1.8f);
        yield return StartCoroutine(ShowDelayNewRecord(0.3f));
        yield return StartCoroutine(MoveTitleToHead(0.5f));
        yield return StartCoroutine(ShowDelayReward(0.5f));
        yield return new WaitForSeconds(0.5f);
        g_button.SetActive(true);
        // Double gold is offered only when a rewarded video is ready and some gold was collected.
        if (AdsManager.Instance.VideoAdsReady() && GameController.Instance.collectedGold > 0)
        {
            AnalyticsManager.Instance.ShowAdsBonus(0);
            btnDoubleGold.gameObject.SetActive(true);
        }
        else
        {
            btnDoubleGold.gameObject.SetActive(false);
        }
    }

    IEnumerator MoveTitleToHead(float delay)
    {
        float timeMv = 0.5f;
        // The summary animator is turned off before the label is tweened to local y 207 over 0.5
        // s, and the coroutine then waits out the tween.
        animatorSummury.enabled = false;

        yield return new WaitForSeconds(delay);
        objLabel.transform.DOLocalMoveY(207, timeMv);
        yield return new WaitForSeconds(timeMv);
    }

    /// <summary>
    /// Show reward
    /// </summary>
    IEnumerator ShowDelayReward(float delayTime)
    {
        // Rewards are granted and their entries created at once while the list view is hidden; the
        // list is shown 1 s later.
        GetRewardWavePassed();

        yield return new WaitForSeconds(delayTime);
        g_reward.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        listViewReward.SetActive(true);
    }

    /// <summary>
    /// Show new record
    /// </summary>
    IEnumerator ShowDelayNewRecord(float delayTime)
    {
        if (isHasNewRecord)
        {
            yield return new WaitForSeconds(delayTime);
            objNewRecord.SetActive(true);
            animatorNewRecord.SetTrigger("idle");
        }
        else
        {
            objNewRecord.SetActive(false);
        }
        // Both paths end by waiting one frame.
        yield return null;
    }
    /// <summary>
    /// Sets the wave pass.
    /// </summary>
    /// <param name="wavePass">Wave pass.</param>
    public void SetWavePass(int wavePass)
    {
        curWavePass = wavePass;
        // The localized text is used as a String.Format pattern, with the wave number as its only
        // argument.
        lb_wave.text = String.Format(UILocalization.Instance.GetLocalizedValue(LocalizationKey.lbl_pause_current_wave.ToString(), lb_wave),curWavePass);
        int hightestWave = GameData.Instance.dataKeeper.GetHighestEndlessPassedWave();

        // Only a strictly higher wave saves a new best; matching the record does not count as a
        // new one.
        if (hightestWave < curWavePass)
        {
            GameData.Instance.dataKeeper.SaveHighestEndlessPassedWave(curWavePass);
            isHasNewRecord = true;
        }
        else
        {
            isHasNewRecord = false;
        }

    }

    /// <summary>
    /// Hide all content of popup
    /// </summary>
    private void HideAllContent()
    {
        objNewRecord.SetActive(false);
        btnQuestProg.gameObject.SetActive(false);
        g_reward.SetActive(false);
        listViewReward.SetActive(false);
        g_button.SetActive(false);
    }
    /// <summary>
    /// Set reward corresponding with name and value
    /// </summary>
    /// <param name="reward">nameItem</param>
    /// <param name="value">valueItem</param>
    public void SetAReward(ITEM_NAME reward, float value)
    {
        // Each new entry hides the list, so it stays hidden until ShowDelayReward shows it.
        listViewReward.SetActive(false);

        GameObject obj = Instantiate(prefabReward, listViewReward.transform);

        //if reward is Gold, this item is not GachaIcon, using to count gold for double gold
        if (reward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT))
        {
            if (listItemDoubleGold == null)
            {
                listItemDoubleGold = new List<GameObject>();
            }
            listItemDoubleGold.Add(obj);

            if (listItemDoubleGold.Count == 1)
            {
                obj.GetComponent<RewardVictory>().SetContent(reward, value, GOLD_REWARD.COLLECT);
            }
            else
            {
                obj.GetComponent<RewardVictory>().SetContent(reward, value);
            }
        }
        else
        {
            if (reward.Equals(ITEM_NAME.RANDOM_BOOSTER))
            {
                // A random booster becomes a concrete boost item according to the type of a
                // randomly picked booster config; any other type leaves RANDOM_BOOSTER unchanged.
                List<BoosterConfig> listBooster = UIConfig.Instance.GetBoostConfig().GetListBooster();

                switch (listBooster[UnityEngine.Random.Range(0, listBooster.Count)].type)
                {
                    case BOOSTER_TYPE.GUN:
                        reward = ITEM_NAME.DAMAGE_BOOST;
                        break;
                    case BOOSTER_TYPE.OVERLOAD:
                        reward = ITEM_NAME.OVERLOAD_BOOST;
                        break;
                    case BOOSTER_TYPE.SHIELD:
                        reward = ITEM_NAME.SHIELD_BOOST;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (reward.Equals(ITEM_NAME.RANDOM_EPIC_SHIP))
                {
                    List<UIReward> listLootBoxEpic = UIConfig.Instance.GetLootBoxConfig().GetLootBoxEpic();
                    // Integer Random.Range excludes its upper bound, and starting at 1 means the
                    // first loot box entry is never picked.
                    UIReward uireward = listLootBoxEpic[UnityEngine.Random.Range(1, listLootBoxEpic.Count)];
                    reward = uireward.itemReward;
                }
                else
                {
                    if (reward.Equals(ITEM_NAME.RANDOM_RARE_SHIP))
                    {
                        List<UIReward> listLootBoxRare = UIConfig.Instance.GetLootBoxConfig().GetLootBoxRare();
                        UIReward uireward = listLootBoxRare[UnityEngine.Random.Range(1, listLootBoxRare.Count)];
                        reward = uireward.itemReward;
                    }
                }
            }
        }

        // The resolved item, not the random placeholder, is shown and added. (int) truncates the
        // value, e.g. 12.7 adds 12.
        obj.GetComponent<RewardVictory>().SetContent(reward, value, GOLD_REWARD.COLLECT);
        // add value of reward to UIDataPlayer to show in reward shop
        UIPlayerInfor.Instance.AddReward(reward, (int)value);
    }

    /// <summary>
    /// Upgrade OnClick
    /// </summary>
    public void Upgrade_OnClick()
    {
        SoundManager.Instance.StopAllSound();
        InGameSound.Instance.ButtonMainMenu();
        if (!isClickUpgrade)
        {
            // The home screen is set to open on the upgrade tab before the fade starts.
            UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_UPGRADE;
            AnalyticDataCollector.Instance.upgradeDirectPoint = DirectPoint.endless;
            AnalyticsManager.Instance.EndlessEnd();
            FaderScene.Instance.GotoScreen(SCREEN_NAME.HOME);
            isClickUpgrade = true;
        }
    }
    /// <summary>
    /// GotoMainMenu OnClick
    /// </summary>
    public void MainMenu_OnClick()
    {
        SoundManager.Instance.StopAllSound();
        InGameSound.Instance.ButtonMainMenu();
        if (!isClickBack)
        {
            AnalyticDataCollector.Instance.mapDirectPoint = DirectPoint.endless;
            AnalyticsManager.Instance.EndlessEnd();

            // With a newly unlocked progression step the player goes to the home screen; otherwise
            // they go back to the level map in endless mode.
            if (CheckLiveTime.Instance.CheckHasNewUnLockProgress())
            {
                FaderScene.Instance.GotoScreen(SCREEN_NAME.HOME);
            }
            else
            {
                UIPlayerInfor.Instance.CurModePlay = MODE_PLAY.ENDLESS;
                FaderScene.Instance.GotoScreen(SCREEN_NAME.LEVELMAP);
            }

            isClickBack = true;
        }
    }
    
    public void Retry_Onclick()
    {
        SoundManager.Instance.StopAllSound();
        InGameSound.Instance.ButtonReplay();
        if (!isClickRetry)
        {
            AnalyticDataCollector.Instance.endlessDirectPoint = DirectPoint.replay;
            AnalyticsManager.Instance.EndlessEnd();
            FaderScene.Instance.GotoScreen(SCREEN_NAME.ENDLESSPLAY);
            isClickRetry = true;
        }
    }


    public void DoubleGold_OnClick()
    {
        AnalyticsManager.Instance.ShowAdsBonusClick(0);

        // Either outcome hides the button, so the ad is offered at most once per showing.
        AdsManager.Instance.ShowRewardVideoAds(result =>
        {
            if (result)
            {
                DoubleGoldSuccess();
                AnalyticsManager.Instance.ShowAdsBonusClickComplete();
            }
            else
            {
                DoubleGoldFail();
            }
        });
    }

    private void DoubleGoldSuccess()
    {
        // Every gold entry created by SetAReward is boosted.
        for (int i = 0; i < listItemDoubleGold.Count; i++)
        {
            listItemDoubleGold[i].GetComponent<RewardVictory>().BonusGold(true, GOLD_REWARD.REWARD);
        }
        btnDoubleGold.gameObject.SetActive(false);
    }

    private void DoubleGoldFail()
    {
        btnDoubleGold.gameObject.SetActive(false);
    }

    public void ShowQuestProgress()
    {
        LayerManager.CreateLayer<PopupQuestProgress>().Show(LAYER_TYPE.POPUP);
    }
}
