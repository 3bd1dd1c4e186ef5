/*
 * Checks the single AdsManager that survives scene loads and how it chooses between the AdMob and
 * Unity Ads networks. Each test boots the host, drives it with Do commands or direct calls on
 * AdsManager.Instance, and reads outcomes from the captured console output or from the results
 * list. Setting noFill on MobileAds or Advertisement before Boot leaves that network without an ad
 * for the test.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The AdsManager that lives across scenes, and the rules of its two networks.
/// </summary>
public class AdsTests : GameTest
{
    /// <summary>
    /// xUnit builds a new test object for each Fact, so every test starts with an empty list; the
    /// order of entries is the order the manager reported outcomes.
    /// </summary>
    readonly List<string> results = new List<string>();

    /// <summary>
    /// Read on every use rather than cached, so a saved reference can be compared with it after a
    /// scene load.
    /// </summary>
    AdsManager Ads => AdsManager.Instance;

    void ShowRewarded()
    {
        // Callback order is completed, failed, skipped.
        Ads.ShowAdRewardedVideo(() => results.Add("completed"), () => results.Add("failed"), () => results.Add("skipped"));
    }

    [Fact]
    public void AdsLoadAtStartAndTheBannerIsHiddenOnLoadUnlessShown()
    {
        host.Boot();
        // Carriage returns are stripped so the newline-separated sequence matches on any platform.
        Assert.StartsWith("[Scene] 0 loaded\n[AdMob] banner shown\n[AdMob] banner hidden\n", Output.Replace("\r", ""));
        Assert.True(Ads.IsRewardedRady());

        // On panel 2, the level list, a fresh AdMob load shows the banner instead of hiding it.
        Do("call MainMenu CurrentPanel 2");
        Ads.HandleOnAdLoaded(null, null);
        Assert.EndsWith("[AdMob] banner shown", Output.TrimEnd());

        AdsManager ads = Ads;
        Do("call MainMenu StartGame", "wait 4");
        Assert.Single(UnityEngine.Engine.Objects, o => o.GetComponent<AdsManager>() != null);
        Assert.Same(ads, AdsManager.Instance);

        // A request made before reloading scene 0 and another made after it must both report
        // completed, with still one manager.
        ShowRewarded();
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(0);
        Do("wait 1.5");
        ShowRewarded();
        Do("wait 1.5");
        Assert.Single(UnityEngine.Engine.Objects, o => o.GetComponent<AdsManager>() != null);
        Assert.Same(ads, AdsManager.Instance);
        Assert.Equal(new[] { "completed", "completed" }, results);
    }

    [Fact]
    public void InterstitialsShareOneThirtySecondGateAndUnityAdsComeFirst()
    {
        host.Boot();
        // The first interstitial needs 31 s; after AdMob shows, the Unity call right after is held
        // by the shared gate.
        Do("wait 31");
        Ads.ShowAdmobAd();
        Ads.ShowUnityAd();
        Assert.EndsWith("[AdMob] interstitial shown", Output.TrimEnd());
        // 29 s after the show the gate is still closed; 1.1 s more makes 30.1 s and Unity Ads goes
        // first.
        Do("wait 29");
        Ads.ShowUnityAd();
        Assert.EndsWith("[AdMob] interstitial shown", Output.TrimEnd());
        Do("wait 1.1");
        Ads.ShowUnityAd();
        Assert.EndsWith("[Unity Ads] video shown", Output.TrimEnd());
        // With Unity Ads empty, the next call falls back to the AdMob interstitial.
        Advertisement.noFill = true;
        Do("wait 31");
        Ads.ShowUnityAd();
        Assert.EndsWith("[AdMob] interstitial shown", Output.TrimEnd());
    }

    [Fact]
    public void ARewardedCloseReportsCompletedSkippedOrFailedFromWhatCameBefore()
    {
        MobileAds.noFill = true;
        Advertisement.noFill = true;
        host.Boot();
        ShowRewarded();
        Assert.Equal(new[] { "failed" }, results);

        // A close with no start reports failed, start then close reports skipped, and a reward
        // before the close reports completed.
        Ads.HandleRewardBasedVideoClosed(null, null);
        Do("wait 1.1");
        Ads.HandleRewardBasedVideoStarted(null, null);
        Ads.HandleRewardBasedVideoClosed(null, null);
        Do("wait 1.1");
        Ads.HandleRewardBasedVideoRewarded(null, new Reward { Type = "coins", Amount = 1 });
        Ads.HandleRewardBasedVideoClosed(null, null);
        Do("wait 1.1");
        Assert.Equal(new[] { "failed", "failed", "skipped", "completed" }, results);
    }

    [Fact]
    public void WithoutAnAdMobVideoTheRewardComesFromUnityAdsWithItsResults()
    {
        MobileAds.noFill = true;
        host.Boot();
        Assert.True(Ads.IsRewardedRady());
        ShowRewarded();
        Do("wait 0.1");
        Assert.Contains("[Unity Ads] rewarded video watched", Output);
        // Later Unity Ads results reach the same callbacks unchanged.
        Ads.UnityAdCallbackhandler(ShowResult.Skipped);
        Ads.UnityAdCallbackhandler(ShowResult.Failed);
        Assert.Equal(new[] { "completed", "skipped", "failed" }, results);
    }

    [Fact]
    public void WatchVideoWithNoAdReadyFailsAtOnceAndRequestsAnotherAdMobVideo()
    {
        MobileAds.noFill = true;
        Advertisement.noFill = true;
        host.Boot();
        Do("call MainMenu WatchVideo");
        Assert.Equal("Failed to load video. Please try again later", MessageBox.Instance.messageTxt.text);
        Assert.True(MessageBox.Instance.btnOk.activeSelf);

        MobileAds.noFill = false;
        // Once AdMob can fill, the menu grants the reward, leaving 500 cash from a starting
        // balance of 0.
        Do("call MainMenu WatchVideo", "wait 0.04", "call MainMenu WatchVideo", "wait 1.2");
        Assert.Equal("Congratulations!", MessageBox.Instance.titleTxt.text);
        Assert.Equal(500, UnityEngine.PlayerPrefs.GetInt("GameCash"));
    }
}
