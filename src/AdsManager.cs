/*
 * Runs one rewarded-video ad for the whole game, and the first instance survives scene loads.
 * Start initializes the ads SDK, hooks the ad events and requests the first video. Each request
 * sets a reloading flag that the loaded and failed handlers clear, so ReloadAds does not send a
 * second request while one is pending. ShowRewardVideoAds stores a callback. When the ad closes,
 * the callback gets true if a reward was flagged; otherwise CheckAds waits briefly for a late
 * reward before reporting false. A new video is requested after every close.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using System.Collections;

public class AdsManager : MonoBehaviour {
    static AdsManager instance;
    /// <summary>
    /// True from ShowRewardVideoAds until the closed event, so callers can tell an ad is on screen.
    /// </summary>
    bool showingAds = false;
    
    /// <summary>
    /// Callback for the current showing; it stays set after firing and is replaced by the next
    /// ShowRewardVideoAds.
    /// </summary>
    Action<bool> videoAdsFinishAction;

    RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Reset on each show and set by either the completed or the rewarded event; it is read on
    /// close and by CheckAds.
    /// </summary>
    bool recieveReward;
    /// <summary>
    /// True while a load request is pending; cleared by the loaded or failed-to-load handler.
    /// </summary>
    bool isAdsReloading = false;

    /// <summary>
    /// Timestamp of the last show; CheckAds compares it with the current time to pick its wait
    /// window.
    /// </summary>
    long showAdTime = 0;
    
    public static AdsManager Instance { get { return instance; } }

    public bool ShowingAds { get { return showingAds; } }

	void Awake () {
        // A later AdsManager finds the first one already set and destroys its own object, so only
        // one keeps handling ad events.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdCompleted += HandleRewardBasedVideoCompleted;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        // The first video is requested only after every handler is attached, so an early load or
        // failure still clears isAdsReloading.
        RequestRewardBasedVideo();
    }

    private void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);
        isAdsReloading = true;
    }

    public void ReloadAds()
    {
        // Requests only when nothing is loaded and no request is already pending.
        if(!rewardBasedVideo.IsLoaded() && !isAdsReloading)
            RequestRewardBasedVideo();
    }
    
    public bool VideoAdsReady()
    {
        if (!rewardBasedVideo.IsLoaded())
        {
            ReloadAds();
            // Reports not ready at once; a load started here can only help a later call.
            return false;
        }
        else return rewardBasedVideo.IsLoaded();
    }

    #region HandleRewardBasedVideo Events

    void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("RewardBasedVideoLoaded");
        isAdsReloading = false;
    }

    public void ShowRewardVideoAds(Action<bool> action = null)
    {
        showingAds = true;
        videoAdsFinishAction = action;
        // Clear any reward left from an earlier showing so it cannot count for this one.
        recieveReward = false;
        Debug.Log("Adapter Name: " + rewardBasedVideo.MediationAdapterClassName());
        rewardBasedVideo.Show();
        showAdTime = Static.CurrentTimeInMilisec;
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("Ads Started");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
        isAdsReloading = false;
    }

    public void HandleRewardBasedVideoCompleted(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoCompleted event received");
        recieveReward = true;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoClosed event received");
        showingAds = false;
        // The reward is already known, so the callback gets true at once.
        if (recieveReward)
        {
            if (videoAdsFinishAction != null) videoAdsFinishAction(recieveReward);
        }
        else 
        {
            // No reward yet: the reward event may arrive after the close, so CheckAds polls for it
            // before reporting false.
            StartCoroutine(CheckAds());
        }
        // Always start loading the next video, whichever way this one ended.
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {        
        string type = args.Type;
        double amount = args.Amount;
        Debug.Log(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        recieveReward = true;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }

    #endregion

    IEnumerator CheckAds()
    {
        bool checkingAds = true;
        // Grace window in seconds: 0.5 if the ad closed within 5000 units of showAdTime, otherwise
        // 1.
        float checkAdsTime = Static.CurrentTimeInMilisec - showAdTime < 5000 ? 0.5f : 1;
        // The first check runs with no delay. Each 0.05 s tick subtracts 0.05, so a 0.5 window
        // runs out after about ten ticks; a reward seen on any earlier tick reports true instead.
        do
        {
            if (recieveReward)
            {
                checkingAds = false;
                if (videoAdsFinishAction != null) videoAdsFinishAction(recieveReward);
            }
            else
            {
                if (checkAdsTime <= 0)
                {
                    checkingAds = false;
                    if (videoAdsFinishAction != null) videoAdsFinishAction(false);
                }
                checkAdsTime -= 0.05f;
            }
            // A realtime wait keeps the countdown running even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.05f);
        } while (checkingAds);
    }
}
