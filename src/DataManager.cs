using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ball skins; the first is owned from the start, the others once their level is reached.
/// </summary>
public static class DataManager
{
    private const string Data_BallSkinGet = "Data_BallSkinGet_";

    /// <summary>
    /// The level that unlocks each skin, by id.
    /// </summary>
    private static readonly int[] unlockLevels = { 1, 2, 3, 5, 8, 10 };

    public static Dictionary<int, BallData> GetBallSkinDataDict()
    {
        Dictionary<int, BallData> dict = new Dictionary<int, BallData>();
        for (int id = 0; id < unlockLevels.Length; id++)
        {
            dict.Add(id, new BallData { id = id, unlockLevel = unlockLevels[id], isGet = id == 0 || PlayerPrefs.GetInt(Data_BallSkinGet + id) == 1 });
        }
        return dict;
    }

    /// <summary>
    /// Gives the player each skin whose level is reached.
    /// </summary>
    public static void UnlockBallSkins(int level)
    {
        foreach (BallData ballData in GetBallSkinDataDict().Values)
        {
            if (!ballData.isGet && ballData.unlockLevel <= level)
            {
                ballData.isGet = true;
                PlayerPrefs.SetInt(Data_BallSkinGet + ballData.id, 1);
                Messenger.Broadcast<int, BallData>("Messenger_BallSkinDataChange", ballData.id, ballData);
            }
        }
    }
}
