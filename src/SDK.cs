/*
 * Static entry points the game calls for analytics, user setup and rewarded video. The only logic
 * here is an early return in PlayShock and a constant false from IsReady_RewardedVideo.
 */
using UnityEngine;
using Newtonsoft.Json;

public class SDK : MonoBehaviour
{

    public static void PlayShock()
    {
        if (UserDataMgr.getInstance()._shock == 1)
        {
            return;
        }
    }

    public static void CrossLevel5()
    {
    }

    public static void CheckDeviceType()
    {
    }

    /// <summary>
    /// 点击按钮统计
    /// </summary>
    public static void UMEvent(string point)
    {
    }

    public static void UMStartLevel(int level)
    {
    }

    public static void UMFinishLevel(int level)
    {
    }

    public static void UMFailLevel(int level)
    {
    }

    public static void init()
    {
    }
    public static void initUser()
    {
    }
    /// <summary>
    /// Returns false for every type, so callers never see a rewarded video as ready.
    /// </summary>
    public static bool IsReady_RewardedVideo(string type)
    {
        return false;
    }


    public static void Show_RewardedVideo(string type)
    {
    }
}
