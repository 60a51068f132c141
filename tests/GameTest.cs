using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a new install: empty settings, ready ads, nothing bought, a scene built by the
/// host's builder and its first frame run. Do drives it with the host's commands.
/// </summary>
public abstract class GameTest
{
    protected SceneBuilder scene;
    private StringWriter output;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        AdNetwork.InterstitialReady = true;
        AdNetwork.VideoReady = true;
        AdNetwork.VideoSkipped = false;
        AdNetwork.Shown.Clear();
        StoreBilling.Owned.Clear();
        Analytics.Events.Clear();
        Launch();
    }

    /// <summary>
    /// Starts the game again on the saved settings.
    /// </summary>
    protected void Launch()
    {
        scene = SceneBuilder.Build();
        Engine.Frame();
    }

    /// <summary>
    /// Runs host commands, each of which must be accepted; returns what was printed.
    /// </summary>
    protected string Do(params string[] commands)
    {
        TextWriter console = Console.Out;
        output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
            {
                Assert.Null(Program.Run(scene, command));
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected int Score
    {
        get { return scene.uiManager.GetCurrScore(); }
    }

    protected bool IsRed
    {
        get { return scene.skins[PlayerPrefsManger.GetBallID].renderer.material == scene.redMat; }
    }

    protected bool Shown(Component c)
    {
        return c.gameObject.activeInHierarchy;
    }
}
