/*
 * Shows the end-of-run screen. Init hides most of the content, makes the mask nearly transparent
 * and schedules InitMethod after 1.5 s, or 0.4 s under the new dead-effect test. InitMethod then
 * fills in the scores and level progress, the new-best animation and the no-ads button. If a
 * rewarded video is ready and the player has not survived yet this game, a continue button counts
 * down over continueTime while the restart button waits one second; otherwise restart appears at
 * once. Update drives that countdown and fades the fadeOutUIWidget set in, and Hide removes the
 * listeners that were actually added.
 */
using UnityEngine;

public class DeadUI : UIFrame.BaseUI {
    public UISprite noAdsBtn;
    public UILabel processLabel;//所在关卡
    public UILabel levelLabel;//下一关卡
    public GameObject reviveBtnGmo;//复活按钮


    public TweenPosition adsNotReadyTP;//用于提示广告没准备好


    //new ui
    public UILabel currScoreUILabel;
    public UILabel bestScoreUILabel;

    public UILabel stageUILabel;
    public UISlider stageProcessSlider;

    public GameObject ContinueBtn;
    public UISlider continueTimerSlider;
    /// <summary>
    /// While true, Update counts timer down from continueTime and moves continueTimerSlider.
    /// </summary>
    private bool isShowContinueBtn = false;
    private float timer;
    public float continueTime = 5.0f;

    public GameObject centerUI;
    public GameObject restartBtn;

    public DeadUILevel deadUILevel;

    public GameObject downBg;

    /// <summary>
    /// Records whether the Messenger_AdsSkip listener was added, so that Hide removes it only then.
    /// </summary>
    private bool isAddAdsListener = false;

    public UILabel gameUIScoreUILabel;

    public GameObject newBestObj;
    public UILabel newBestLabel1;
    public UILabel newBestLabel2;

    public UILabel completePercentLabel;

    public TweenAlpha ta01;
    public TweenAlpha ta02;
    public TweenScale ts01;

    public GameObject tapToRestartLabel;

    public UIWidget[] fadeOutUIWidget;
    /// <summary>
    /// Set by InitMethod and cleared by Update once the first faded widget is within 0.1 of full
    /// alpha.
    /// </summary>
    private bool isFadeOut = false;

    /// <summary>
    /// True from showing the continue button until ShowRestartBtn runs; ReviveAction ignores
    /// revives in that window, and Hide uses it to tell whether the mask-tap listener exists.
    /// </summary>
    private bool isWaitingContinueBtn = false;

    public override void Init()
    {
        base.Init();
        // Kept at 0.01 until InitMethod raises it to 0.5 when the content appears.
        bgMask.GetComponent<UISprite>().alpha = 0.01f;
        if (!ABTest.IsNewDeadEffect())
        {
            Invoke("InitMethod", 1.5f);
        }
        else
        {
            Invoke("InitMethod", 0.4f);
        }
        
        NGUITools.SetActive(centerUI, false);        
        NGUITools.SetActive(deadUILevel.gameObject, false);

        NGUITools.SetActive(downBg, false);
        
        if (GameController.CurrGameType == GameType.Story) {
            deadUILevel.SetProcess(PlayerPrefsManger.CURRLEVEL, MSingleton<PlatformManager>.Instance.GetProcess);
            NGUITools.SetActive(deadUILevel.gameObject, true);


            // Story mode fills these before the delayed InitMethod; Mathf.Max shows the current
            // score when it beats the stored best, so best 40 and score 55 gives "Best:55".
            bestScoreUILabel.text = "Best:" + Mathf.Max(PlayerPrefsManger.BESTSCORE_STORY, MSingleton<UIFrame.UIManager>.Instance.GetCurrScore());
            currScoreUILabel.text = "" + MSingleton<UIFrame.UIManager>.Instance.GetCurrScore();
            //new dead ui
            NGUITools.SetActive(bestScoreUILabel.gameObject, false);
        }

        if (gameUIScoreUILabel != null) {
            currScoreUILabel.color = gameUIScoreUILabel.color;
        }

        NGUITools.SetActive(newBestObj, false);
        // Widgets start fully transparent and are faded in by Update after InitMethod sets
        // isFadeOut.
        for (int i = 0; i < fadeOutUIWidget.Length; i++) {
            fadeOutUIWidget[i].alpha = 0;
        }
        isFadeOut = false;
        NGUITools.SetActive(noAdsBtn.gameObject, false);
    }

    private void InitMethod() {
        MSingleton<AdsController>.Instance.ShowBanner();
        NGUITools.SetActive(downBg, true);
        bgMask.GetComponent<UISprite>().alpha = 0.5f;
        NGUITools.SetActive(centerUI, true);
        if (GameController.CurrGameType == GameType.Endless) {
            bestScoreUILabel.text = "Best:" + Mathf.Max(PlayerPrefsManger.BESTSCORE_Endless, MSingleton<UIFrame.UIManager>.Instance.GetCurrScore());
            NGUITools.SetActive(stageUILabel.gameObject, false);
        } else {
            bestScoreUILabel.text = "Best:" + Mathf.Max(PlayerPrefsManger.BESTSCORE_STORY, MSingleton<UIFrame.UIManager>.Instance.GetCurrScore());
            NGUITools.SetActive(stageUILabel.gameObject, false);

            deadUILevel.SetProcess(PlayerPrefsManger.CURRLEVEL, MSingleton<PlatformManager>.Instance.GetProcess);
            NGUITools.SetActive(deadUILevel.gameObject, true);
        }
        currScoreUILabel.text = "" + MSingleton<UIFrame.UIManager>.Instance.GetCurrScore();

        // Reward-ad analytics log "All" whenever the player has not survived yet, plus "Ready" if
        // a video is available, or "NoNetwork" if there is none and no network.
        if (!GameController.GetIsHasSurvive()) {
            FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Reward, "All");
            if (Platform.IsVideoAdsReady()) {
                FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Reward, "Ready");
            } else if (!Platform.CheckNetworkAccess()) {
                FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Reward, "NoNetwork");
            }
        }

        //show continue Btn
        if (Platform.IsVideoAdsReady() && !GameController.GetIsHasSurvive()) {
            NGUITools.SetActive(ContinueBtn, true);
            isShowContinueBtn = true;
            continueTimerSlider.value = 0;
            timer = continueTime;
            NGUITools.SetActive(restartBtn, false);
            NGUITools.SetActive(tapToRestartLabel, false);
            isWaitingContinueBtn = true;
            // Cancelling first keeps a second call from queueing two pending ShowRestartBtn
            // invocations.
            base.CancelInvoke("ShowRestartBtn");
            base.Invoke("ShowRestartBtn", 1);

            isAddAdsListener = true;
            Messenger.AddListener("Messenger_AdsSkip", HideContinueBtn);
        } else {
            isWaitingContinueBtn = false;
            NGUITools.SetActive(ContinueBtn, false);
            isShowContinueBtn = false;
            ShowRestartBtn();

            isAddAdsListener = false;

        }

        //new deadUI
        completePercentLabel.text = "Complete " + Mathf.Clamp(deadUILevel.GetProcessPercent(), 1, 99) + "%";

        // The comparison is against the best of the current mode.
        int bestScore = GameController.CurrGameType == GameType.Endless ? PlayerPrefsManger.BESTSCORE_Endless : PlayerPrefsManger.BESTSCORE_STORY;
        // Using >= means matching the stored best also shows the new-best panel; both labels show
        // the larger of the two values.
        if (MSingleton<UIFrame.UIManager>.Instance.GetCurrScore() >= bestScore) {
            //PlayNewBestTip
            NGUITools.SetActive(bestScoreUILabel.gameObject, false);
            NGUITools.SetActive(newBestObj, true);
            newBestLabel1.text = Mathf.Max(bestScore, MSingleton<UIFrame.UIManager>.Instance.GetCurrScore()).ToString();
            newBestLabel2.text = Mathf.Max(bestScore, MSingleton<UIFrame.UIManager>.Instance.GetCurrScore()).ToString();

            Invoke("PlayNewBestTip", 0.5f);

            // The tweens are stopped and the scale is zeroed so nothing shows until PlayNewBestTip
            // restarts them 0.5 s later.
            if (ta01 != null) {
                ta01.enabled = false;
            }
            if (ta02 != null) {
                ta02.enabled = false;
            }
            if (ts01 != null) {
                ts01.enabled = false;
                ts01.transform.localScale = Vector3.zero;
            }

        } else {
            NGUITools.SetActive(bestScoreUILabel.gameObject, true);
            NGUITools.SetActive(newBestObj, false);
        }
        isFadeOut = true;

        // The no-ads purchase button is shown only while the player is not ad-free.
        if (Platform.IsAdsFree())
        {
            noAdsBtn.enabled = false;
            NGUITools.SetActive(noAdsBtn.gameObject, false);
        }
        else
        {
            noAdsBtn.enabled = true;
            NGUITools.SetActive(noAdsBtn.gameObject, true);
        }
    }

    private void PlayNewBestTip() {
        if (ta01 != null) {
            ta01.ResetToBeginning();
            ta01.Play();
        }

        if (ta02 != null) {
            ta02.ResetToBeginning();
            ta02.Play();
        }

        if (ts01 != null) {
            ts01.ResetToBeginning();
            ts01.Play();
        }
    }

    /// <summary>
    /// Handles Messenger_AdsSkip: hides the continue button and unregisters itself.
    /// </summary>
    private void HideContinueBtn() {
        NGUITools.SetActive(ContinueBtn, false);
        if (isAddAdsListener) {
            isAddAdsListener = false;            
        }
        Messenger.RemoveListener("Messenger_AdsSkip", HideContinueBtn);
    }
    
    private void ShowRestartBtn() {
        NGUITools.SetActive(restartBtn, true);
        // In the tap-to-restart variant a label replaces the button, and a
        // Messenger_ClickDeadUIMask message restarts the game.
        if (ABTest.IsTapToRestart()) {
            NGUITools.SetActive(restartBtn, false);
            NGUITools.SetActive(tapToRestartLabel, true);
            Messenger.AddListener("Messenger_ClickDeadUIMask", ClickRestartBtn);
        }
        isWaitingContinueBtn = false;
    }

    private void Update() {
        if (isShowContinueBtn) {
            // With continueTime 5, after 2 s the timer is 3 and the slider reads 0.6; at 0 or
            // below the button is hidden and counting stops.
            timer -= Time.deltaTime;

            continueTimerSlider.value = timer / continueTime;
            if (timer <= 0) {
                isShowContinueBtn = false;
                NGUITools.SetActive(ContinueBtn, false);
            }
        }

        if (isFadeOut) {
            for (int i = 0; i < fadeOutUIWidget.Length; i++) {
                // Each frame closes 8 × deltaTime of the remaining gap, about 0.13 at 60 fps, so
                // alpha goes 0, 0.13, 0.25 and so on; this needs at least one widget because
                // element 0 is read.
                fadeOutUIWidget[i].alpha = Mathf.Lerp(fadeOutUIWidget[i].alpha, 1, 8 * Time.deltaTime);
            }
            if (Mathf.Abs(1 - fadeOutUIWidget[0].alpha) <= 0.1f) {
                isFadeOut = false;
                for (int i = 0; i < fadeOutUIWidget.Length; i++) {
                    fadeOutUIWidget[i].alpha = 1;
                }
            }
        }
    }

    public override void Hide()
    {
        base.CancelInvoke("ShowRestartBtn");
        MSingleton<AdsController>.Instance.HideBanner();
        if (adsNotReadyTP != null) {
            adsNotReadyTP.enabled = false;
            // Stops the not-ready hint tween and puts it back at its start position for the next
            // showing.
            adsNotReadyTP.transform.localPosition = adsNotReadyTP.from;
        }
        base.Hide();
        if (isAddAdsListener)
        {
            isAddAdsListener = false;            
            Messenger.RemoveListener("Messenger_AdsSkip", HideContinueBtn);
        }

        // The mask-tap listener is added only in ShowRestartBtn, which clears
        // isWaitingContinueBtn, so it is removed only when that flag is false.
        if (ABTest.IsTapToRestart() && !isWaitingContinueBtn) {
            Messenger.RemoveListener("Messenger_ClickDeadUIMask", ClickRestartBtn);
        }
    }

    public void ClickReviveBtn()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false);//按键音效，放外面
        // VideoAdsType is set before the video is requested; level analytics are recorded only
        // below level 100.
        Platform.VideoAdsType = 0;
        Platform.ShowVideoAds();
        if (GameController.CurrGameType == GameType.Story) {
            if (PlayerPrefsManger.CURRLEVEL < 100) {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_Continue, "" + PlayerPrefsManger.CURRLEVEL);
            }

            if (GameController.IsFirstEnterGame && PlayerPrefsManger.CURRLEVEL < 100) {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_FirstContinue, "" + PlayerPrefsManger.CURRLEVEL);
            }

        } else {
            FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_Continue, "times");

            if (GameController.IsFirstEnterGame) {
                FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_FirstContinue, "times");
            }
        }

        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Continue");
    }

    //called when vedio has won the reward
    public void ReviveAction()
    {
        // Rewards that arrive while the restart button is still pending are dropped instead of
        // broadcasting a revive.
        if (isWaitingContinueBtn) {
            return;
        }
        Messenger.Broadcast("Messenger_Revive");
    }

    public void ClickRestartBtn()
    {
        // Logs how many continues this game used, then starts a new game and requests a
        // full-screen ad.
        FlurryManager.RecordFlurry(FlurryManager.Event_Continue.AGameContinueTimes, "" + GameController.continueTimesAGame);
        Messenger.Broadcast("Messenger_StartGame");
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false);//按键音效，放外面
        MSingleton<AdsController>.Instance.ShowFullScreenAd();
        if (GameController.CurrGameType == GameType.Story) {
            if (PlayerPrefsManger.CURRLEVEL < 100) {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_Restart, "" + PlayerPrefsManger.CURRLEVEL);
            }

            if (GameController.IsFirstEnterGame && PlayerPrefsManger.CURRLEVEL < 100) {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_FirstRestart, "" + PlayerPrefsManger.CURRLEVEL);
            }

        } else {
            FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_Restart, "times");

            if (GameController.IsFirstEnterGame) {
                FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_FirstRestart, "times");
            }
        }

        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "ReStart");
    }

    public void ClickNoAdsBtn() {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false);  //按键音效，放外面
        // Returns early when already ad-free; otherwise starts billing for the first entry of
        // coinSkus.
        if (Platform.IsAdsFree()) {
            return;
        }
        Platform.Billing(Platform.coinSkus[0]);
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "NoAds");
        FlurryManager.RecordFlurry(FlurryManager.Event_Ads.RemoveAds, "Click");
    }
}
