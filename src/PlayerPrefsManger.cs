/*
 * Reads and writes the player's progress straight through PlayerPrefs under four fixed keys: the
 * current level, the best story and endless scores, and the chosen ball. Nothing is cached here,
 * so each read returns the last value written. The ball id is written through SetBallID because
 * its property only reads.
 */
using UnityEngine;

/// <summary>
/// The player's saved progress.
/// </summary>
public static class PlayerPrefsManger
{
    private const string Player_CurrLevel = "Player_CurrLevel";
    private const string Player_BestScoreStory = "Player_BestScoreStory";
    private const string Player_BestScoreEndless = "Player_BestScoreEndless";
    private const string Player_BallID = "Player_BallID";

    public static int CURRLEVEL
    {
        // An unsaved level reads as 1, while the scores and the ball id read as 0.
        get { return PlayerPrefs.GetInt(Player_CurrLevel, 1); }
        set { PlayerPrefs.SetInt(Player_CurrLevel, value); }
    }

    public static int BESTSCORE_STORY
    {
        get { return PlayerPrefs.GetInt(Player_BestScoreStory, 0); }
        set { PlayerPrefs.SetInt(Player_BestScoreStory, value); }
    }

    public static int BESTSCORE_Endless
    {
        get { return PlayerPrefs.GetInt(Player_BestScoreEndless, 0); }
        set { PlayerPrefs.SetInt(Player_BestScoreEndless, value); }
    }

    /// <summary>
    /// The selected ball skin.
    /// </summary>
    public static int GetBallID
    {
        get { return PlayerPrefs.GetInt(Player_BallID, 0); }
    }

    public static void SetBallID(int id)
    {
        PlayerPrefs.SetInt(Player_BallID, id);
    }
}
