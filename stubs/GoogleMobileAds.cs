// Stand-in for the AdMob SDK (GoogleMobileAds.Api): the members AdsManager calls. No ad service is
// reached: a load fills at the start of the next frame, as the SDK raises its events after the
// call, and each show prints one line of what the player would see.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Set only by tests: every AdMob load then fails to fill.
        /// </summary>
        public static bool noFill;

        public static void Initialize(string appId)
        {
        }
    }

    public enum AdPosition
    {
        Bottom,
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public sealed class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>
    /// A loaded banner is visible until hidden.
    /// </summary>
    public sealed class BannerView
    {
        bool loaded, visible;

        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Later(() =>
            {
                if (!MobileAds.noFill)
                {
                    loaded = true;
                    SetVisible(true);
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public void Show()
        {
            SetVisible(loaded);
        }

        public void Hide()
        {
            SetVisible(false);
        }

        void SetVisible(bool value)
        {
            if (visible != value)
            {
                visible = value;
                Debug.Log(value ? "[AdMob] banner shown" : "[AdMob] banner hidden");
            }
        }
    }

    /// <summary>
    /// An interstitial shows once: it closes on the next frame and loads no other ad after that.
    /// </summary>
    public sealed class InterstitialAd
    {
        bool loaded, used;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Later(() => loaded = !MobileAds.noFill && !used);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                used = true;
                Debug.Log("[AdMob] interstitial shown");
                Engine.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
            }
        }
    }

    /// <summary>
    /// One shared rewarded player; a shown video is watched to the end and used up.
    /// </summary>
    public sealed class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd instance;
        bool loaded;

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Engine.Later(() =>
            {
                loaded = !MobileAds.noFill;
                if (loaded)
                {
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                Debug.Log("[AdMob] rewarded video watched");
                Engine.Later(() =>
                {
                    OnAdOpening?.Invoke(this, EventArgs.Empty);
                    OnAdStarted?.Invoke(this, EventArgs.Empty);
                    OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
                });
            }
        }
    }
}
