/*
 * Drives the game through the host's text commands, one test per player-facing job, and checks the
 * scene, saved settings and printed side effects afterwards. Each test inherits a fresh install
 * from GameTest, so a bought skin or a saved best never carries from one test into another.
 * Commands run in order within a Do call and across calls. Waits advance game time, so a check
 * placed between two waits pins down when a delayed effect happens.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, driven as the host drives it.
/// </summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Runs right after the constructor's first frame with no commands, so these are the values a
    /// fresh launch must reach on its own: level 1, score 0, the first platform current and the
    /// default skin shown.
    /// </summary>
    [Fact]
    public void StartBeginsTheFirstGame()
    {
        Assert.True(GameController.IsGameActive);
        Assert.Equal(1, PlayerPrefsManger.CURRLEVEL);
        Assert.Equal(0, Score);
        Assert.Same(scene.platforms[0], scene.CurrentPlatform());
        Assert.Equal(50f, scene.ball.transform.position.y);
        Assert.Equal(-50f, Camera.main.transform.position.z);
        Assert.True(Shown(scene.skins[0]));
    }

    [Fact]
    public void LandNormalBouncesAndBlocksThePass()
    {
        // A normal landing bounces the ball upward at 30. The fall straight after the bounce adds
        // nothing at once, and the score reads 1 only after 0.35 of game time.
        string said = Do("land Normal");
        Assert.Contains("sound: Drop_Leaf", said);
        Assert.Contains("pool: DropEffectNew spawned", said);
        Assert.Contains("animation: Platform1 plays", said);
        Assert.Equal(30f, scene.ball.rigidbody.velocity.y);
        Do("fall");
        Assert.Equal(0, Score);
        Do("wait 0.35");
        Assert.Equal(1, Score);
    }

    [Fact]
    public void FallPassesAndTheComboTurnsTheBallRed()
    {
        // One pass scores 1 and moves progress to 11 percent after rounding. A second pass in a
        // row adds 2, giving 3, so passes in a combo count for more than one each.
        Assert.Contains("sound: Break_Break", Do("fall"));
        Assert.Equal(1, Score);
        Assert.Equal(11, Mathf.RoundToInt(MSingleton<PlatformManager>.Instance.GetProcess * 100f));
        Do("fall");
        Assert.Equal(3, Score);
        Assert.False(IsRed);
        // The third pass in a row turns the ball red, and a normal landing after the wait turns it
        // back.
        Do("fall");
        Assert.True(IsRed);
        Do("wait 1", "land Normal");
        Assert.False(IsRed);
    }

    [Fact]
    public void ThreePassesSmashAFailPlatform()
    {
        // Three passes in a row let the ball smash a Fail platform instead of dying on it, so play
        // goes on and the dead screen stays hidden.
        string said = Do("fall", "fall", "fall", "land Fail");
        Assert.Contains("sound: Break_Crush", said);
        Assert.Contains("particles: ShockEffect play", said);
        Assert.Contains("vibrate: 50 ms", said);
        Assert.True(GameController.IsGameActive);
        Assert.False(scene.deadUI.gameObject.activeSelf);
    }

    [Fact]
    public void LandFailKillsTheBallAndOpensDeadUI()
    {
        // The best of 10 is saved and the game relaunched so it is read at start. A score of 1
        // cannot beat it, so the new-best mark stays hidden and the label reads Best:10.
        PlayerPrefsManger.BESTSCORE_STORY = 10;
        Launch();
        string said = Do("fall", "land Fail");
        Assert.Contains("sound: Dead", said);
        Assert.Contains("analytics: Level_Fail 1", said);
        Assert.False(GameController.IsGameActive);
        Assert.False(scene.ball.ballEntity.activeSelf);
        Assert.True(scene.ballDead.deadEffects[0].activeSelf);
        // The dead screen's labels stay hidden at the moment of death. The banner and the filled
        // labels come only after 0.4 of game time.
        Assert.False(Shown(scene.deadUI.currScoreUILabel));
        Assert.Contains("ads: banner shown", Do("wait 0.4"));
        DeadUI deadUI = scene.deadUI;
        Assert.Equal("1", deadUI.currScoreUILabel.text);
        Assert.Equal("Best:10", deadUI.bestScoreUILabel.text);
        Assert.True(Shown(deadUI.bestScoreUILabel));
        Assert.False(deadUI.newBestObj.activeSelf);
        Assert.Equal("Complete 11%", deadUI.completePercentLabel.text);
        Assert.Equal("2", deadUI.deadUILevel.nextLevelLabel.text);
        Assert.True(deadUI.ContinueBtn.activeInHierarchy);
        Assert.False(deadUI.tapToRestartLabel.activeInHierarchy);
        Assert.True(Shown(deadUI.noAdsBtn));
        Do("wait 1", "click mask");
        // Endless mode keeps its own best, still 0 here, so the same score of 1 counts as a new
        // best.
        GameController.CurrGameType = GameType.Endless;
        Do("fall", "land Fail", "wait 0.4");
        Assert.True(deadUI.newBestObj.activeSelf);
        Assert.Equal("1", deadUI.newBestLabel1.text);
    }

    [Fact]
    public void ReviveByVideoOnceAGame()
    {
        Do("fall", "land Fail", "wait 1.4");
        float deathY = scene.ball.transform.position.y;
        Assert.Contains("ads: video watched", Do("click revive"));
        // A revive puts the ball back 30 units above where it died and resumes play. At the second
        // death in the same game the continue button is gone, leaving only tap to restart.
        Assert.Equal(deathY + 30f, scene.ball.transform.position.y);
        Assert.False(scene.deadUI.gameObject.activeSelf);
        Assert.True(GameController.IsGameActive);
        Do("wait 0.4", "land Fail", "wait 0.4");
        Assert.False(scene.deadUI.ContinueBtn.activeInHierarchy);
        Assert.True(scene.deadUI.tapToRestartLabel.activeInHierarchy);
    }

    [Fact]
    public void TapOnTheMaskRestartsAndKeepsTheBest()
    {
        Do("fall", "fall", "land Fail", "wait 1.4");
        // Restarting from the mask after a score of 3 logs the restart for level 1, saves 3 as the
        // story best, resets the score and shows no interstitial.
        string said = Do("click mask");
        Assert.Contains("analytics: Level_Restart 1", said);
        Assert.DoesNotContain("interstitial", said);
        Assert.Equal(0, Score);
        Assert.Equal(3, PlayerPrefsManger.BESTSCORE_STORY);
        Assert.True(GameController.IsGameActive);
        Assert.False(scene.deadUI.gameObject.activeSelf);
    }

    [Fact]
    public void NoAdsAsksBillingWhichAnswersUnpaid()
    {
        Do("land Fail", "wait 0.4");
        // Billing replies unpaid, so ads stay on and the no-ads button stays shown.
        Assert.Contains("billing: purchase remove_ads -> unpaid", Do("click noads"));
        Assert.False(Platform.IsAdsFree());
        Assert.True(Shown(scene.deadUI.noAdsBtn));
    }

    [Fact]
    public void LandSuccessSpinsAndStartsTheNextLevel()
    {
        // Shows the light point first so its hiding on success, and its return 0.9 later, can be
        // checked.
        scene.ballLightPoint.Show();
        // PlatformCount - 1 falls take the ball past every platform but the last, where the
        // Success landing happens.
        for (int i = 0; i < SceneBuilder.PlatformCount - 1; i++)
        {
            Do("fall");
        }
        Assert.Contains("sound: Win", Do("land Success"));
        Assert.False(scene.ball.ballCamera.gameObject.activeSelf);
        Assert.False(scene.ballLightPoint.yellowLightPoint.activeSelf);
        Assert.False(scene.platforms[SceneBuilder.PlatformCount - 1].activeSelf);
        // Winning level 1 moves to level 2 and unlocks skin 1. The next game starts in two stages:
        // the light point is back by 0.9 and play by 1.0.
        Assert.Equal(2, PlayerPrefsManger.CURRLEVEL);
        Assert.True(DataManager.GetBallSkinDataDict()[1].isGet);
        Assert.False(GameController.IsGameActive);
        Do("wait 0.9");
        Assert.True(scene.ballLightPoint.yellowLightPoint.activeSelf);
        Do("wait 0.1");
        Assert.True(GameController.IsGameActive);
        Assert.Same(scene.platforms[0], scene.CurrentPlatform());
    }

    [Fact]
    public void AccPropFallsThroughSixPlatforms()
    {
        // AccProp turns the ball red, and a landing command is rejected, with Run returning
        // non-null. The collider is off while the ball falls on its own and back on after the
        // fifth fall, at platform 7. The first landing after that smashes the platform.
        Do("fall", "land AccProp");
        Assert.True(IsRed);
        Assert.NotNull(Program.Run(scene, "land Normal"));
        Do("fall", "fall", "fall", "fall");
        Assert.False(scene.ball.collider.enabled);
        Do("fall");
        Assert.True(scene.ball.collider.enabled);
        Assert.Same(scene.platforms[7], scene.CurrentPlatform());
        Assert.Contains("sound: Break_Crush", Do("land Normal"));
    }

    [Fact]
    public void SkinsWindowSelectsOwnedSkins()
    {
        // Unlocking up to level 2 gives 2 owned skins out of 6. Skin 2 is not owned, so clicking
        // it leaves selection 0.
        DataManager.UnlockBallSkins(2);
        Do("click skins");
        Assert.Equal("[86eaff]2[-]/6", scene.ballUI.process.text);
        Do("click skin 2");
        Assert.Equal(0, PlayerPrefsManger.GetBallID);
        Do("click skin 1");
        Assert.Equal(1, PlayerPrefsManger.GetBallID);
        Transform grid = scene.ballUI.uiGrid.transform;
        BallSkinItem[] items = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<BallSkinItem>()).ToArray();
        Assert.False(items[0].selectMark.activeSelf);
        Assert.True(items[1].selectMark.activeSelf);
        Assert.True(Shown(scene.skins[1]));
        Assert.False(Shown(scene.skins[0]));
        // The skins window closes between 0.2 and 0.4 of game time after back is clicked.
        Do("click back", "wait 0.2");
        Assert.True(scene.ballUI.gameObject.activeSelf);
        Do("wait 0.2");
        Assert.False(scene.ballUI.gameObject.activeSelf);
        // The select message alone switches the shown skin, without the window.
        Messenger.Broadcast("Messenger_ChangeSelectBall", 0);
        Assert.True(Shown(scene.skins[0]));
    }
}
