/*
 * Start shows the skin whose id is saved; a Messenger_ChangeSelectBall message hides the current
 * skin, drops its listeners and shows the new id.
 */
using UnityEngine;

/// <summary>
/// Shows the selected ball skin; only the shown one listens to the game.
/// </summary>
public class BallSelect : MSingleton<BallSelect>
{
    public BallChangeColor[] balls;

    private BallChangeColor currBall;

    void Awake()
    {
        base.Awake();
        Messenger.AddListener<int>("Messenger_ChangeSelectBall", ChangeSelectBall);
    }

    void Start()
    {
        ShowBall(PlayerPrefsManger.GetBallID);
    }

    private void ChangeSelectBall(int id)
    {
        // currBall is first set in Start, so a change message before Start has run finds no skin
        // to hide.
        currBall.RemoveListener();
        NGUITools.SetActive(currBall.gameObject, false);
        ShowBall(id);
    }

    private void ShowBall(int id)
    {
        currBall = balls[id];
        NGUITools.SetActive(currBall.gameObject, true);
        currBall.AddListener();
    }

    public void BeRed()
    {
        currBall.BeRed();
    }
}
