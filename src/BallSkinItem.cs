using UnityEngine;

/// <summary>
/// One skin in the skins window: locked or owned, and marked when selected.
/// </summary>
public class BallSkinItem : MonoBehaviour
{
    public GameObject lockMark;
    public GameObject selectMark;

    private int id;
    private bool isGet;

    public bool IsGet
    {
        get { return isGet; }
    }

    public void Init(int id)
    {
        ValueChange(id, DataManager.GetBallSkinDataDict()[id]);
        if (id == PlayerPrefsManger.GetBallID)
        {
            SelectItem();
        }
        else
        {
            UnSelectItem();
        }
    }

    public void ValueChange(int id, BallData ballData)
    {
        this.id = id;
        isGet = ballData.isGet;
        NGUITools.SetActive(lockMark, !isGet);
    }

    public void SelectItem()
    {
        NGUITools.SetActive(selectMark, true);
    }

    public void UnSelectItem()
    {
        NGUITools.SetActive(selectMark, false);
    }

    /// <summary>
    /// Clears the marks before the item goes back to the pool.
    /// </summary>
    public void Hide()
    {
        UnSelectItem();
        NGUITools.SetActive(lockMark, false);
    }

    void OnClick()
    {
        if (!isGet || id == PlayerPrefsManger.GetBallID)
        {
            return;
        }
        // Sent before the new id is saved, so the listeners still read the old one.
        Messenger.Broadcast<int>("Messenger_ChangeSelectBall", id);
        PlayerPrefsManger.SetBallID(id);
    }
}
