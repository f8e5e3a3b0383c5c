/*
 * Runs the end-of-level win popup. ShowPopupVictory turns each gold amount into a credited reward
 * row, then SetStatesVictory stores the three objective flags, saves progress and star count, adds
 * the rewards configured for that star count and sends analytics. A coroutine then reveals the
 * stars, the objective marks, the reward list and the buttons in timed steps, and may offer a
 * video ad that raises the gold rows. The state1–3 flags are shared by GetStars and
 * SetSpMarkStatus, so they must be set before the reveal coroutine reads them. The back and retry
 * handlers act only once each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Firebase.Analytics;
using System;

public class PopupVictory : MonoBehaviour
{
    [SerializeField]
    GameObject g_star;
    [SerializeField]
    GameObject g_status;
    [SerializeField]
    GameObject g_reward;
    [SerializeField]
    GameObject g_buttons;
    [SerializeField]
    GameObject listViewReward;
    [SerializeField]
    GameObject prefabReward;
    [SerializeField]
    GameObject labelVictory;
    [SerializeField]
    GameObject baseStar;
    [SerializeField]
    Sprite spSucces;
    [SerializeField]
    Sprite spFail;
    [SerializeField]
    Animator animatorSummury;
    [SerializeField]
    Button btnDoubleGold;
    [SerializeField]
    Button btnQuestProg;
    [SerializeField]
    Button btnNext;
    [SerializeField]
    Text txt_goldAds;
    [SerializeField]
    Tooltip tooltip;

    /// <summary>
    /// Gold reward rows in the order they were added. The list is created on the first gold reward
    /// in SetAReward, and DoubleGoldSuccess later walks it to apply the ad bonus to every row.
    /// </summary>
    List<GameObject> listItemDoubleGold;
    /// <summary>
    /// Objective results set by SetStatesVictory. Each true flag counts as one star in GetStars and
    /// picks the success sprite for its row in SetSpMarkStatus.
    /// </summary>
    bool state1, state2, state3;

    /// <summary>
    /// Running total of every gold amount passed to SetAReward.
    /// </summary>
    float sumGoldReward;

    [HideInInspector]
    public int rewardGold, rewardGem;
    [HideInInspector]
    public int rewardGoldDrop;
    /// <summary>
    /// Name of the last reward that is neither gold nor crystal. It keeps its "none" text when
    /// there was no such reward, and it is reported to analytics.
    /// </summary>
    string rewardPiece = "none";

    bool doubleClicked;

    /// <summary>
    /// Set when the ad button is shown. It is false at player level 32 or below, where the ad
    /// doubles gold, and true above that, where DoubleGoldSuccess passes it negated as isX2, so
    /// each row gains half.
    /// </summary>
    bool isBonus = false;

    /// <summary>
    /// One-shot guards. Repeated taps on back or retry log and navigate only once.
    /// </summary>
    bool isClickBackMenu = false;
    bool isClickRetry = false;
    bool isClickNext = false;

    void Start()
    {

    }

    /// <summary>
    /// Stops the noise loop that ShowPopupVictory started, whenever this object is disabled.
    /// </summary>
    private void OnDisable()
    {
        InGameSound.Instance.StopNoiseScape(true);
    }
    /// <summary>
    /// Resets the popup to an empty state, so the reveal coroutine can switch each part on in turn.
    /// </summary>
    private void HideAllContent()
    {
        g_buttons.SetActive(false);
        tooltip.gameObject.SetActive(false);
        btnQuestProg.gameObject.SetActive(false);

        this.HideAllStar();
        this.HideStatus();
        this.HideReward();
    }

    /// <summary>
    /// The first three children of g_star each hold one star, and all three are hidden along with
    /// their base.
    /// </summary>
    void HideAllStar()
    {
        baseStar.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            g_star.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Entry point. Every goldReward value becomes a gold row credited through SetAReward. At least
    /// one value is needed, because goldReward[0] is read without a length check. Example: (true,
    /// false, true, 150, 300) adds rows of 150 and 300, sets rewardGoldDrop to 150 and rewardGold
    /// to 300, and gives two stars.
    /// </summary>
    public void ShowPopupVictory(bool status1, bool status2, bool status3, params int[] goldReward)
    {
        this.HideAllContent();
        this.gameObject.SetActive(true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        for (int i = 0; i < goldReward.Length; i++)
        {
            this.SetAReward(ITEM_NAME.GOLD_SMALL_AMOUNT, goldReward[i]);
        }
        this.rewardGoldDrop = goldReward[0];
        if (goldReward.Length >= 2)
        {
            this.rewardGold = goldReward[1];
        }

        // This must run before the reveal coroutine starts, because that coroutine reads the star
        // flags it sets.
        SetStatesVictory(status1, status2, status3);
        StartCoroutine(StartShowContentVictory());

        // Next is disabled from level 96 on, and NextLevel_Onclick checks the same bound.
        if (UINaviInGame.instance.GetCurLevel() >= 96)
        {
            btnNext.interactable = false;
        }

        AnalyticDataCollector.Instance.LevelEnd();

        InGameSound.Instance.NoiseScape(true);
        InGameSound.Instance.StopSoundTrack();
        InGameSound.Instance.PlayVictory();

        // If turning off the warning UI throws, the exception is reported to Crashlytics and the
        // popup carries on.
        try
        {
            UIInGame.Instance.WarningUI(false);

        }
        catch (Exception e)
        {
            Fabric.Crashlytics.Crashlytics.RecordCustomException("PopupVictory", "Turn Off WarningUI Exception", e.Message);
        }
    }

    /// <summary>
    /// Timed reveal. Example with two stars: after 1.8s the star base appears, and the stars show
    /// 0.1s and 0.6s later. The wait of 2 × 0.5 + 0.5 = 1.5s covers them before the label moves up.
    /// The status rows and the reward list are awaited in order, then the buttons appear.
    /// </summary>
    IEnumerator StartShowContentVictory()
    {
        yield return new WaitForSeconds(1.8f);
        StartCoroutine(SetDelayShowStar(0.1f));

        yield return new WaitForSeconds(this.GetStars() * 0.5f + 0.5f);
        float timeMvLabelVictory = 0.5f;

        // Disabling the animator stops it from driving the label while the DOTween move runs.
        animatorSummury.enabled = false;

        labelVictory.transform.DOLocalMoveY(395, timeMvLabelVictory);

        yield return new WaitForSeconds(0.2f);
        yield return StartCoroutine(SetDelayShowStatus(0.1f));

        yield return StartCoroutine(SetDelayShowReward(1.4f));

        g_buttons.SetActive(true);
 
        // The ad button appears only if a video ad is ready. At player level 32 or below it offers
        // doubled gold, and above that it offers a bonus. isBonus records which case applies, for
        // DoubleGoldSuccess.
        if (AdsManager.Instance.VideoAdsReady())
        {
            if (UIPlayerInfor.Instance.CurrentLevel <= 32)
            {
                AnalyticsManager.Instance.ShowAdsBonus(UINaviInGame.instance.GetCurLevel());
                txt_goldAds.text = Localization.LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.lb_btn_gold_ads_double);
                btnDoubleGold.gameObject.SetActive(true);
                isBonus = false;
            }
            else
            {
                txt_goldAds.text = Localization.LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.lb_btn_gold_ads_bonus); ;
                btnDoubleGold.gameObject.SetActive(true);
                isBonus = true;

                AnalyticsManager.Instance.ShowAdsBonus(UIPlayerInfor.Instance.CurrentLevel);
            }
        }
        else
        {
            btnDoubleGold.gameObject.SetActive(false);
        }

        int s = GetStars();
        // Winning level 4, 8, 12 or 16 writes 1 to the starter-pack flag in the data keeper.
        if (UIPlayerInfor.Instance.CurrentLevel == 4 || UIPlayerInfor.Instance.CurrentLevel == 8 ||
            UIPlayerInfor.Instance.CurrentLevel == 12 || UIPlayerInfor.Instance.CurrentLevel == 16)
        {
            GameData.Instance.dataKeeper.SetGetStaterPack1stWinLevel(1);
        }

        if (Static.useRating)
            StartCoroutine(ShowPopupRating());
    }

    /// <summary>
    /// Offers the rating popup after levels 8, 16 and 24, once each. The value returned by
    /// SetGetLevelShowRating(0) is compared with the level. Only if it is lower is the level stored
    /// and the popup opened. Example: a stored 8 on level 16 gives 8 &lt; 16, so 16 is stored and
    /// the popup shows. A replay of level 16 then finds 16 and skips it.
    /// </summary>
    IEnumerator ShowPopupRating()
    {
        yield return new WaitForSeconds(0.5f);
        if (UIPlayerInfor.Instance.CurrentLevel == 8)
        {
            if (GameData.Instance.dataKeeper.SetGetLevelShowRating(0) < 8)
            {
                GameData.Instance.dataKeeper.SetGetLevelShowRating(8);
                LayerManager.CreateLayer<RatingController>().Show(LAYER_TYPE.POPUP);
            }
        }
        else if (UIPlayerInfor.Instance.CurrentLevel == 16)
        {
            if (GameData.Instance.dataKeeper.SetGetLevelShowRating(0) < 16)
            {
                GameData.Instance.dataKeeper.SetGetLevelShowRating(16);
                LayerManager.CreateLayer<RatingController>().Show(LAYER_TYPE.POPUP);
            }
        }
        else if (UIPlayerInfor.Instance.CurrentLevel == 24)
        {
            if (GameData.Instance.dataKeeper.SetGetLevelShowRating(0) < 24)
            {
                GameData.Instance.dataKeeper.SetGetLevelShowRating(24);
                LayerManager.CreateLayer<RatingController>().Show(LAYER_TYPE.POPUP);
            }
        }
    }

    /// <summary>
    /// Adds one row under listViewReward and credits the item to the player at once, with the value
    /// truncated to int. The list is hidden while rows are added, and SetDelayShowReward shows it
    /// again. A crystal reward overwrites rewardGem, and any other non-gold item overwrites
    /// rewardPiece.
    /// </summary>
    public void SetAReward(ITEM_NAME reward, float value)
    {
        listViewReward.SetActive(false);
        GameObject g_rewardInfo = Instantiate(prefabReward, listViewReward.transform);
        UIPlayerInfor.Instance.AddReward(reward, (int)value);
        if (reward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT))
        {
            if (listItemDoubleGold == null)
            {
                listItemDoubleGold = new List<GameObject>();
            }
            sumGoldReward += value;
            listItemDoubleGold.Add(g_rewardInfo);

            // Only the first gold row gets COLLECT. Every later gold row gets REWARD.
            if (listItemDoubleGold.Count == 1)
            {
                g_rewardInfo.GetComponent<RewardVictory>().SetContent(reward, value, GOLD_REWARD.COLLECT);
            }
            else
            {
                g_rewardInfo.GetComponent<RewardVictory>().SetContent(reward, value, GOLD_REWARD.REWARD);
            }
        }
        else
        {
            g_rewardInfo.GetComponent<RewardVictory>().SetContent(reward, value, GOLD_REWARD.COLLECT);
        }

        if (reward.Equals(ITEM_NAME.CRYSTAL_SMALL_AMOUNT))
        {
            rewardGem = (int)value;
        }
        else if (!reward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT))
        {
            rewardPiece = reward.ToString();
        }
    }

    /// <summary>
    /// Shows the reward panel after delayTime, then the row list 0.5s later.
    /// </summary>
    IEnumerator SetDelayShowReward(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        g_reward.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        listViewReward.SetActive(true);
    }

    IEnumerator SetDelayShowStar(float timeDelay)
    {
        baseStar.SetActive(true);
        yield return new WaitForSeconds(timeDelay);
        ShowStar(this.GetStars());
    }

    /// <summary>
    /// Starts one coroutine per star, each 0.5s after the one before. Example: three stars appear
    /// at 0, 0.5 and 1.0s. With zero stars nothing is shown.
    /// </summary>
    void ShowStar(int sumStar)
    {
        if (sumStar == 0)
        {
            return;
        }

        float delayShow = 0.5f;
        for (int i = 0; i < sumStar; i++)
        {
            float delayTime = i * delayShow;
            StartCoroutine(ShowDelayStar(delayTime, i));
        }
    }

    /// <summary>
    /// Children 1 to 3 of g_status are the objective rows. Child 0 is left as it is.
    /// </summary>
    void HideStatus()
    {
        for (int i = 1; i <= 3; i++)
        {
            g_status.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    void HideReward()
    {
        listViewReward.SetActive(false);
        g_reward.SetActive(false);
    }

    IEnumerator ShowDelayStar(float delayTime, int numStar)
    {
        yield return new WaitForSeconds(delayTime);
        g_star.transform.GetChild(numStar).gameObject.SetActive(true);
    }

    /// <summary>
    /// Stores the flags, then derives the star count and saves progress. It then sets the
    /// interactable state of the Next controls and adds the star-based rewards. The rewards are
    /// added before the analytics calls, so rewardGem and rewardPiece already hold their values
    /// when they are reported.
    /// </summary>
    public void SetStatesVictory(bool state1, bool state2, bool state3)
    {
        this.state1 = state1;
        this.state2 = state2;
        this.state3 = state3;

        int star = GetStars();

        this.StoreDataVictory(star);
        this.CheckAbleNextLevel();

        GetRewardCrystalAndPeice(star);

        AnalyticDataCollector.Instance.analIngame.Reward(rewardGold, rewardGem, rewardGoldDrop, rewardPiece);
        AnalyticDataCollector.Instance.EndCampaign(true, rewardGoldDrop, rewardGold, rewardGem, star);
    }

    /// <summary>
    /// Marks the current level as unlocked and saves it as won with its star count. A three-star
    /// win also goes to the quest tracker.
    /// </summary>
    void StoreDataVictory(int stars)
    {
        GameData.Instance.dataKeeper.SetCurrentLevelUnlock(UIPlayerInfor.Instance.CurrentLevel);
        GameData.Instance.dataKeeper.UpdateLevelProgress(UIPlayerInfor.Instance.CurrentLevel, true, stars);

        if (stars >= 3)
        {
            QuestDataCollection.Instance.SetGetGoodRating(UIPlayerInfor.Instance.CurrentLevel);
        }
    }

    /// <summary>
    /// Child 2 of g_buttons and its own child 2 are enabled only when CanPlayLevel allows the next
    /// level. Otherwise both are disabled, and the inner child's BuffTooltip is wired to show "Not
    /// enough star" and to hide it again.
    /// </summary>
    void CheckAbleNextLevel()
    {
        BuffTooltip btooltip = g_buttons.transform.GetChild(2).GetChild(2).GetComponent<BuffTooltip>();

        if (UIPlayerInfor.Instance.CanPlayLevel(UIPlayerInfor.Instance.CurrentLevel + 1))
        {
            g_buttons.transform.GetChild(2).GetComponent<Button>().interactable = true;
            g_buttons.transform.GetChild(2).GetChild(2).GetComponent<Button>().interactable = true;
        }
        else
        {
            g_buttons.transform.GetChild(2).GetComponent<Button>().interactable = false;
            g_buttons.transform.GetChild(2).GetChild(2).GetComponent<Button>().interactable = false;
            btooltip.SetDelegateEvent(ShowTooltipNotEnoughtStar, CloseTooltip, 0);
        }
    }

    /// <summary>
    /// The star count is the number of true flags, from 0 to 3.
    /// </summary>
    int GetStars()
    {
        int numStarGot = 0;
        if (state1)
        {
            numStarGot++;
        }
        if (state2)
        {
            numStarGot++;
        }
        if (state3)
        {
            numStarGot++;
        }
        return numStarGot;
    }

    /// <summary>
    /// Reveals rows 1 to 3 at 0.3, 0.6 and 0.9s after delayTime. The caller's wait ends once these
    /// coroutines have started, not when the rows appear. The next step's 1.4s delay outlasts them.
    /// </summary>
    IEnumerator SetDelayShowStatus(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        int sumStatus = 3;
        float delayShow = 0.3f;
        for (int i = 1; i <= sumStatus; i++)
        {
            float delayTime1 = i * delayShow;
            StartCoroutine(ShowStatus(delayTime1, i));
        }
    }

    IEnumerator ShowStatus(float delayTime, int idStatus)
    {
        yield return new WaitForSeconds(delayTime);

        g_status.transform.GetChild(idStatus).gameObject.SetActive(true);
        SetSpMarkStatus(idStatus);
    }

    /// <summary>
    /// Gives child 1 of the row the success or fail sprite, according to the matching flag.
    /// </summary>
    void SetSpMarkStatus(int idStatus)
    {
        bool state = false;
        switch (idStatus)
        {
            case 1:
                state = this.state1;
                break;
            case 2:
                state = this.state2;
                break;
            case 3:
                state = this.state3;
                break;
            default:
                break;
        }
        if (state)
        {
            g_status.transform.GetChild(idStatus).transform.GetChild(1).GetComponent<Image>().sprite = spSucces;
        }
        else
        {
            g_status.transform.GetChild(idStatus).transform.GetChild(1).GetComponent<Image>().sprite = spFail;

        }
    }

    /// <summary>
    /// Sound stops on every tap, but logging and the move to the level map happen only on the
    /// first. The revive count is reported as 3 minus reviveCount.
    /// </summary>
    public void BackMenu_OnClick()
    {
        SoundManager.Instance.StopAllSound();
        InGameSound.Instance.StopSoundTrack();
        InGameSound.Instance.ButtonMainMenu();

        if (!isClickBackMenu)
        {
            AnalyticDataCollector.Instance.mapDirectPoint = DirectPoint.endlevel;

            AnalyticsManager.Instance.LevelEnd("win", GameData.Instance.dataKeeper.GetStarRatingByLevel(UIPlayerInfor.Instance.CurrentLevel),
            "levelmap");
            AnalyticsManager.Instance.CustomLevelEnd(UIPlayerInfor.Instance.CurrentLevel, "win", 3 - UINaviInGame.instance.reviveCount);

            FaderScene.Instance.GotoScreen(SCREEN_NAME.LEVELMAP);
            isClickBackMenu = true;
        }
    }

    /// <summary>
    /// From level 96 on, Next does nothing. Otherwise a confirm popup for the next level opens, and
    /// DoNextLevel runs only through its callback.
    /// </summary>
    public void NextLevel_Onclick()
    {
        if (UINaviInGame.instance.GetCurLevel() >= 96)
        {
            return;
        }

        PopupLevelConfirm confirmLevel = LayerManager.CreateLayer<PopupLevelConfirm>();
        confirmLevel.ShowStatus(UIPlayerInfor.Instance.CurrentLevel + 1);
        confirmLevel.Show(LAYER_TYPE.POPUP);
        confirmLevel.SetCallBackNextLevel(DoNextLevel);
    }

    /// <summary>
    /// Logs the win, raises the current level by one, and loads the play screen for that level.
    /// </summary>
    void DoNextLevel()
    {
        SoundManager.Instance.StopAllSound();
        AnalyticDataCollector.Instance.levelDirectPoint = DirectPoint.previous_level;

        AnalyticsManager.Instance.LevelEnd("win", GameData.Instance.dataKeeper.GetStarRatingByLevel(UIPlayerInfor.Instance.CurrentLevel), "ingame");
        AnalyticsManager.Instance.CustomLevelEnd(UIPlayerInfor.Instance.CurrentLevel, "win", 3 - UINaviInGame.instance.reviveCount);

        UIPlayerInfor.Instance.SetCurrentLevel(UIPlayerInfor.Instance.CurrentLevel + 1);
        FaderScene.Instance.GotoScreen(SCREEN_NAME.PLAY);
        InGameSound.Instance.ButtonNext();
    }

    /// <summary>
    /// The first tap logs the win and opens a confirm popup for the same level. Confirming reloads
    /// the play screen without changing the level.
    /// </summary>
    public void Retry_OnClick()
    {
        SoundManager.Instance.StopAllSound();
        InGameSound.Instance.ButtonReplay();
        if (!isClickRetry)
        {
            AnalyticDataCollector.Instance.levelDirectPoint = DirectPoint.replay;
            AnalyticsManager.Instance.LevelEnd("win", GameData.Instance.dataKeeper.GetStarRatingByLevel(UIPlayerInfor.Instance.CurrentLevel), "ingame");
            AnalyticsManager.Instance.CustomLevelEnd(UIPlayerInfor.Instance.CurrentLevel, "win", 3 - UINaviInGame.instance.reviveCount);

            InGameSound.Instance.ButtonPlay();

            PopupLevelConfirm confirmLevel = LayerManager.CreateLayer<PopupLevelConfirm>();
            confirmLevel.ShowStatus(UIPlayerInfor.Instance.CurrentLevel);
            confirmLevel.Show(LAYER_TYPE.POPUP);
            confirmLevel.SetCallBackNextLevel(() =>
            {
                FaderScene.Instance.GotoScreen(SCREEN_NAME.PLAY);
            });

            isClickRetry = true;
        }
    }

    /// <summary>
    /// Plays a rewarded video. On success every gold row is raised and the button hidden, and on
    /// failure the button is only hidden.
    /// </summary>
    public void DoubleGold_OnClick()
    {
        AnalyticsManager.Instance.ShowAdsBonusClick(UINaviInGame.instance.GetCurLevel());

        AdsManager.Instance.ShowRewardVideoAds(result =>
        {
            if (result == true)
            {
                DoubleGoldSuccess();
                AnalyticsManager.Instance.ShowAdsBonusClickComplete();
            }
            else
            {
                DoubleGoldFail();
            }
        });
        if (isBonus)
        {
            AnalyticsManager.Instance.ShowAdsBonusClick(UIPlayerInfor.Instance.CurrentLevel);
        }
    }

    /// <summary>
    /// !isBonus becomes isX2. A row of 200 goes to 400 (adding 200) at level 32 or below, and to
    /// 300 (adding 100) above it.
    /// </summary>
    void DoubleGoldSuccess()
    {
        for (int i = 0; i < listItemDoubleGold.Count; i++)
        {
            listItemDoubleGold[i].GetComponent<RewardVictory>().BonusGold(!isBonus, GOLD_REWARD.COLLECT);
        }
        btnDoubleGold.gameObject.SetActive(false);
    }

    void DoubleGoldFail()
    {
        btnDoubleGold.gameObject.SetActive(false);
    }

    /// <summary>
    /// Add reward crystal vs piece when win this level
    /// </summary>
    /// <param name="starCount">star rated for this mission</param>
    void GetRewardCrystalAndPeice(int starCount)
    {
        // Each configured reward for this star count and level goes through SetAReward. So it is
        // shown, credited and reported the same way as the gold rows.
        List<UIReward> campaignRewards = UIConfig.Instance.GetCampaignRewardConfig().GetRewardEndGame2(starCount, UIPlayerInfor.Instance.CurrentLevel, false);

        for (int i = 0; i < campaignRewards.Count; i++)
        {
            UIReward reward = campaignRewards[i];
            this.SetAReward(reward.itemReward, reward.sumReward);
        }
    }

    /// <summary>
    /// Show handler registered with the BuffTooltip in CheckAbleNextLevel. The int argument is not
    /// read.
    /// </summary>
    void ShowTooltipNotEnoughtStar(int arg)
    {
        tooltip.gameObject.SetActive(true);
        tooltip.SetToolTipType(TOOLTIP_TYPE.NORMAL);
        tooltip.SetContent("Not enough star");
    }

    /// <summary>
    /// Schedules a hide after 0.5s, but only if the tooltip is showing.
    /// </summary>
    void CloseTooltip(int arg)
    {
        if (tooltip.gameObject.activeSelf)
            tooltip.SetDelayHide(0.5f);
    }

    /// <summary>
    /// Returns 0 until the unlock progression passes 32, then a random whole amount from 600 to
    /// 1799, since Random.Range with ints excludes the upper bound.
    /// </summary>
    float GetGoldBonusVictory()
    {
        float goldBonus = 0;
        if (GameData.Instance.dataKeeper.GetCurrentLevelUnlockProgression() > 32)
        {
            goldBonus = Mathf.Floor(UnityEngine.Random.Range(600, 1800));
        }
        return goldBonus;
    }

    /// <summary>
    /// Opens the quest progress popup as a new popup layer.
    /// </summary>
    public void ShowQuestProgress()
    {
        PopupQuestProgress progQuestShower = LayerManager.CreateLayer<PopupQuestProgress>();
        progQuestShower.Show(LAYER_TYPE.POPUP);
    }
}
