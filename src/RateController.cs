/*
 * Decides when a rate prompt may be offered, using data kept in PlayerPrefs. On first launch it
 * saves the install time as colon-separated date fields. It also tracks play time counted in
 * five-second steps, how many prompts were already shown, and whether the rate button was clicked.
 * Awake loads these values and starts the play-time timer only while it is still needed.
 * CheckCondition combines them with the current level and score and counts each positive answer. A
 * click on the rate button, received through Messenger, turns prompting off for good.
 */
using UnityEngine;

public class RateController : MSingleton<RateController> {
    /// <summary>     
    /// 游戏初始化 安装启动game的事件   
    /// </summary>     
    private const string Rate_FirstLoadTime = "Rate_FirstLoadTime";

    /// <summary>
    /// 15 hours expressed in seconds, which is 54000. CheckLoadTime compares the time since install
    /// against it.
    /// </summary>
    private const float DownloadTime = 15f * 60f * 60f;
    /// <summary>     
    /// 玩的时间   
    /// </summary>     
    private const string Rate_PlayTime = "Rate_PlayTime";

    /// <summary>
    /// 5 hours of play expressed in seconds, which is 18000.
    /// </summary>
    private const float PlayTime = 5 * 60 * 60f;

    /// <summary>     
    /// 弹框次数的上线    
    /// </summary>     
    private const string Rate_ShowTimes = "Rate_ShowTimes";

    private const int ShowTimes = 2;

    /// <summary>     
    /// 是否点赞 
    /// </summary>     
    private const string Rate_IsClickRateBtn = "Rate_IsClickRateBtn";

    /// <summary>     
    /// 每次启动给5秒计算时间   
    /// </summary>     
    private const float invokeTime = 5f;

    /// <summary>
    /// 通关
    /// </summary>
    private const int scoreCondition = 30000;

    /// <summary>     
    /// 安装时间达到条件   
    /// </summary>     
    private bool isMeetDownLoadTimeCondition = false;

    private float playTime;

    /// <summary>     
    /// 时间达到     
    /// </summary>     
    private bool isMeetPlayTimeCondition = false;

    /// <summary>     
    /// 弹的次数     
    /// </summary>     
    private int showTimes;

    /// <summary>     
    /// 默认达到点击3次     
    /// </summary>     
    private bool isMeetShowTimesCondition = true;

    /// <summary>     
    /// 点赞     
    /// </summary>     
    private bool isClickRateBtn;

    /// <summary>
    /// 分隔符
    /// </summary>
    private char[] sep = { ':' };

    void Awake()
    {
        base.Awake();
        // The key is written only on first launch, so the install moment is never overwritten. On
        // that launch the install-time check first runs inside CheckCondition.
        if (!PlayerPrefs.HasKey(Rate_FirstLoadTime))
        {
            //首次保存时间
            PlayerPrefs.SetString(Rate_FirstLoadTime, System.DateTime.Now.Year + sep[0].ToString() + System.DateTime.Now.Month + sep[0].ToString() + System.DateTime.Now.Day + sep[0].ToString()
                +  System.DateTime.Now.Hour + sep[0].ToString() +
            System.DateTime.Now.Minute + sep[0].ToString() +
            System.DateTime.Now.Second);
        }
        else
        {
            CheckLoadTime();
        }

        // Play time carries over between sessions through PlayerPrefs.
        playTime = PlayerPrefs.GetFloat(Rate_PlayTime, 0f);
        if (playTime >= PlayTime)
        {
            isMeetPlayTimeCondition = true;
        }
        else
        {
            // Each tick adds invokeTime, 5 seconds, so 3600 ticks reach PlayTime. The first tick
            // comes 5 seconds after Awake.
            InvokeRepeating("UpdatePlayTime", invokeTime, invokeTime);
        }

        showTimes = PlayerPrefs.GetInt(Rate_ShowTimes, 0);

        // Prompting stays allowed while the stored count is 0, 1 or 2.
        if (showTimes > ShowTimes)
        {
            isMeetShowTimesCondition = false;
        }

        isClickRateBtn = PlayerPrefs.GetInt(Rate_IsClickRateBtn, 0) == 1;

        // The click listener is registered only while a prompt is still possible. Otherwise the
        // play-time timer is stopped as well.
        if (isClickRateBtn || !isMeetShowTimesCondition)
        {
            CancelInvoke("UpdatePlayTime");
        }
        else
        {
            Messenger.AddListener("Messenger_ClickRateBtn", ClickRate);
        }
    }

    private void CheckLoadTime()
    {
        if (isMeetDownLoadTimeCondition)
        {
            return;
        }
        string str = PlayerPrefs.GetString(Rate_FirstLoadTime);
        // Fields are read in the order Awake wrote them: year, month, day, hour, minute, second. A
        // stored value with fewer parts or non-numeric parts makes this parsing throw.
        string[] strs = str.Split(sep);
        int year = int.Parse(strs[0]);
        int month = int.Parse(strs[1]);
        int day = int.Parse(strs[2]);
        int hour = int.Parse(strs[3]);
        int minute = int.Parse(strs[4]);
        int second = int.Parse(strs[5]);
        System.DateTime loadTime = new System.DateTime(year, month, day, hour, minute, second);
        // Both sides use local DateTime.Now, so the difference is measured in local clock time.
        System.TimeSpan ts = System.DateTime.Now.Subtract(loadTime);
        if (ts.TotalSeconds >= DownloadTime)
        {
            isMeetDownLoadTimeCondition = true;
        }
    }

    private void UpdatePlayTime()
    {
        if (isMeetPlayTimeCondition)
        {
            return;
        }
        playTime += invokeTime;
        // Saving on every tick means at most one 5-second step is lost if the game stops.
        PlayerPrefs.SetFloat(Rate_PlayTime, playTime);
        if (playTime >= PlayTime)
        {
            isMeetPlayTimeCondition = true;
            CancelInvoke("UpdatePlayTime");
        }
    }

    private void ClickRate()
    {
        isClickRateBtn = true;
        CancelInvoke("UpdatePlayTime");
        PlayerPrefs.SetInt(Rate_IsClickRateBtn, 1);
        Messenger.RemoveListener("Messenger_ClickRateBtn", ClickRate);
    }


    /// <summary>
    /// Returns false without network or once prompting is disabled. Otherwise any one of these is
    /// enough: more than five levels together with 15 hours since install, 5 hours of play, or a
    /// score of 30000 in the current story run or as the best story score.
    /// </summary>
    public bool CheckCondition()
    {
        if (!Platform.CheckNetworkAccess())
        {
            return false;
        }
        if (isClickRateBtn || !isMeetShowTimesCondition)
        {
            return false;
        }
        CheckLoadTime();
        if (
            PlayerPrefsManger.CURRLEVEL > 5 && isMeetDownLoadTimeCondition ||//至少玩过5关
            isMeetPlayTimeCondition ||
             (GameController.CurrGameType == GameType.Story && MSingleton<UIFrame.UIManager>.Instance.GetCurrScore() >= scoreCondition
                || PlayerPrefsManger.BESTSCORE_STORY >= scoreCondition)//剧情模式达到分数线
            )
        {
            // Each true result uses up one prompt. Counts 1, 2 and 3 all return true, and after
            // the third the flag turns off, so an install gets at most three prompts.
            showTimes++;
            PlayerPrefs.SetInt(Rate_ShowTimes, showTimes);
            if (showTimes > ShowTimes)
            {
                isMeetShowTimesCondition = false;
            }
            return true;
        }
        return false;
    }
}
