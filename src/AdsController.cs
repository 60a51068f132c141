/*
 * Shows banner and interstitial ads through Platform and records each request with FlurryManager,
 * along with readiness and no-network cases. ShowBanner starts a half-second poll, which stops
 * when Platform reports the banner ready or when HideBanner cancels it. ShowFullScreenAd limits
 * interstitials with a 30-second interval and a restart counter. A first-launch flag, set in Awake
 * from a PlayerPrefs key, adds an extra gate to the earliest calls.
 */
using UnityEngine;

/// <summary>
/// AdsController
/// </summary>
public class AdsController : MSingleton<AdsController>
{ 
    const float IntervalBannerTime = 180f;
    const float IntervalFullScreenTime = 30f;

    private const string Ads_IsFirstEnterGame = "Ads_IsFirstEnterGame";
    //更新Banner时间
    private float lastShowBannerTime = 0f;
    //更新FullScreen时间
    private float lastShowFeatureViewTime = 0f;
    //重玩计数
    private int restartTimes = 0;
    //是否第一次进入游戏
    private bool isFirstEnterGame = false;

    //Banner是否加载完成
    private bool isBannerReady = false;

    //是否检测Banner
    private bool isCheckBannerNow = false;

    void Awake()
    {
        base.Awake();
        // Starting at -1 means that at Time.time 10 the elapsed value is 11, which is below 30.
        // Until Time.time reaches 29, the first interstitial can therefore only come through the
        // restart counter.
        lastShowBannerTime = -1f;
        lastShowFeatureViewTime = -1f;

        // True only when the key has never been written. It is saved straight away, so every later
        // launch sees the key as present.
        isFirstEnterGame = !PlayerPrefs.HasKey(Ads_IsFirstEnterGame);
        if (isFirstEnterGame)
        {
            PlayerPrefs.SetInt(Ads_IsFirstEnterGame, 0);
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// 显示Banner
    /// </summary>
    public void ShowBanner()
    {
        Platform.ShowAdsBanner();
        // CheckBannerReady is invoked by name every 0.5 s. Either the ready check or HideBanner
        // cancels it, so it never runs twice at once.
        InvokeRepeating("CheckBannerReady", 0f, 0.5f);
        isCheckBannerNow = true;
        FlurryManager.RecordFlurry( FlurryManager.Event_Ads.Ads_Banner , "All");
    }
    /// <summary>
    /// 隐藏Banner
    /// </summary>
    public void HideBanner()
    {
        Platform.HideAdsBanner();
        isCheckBannerNow = false;
        CancelInvoke("CheckBannerReady");
    }

    private void CheckBannerReady()
    {
        if (isCheckBannerNow && Platform.IsBannerAdsReady())
        {
            isCheckBannerNow = false;
            CancelInvoke("CheckBannerReady");
            FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Banner, "Ready");
        }
    }

    /// <summary>
    /// 显示InterstitialAd
    /// </summary>
    public void ShowFullScreenAd()
    {
        // On the first launch, calls made within 30 seconds of the last recorded show return here
        // without counting toward restartTimes.
        if (isFirstEnterGame && Time.time - lastShowFeatureViewTime < IntervalFullScreenTime)
        {
            return;
        }

        if (isFirstEnterGame)
        {
            isFirstEnterGame = false;
        }
        Debug.Log("InterstitialAds : " + lastShowFeatureViewTime + " " + (Time.time - lastShowFeatureViewTime) + " /" + IntervalFullScreenTime);
        Debug.Log("InterstitialAds : " + restartTimes + " /2");
        // Either condition opens the gate. For example, two earlier calls within 30 seconds push
        // restartTimes to 2, so the third call shows an ad even though too little time has passed.
        if (Time.time - lastShowFeatureViewTime >= IntervalFullScreenTime || restartTimes >= 2)
        {
            FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Interstitial, "All");
            if (Platform.IsInterstitialAdReady())
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Interstitial, "Ready");
            }
            else if (!Platform.CheckNetworkAccess())
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Interstitial, "NoNetwork");
            }
            // The timer and counter reset only when an ad is ready. ShowAdsInterstitial is still
            // called when none is ready, and the next call then passes the gate again.
            if (Platform.IsInterstitialAdReady())
            {
                //计时
                lastShowFeatureViewTime = Time.time;
                //重置事件计数
                restartTimes = 0;
                Debug.Log("InterstitialAds : reset InterstitialAd logic : " + lastShowFeatureViewTime + " " + restartTimes);
            }
            //显示广告
            Platform.ShowAdsInterstitial();
        }
        else
        {
            //否则计数增加
            restartTimes++;

        }
    }

    public void ResetFullScreenAd()
    {
    }
}
