// Stand-ins for the mobile SDKs: the ad network, store billing, vibration, analytics and the A/B group.
// No ad is shown, nothing is bought and nothing is sent: each says in one line what it is asked and
// keeps it for a test to read. A test's own call may set the fields marked so.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Banner, interstitial and rewarded video. A video answers at once whether it was watched to the end.
/// </summary>
public static class AdNetwork
{
    public static readonly List<string> Shown = new List<string>();
    /// <summary>For a test: whether an interstitial or a video is ready, and whether videos are skipped.</summary>
    public static bool InterstitialReady = true;
    public static bool VideoReady = true;
    public static bool VideoSkipped;
    public static bool BannerReady { get; private set; }

    public static void ShowBanner()
    {
        BannerReady = true;
        Say("banner shown");
    }

    public static void HideBanner()
    {
        Say("banner hidden");
    }

    public static void ShowInterstitial()
    {
        Say(InterstitialReady ? "interstitial shown" : "interstitial not ready");
    }

    public static void ShowVideo(Action<bool> onFinished)
    {
        Say(!VideoReady ? "video not ready" : VideoSkipped ? "video skipped" : "video watched");
        if (VideoReady)
        {
            onFinished(!VideoSkipped);
        }
    }

    private static void Say(string what)
    {
        Shown.Add(what);
        Debug.Log("ads: " + what);
    }
}

/// <summary>
/// Store billing: every purchase answers unpaid.
/// </summary>
public static class StoreBilling
{
    /// <summary>For a test only: the items owned.</summary>
    public static readonly HashSet<string> Owned = new HashSet<string>();

    public static bool Purchase(string sku)
    {
        Debug.Log("billing: purchase " + sku + " -> unpaid");
        return false;
    }

    public static bool IsOwned(string sku)
    {
        return Owned.Contains(sku);
    }
}

public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        Debug.Log("vibrate: " + milliseconds + " ms");
    }
}

public static class Analytics
{
    public static readonly List<string> Events = new List<string>();

    public static void LogEvent(string eventName, string label)
    {
        Events.Add(eventName + " " + label);
        Debug.Log("analytics: " + eventName + " " + label);
    }
}

public static class ABGroup
{
    /// <summary>For a test: the group this device is in.</summary>
    public static bool IsTypeA = true;

    public static bool GetIsTypeA()
    {
        Debug.Log("ab group: " + (IsTypeA ? "A" : "B"));
        return IsTypeA;
    }
}
