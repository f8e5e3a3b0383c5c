/*
 * Shows one quest as a row in the quest list and runs its claim flow. SetContentView is the entry
 * point: it fills the labels and icons, builds the button action, applies progression locks, sets
 * the visual state, and for an ads quest starts a countdown that ticks once a second. A claim goes
 * through CLaim_OnClick, then the ShowEffClaim coroutine, then SetNextStatusQuestClaimed, which
 * refreshes the quest manager or shrinks and removes the row, and then saves the quests. The
 * isClaimed, isShowEffectClaimed and isReceivedDailyGift flags carry state between these steps and
 * the OnEnable and OnDisable callbacks.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemQuest : MonoBehaviour
{
    [SerializeField]                private Button btn_claim;
    [SerializeField]                private Button btnDoing;
    [SerializeField]                private Button btnWatchAds;
    [SerializeField]                private Button btn_open;
    [SerializeField]                private Image  img_reward;
    [SerializeField]                private Image  img_bg_reward;
    [SerializeField]                private Image  img_bg_item_quest;
    [SerializeField]                private Image  img_hover_done;
    [SerializeField]                private Image  img_stick_finish;
    [SerializeField]                private Sprite spBgFinish;
    [SerializeField]                private Sprite spBgUnFinish;
    [SerializeField]                private Text   lb_quest_name;
    [SerializeField]                private Text   lb_decs;
    [SerializeField]                private Text   lb_progress;
    [SerializeField]                private Text   lb_reward;
    [SerializeField]                private Text   txt_completed;
    [SerializeField]                private GameObject slotReward;
    [SerializeField]                private GameObject prefabFxGold;
    [SerializeField]                private GameObject prefabFxCrystal;
    [SerializeField]                private Slider progressQuest;
    [SerializeField]                private Sprite spBGIncomplete;
    [SerializeField]                private Sprite spSliderInComplete;
    [SerializeField]                private Sprite spBGComplete;
    [SerializeField]                private Sprite spSliderComplete;
    /// <summary>
    /// Index that RemoveItem passes, together with quest_type, to RemoveItemAt when a login quest
    /// row removes itself.
    /// </summary>
    [HideInInspector] public int idItem;
    [HideInInspector] public int siblingIndex;
    [HideInInspector] public QUEST_TAB quest_type;
    private UnityAction _act;
    /// <summary>
    /// Blocks repeated claims. It is set on the first click and cleared again only when the claim
    /// moved the quest to a new level.
    /// </summary>
    private bool isClaimed;
    /// <summary>
    /// Result of UpdateNewLevelContent for the last claim. It decides whether the row refreshes in
    /// place or, for a login quest with no next level, is removed.
    /// </summary>
    private bool hasNewNextQuest;
    /// <summary>
    /// Set by the daily gift popup callback. It makes OnEnable claim on its own and makes
    /// ShowEffClaim skip the effect and its delay.
    /// </summary>
    private bool isReceivedDailyGift;
    /// <summary>
    /// True while ShowEffClaim waits on its effect. rewardClaimed and sumRewardClaimed hold what
    /// that claim grants, so OnDisable can still finish it.
    /// </summary>
    private bool isShowEffectClaimed;
    private ITEM_NAME rewardClaimed;
    private int sumRewardClaimed;
    /// <summary>
    /// Handle of the running ads countdown, kept so that SetContentView can stop it before starting
    /// another one.
    /// </summary>
    private Coroutine coroutine;
    private IQuest currentQuest;

    private void OnEnable()
    {
        // Starts the automatic claim after a received daily gift once the row is enabled, because
        // StartCoroutine needs an active object.
        if (isReceivedDailyGift)
            StartCoroutine(DelayRemoveQuestDailyGift());
    }

    /// <summary>
    /// Disabling the object stops ShowEffClaim partway through. When its effect was still playing,
    /// the status step after the claim and the claimed reward run here so the quest does not stay
    /// half-claimed.
    /// </summary>
    private void OnDisable()
    {
        if (isShowEffectClaimed)
        {
            SetNextStatusQuestClaimed();
            // The flag is cleared before the reward is granted, so a second disable cannot grant
            // the same reward again.
            isShowEffectClaimed = false;
            UIPlayerInfor.Instance.AddReward(rewardClaimed, sumRewardClaimed);
        }
    }

    public void SetContentView(IQuest quest)
    {
        currentQuest = quest;
        lb_quest_name.text = UILocalization.Instance.GetLocalizedValue(currentQuest.name);
        // The format arguments depend on the condition. RANDOM_SHIP gets sumValQuest and the ship
        // name made from valTarget. PASS_WAVE_WITH_TIME gets the fixed value 26. Every other
        // condition gets only sumValQuest.
        if (currentQuest.strCondition.Equals(QUEST_KILLER.RANDOM_SHIP.ToString()))
                lb_decs.text = string.Format(UILocalization.Instance.GetLocalizedValue(currentQuest.description, lb_decs),
                                             currentQuest.sumValQuest,
                                             ((SHIP_NAME)currentQuest.valTarget).ToString());
        else if (currentQuest.strCondition.Equals(QUEST_PERFORMANCE.PASS_WAVE_WITH_TIME.ToString()))
                lb_decs.text = string.Format(UILocalization.Instance.GetLocalizedValue(currentQuest.description, lb_decs),
                                             26);
        else
                lb_decs.text = string.Format(UILocalization.Instance.GetLocalizedValue(currentQuest.description, lb_decs),
                                             currentQuest.sumValQuest);
        // Shows, for example, 3/10. SetViewStatus later overwrites this for login quests (1/1) and
        // for finished quests (localized completed text).
        lb_progress.text =
                currentQuest.curProgress + "/" + currentQuest.sumValQuest;
        // The reward is cast to int and formatted with "," as the added character. The label is
        // hidden when the reward is 0.
        lb_reward.text = Static.FormatNumberAddChar((int)currentQuest.sumReward, ",");
        if (quest.sumReward == 0)
                lb_reward.gameObject.SetActive(false);
        else
                lb_reward.gameObject.SetActive(true);
        img_reward.sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(currentQuest.reward);
        img_bg_reward.sprite = UIConfig.Instance.GetItemConfig().GetSpriteBgItem(currentQuest.reward);
        _act = quest.act;
        // For the video ads condition, the button action is replaced by one that shows a rewarded
        // video.
        if (currentQuest.strCondition.Equals(QUEST_ADS.VIDEO_ADS.ToString()))
        {
            _act = () =>
            {
                AnalyticsManager.Instance.ShowAdsQuestClick();
                AdsManager.Instance.ShowRewardVideoAds(result =>
                {
                    // Progress changes only when the ad reports success. The stored watch time is
                    // what StartCountTimeAds later subtracts to compute the cooldown. UpdateUI
                    // then redraws the list.
                    if (result)
                    {
                        currentQuest.curProgress++;
                        currentQuest.questFinishViewed = false;
                        GameData.Instance.dataKeeper.SetTimeWatchAdsQuest();
                        SingletonLayer<IQuestMNG>.instance.UpdateUI();
                        AnalyticsManager.Instance.ShowAdsQuestClickComplete();
                    }
                });
            };
        }
        else
        {
            _act = quest.act;
        }

        // The lock check runs before SetViewStatus, which then decides which buttons are visible.
        CheckToShowOpenQuest();
        SetViewStatus();
        if (currentQuest.strTypeQuest.Equals(QUEST_TYPE2.ADS.ToString()))
        {
            // Stops any earlier countdown so that two loops never write the same label when
            // SetContentView is called again.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            // The countdown starts only when the quest manager, this row, its parent and its
            // grandparent are active, because a coroutine cannot start on an inactive object. A
            // missing parent also lets it start.
            if (SingletonLayer<IQuestMNG>.instance.gameObject.activeSelf &&
                gameObject.activeSelf)
            {
                var parent = transform.parent;
                if (parent != null)
                {
                    if (parent.gameObject.activeSelf)
                    {
                        var grandParent = parent.parent;
                        if (grandParent.gameObject != null)
                        {
                            if (grandParent.gameObject.activeSelf)
                            {
                                coroutine = StartCoroutine(StartCountTimeAds());
                            }
                        }
                        else
                            coroutine = StartCoroutine(StartCountTimeAds());
                    }
                }
                else
                    coroutine = StartCoroutine(StartCountTimeAds());
            }
        }
    }

    public IQuest Quest => currentQuest;

    private void CheckToShowOpenQuest()
    {
        // Each locked condition maps to one unlock step: endless mode, gacha, or ship upgrade. The
        // tooltip text comes from that step.
        var isBtbLock  = false;
        var contentTip = string.Empty;
        if (currentQuest.strCondition.Equals(QUEST_DIVERSITY.PASS_WAVE_X_ENDLESS.ToString()) &&
            !CheckLiveTime.Instance.IsUnlockProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS))
        {
                contentTip = UINavigatorController
                             .GetToolTipContentProgression(UNLOCK_PROGRESS.UNLOCK_ENDLESS
                                                         , SingletonLayer<IQuestMNG>.instance.TextToolTip);
                isBtbLock = true;
        }
        else if (currentQuest.strCondition.Equals(QUEST_SPEND.SPEND_CRYSTAL.ToString()) &&
                 !CheckLiveTime.Instance.IsUnlockProgression(UNLOCK_PROGRESS.UNLOCK_GACHA))
        {
                contentTip = UINavigatorController
                             .GetToolTipContentProgression(UNLOCK_PROGRESS.UNLOCK_GACHA
                                                         , SingletonLayer<IQuestMNG>.instance.TextToolTip);
                isBtbLock = true;
        }
        else if ((currentQuest.strCondition.Equals(QUEST_SPEND.SPEND_GOLD.ToString()) ||
                  currentQuest.strCondition.Equals(QUEST_SPEND.UPGRADE.ToString())) &&
                 !CheckLiveTime.Instance.IsUnlockProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP))
        {
                contentTip = UINavigatorController
                             .GetToolTipContentProgression(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP
                                                         , SingletonLayer<IQuestMNG>.instance.TextToolTip);
                isBtbLock = true;
        }
        else
        {
                isBtbLock = false;
        }

        // When locked, the button cannot be clicked, and the BuffTooltip delegate shows the tip
        // 1.7 units above the button.
        if (isBtbLock)
        {
                btnDoing.interactable = false;
                btnDoing.GetComponent<BuffTooltip>().SetDelegateEvent(a =>
                        {
                                var pos = btnDoing.transform.position;
                                SingletonLayer<IQuestMNG>.instance.ShowToolTipNotActiveQuest(new Vector3(pos.x,
                                        pos.y + 1.7f, 0f), contentTip);
                        }
                );
        }
        else
        {
                // The unlocked branch re-enables the button and removes the delegate, so a lock
                // set by an earlier call does not remain.
                btnDoing.interactable = true;
                btnDoing.GetComponent<BuffTooltip>().RemoveDelegate();
        }
    }

    /// <summary>
    /// Loops once a second until the ads cooldown is over, then enables the watch-ads button and
    /// ends.
    /// </summary>
    private IEnumerator StartCountTimeAds()
    {
        var isFinish = false;
        do
        {
            // Cooldown left is 3 minus the stored value. If that value is 1.5, hours is 1.5 and
            // the label shows FormatTime(5400). A result of 0 or less, or above 3, counts as
            // finished.
            float hours = 3;
            hours -= GameData.Instance.dataKeeper.GetLastTimeWatchAdsQuest();
            if (hours <= 3 && hours > 0)
            {
                btnWatchAds.transform.GetChild(0).GetComponent<Text>().text = Static.FormatTime((int)(hours * 60 * 60));
                btnWatchAds.GetComponent<Button>().interactable = false;
            }
            else
            {
                // The analytics event, the localized label and questFinishViewed are set once, on
                // the tick that ends the loop.
                AnalyticsManager.Instance.ShowAdsQuest();
                btnWatchAds.transform.GetChild(0).GetComponent<Text>().text =
                        UILocalization.Instance.GetLocalizedValue("txt_watch_ads");
                btnWatchAds.GetComponent<Button>().interactable = true;
                currentQuest.questFinishViewed = true;
                isFinish = true;
            }

            yield return new WaitForSeconds(1);
        } while (!isFinish);
    }

    /// <summary>
    /// State priority is login quest, then isFinishAll, then isFinish, then in progress. Only the
    /// first matching branch applies.
    /// </summary>
    private void SetViewStatus()
    {
        // A login quest shows only the open button and a full bar, whatever its stored progress.
        if (currentQuest.strTypeQuest.Equals(QUEST_TYPE2.LOGIN.ToString()))
        {
                btnDoing.gameObject.SetActive(false);
                btnWatchAds.gameObject.SetActive(false);
                btn_claim.gameObject.SetActive(false);
                btn_open.gameObject.SetActive(true);
                img_hover_done.gameObject.SetActive(false);
                txt_completed.gameObject.SetActive(false);
                img_stick_finish.gameObject.SetActive(false);
                img_bg_item_quest.sprite = spBgFinish;
                progressQuest.transform.GetChild(0).GetComponent<Image>().sprite = spBGComplete;
                progressQuest.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = spSliderComplete;
                lb_progress.text = "1/1";
                progressQuest.value = 1;
        }
        else if (currentQuest
                 .isFinishAll)
        {
                // Fully finished: done overlay, completed text and sticker are shown, all buttons
                // are hidden and the bar is full.
                img_hover_done.gameObject.SetActive(true);
                btnDoing.gameObject.SetActive(false);
                btnWatchAds.gameObject.SetActive(false);
                btn_claim.gameObject.SetActive(false);
                btn_open.gameObject.SetActive(false);
                txt_completed.gameObject.SetActive(true);
                img_stick_finish.gameObject.SetActive(true);
                img_bg_item_quest.sprite = spBgUnFinish;
                progressQuest.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = spSliderInComplete;
                progressQuest.value = 1;
        }
        else if (currentQuest
                 .isFinish)
        {
                // Finished at the current level: only the claim button is shown.
                btnDoing.gameObject.SetActive(false);
                btnWatchAds.gameObject.SetActive(false);
                btn_claim.gameObject.SetActive(true);
                btn_open.gameObject.SetActive(false);
                txt_completed.gameObject.SetActive(false);
                img_hover_done.gameObject.SetActive(false);
                img_stick_finish.gameObject.SetActive(false);
                img_bg_item_quest.sprite = spBgFinish;
                progressQuest.transform.GetChild(0).GetComponent<Image>().sprite = spBGComplete;
                progressQuest.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = spSliderComplete;
                lb_progress.text = UILocalization.Instance.GetLocalizedValue("txt_completed", lb_progress);
                progressQuest.value = 1;
        }
        else
        {
                img_bg_item_quest.sprite = spBgUnFinish;
                img_hover_done.gameObject.SetActive(false);
                progressQuest.transform.GetChild(0).GetComponent<Image>().sprite = spBGIncomplete;
                progressQuest.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = spSliderInComplete;
                txt_completed.gameObject.SetActive(false);
                img_stick_finish.gameObject.SetActive(false);
                // An in-progress ads quest shows the watch-ads button. Every other quest shows the
                // doing button.
                if (currentQuest.strCondition.Equals(QUEST_ADS.VIDEO_ADS.ToString()))
                {
                        btnWatchAds.gameObject.SetActive(true);
                        btnDoing.gameObject.SetActive(false);
                }
                else
                {
                        btnWatchAds.gameObject.SetActive(false);
                        btnDoing.gameObject.SetActive(true);
                }

                btn_claim.gameObject.SetActive(false);
                btn_open.gameObject.SetActive(false);
                progressQuest.value = currentQuest.curProgress / currentQuest.sumValQuest;
        }
    }

    /// <summary>
    /// Only the first click counts until isClaimed is cleared. A crystal reward logs a gem claim
    /// and a gold reward logs a gold claim, each tagged with whether the quest layer's current tab
    /// is the daily tab.
    /// </summary>
    public void CLaim_OnClick()
    {
        if (!isClaimed)
        {
            isClaimed = true;
            if (currentQuest.reward == ITEM_NAME.CRYSTAL_MEDIUM_AMOUNT || currentQuest.reward == ITEM_NAME.CRYSTAL_SMALL_AMOUNT)
            {
                OutGameSound.Instance.PlaySoundClaimGem();
                AnalyticDataCollector.Instance.ClaimGemQuest(
                        LayerManager.CreateLayer<IQuestMNG>().curTab.Equals(QUEST_TAB.TAB_DAILY),
                        (int) currentQuest.sumReward);
            }

            if (currentQuest.reward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT))
            {
                OutGameSound.Instance.PlaySoundClaimGem();
                AnalyticDataCollector.Instance.ClaimGoldQuest(
                    LayerManager.CreateLayer<IQuestMNG>().curTab.Equals(QUEST_TAB.TAB_DAILY),
                    (int) currentQuest.sumReward);
            }

            // The reward and its amount are read before UpdateNewLevelContent runs, so the effect
            // and the grant use the values of the quest that was just claimed.
            var reward = currentQuest.reward;
            var sumReward = (int) currentQuest.sumReward;
            hasNewNextQuest = currentQuest.UpdateNewLevelContent();
            StartCoroutine(ShowEffClaim(reward, sumReward));
            OutGameSound.Instance.PlaySoundClickButton();
        }
    }

    /// <summary>
    /// Finds the object named UICanvas and spawns the effect there at the reward slot's position:
    /// gold for GOLD_SMALL_AMOUNT, crystal otherwise.
    /// </summary>
    private IEnumerator ShowEffClaim(ITEM_NAME reward, int sumReward)
    {
        var    ui = GameObject.Find("UICanvas");
        GameObject fx = null;
        isShowEffectClaimed = true;
        rewardClaimed = reward;
        sumRewardClaimed = sumReward;
        // A daily gift claim skips the effect and the 0.8 second wait, so the status step and the
        // grant happen at once.
        if (!isReceivedDailyGift)
        {
            if (currentQuest.reward == ITEM_NAME.GOLD_SMALL_AMOUNT)
            {
                fx = Instantiate(prefabFxGold, ui.transform);
            }
            else
            {
                fx = Instantiate(prefabFxCrystal, ui.transform);
            }

            fx.transform.position = slotReward.transform.position;
            yield return new WaitForSeconds(0.8f);
        }

        // The flag is cleared before the grant, so OnDisable does not repeat this claim.
        isShowEffectClaimed = false;
        SetNextStatusQuestClaimed();
        UIPlayerInfor.Instance.AddReward(reward, sumReward);
    }

    /// <summary>
    /// Without a next level, a login quest shrinks its first child to 0.2 over 0.2 seconds and then
    /// removes itself. Other quests refresh and keep isClaimed set. With a next level, the row
    /// refreshes and can be claimed again. Both paths save.
    /// </summary>
    private void SetNextStatusQuestClaimed()
    {
        if (!hasNewNextQuest)
        {
            if (currentQuest
                .strTypeQuest.Equals(QUEST_TYPE2.LOGIN.ToString()))
            {
                transform.GetChild(0).DOScale(0.2f, 0.2f).OnComplete(() => { RemoveItem(); });
            }
            else
            {
                SingletonLayer<IQuestMNG>.instance.UpdateUI();
            }
        }
        else
        {
            SingletonLayer<IQuestMNG>.instance.UpdateUI();
            isClaimed = false;
        }

        GameData.Instance.questKeeper.SaveQuest();
    }

    private void RemoveItem()
    {
        // The tween callback runs later, so the quest manager may be gone by then.
        if (SingletonLayer<IQuestMNG>.instance != null)
            SingletonLayer<IQuestMNG>.instance.RemoveItemAt(idItem, quest_type);
    }

    public void Doing_OnClick()
    {
        if (_act != null)
            _act();
        OutGameSound.Instance.PlaySoundClickButton();
    }

    /// <summary>
    /// Only login quests respond. The popup callback raises progress by one and re-evaluates the
    /// status. The claim itself follows in OnEnable through DelayRemoveQuestDailyGift.
    /// </summary>
    public void Open_OnClick()
    {
        if (currentQuest.strTypeQuest.Equals(QUEST_TYPE2.LOGIN.ToString()))
        {
            LayerManager.CreateLayer<PopupDailyGift>().Show();
            LayerManager.CreateLayer<PopupDailyGift>().actCallBackClaimed = () =>
            {
                isReceivedDailyGift = true;
                btn_open.interactable = false;
                currentQuest.curProgress++;
                currentQuest.CheckStatus();
            };
            OutGameSound.Instance.PlaySoundClickButton();
        }
    }

    private IEnumerator DelayRemoveQuestDailyGift()
    {
        // Waits 0.1 seconds after enabling, then claims only if the gift made the quest finished.
        yield return new WaitForSeconds(0.1f);
        if (currentQuest
            .isFinish)
        {
                CLaim_OnClick();
        }
    }
}
