/*
 * Runs the game from the console: it builds the scene, runs one engine frame, prints the command
 * list and a status line, then reads commands until input ends. Run checks each command against
 * the scene, such as whether there is a platform below, a window is shown or a skin index is
 * valid. It either returns a reason for refusing or acts by moving the ball, sending messages or
 * stepping engine time. Status then reads static game state and the scene's objects into one line.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. It builds the scene, runs the first frame, then takes one
/// command a line and prints what the stand-ins said and a status line.
/// </summary>
public static class Program
{
    /// <summary>
    /// The words here must match the case labels in Run; the list is printed at start and again
    /// after any unknown command.
    /// </summary>
    public const string Usage = "commands: land Normal|Fail|Success|AccProp, fall, wait SECONDS, click revive|noads|mask|back|skins, click skin ID";

    public static void Main()
    {
        SceneBuilder scene = SceneBuilder.Build();
        // Build leaves no frame run, so this frame comes before the first status line.
        Engine.Frame();
        Console.WriteLine(Usage);
        Console.WriteLine(Status(scene));
        string line;
        // ReadLine returns null at end of input, which ends the loop; a status line follows every
        // command, refused or not.
        while ((line = Console.ReadLine()) != null)
        {
            string refused = Run(scene, line);
            if (refused != null)
            {
                Console.WriteLine(refused);
            }
            Console.WriteLine(Status(scene));
        }
    }

    /// <summary>
    /// Does one command as the engine would; returns why it was refused, or null.
    /// </summary>
    public static string Run(SceneBuilder scene, string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A leading "click" makes the command two words, anything else one: "click skin 3" gives
        // "click skin", "land Fail" gives "land".
        string command = string.Join(" ", words.Take(words.Length > 0 && words[0] == "click" ? 2 : 1));
        // The argument is the third word if there is one, else the second: "click skin 3" gives
        // "3", "wait 0.5" gives "0.5"; an empty line leaves command and arg empty and falls to the
        // default case.
        string arg = words.Length > 2 ? words[2] : words.Length > 1 ? words[1] : "";
        GameObject platform = scene.CurrentPlatform();
        Transform ball = scene.ball.transform;
        DeadUI deadUI = scene.deadUI;
        BallUI ballUI = scene.ballUI;
        switch (command)
        {
            case "land":
                if (platform == null)
                {
                    return "refused: there is no platform to land on";
                }
                if (!scene.ball.collider.enabled)
                {
                    return "refused: the ball's collider is off, it falls through";
                }
                // Takes the first child of the current platform tagged with the argument, so "land
                // Success" finds nothing on any but the last platform.
                Collider trigger = Enumerable.Range(0, platform.transform.childCount).Select(i => platform.transform.GetChild(i))
                    .Where(t => t.gameObject.CompareTag(arg)).Select(t => t.GetComponent<Collider>()).FirstOrDefault();
                if (trigger == null)
                {
                    return "refused: " + platform.name + " has no " + arg + " collider";
                }
                // Only the height changes, to 0.5 above the platform; then OnTriggerEnter goes to
                // every component on the ball's object, and a frame runs.
                ball.position = new Vector3(ball.position.x, platform.transform.position.y + 0.5f, ball.position.z);
                scene.ball.gameObject.SendMessage("OnTriggerEnter", trigger);
                Engine.Frame();
                return null;
            case "fall":
                // Falling is refused when every platform is gone and on the last one, which has
                // nothing below it.
                if (platform == null || platform == scene.platforms[SceneBuilder.PlatformCount - 1])
                {
                    return "refused: there is no platform to fall through";
                }
                // No message is sent; moving the ball to 0.5 below the platform and running a
                // frame is all this command does.
                ball.position = new Vector3(ball.position.x, platform.transform.position.y - 0.5f, ball.position.z);
                Engine.Frame();
                return null;
            case "wait":
                float seconds;
                // The invariant culture makes "0.5" parse the same under any locale; "0,5" or a
                // missing value is refused.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    return "refused: wait takes seconds";
                }
                Engine.Step(seconds);
                return null;
            case "click revive":
                // Tap checks activeInHierarchy, so this button counts as hidden whenever DeadUI or
                // DownBg is inactive.
                return Tap(deadUI.ContinueBtn, deadUI.ClickReviveBtn);
            case "click noads":
                return Tap(deadUI.noAdsBtn.gameObject, deadUI.ClickNoAdsBtn);
            case "click mask":
                // The mask's handler is DeadUIMask.OnClick, reached by message, which broadcasts
                // Messenger_ClickDeadUIMask.
                return Tap(deadUI.bgMask, () => deadUI.bgMask.SendMessage("OnClick"));
            case "click back":
                return Tap(ballUI.gameObject, ballUI.ClickHideBtn);
            case "click skins":
                // activeSelf on either window is enough to block the skins button.
                if (deadUI.gameObject.activeSelf || ballUI.gameObject.activeSelf)
                {
                    return "refused: a window covers the skins button";
                }
                scene.uiManager.ShowWindow(ballUI);
                return null;
            case "click skin":
                // Ids count only the visible grid items, in child order, matching the skin numbers
                // in the status line.
                Transform[] items = Items(ballUI);
                int id;
                // Rejects non-integers and ids outside 0 to count-1; with no items shown, every id
                // is refused.
                if (!int.TryParse(arg, out id) || id < 0 || id >= items.Length)
                {
                    return "refused: no skin " + arg + " is shown";
                }
                items[id].gameObject.SendMessage("OnClick");
                return null;
            default:
                return "unknown command; " + Usage;
        }
    }

    /// <summary>
    /// A tap reaches only what is on screen.
    /// </summary>
    private static string Tap(GameObject button, Action click)
    {
        // activeInHierarchy is false if the button or any parent is inactive.
        if (!button.activeInHierarchy)
        {
            return "refused: " + button.name + " is not shown";
        }
        click();
        return null;
    }

    private static Transform[] Items(BallUI ballUI)
    {
        Transform grid = ballUI.uiGrid.transform;
        // Inactive grid children are skipped, so the array holds only the items on screen.
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Where(t => t.gameObject.activeInHierarchy).ToArray();
    }

    public static string Status(SceneBuilder scene)
    {
        PlatformManager platforms = MSingleton<PlatformManager>.Instance;
        GameObject platform = scene.CurrentPlatform();
        GameObject entity = scene.ball.ballEntity;
        BallChangeColor skin = scene.skins.FirstOrDefault(b => b.gameObject.activeSelf);
        // "hidden" when the ball entity is inactive, otherwise the active skin's name, with " red"
        // when its material is the shared red one.
        string look = !entity.activeInHierarchy ? "hidden" : skin.name + (skin.renderer.material == scene.redMat ? " red" : "");
        string status = "level " + PlayerPrefsManger.CURRLEVEL + " | score " + scene.uiManager.GetCurrScore()
            + " | best " + PlayerPrefsManger.BESTSCORE_STORY + " | progress " + Mathf.RoundToInt(platforms.GetProcess * 100f) + "%"
            + " | platform " + (platform == null ? "none" : platform.name) + " | ball " + look + " at " + scene.ball.transform.position
            + " | camera at " + Camera.main.transform.position + " | " + (GameController.IsGameActive ? "playing" : "stopped")
            + (scene.ball.ballCamera.gameObject.activeSelf ? "" : " | spinning");
        // Joins the names of the active death effects; with none the result is "", and the segment
        // is left out.
        string effects = string.Join(", ", scene.ballDead.deadEffects.Where(e => e.activeInHierarchy).Select(e => e.name));
        if (effects != "")
        {
            status += " | dead effect " + effects;
        }
        DeadUI deadUI = scene.deadUI;
        if (deadUI.gameObject.activeSelf)
        {
            status += " | window DeadUI:" + Shown(deadUI.currScoreUILabel) + Shown(deadUI.bestScoreUILabel) + Shown(deadUI.completePercentLabel)
                + Shown(deadUI.deadUILevel.currLevelLabel) + Shown(deadUI.deadUILevel.nextLevelLabel) + Shown(deadUI.newBestLabel1, "new best ")
                + (deadUI.ContinueBtn.activeInHierarchy ? " [continue " + deadUI.continueTimerSlider.value.ToString("0.00", CultureInfo.InvariantCulture) + "]" : "")
                + Shown(deadUI.restartBtn, "[restart]") + Shown(deadUI.tapToRestartLabel, "[tap to restart]") + Shown(deadUI.noAdsBtn.gameObject, "[no ads]");
        }
        if (scene.ballUI.gameObject.activeSelf)
        {
            status += " | window BallUI: " + scene.ballUI.process.text + string.Concat(Items(scene.ballUI).Select((t, i) => " [skin " + i
                + (t.GetComponent<BallSkinItem>().IsGet ? " owned" : " locked") + (t.GetChild(1).gameObject.activeSelf ? " selected]" : "]")));
        }
        return status;
    }

    private static string Shown(UILabel label, string prefix = "")
    {
        // Quotes the label's text, after an optional prefix, only while the label is active in the
        // hierarchy.
        return label.gameObject.activeInHierarchy ? " \"" + prefix + label.text + "\"" : "";
    }

    private static string Shown(GameObject button, string text)
    {
        return button.activeInHierarchy ? " " + text : "";
    }
}
