/*
 * Covers the main menu: the delayed start button, choosing a language from the system setting or
 * the picker, the back key's quit and pause pages, starting and quitting through the SDK
 * callbacks, and the permission prompt on a device whose sysVersion is set to 23. Each test begins
 * with Play.Fresh or Play.Menu, which clear PlayerPrefs, recorded AndroidActivity calls and
 * analytics events, so counts and Last checks see only this test's calls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// GameObject.Find skips inactive objects, so false covers both hidden and absent.
	/// </summary>
	static bool Active(string path) => GameObject.Find(path) != null;

	[Fact]
	public void MainMenuShowsStartAfterDelayAndStartLoadsTheGame()
	{
		Play.Fresh();
		Host.LoadScene("MainScene");
		// The start button is still hidden at 1.4 s and shown by 1.6 s.
		Host.Run(1.4f);
		Assert.False(Active("CanvasNode/UICanvas/Button_start"));
		Host.Run(0.2f);
		Assert.Equal("Start", Play.Text("CanvasNode/UICanvas/Button_start/Text"));
		Assert.Contains("Explored", GameObject.Find("CanvasNode/UICanvas").transform.Find("Button_start/text_archive").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Contains("1.2%", GameObject.Find("CanvasNode/UICanvas").transform.Find("Button_start/text_archive").GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(Active("CanvasNode/UICanvas/btn_language") || Active("CanvasNode/UICanvas/btn_archive") || Active("CanvasNode/UICanvas/btn_games"));
		// With English as the system language, only the English logo is active.
		Assert.True(Active("scene/logo_en") && !Active("scene/logo_cn") && !Active("scene/logo_cn2"));

		Play.Click("CanvasNode/UICanvas/Button_start");
		// The scene change lands between 0.9 and 1.1 s after the click.
		Host.Run(0.9f);
		Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
		Host.Run(0.2f);
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.Contains(Umeng.Analytics.events, e => e.name == "Main_Btn_Start");
	}

	[Theory]
	[InlineData(SystemLanguage.ChineseSimplified, "scene/logo_cn", "开始游戏")]
	[InlineData(SystemLanguage.ChineseTraditional, "scene/logo_cn2", "開始遊戲")]
	[InlineData(SystemLanguage.Dutch, "scene/logo_en", "Start")]
	public void SystemLanguagePicksTableAndLogo(SystemLanguage system, string logo, string start)
	{
		Play.Fresh();
		// Set before the scene loads, where the language is picked.
		Host.SystemLanguage = system;
		Host.LoadScene("MainScene");
		Host.Run(2);
		Assert.True(Active(logo));
		Assert.Equal(start, Play.Text("CanvasNode/UICanvas/Button_start/Text"));
	}

	[Fact]
	public void BackKeyOpensQuitPageOnHomeAndPauseInGame()
	{
		Play.Menu();
		// Play.Press sends down and up one frame apart, a full key tap.
		Play.Press(KeyCode.Escape);
		Assert.True(Active("CanvasNode/UICanvas/QuitGamePage/content"));
		Play.Click("CanvasNode/UICanvas/QuitGamePage/content/no");
		Assert.False(Active("CanvasNode/UICanvas/QuitGamePage/content"));
		Play.Press(KeyCode.Escape);
		Play.Click("CanvasNode/UICanvas/QuitGamePage/content/yes");
		// Before SDK init succeeds, yes quits directly, once.
		Assert.Equal(1, Host.QuitCount);
		Assert.Contains(Umeng.Analytics.events, e => e.name == "onKillProcess");

		Play.InGame();
		Play.Press(KeyCode.Escape);
		Assert.True(Active("CanvasNode/UICanvas/PopupPause(Clone)"));
		// In game the same key opens pause and stops time.
		Assert.Equal(0, Time.timeScale);

		// Back home, the reloaded menu's copy of the back-key handler does not pile up on the kept one.
		Play.Click("CanvasNode/UICanvas/PopupPause(Clone)/Button_home");
		Host.Run(1);
		// Logs are cleared so Single counts only this press, which must log the quit prompt
		// exactly once.
		Host.Logs.Clear();
		Play.Press(KeyCode.Escape);
		Assert.Single(Host.Logs, l => l == "Pop confirm quit page");
	}

	[Fact]
	public void QuitGoesThroughTheSdkOnceItStarted()
	{
		Play.Menu();
		// After init succeeds, yes hands the quit to the SDK and waits; the app quits only on the
		// confirm callback.
		DalnoRexSDKCallback.Instance.InitSuccessful();
		Play.Press(KeyCode.Escape);
		Play.Click("CanvasNode/UICanvas/QuitGamePage/content/yes");
		Assert.Equal(0, Host.QuitCount);
		Assert.Equal("quitGame", AndroidActivity.calls.Last());
		DalnoRexSDKCallback.Instance.ConfirmQuitGameCallback();
		Assert.Equal(1, Host.QuitCount);
	}

	[Fact]
	public void PermissionPromptsOnNewDeviceAndSdkBridgeCallbacks()
	{
		Play.Fresh();
		// With sysVersion 23 the permission prompt shows first, and SDK init waits for its next
		// button.
		AndroidActivity.sysVersion = 23;
		Host.SystemLanguage = SystemLanguage.French;
		Host.LoadScene("MainScene");
		Host.Run(0.5f);
		Assert.Equal("Prochain", Play.Text("CanvasNode/UICanvas/PermissionUI/tipsOne/nextBtn/Text"));
		Assert.DoesNotContain("init", AndroidActivity.calls);

		Play.Click("CanvasNode/UICanvas/PermissionUI/tipsOne/nextBtn");
		Assert.False(Active("CanvasNode/UICanvas/PermissionUI/tipsOne"));
		Assert.Equal("init", AndroidActivity.calls.Last());

		// A second permission request shows a different description from the first.
		DalnoRexSDKCallback.Instance.NeedPermissionCallback();
		string first = Play.Text("CanvasNode/UICanvas/PermissionUI/tipsTwo/desc");
		DalnoRexSDKCallback.Instance.NeedPermissionCallback();
		Assert.NotEqual(first, Play.Text("CanvasNode/UICanvas/PermissionUI/tipsTwo/desc"));

		// After "never ask again", the settings button opens the local page instead.
		DalnoRexSDKCallback.Instance.ClickNeverAskAgain();
		Play.Click("CanvasNode/UICanvas/PermissionUI/tipsTwo/settingsBtn");
		Assert.Equal("OpenLocalPage", AndroidActivity.calls.Last());

		// Init success stores ConfirmPermission = 1, so the next menu load skips the prompt.
		DalnoRexSDKCallback.Instance.InitSuccessful();
		Assert.Equal(1, PlayerPrefs.GetInt("ConfirmPermission"));
		Host.LoadScene("MainScene");
		Host.Run(0.5f);
		Assert.False(Active("CanvasNode/UICanvas/PermissionUI/tipsOne"));
	}

	[Fact]
	public void OtherDevicesStartTheSdkOnce()
	{
		Play.Menu();
		Host.LoadScene("MainScene");
		Host.Run(0.5f);
		// Two menu loads call init only once, and the iOS side records its init call.
		Assert.Single(AndroidActivity.calls, "init");
		Assert.Contains("_InitSDK", Native.Calls());
	}

	[Fact]
	public void LanguagePickerSavesAppliesAndReloads()
	{
		Play.Menu();
		PopupLanguage.Show();
		Host.Frame();
		var toggles = Object.FindObjectsOfType<UnityEngine.UI.Toggle>();
		// A fresh save starts on English, and clicking French leaves that toggle alone on.
		Assert.Equal(new[] { "English" }, toggles.Where(t => t.isOn).Select(t => t.name));
		Play.Click("CanvasNode/UICanvas/PopupLanguage(Clone)/ToggleGroup/French");
		Assert.Equal(new[] { "French" }, toggles.Where(t => t.isOn).Select(t => t.name));
		Play.Click("CanvasNode/UICanvas/PopupLanguage(Clone)/btn_ok");
		// OK saves the choice and reloads the menu within 2 s in French.
		Host.Run(2);
		Assert.Equal("Jouer", Play.Text("CanvasNode/UICanvas/Button_start/Text"));
		Assert.Equal("French", PlayerPrefs.GetString("Key_Language_Dis"));
		Assert.Equal("Obtenu : Clé", string.Format(YUtil.GetStringByKey("PopGet.Title"), YUtil.GetStringByKey("Props.Key")));
		// An unknown key returns the given default.
		Assert.Equal("missing", YUtil.GetStringByKey("No.Such.Key", "missing"));
	}
}
