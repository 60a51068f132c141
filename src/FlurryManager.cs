/*
 * Logs analytics events by enum member name, so Event_Level.Level_Fail is logged as "Level_Fail"
 * with the given label. Any enum is accepted, since the parameter is System.Enum.
 */
using System;

/// <summary>
/// Analytics events, each sent with a label.
/// </summary>
public static class FlurryManager
{
    public enum Event_Ads
    {
        Ads_Banner,
        Ads_Interstitial,
        Ads_Reward,
        RemoveAds,
    }

    public enum Event_Level
    {
        Level_Fail,
        Level_Continue,
        Level_FirstContinue,
        Level_Restart,
        Level_FirstRestart,
    }

    public enum Event_Endless
    {
        Endless_Continue,
        Endless_FirstContinue,
        Endless_Restart,
        Endless_FirstRestart,
    }

    public enum Event_UI
    {
        Button_Clicks,
    }

    public enum Event_Continue
    {
        AGameContinueTimes,
    }

    public static void RecordFlurry(Enum flurryEvent, string label)
    {
        Analytics.LogEvent(flurryEvent.ToString(), label);
    }
}
