using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the player does, on the same placeholders, from a clean save.</summary>
public static class Play
{
	static bool registered;

	public static void Fresh()
	{
		if (!registered) Placeholders.Register();
		registered = true;
		Host.Reset(Path.Combine(Path.GetTempPath(), "platformer-tests"), true);
		typeof(UserInfo).GetField("m_userInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		YUtil.isHeroCanResponse = true;
		YUtil.isGameTest = YUtil.isDebugON = YUtil.isIAPON = YUtil.isMapClicked = YUtil.isJumpKeyDown = false;
		YUtil.teleportRoomId = 0;
		Game.startSource = StartSource.MainScene;
		JalranoPoint._init = true;
		DalnoRexSDKCallback._initSuccess = DalnoRexSDKCallback._clickNeverAskAgain = false;
		Umeng.Analytics.events.Clear();
		UnityEngine.Advertisements.Advertisement.answer = UnityEngine.Advertisements.ShowResult.Failed;
		UnityEngine.SocialPlatforms.LocalUser.signInAnswer = false;
		AndroidActivity.calls.Clear();
		UnityEngine.Advertisements.Advertisement.requests.Clear();
		AndroidActivity.sysVersion = 0;
		Host.SystemLanguage = SystemLanguage.English;
	}

	/// <summary>The main menu, 2 s after it opened.</summary>
	public static void Menu()
	{
		Fresh();
		Host.LoadScene("MainScene");
		Host.Run(2);
	}

	/// <summary>The game page in the given saved room, past the opening (the start room state set to GamePlay).</summary>
	public static Hero InGame(int room = 1, float seconds = 2, System.Action setup = null)
	{
		Fresh();
		UserInfo.getIns().LoadData();
		PlayerPrefs.SetInt(StartRoom.Key_StartRoomState, (int)StartRoomState.GamePlay);
		UserInfo.getIns().ArchiveRoomIdChange(room, true);
		setup?.Invoke();
		Host.LoadScene("MainScene");
		Host.Run(2);
		Click("CanvasNode/UICanvas/Button_start");
		Host.Run(1.2f + seconds);
		return Object.FindObjectOfType<Hero>();
	}

	public static void Click(string path) => Assert.True(PointerInput.Click(GameObject.Find(path)), "no click on " + path);

	public static void Press(KeyCode key)
	{
		Host.KeyDown(key);
		Host.Frame();
		Host.KeyUp(key);
		Host.Frame();
	}

	public static int[] Rooms() => Object.FindObjectsOfType<Room>().Select(r => r.m_info.roomId).OrderBy(id => id).ToArray();

	public static int CurrentRoom() => UserInfo.getIns().GetCurrentRoomId();

	/// <summary>Runs frames until the condition holds, at most the given seconds; returns whether it held.</summary>
	public static bool Until(System.Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += 1 / 60f)
		{
			if (condition()) return true;
			Host.Frame();
		}
		return condition();
	}

	/// <summary>The texts of the toasts under the canvas, those already shown first.</summary>
	public static string[] Toasts() => Object.FindObjectOfType<Canvas>().transform.Cast<Transform>()
		.Where(t => t.name.StartsWith("Toast")).OrderBy(t => !t.gameObject.activeSelf).Select(t => t.Find("text").GetComponent<UnityEngine.UI.Text>().text).ToArray();

	/// <summary>Puts the hero at a point of a room, standing on its floor.</summary>
	public static void Stand(Hero hero, int room, float x)
	{
		var r = Object.FindObjectsOfType<Room>().Single(o => o.m_info.roomId == room);
		hero.transform.position = new Vector3(r.transform.position.x + x, -2.3f);
	}

	public static string Text(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
}
