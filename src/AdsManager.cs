using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; other scripts reach the ads through this.
    /// </summary>
    public static AdsManager Instance;

    //Admob IDs
    string ADMOB_APP_ID = "YOUR_ADMOB_APP_ID";
    string ADMOB_BANNER_ID = "YOUR_ADMOB_BANNER_ID";
    string ADMOB_INTERSTITIAL_ID = "YOUR_ADMOB_INTERSTITIAL_ID";
    string ADMOB_REWARDED_ID = "YOUR_ADMOB_REWARDED_ID";

    //Unity IDs
    string UNITY_ID = "YOUR_UNITY_GAME_ID";
    string TEST_ID = "YOUR_TEST_DEVICE_ID";

    //Unity Rewarded Zone
    string UnityRewardedZoneID = "rewardedVideo";

    System.Action _handleReward_Completed;
    System.Action _handleReward_Failed;
    System.Action _handleReward_Skiped;
    float delayTime;

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    bool isShowingBanner;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Initialises AdMob before the three requests, then Unity Ads. The object survives scene
    /// loads, so loaded ads are kept; a second manager, from the boot scene loading again, removes
    /// itself so that no handler is attached twice.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        delayTime = 0.0f;
        DontDestroyOnLoad(this.gameObject);
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        MobileAds.Initialize(ADMOB_APP_ID);

        RequestBanner();
        RequestInterstitial();
        RequestRewardedVideo();

        Advertisement.Initialize(UNITY_ID);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// The banner loads at startup, but HandleOnAdLoaded hides it unless ShowBanner already ran.
    /// </summary>
    private void RequestBanner()
    {
        bannerView = new BannerView(ADMOB_BANNER_ID, AdSize.Banner, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().AddTestDevice(TEST_ID).Build();
        bannerView.LoadAd(request);
        bannerView.OnAdLoaded += HandleOnAdLoaded;
    }

    private void RequestInterstitial()
    {
        this.interstitial = new InterstitialAd(ADMOB_INTERSTITIAL_ID);
        AdRequest request = new AdRequest.Builder().AddTestDevice(TEST_ID).Build();
        this.interstitial.LoadAd(request);
        // An interstitial shows once, so each close makes and loads a new one for the next show.
        this.interstitial.OnAdClosed += HandleOnAdClosed;
    }

    /// <summary>
    /// Called only from Awake. Later reloads call LoadAd directly, so each handler below stays
    /// attached once.
    /// </summary>
    private void RequestRewardedVideo()
    {
        AdRequest request = new AdRequest.Builder().AddTestDevice(TEST_ID).Build();
        rewardBasedVideo.LoadAd(request, ADMOB_REWARDED_ID);

        // Called when an ad request has successfully loaded.
        this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        if (!isShowingBanner)
        {
            bannerView.Hide();
        }
    }
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        RequestInterstitial();
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received.");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
        // Playback started: unless OnAdRewarded follows, the close reports skipped.
        Reward_Result = 1;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
        StartCoroutine(RewardedDone());
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Reward_Result = 2;
        string type = args.Type;
        double amount = args.Amount;
        print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }

    IEnumerator RewardedDone()
    {
        // Reads Reward_Result one real second after close, so a reward event raised by then still
        // counts as completed, also while a failed or finished race has time stopped.
        yield return new WaitForSecondsRealtime(1);
        switch (Reward_Result)
        {
            case 2:
                if(_handleReward_Completed != null)
                {
                    _handleReward_Completed();
                }
                break;
            case 1:
                if (_handleReward_Skiped != null)
                {
                    _handleReward_Skiped();
                }
                break;
            case 0:
                if (_handleReward_Failed != null)
                {
                    _handleReward_Failed();
                }
                break;
        }

        // Requests the next AdMob rewarded ad after every AdMob rewarded close.
        AdRequest request = new AdRequest.Builder().AddTestDevice(TEST_ID).Build();
        rewardBasedVideo.LoadAd(request, ADMOB_REWARDED_ID);

    }

    public void ShowBanner()
    {
        bannerView.Show();
        isShowingBanner = true;
    }

    public void HideBanner()
    {
        bannerView.Hide();
        isShowingBanner = false;
    }

    /// <summary>
    /// delayTime is shared with ShowUnityAd, so both allow at most one interstitial attempt per 30
    /// seconds of game time. The timer restarts even when no ad is loaded. Example: with calls at
    /// 31 s and 50 s, only the first passes, and the next is allowed after 61 s.
    /// </summary>
    public void ShowAdmobAd()
    {
        if ((Time.time - delayTime) > 30f)
        {
            delayTime = Time.time;
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
        }
    }

    /// <summary>
    /// Tries Unity Ads first and falls back to the AdMob interstitial, under the same 30-second
    /// gate.
    /// </summary>
    public void ShowUnityAd()
    {
        if ((Time.time - delayTime) > 30f)
        {
            delayTime = Time.time;
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
            else if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
        }
    }

    /// <summary>
    /// 0 means failed, 1 started (reported as skipped), 2 rewarded (completed).
    /// </summary>
    int Reward_Result;

    /// <summary>
    /// This also has a side effect: when neither network has a rewarded ad, it requests a new AdMob
    /// one.
    /// </summary>
    public bool IsRewardedRady()
    {
        bool result = false;

        //if Admob ad is ready to showing
        if (rewardBasedVideo.IsLoaded())
        {
            result = true;
        }
        //if Unity ad is ready to show
        else if (Advertisement.IsReady(UnityRewardedZoneID))
        {
            result = true;
        }
        else
        {
            AdRequest request = new AdRequest.Builder().AddTestDevice(TEST_ID).Build();
            rewardBasedVideo.LoadAd(request, ADMOB_REWARDED_ID);
        }

        return result;
    }

    /// <summary>
    /// These callbacks replace those from any earlier call, and null ones are skipped. AdMob
    /// results arrive through RewardedDone and Unity results through UnityAdCallbackhandler.
    /// </summary>
    public void ShowAdRewardedVideo(Action OnReward, Action OnFailed, Action OnSkiped)
    {
        _handleReward_Completed = OnReward;
        _handleReward_Failed = OnFailed;
        _handleReward_Skiped = OnSkiped;

        // Reset so that an AdMob close with no start event reports failed.
        Reward_Result = 0; //init value 

        //if Admob ad is ready to showing
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        //if Unity ad is ready to show
        else if (Advertisement.IsReady(UnityRewardedZoneID))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = UnityAdCallbackhandler;
            Advertisement.Show(UnityRewardedZoneID, options);
        }
        else //no ads are ready 
        {
            // With nothing to show, OnFailed runs before this method returns.
            if(_handleReward_Failed != null)
            {
                _handleReward_Failed();
            }

            AdRequest request = new AdRequest.Builder().AddTestDevice(TEST_ID).Build();
            rewardBasedVideo.LoadAd(request, ADMOB_REWARDED_ID);
        }
    }

    /// <summary>
    /// Used only on the Unity Ads path; Reward_Result plays no part here.
    /// </summary>
    public void UnityAdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                if (_handleReward_Completed != null)
                {
                    _handleReward_Completed();
                }
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                if (_handleReward_Skiped != null)
                {
                    _handleReward_Skiped();
                }
                break;
            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                if (_handleReward_Failed != null)
                {
                    _handleReward_Failed();
                }
                break;
        }
    }
}
