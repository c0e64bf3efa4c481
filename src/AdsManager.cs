/*
 * Shows a bottom banner unless the player has bought ad removal, and plays rewarded videos for
 * callers. Start subscribes to the rewarded-video singleton's events and loads the first video,
 * and OnDestroy unsubscribes. ShowRewardedAd stores the caller's reward callback, which
 * handleRewarded runs once and then clears. Every closed video starts a new load, so one can be
 * ready for the next request. The removal flag is kept in PlayerPrefs under "remove_ads" and is
 * read only in Start, so RemoveAdsSuccess has to tear down a banner that is already showing.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager ins;

    private const string BANNER_ID = "banner-ad-unit";
    private const string REWARDED_ID = "rewarded-ad-unit";

    public BannerView bannerView;
    private Action onRewarded;

    void Awake()
    {
        ins = this;
    }

    void Start()
    {
        if (!isRemoveAds())
        {
            bannerView = new BannerView(BANNER_ID, AdSize.Banner, AdPosition.Bottom);
            bannerView.LoadAd(new AdRequest.Builder().Build());
            bannerView.Show();
        }
        RewardBasedVideoAd.Instance.OnAdRewarded += handleRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed += handleClosed;
        loadRewardedAd();
    }

    void OnDestroy()
    {
        RewardBasedVideoAd.Instance.OnAdRewarded -= handleRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed -= handleClosed;
    }

    private void loadRewardedAd()
    {
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), REWARDED_ID);
    }

    private void handleRewarded(object sender, Reward reward)
    {
        // The callback is taken and cleared before it runs, so a second reward event for the same
        // video runs nothing.
        Action done = onRewarded;
        onRewarded = null;
        if (done != null)
            done();
    }

    private void handleClosed(object sender, EventArgs args)
    {
        loadRewardedAd();
    }

    public bool isRemoveAds()
    {
        return PlayerPrefs.GetInt("remove_ads", 0) == 1;
    }

    public void setRemoveAdsFlag(int flag)
    {
        PlayerPrefs.SetInt("remove_ads", flag);
    }

    public void RemoveAdsSuccess()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
            bannerView.Destroy();
            bannerView = null;
        }
    }

    public void ShowRewardedAd(Action onRewarded, Action onFailed)
    {
        if (RewardBasedVideoAd.Instance.IsLoaded())
        {
            this.onRewarded = onRewarded;
            RewardBasedVideoAd.Instance.Show();
        }
        else
        {
            // With no video loaded, the caller hears of the failure at once, and a load starts for
            // the next request.
            onFailed();
            loadRewardedAd();
        }
    }
}
