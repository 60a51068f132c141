using UnityEngine;

/// <summary>
/// Game flow state: starts the first game, and tracks whether a game runs and how often it was continued.
/// </summary>
public class GameController : MonoBehaviour
{
    private const string Game_IsFirstEnterGame = "Game_IsFirstEnterGame";

    public static bool IsGameActive;
    public static GameType CurrGameType = GameType.Story;
    public static bool IsFirstEnterGame;
    public static int continueTimesAGame;

    void Awake()
    {
        IsFirstEnterGame = !PlayerPrefs.HasKey(Game_IsFirstEnterGame);
        if (IsFirstEnterGame)
        {
            PlayerPrefs.SetInt(Game_IsFirstEnterGame, 0);
        }
        CurrGameType = ABTest.IsEndlessEnable() ? GameType.Endless : GameType.Story;
        Messenger.AddListener("Messenger_StartGame", StartGame);
        Messenger.AddListener("Messenger_GameFail", GameFail);
        Messenger.AddListener("Messenger_Revive", Revive);
        Messenger.AddListener("Messenger_GameSuccess", GameSuccess);
    }

    void Start()
    {
        Messenger.Broadcast("Messenger_StartGame");
    }

    /// <summary>
    /// Whether a continue was used this game.
    /// </summary>
    public static bool GetIsHasSurvive()
    {
        return continueTimesAGame > 0;
    }

    private void StartGame()
    {
        IsGameActive = true;
        continueTimesAGame = 0;
    }

    private void GameFail()
    {
        IsGameActive = false;
    }

    private void Revive()
    {
        IsGameActive = true;
        continueTimesAGame++;
    }

    private void GameSuccess()
    {
        IsGameActive = false;
        PlayerPrefsManger.CURRLEVEL++;
        DataManager.UnlockBallSkins(PlayerPrefsManger.CURRLEVEL);
        // The next level starts once the success spin is over.
        Invoke("NextLevel", 1f);
    }

    private void NextLevel()
    {
        Messenger.Broadcast("Messenger_StartGame");
    }
}
