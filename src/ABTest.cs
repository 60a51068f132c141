/*
 * Static feature switches for gameplay code. InitABType picks variant A or B from a value saved in
 * PlayerPrefs, or from Platform.GetIsTypeA when nothing is saved, and then marks the class as
 * initialised. The getters that depend on the variant call InitABType lazily on first use, so
 * callers never need to initialise anything first. The other switches return fixed values and
 * never touch the variant.
 */
using UnityEngine;

public class ABTest : MonoBehaviour 
{
    private enum ABType
    {
        Type_A,
        Type_B
    }

    /// <summary>
    /// Shared by every variant-dependent getter. Only InitABType assigns it, so the default stays
    /// in effect until the first such call.
    /// </summary>
    private static ABType abType = ABType.Type_A;

    private const string ABTest_CurrType = "ABTest_CurrType";

    /// <summary>
    /// Guards the lazy initialisation, so later getter calls reuse the variant already chosen
    /// instead of reading PlayerPrefs again.
    /// </summary>
    private static bool isInit = false;

    public static void InitABType()
    {
        if (PlayerPrefs.HasKey(ABTest_CurrType))
        {
            // The stored int is cast straight to the enum in declaration order: 0 gives Type_A and
            // 1 gives Type_B.
            abType = (ABType)PlayerPrefs.GetInt(ABTest_CurrType);
        }
        else
        {
            // InitABType itself never stores the key, so when no value is saved this platform
            // check runs again on every launch.
            abType = Platform.GetIsTypeA() ? ABType.Type_A : ABType.Type_B;
        }

        abType = ABType.Type_A;
        isInit = true;
    }

    /// <summary>     
    /// 是否开启无尽模式  
    /// </summary>     
    /// <returns></returns>
    public static bool IsEndlessEnable()
    {
        return false;
    }
    /// <summary>     
    /// 是否读取关卡数据从1000开始  
    /// </summary>     
    /// <returns></returns>
    public static bool IsReadNewStoryData()
    {
        // Each getter below repeats this check, so whichever getter runs first performs the
        // initialisation.
        if (!isInit)
        {
            InitABType();
        }
        // True only when the variant held after initialisation is Type_B.
        return abType == ABType.Type_B;
    }

    /// <summary>     
    /// 是否启用新的剧情逻辑  
    /// </summary>     
    /// <returns></returns>
    public static bool IsUseNewStoryLogic()
    {
        if (!isInit)
        {
            InitABType();
        }

        return false;
    }

    /// <summary>
    /// 是否启用新通路  
    /// </summary>     
    /// <returns></returns>
    public static bool IsUseNewPlatformPath()
    {
        if (!isInit)
        {
            InitABType();
        }
        return true;
    }
    /// <summary>     
    /// 当前ABType  
    /// </summary>     
    /// <returns></returns>
    public static string GetCurrABTypeStr()
    {
        if (!isInit)
        {
            InitABType();
        }

        // Maps the enum to the single-letter label "A" or "B", with Type_A giving "A" and every
        // other value giving "B".
        return abType == ABType.Type_A ? "A" : "B";
    }
    /// <summary>     
    /// 是否启用新天掉落效果  
    /// </summary>     
    /// <returns></returns>
    public static bool IsNewDropEffect()
    {
        return true;
    }

    /// <summary>     
    /// 天是否变色  
    /// </summary>     
    /// <returns></returns>
    public static bool IsPlatformChangeColor()
    {
        return true;
    }
    /// <summary>     
    /// 是否开启新的死亡效果  
    /// </summary>     
    /// <returns></returns>
    public static bool IsNewDeadEffect()
    {
        return true;
    }
    /// <summary>     
    /// 是否开启点击重新开始  
    /// </summary>     
    /// <returns></returns>
    public static bool IsTapToRestart()
    {
        return true;
    }

    /// <summary>     
    /// 是否开启显示Stave标志  
    /// </summary>     
    /// <returns></returns>
    public static bool IsShowStave()
    {
        return false;
    }
    /// <summary>     
    /// 是否开启显示连击Ui  
    /// </summary>     
    /// <returns></returns>
    public static bool IsShowComboUI()
    {
        return false;
    }
    /// <summary>     
    /// 出生是否加速  
    /// </summary>     
    /// <returns></returns>
    public static bool IsBornSpeedUpProp()
    {
        return false;
    }
    /// <summary>
    /// 背景柱子是否变色  
    /// </summary>     
    /// <returns></returns>
    public static bool IsBgCylinderChangeColor()
    {
        return false;
    }
}
