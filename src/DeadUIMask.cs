using UnityEngine;

/// <summary>
/// The game-over window's background; a tap on it is sent on.
/// </summary>
public class DeadUIMask : MonoBehaviour
{
    void OnClick()
    {
        Messenger.Broadcast("Messenger_ClickDeadUIMask");
    }
}
