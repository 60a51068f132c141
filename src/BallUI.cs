/*
 * Builds a scrollable grid of ball skin items, one per entry in the skin data dictionary, counts
 * how many are owned, and keeps the count label and the selection highlight in step with broadcast
 * messages. Init spawns the items from the UI pool and subscribes to the selection and skin-data
 * messages. Hide unsubscribes, returns every item to the pool and clears the dictionary, so the
 * next Init rebuilds the whole grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallUI : UIFrame.BaseUI {
    public UIGrid uiGrid;//need drag
    public UIScrollView uiScrollView;//need drag

    public UILabel process;//need drag

    /// <summary>
    /// Keyed by skin id; its Count is the total shown after the slash in the progress label.
    /// </summary>
    private Dictionary<int, BallSkinItem> ballSkinItemsDic = new Dictionary<int, BallSkinItem>();
    /// <summary>
    /// Number of spawned items whose IsGet is true; reset in Init, raised in SpawnItems and
    /// ValueChange.
    /// </summary>
    private int currBallCount;
    //Init generate grid
    //Listen data change
    public BallUI() : base() {
    }
    public override void Init()
    {
        base.Init();
        currBallCount = 0;
        SpawnItems();
        // Hide removes both listeners, so each Init adds them once.
        Messenger.AddListener<int>("Messenger_ChangeSelectBall", SelectBall);
        Messenger.AddListener<int, BallData>("Messenger_BallSkinDataChange", ValueChange);
        uiScrollView.ResetPosition();
        MSingleton<AdsController>.Instance.ShowBanner();
    }

    public override void Hide() {
        base.Hide();
        Messenger.RemoveListener<int>("Messenger_ChangeSelectBall", SelectBall);
        Messenger.RemoveListener<int, BallData>("Messenger_BallSkinDataChange", ValueChange);
        DespawnItems();
        ballSkinItemsDic.Clear();
        MSingleton<AdsController>.Instance.HideBanner();
    }
    public override void Freeze()
    {

    }
    
    private void SpawnItems() {
        foreach (var item in DataManager.GetBallSkinDataDict()) {
            int itemid = item.Key;
            // Because Hide clears the dictionary, this guard only skips ids already spawned during
            // the same Init.
            if(!ballSkinItemsDic.ContainsKey(itemid))//只有不存在的时候才生成
            {
                //生成
                Transform tmpItemTra = MSingleton<PoolController>.Instance.SpawnItem("PoolManager/UI/BallSkinsItem", "Pool_UI");
                tmpItemTra.SetParent(uiGrid.transform);
                tmpItemTra.localPosition = Vector3.zero;
                tmpItemTra.localRotation = Quaternion.identity;
                tmpItemTra.localScale = Vector3.one;


                BallSkinItem tmpBallSkinItem = tmpItemTra.GetComponent<BallSkinItem>();
                
                tmpBallSkinItem.Init(itemid);
                ballSkinItemsDic.Add(itemid, tmpBallSkinItem);

                if (tmpBallSkinItem.IsGet) {
                    currBallCount++;
                }
            }
        }
        // The grid is laid out only after all items are parented, and the scroll view is reset
        // after that layout.
        uiGrid.Reposition();
        uiScrollView.gameObject.SetActive(false);
        uiScrollView.gameObject.SetActive(true);
        uiScrollView.ResetPosition();
        UpdateProcessLabel();
    }

    private void DespawnItems() {
        foreach (var tmpBallSkinItem in ballSkinItemsDic) {
            tmpBallSkinItem.Value.Hide();
            PoolManager.Pools["Pool_UI"].Despawn(tmpBallSkinItem.Value.transform, true);
        }
    }

    private void ValueChange(int id, BallData ballData) {
        // Only items not yet owned are passed on, so once an item counts as owned a repeated
        // message for its id cannot count it twice.
        if (ballSkinItemsDic.ContainsKey(id) && !ballSkinItemsDic[id].IsGet) {
            ballSkinItemsDic[id].ValueChange(id, ballData);

            if (ballSkinItemsDic[id].IsGet) {
                currBallCount++;
                UpdateProcessLabel();
            }
        }
    }
    
    public void ClickHideBtn() {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button, false);//按键音效，放外面
        // HideWindow is handed to the mask transition as a callback rather than called directly.
        MSingleton<BlackMaskTransit>.Instance.StartCor(HideWindow);
        MSingleton<AdsController>.Instance.HideBanner();
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "BallUIBack");
    }

    private void HideWindow() {
        Messenger.Broadcast("Messenger_HideWindow");
    }

    private void SelectBall(int id) {
        int currBallID = PlayerPrefsManger.GetBallID;
        // Indexes the dictionary directly, so both the stored ball id and the new id must be
        // spawned items or a KeyNotFoundException is thrown.
        ballSkinItemsDic[currBallID].UnSelectItem();
        ballSkinItemsDic[id].SelectItem();
    }

    private void UpdateProcessLabel() {
        // With 3 owned of 10 items the label reads "[86eaff]3[-]/10", and the NGUI colour tag
        // tints only the owned count.
        process.text = "[86eaff]" + currBallCount + "[-]/" + ballSkinItemsDic.Count;
    }
}
