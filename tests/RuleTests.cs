/*
 * Checks single components by calling them directly, with settings written to PlayerPrefs and ad,
 * billing and network flags set before the call. RateAsked relaunches the game from a chosen saved
 * state. Other tests drive play with Do only to reach the state a rule needs. The counts and
 * thresholds asserted here are the limits the job tests rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The calls a caller makes, and the rules that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void ABTestSwitches()
    {
        // With the stored group set to 1, each switch reads its fixed value for group A.
        PlayerPrefs.SetInt("ABTest_CurrType", 1);
        Assert.False(ABTest.IsReadNewStoryData());
        Assert.Equal("A", ABTest.GetCurrABTypeStr());
        Assert.False(ABTest.IsEndlessEnable());
        Assert.True(ABTest.IsTapToRestart());
        Assert.True(ABTest.IsNewDeadEffect());
        Assert.True(ABTest.IsPlatformChangeColor());
    }

    [Fact]
    public void BallDeadShowsTheChosenEffect()
    {
        // Choosing Skull shows the first of the new effects and neither of the first two old ones.
        MSingleton<BallDead>.Instance.ChangeDeadEffectType(BallDead.DeadEffectType.Skull);
        Do("land Fail");
        Assert.True(scene.ballDead.newEffect[0].activeSelf);
        Assert.DoesNotContain(scene.ballDead.deadEffects.Take(2), e => e.activeSelf);
    }

    [Fact]
    public void InterstitialPacing()
    {
        // Before 29 seconds a call shows nothing. After that, with no game time passing between
        // calls, one call in three gets through: the first shows, the next two are swallowed and
        // the fourth shows again.
        AdsController ads = MSingleton<AdsController>.Instance;
        ads.ShowFullScreenAd();
        Assert.DoesNotContain("interstitial shown", AdNetwork.Shown);
        Do("wait 29");
        ads.ShowFullScreenAd();
        Assert.Equal("interstitial shown", AdNetwork.Shown.Last());
        int shown = AdNetwork.Shown.Count;
        ads.ShowFullScreenAd();
        ads.ShowFullScreenAd();
        Assert.Equal(shown, AdNetwork.Shown.Count);
        ads.ShowFullScreenAd();
        Assert.Equal(shown + 1, AdNetwork.Shown.Count);
        // With the network unreachable and no ad ready, the first call after 30.1 more seconds
        // logs NoNetwork. The second logs not ready. Together the two calls add two entries to
        // Shown.
        AdNetwork.InterstitialReady = false;
        Application.internetReachability = NetworkReachability.NotReachable;
        Do("wait 30.1");
        ads.ShowFullScreenAd();
        Assert.Equal("Ads_Interstitial NoNetwork", Analytics.Events.Last());
        ads.ShowFullScreenAd();
        Assert.Equal("interstitial not ready", AdNetwork.Shown.Last());
        Assert.Equal(shown + 3, AdNetwork.Shown.Count);
    }

    /// <summary>
    /// Wipes settings, applies setup and relaunches, so the rate check sees only the chosen saved
    /// state.
    /// </summary>
    private bool RateAsked(Action setup)
    {
        PlayerPrefs.DeleteAll();
        setup();
        Launch();
        return MSingleton<RateController>.Instance.CheckCondition();
    }

    /// <summary>
    /// Stores the first-load time as year:month:day:hour:minute:second in local time, the given
    /// number of hours before now.
    /// </summary>
    private static void InstalledHoursAgo(int hours)
    {
        DateTime t = DateTime.Now.AddHours(-hours);
        PlayerPrefs.SetString("Rate_FirstLoadTime", t.Year + ":" + t.Month + ":" + t.Day + ":" + t.Hour + ":" + t.Minute + ":" + t.Second);
    }

    [Fact]
    public void RateButtonEndsThePrompts()
    {
        // 18000 seconds of play time is enough on its own. Clicking the rate button stores a flag,
        // and the next check then answers false.
        Assert.True(RateAsked(() => PlayerPrefs.SetFloat("Rate_PlayTime", 18000f)));
        Messenger.Broadcast("Messenger_ClickRateBtn");
        Assert.False(MSingleton<RateController>.Instance.CheckCondition());
        Assert.Equal(1, PlayerPrefs.GetInt("Rate_IsClickRateBtn"));
    }

    [Fact]
    public void RateConditions()
    {
        // Sixteen hours since install with level 6 passes, but level 5 or fourteen hours fails. A
        // story best of 30000 passes alone. A play time of 17995 fails until 5 more seconds of
        // waiting, and then passes only while the network is reachable. The check then answers
        // true three times and false on the fourth.
        Assert.False(RateAsked(() => { }));
        Assert.True(RateAsked(() => { InstalledHoursAgo(16); PlayerPrefsManger.CURRLEVEL = 6; }));
        Assert.False(RateAsked(() => { InstalledHoursAgo(16); PlayerPrefsManger.CURRLEVEL = 5; }));
        Assert.False(RateAsked(() => { InstalledHoursAgo(14); PlayerPrefsManger.CURRLEVEL = 6; }));
        Assert.True(RateAsked(() => PlayerPrefsManger.BESTSCORE_STORY = 30000));
        Assert.False(RateAsked(() => PlayerPrefs.SetFloat("Rate_PlayTime", 17995f)));
        Do("wait 5");
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(MSingleton<RateController>.Instance.CheckCondition());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(MSingleton<RateController>.Instance.CheckCondition());
        Assert.True(MSingleton<RateController>.Instance.CheckCondition());
        Assert.True(MSingleton<RateController>.Instance.CheckCondition());
        Assert.False(MSingleton<RateController>.Instance.CheckCondition());
    }

    [Fact]
    public void DeadUIContinueRules()
    {
        // A revive followed at once by a mask click does not restart: the game stays over and the
        // dead screen stays open. After 5 more seconds the continue button is gone.
        Do("land Fail", "wait 0.4");
        Assert.Contains("ads: video watched", Do("click revive", "click mask"));
        Assert.False(GameController.IsGameActive);
        Assert.True(scene.deadUI.gameObject.activeSelf);
        Do("wait 5");
        Assert.False(scene.deadUI.ContinueBtn.activeInHierarchy);
        Do("click mask", "land Fail", "wait 0.4");
        // A skipped video gives no revive and takes the continue button away. With no video ready,
        // continue is never offered and tap to restart shows instead.
        AdNetwork.VideoSkipped = true;
        Assert.Contains("ads: video skipped", Do("click revive"));
        Assert.False(scene.deadUI.ContinueBtn.activeInHierarchy);
        Assert.False(GameController.IsGameActive);
        Do("wait 1", "click mask");
        AdNetwork.VideoReady = false;
        Do("land Fail", "wait 0.4");
        Assert.False(scene.deadUI.ContinueBtn.activeInHierarchy);
        Assert.True(scene.deadUI.tapToRestartLabel.activeInHierarchy);
        Assert.True(scene.deadUI.newBestObj.activeSelf);
    }

    [Fact]
    public void BallComboTipsAndSameFrameGuard()
    {
        // Two passes before a landing send tip 2. Three passes send 3, and the last pass before
        // death sends 1.
        List<int> tips = new List<int>();
        Messenger.AddListener<int>("Messenger_ShowMotivateTip", tips.Add);
        Do("fall", "land Normal", "wait 0.35", "fall", "fall", "land Normal");
        Assert.Equal(new[] { 2 }, tips);
        Do("wait 0.35", "fall", "fall", "fall");
        Transform platform = scene.CurrentPlatform().transform;
        // The first two child colliders of the current platform are hit in the same frame, and
        // only one contact may count: the game is still active afterward.
        scene.ball.gameObject.SendMessage("OnTriggerEnter", platform.GetChild(0).GetComponent<Collider>());
        scene.ball.gameObject.SendMessage("OnTriggerEnter", platform.GetChild(1).GetComponent<Collider>());
        Assert.True(GameController.IsGameActive);
        Do("fall", "land Fail");
        Assert.Equal(new[] { 2, 3, 1 }, tips);
        Assert.False(GameController.IsGameActive);
    }

    [Fact]
    public void BallUICountsEachSkinOnce()
    {
        // The window is opened first, so the count must update as skins unlock. A repeated change
        // message for an owned skin must not count it twice.
        Do("click skins");
        DataManager.UnlockBallSkins(2);
        Assert.Equal("[86eaff]2[-]/6", scene.ballUI.process.text);
        Messenger.Broadcast("Messenger_BallSkinDataChange", 1, DataManager.GetBallSkinDataDict()[1]);
        Assert.Equal("[86eaff]2[-]/6", scene.ballUI.process.text);
    }

    [Fact]
    public void UIManagerKeepsTheBestPerMode()
    {
        // Story scores of 3 and then 1 keep the story best at 3. The endless score of 1 goes only
        // to the endless best.
        Do("fall", "fall", "land Fail", "wait 1.4", "click mask");
        Do("fall", "land Fail", "wait 1.4", "click mask");
        Assert.Equal(3, PlayerPrefsManger.BESTSCORE_STORY);
        GameController.CurrGameType = GameType.Endless;
        Do("fall", "land Fail", "wait 1.4", "click mask");
        GameController.CurrGameType = GameType.Story;
        Assert.Equal(1, PlayerPrefsManger.BESTSCORE_Endless);
        Assert.Equal(3, PlayerPrefsManger.BESTSCORE_STORY);
    }

    [Fact]
    public void DataManagerUnlocksByLevel()
    {
        List<int> changed = new List<int>();
        // Unlocking for level 5 owns skins 0 to 3 and announces 1, 2 and 3 once each. Skin 0 is
        // never announced, and repeating the call announces nothing.
        Messenger.AddListener<int, BallData>("Messenger_BallSkinDataChange", (id, data) => changed.Add(id));
        DataManager.UnlockBallSkins(5);
        DataManager.UnlockBallSkins(5);
        Assert.Equal(new[] { 1, 2, 3 }, changed);
        Assert.Equal(new[] { true, true, true, true, false, false }, DataManager.GetBallSkinDataDict().Values.Select(d => d.isGet));
    }
}
