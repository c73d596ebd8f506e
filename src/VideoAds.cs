using UnityEngine;

public class VideoAds {

    public static void ShowRewardedAd(System.Action<bool> cb, bool needPause = true)
    {

    }

    static bool needPause = true;
}
