/*
 * Static bridge from the game to native iOS code and Game Center: the extern calls are skipped in
 * the editor, and the Game Center calls run only on iPhone players.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class SDK {

	/// <summary>
	/// "__Internal" binds these to functions linked into the iOS app itself.
	/// </summary>
	[DllImport ("__Internal")]
    static extern void _Share(string text, string url);

    [DllImport("__Internal")]
    static extern void _InitSDK();

    [DllImport("__Internal")]
    static extern void _ShowGSD();

    public static void Share(string text, string url) {
        if (!YUtil.isEditorRuntime())
        _Share(text, url);
    }

    public static void InitSDK()
    {
        if (!YUtil.isEditorRuntime())
            _InitSDK();
    }

    public static void ShowGSD()
    {
        if (!YUtil.isEditorRuntime())
            _ShowGSD();
    }

    public static void GameCenterLogin()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            // The sign-in result is only logged; on success the player's name, id and underage
            // flag are logged too.
            Social.localUser.Authenticate((bool success) => {
                Debug.Log("*** HandleAuthenticated: success = " + success);
                if (success) {
                    string username = "Username: " + Social.localUser.userName +
                        "\nUser ID: " + Social.localUser.id +
                        "\nIsUnderage: " + Social.localUser.underage;
                    Debug.Log(username);
                }
            });
        }
    }

    public static void ShowShowLeaderboard()
    {
        // Calls made before sign-in succeeds do nothing, as do calls on other platforms.
        if (Application.platform == RuntimePlatform.IPhonePlayer && Social.localUser.authenticated)
        {
            GameCenterPlatform.ShowLeaderboardUI("Map_Percentage", UnityEngine.SocialPlatforms.TimeScope.AllTime);
        }
    }

    public static void ReportScore(long score)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer && Social.localUser.authenticated)
        {
            // Scores go to the same "Map_Percentage" board that the leaderboard call opens; the
            // result is only logged.
            Social.ReportScore(score, "Map_Percentage", (bool success) => {
                Debug.Log("*** HandleScoreReported: success = " + success);
            });
        }
    }
}
