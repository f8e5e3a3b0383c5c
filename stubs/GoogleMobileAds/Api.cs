// Stands in for Google Mobile Ads (GoogleMobileAds.Api): an ad service where no ad ever loads.
// LoadAd ends in OnAdFailedToLoad ("No fill") on the next frame; IsLoaded is false; Show does
// nothing, so the other events are never raised.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        // Never raised: no ad loads, opens or pays out.
        public event EventHandler<EventArgs> OnAdLoaded { add { } remove { } }
        public event EventHandler<EventArgs> OnAdStarted { add { } remove { } }
        public event EventHandler<Reward> OnAdRewarded { add { } remove { } }
        public event EventHandler<EventArgs> OnAdClosed { add { } remove { } }
        public event EventHandler<EventArgs> OnAdCompleted { add { } remove { } }
        public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Action once = null;
            once = () =>
            {
                Engine.AfterUpdate -= once;
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            };
            Engine.AfterUpdate += once;
        }

        public bool IsLoaded() { return false; }

        public void Show() { }

        public string MediationAdapterClassName() { return null; }
    }
}
