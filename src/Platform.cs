using UnityEngine;

/// <summary>
/// The game's bridge to the device: ads, billing, vibration, network and the A/B group.
/// </summary>
public static class Platform
{
    public static string[] coinSkus = { "remove_ads" };

    /// <summary>
    /// What a rewarded video is for; 0 is a continue from the game-over window.
    /// </summary>
    public static int VideoAdsType;

    public static bool GetIsTypeA()
    {
        return ABGroup.GetIsTypeA();
    }

    public static void ShowAdsBanner()
    {
        AdNetwork.ShowBanner();
    }

    public static void HideAdsBanner()
    {
        AdNetwork.HideBanner();
    }

    public static bool IsBannerAdsReady()
    {
        return AdNetwork.BannerReady;
    }

    public static bool IsInterstitialAdReady()
    {
        return AdNetwork.InterstitialReady;
    }

    public static void ShowAdsInterstitial()
    {
        AdNetwork.ShowInterstitial();
    }

    public static bool IsVideoAdsReady()
    {
        return AdNetwork.VideoReady;
    }

    public static void Vibrate(long milliseconds)
    {
        Vibration.Vibrate(milliseconds);
    }

    public static void Billing(string sku)
    {
        StoreBilling.Purchase(sku);
    }

    public static void ShowVideoAds()
    {
        AdNetwork.ShowVideo(VideoFinished);
    }

    private static void VideoFinished(bool isWatched)
    {
        if (!isWatched)
        {
            Messenger.Broadcast("Messenger_AdsSkip");
        }
        else if (VideoAdsType == 0)
        {
            MSingleton<UIFrame.UIManager>.Instance.deadUI.ReviveAction();
        }
    }

    public static bool CheckNetworkAccess()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Whether the player bought the removal of ads.
    /// </summary>
    public static bool IsAdsFree()
    {
        return StoreBilling.IsOwned(coinSkus[0]);
    }
}
