/*
 * Plays the "rewardedVideo" ad placement and passes the viewing result to the caller's callback as
 * a bool.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class VideoAds {

    public static void ShowRewardedAd(System.Action<bool> cb, bool needPause = true)
    {
        VideoAds.needPause = needPause;
        // 看完视频才算获得奖励
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = result => cb(result == ShowResult.Finished) });
    }

    static bool needPause = true;
}
