// Stand-in for the ad network's SDK wrapper that Unity compiles into the game: Load* have nothing
// to fetch, Show* print "ad: <kind>", a rewarded ad is watched to the end unless a test says
// otherwise, and DisposeBannersAD hides the banner.
using UnityEngine;

public class AdsControl : SingletonBaseMono<AdsControl>
{
    public bool bannerShown { get; private set; }
    /// <summary>Whether the next rewarded ads are watched to the end; only a test sets it.</summary>
    public bool rewardWatchedToEnd { get; private set; } = true;

    public void SetRewardWatchedToEnd(bool watched) => rewardWatchedToEnd = watched;

    public void LoadExpressBannerAd() { }
    public void LoadExpressInterstitialAd() { }
    public void LoadFullScreenVideoAd() { }
    public void LoadRewardAd() { }

    public void ShowExpressBannerAd()
    {
        bannerShown = true;
        Debug.Log("ad: banner");
    }

    public void ShowExpressInterstitialAd() => Debug.Log("ad: interstitial");
    public void ShowFullScreenVideoAd() => Debug.Log("ad: fullscreen");

    public void ShowRewardAd(OnWatchAds watch)
    {
        Debug.Log("ad: reward");
        watch?.Invoke(rewardWatchedToEnd);
    }

    public void DisposeBannersAD()
    {
        if (bannerShown) Debug.Log("ad: banner hidden");
        bannerShown = false;
    }
}
