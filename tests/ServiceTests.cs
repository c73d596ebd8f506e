/*
 * Drives the shared services inside a running game or menu scene: delayed toasts and the loading
 * tip, the AudioCtrl effect pool, background music and mute flags, and pause/resume/quit analytics
 * events. It also covers the fade and colour helpers and the debug panel. Time is advanced with
 * Host.Run and Host.Frame. UI nodes are found by full path under the UI prefix, so the asserts
 * depend on prefab names and hierarchy.
 */
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// Path of the canvas that toasts, popups and the debug panel are instantiated under.
	/// </summary>
	const string UI = "CanvasNode/UICanvas/";

	[Fact]
	public void ToastsShowAfterTheirDelayAndGoAway()
	{
		Play.InGame(3, 0.1f);
		// With a 1 s delay the toast is absent at 0.9 s, present by 1.1 s, and removed within the
		// next 2 s.
		Toast.ShowMsgByKey("Msg.GameSave", 1);
		Host.Run(0.9f);
		Assert.Null(GameObject.Find(UI + "Toast(Clone)"));
		Host.Run(0.2f);
		Assert.Equal("Game saved", Play.Text(UI + "Toast(Clone)/text"));
		Host.Run(2);
		Assert.Null(GameObject.Find(UI + "Toast(Clone)"));

		ToastLong.Show("Msg.ThanksTest");
		Host.Run(5);
		Assert.Equal("Thanks for testing!", Play.Text(UI + "Toast_long(Clone)/text"));
		ToastLong.Remove();
		Host.Run(0.6f);
		Assert.Null(GameObject.Find(UI + "Toast_long(Clone)"));

		TipsLoading.Show(0.5f);
		// The Show argument becomes the alpha of the loading image.
		Assert.Equal(0.5f, GameObject.Find(UI + "loading_small(Clone)/Image").GetComponent<Image>().color.a);
		TipsLoading.Hide();
		Host.Frame();
		Assert.Null(GameObject.Find(UI + "loading_small(Clone)"));
	}

	/// <summary>
	/// Finds every live AudioSource whose GameObject has the given name, which is how one clip's
	/// pooled effect sources are counted.
	/// </summary>
	static AudioSource[] Sources(string name) => Object.FindObjectsOfType<AudioSource>().Where(a => a.name == name).ToArray();

	[Fact]
	public void EffectsAreCappedAndFreedMusicSwitchesOnNewNamesAndMuteFollowsSettings()
	{
		Play.Menu();
		// Twelve requests leave 10 sources, so plays beyond that are dropped; an unknown clip name
		// creates no child at all.
		for (int i = 0; i < 12; i++) AudioCtrl.Ins.PlayEffect("heroHurt");
		Assert.Equal(10, Sources("heroHurt").Length);
		AudioCtrl.Ins.PlayEffect("noSuchClip");
		Assert.Null(AudioCtrl.Ins.transform.Find("noSuchClip"));
		// After 1.1 s the finished one-shot sources are destroyed.
		Host.Run(1.1f);
		Assert.Empty(Sources("heroHurt"));

		AudioCtrl.Ins.PlayRoomBg("roomBg1");
		var music = JalranoPoint.Instance._audioSource;
		music.Pause();
		// The same name again does not restart the paused music, while a new name switches the
		// clip and plays it.
		AudioCtrl.Ins.PlayRoomBg("roomBg1");
		Assert.False(music.isPlaying);
		AudioCtrl.Ins.PlayRoomBg("roomBg2");
		Assert.Equal((JalranoPoint.Instance._bgm2, true), (music.clip, music.isPlaying));

		AudioCtrl.Ins.PlayBGM("bgWind");
		var loop = AudioCtrl.Ins.PlayEffect("barrierSaw", 1, true);
		// Effect mute and music mute are separate: the looping effect is muted while the wind and
		// the room music stay audible.
		AudioCtrl.Ins.MuteAduio(true);
		AudioCtrl.Ins.MuteMusic(false);
		Assert.Equal((true, false, false), (loop.mute, Sources("bgWind")[0].mute, music.mute));
		// New effects take the stored user mute setting, which this reverse turns on.
		UserInfo.getIns().MuteAudioStateReverse();
		Assert.True(AudioCtrl.Ins.PlayEffect("heroWalk").mute);

		AudioCtrl.Ins.PlayBtnClick();
		// With time stopped, AudioStateChange pauses loops and music but leaves the button click
		// playing; restoring the time scale resumes them.
		Time.timeScale = 0;
		AudioCtrl.Ins.AudioStateChange();
		Assert.False(loop.isPlaying || music.isPlaying);
		Assert.True(Sources("btnClick")[0].isPlaying);
		Time.timeScale = 1;
		AudioCtrl.Ins.AudioStateChange();
		Assert.True(loop.isPlaying && music.isPlaying);
	}

	[Fact]
	public void AppPauseResumeAndQuitAreReported()
	{
		Play.InGame(3, 0.1f);
		Host.Pause(true);
		Host.Frame();
		Assert.NotNull(GameObject.Find(UI + "PopupPause(Clone)"));
		Host.Pause(false);
		// Back home, the menu's reloaded copy of the reporter does not report a second time.
		Play.Click(UI + "PopupPause(Clone)/Button_home");
		Host.Run(1);
		Host.Pause(true);
		Host.Pause(false);
		Application.Quit();
		Assert.Equal(new[] { "onPause", "onResume", "onPause", "onResume", "onKillProcess" }, Umeng.Analytics.events.Select(e => e.name).Where(n => n.StartsWith("on")));
	}

	[Fact]
	public void FadesBlinksAndColourChangesReachTheirEndValues()
	{
		Play.Fresh();
		var go = Host.Build(() => new GameObject("fx", typeof(SpriteRenderer), typeof(Overlay), typeof(Image), typeof(Text)));
		var tint = Host.Build(() => new GameObject("tint", typeof(SpriteRenderer), typeof(ColorTo)));
		// The built component has no serialized overlay renderer, so the private field is set by
		// reflection before the first frame.
		typeof(Overlay).GetField("overlay", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(go.GetComponent<Overlay>(), go.GetComponent<SpriteRenderer>());
		Host.Frame();
		var image = go.GetComponent<Image>();
		bool done = false;
		// One-second fade: partway at 0.5 s, and by 1.1 s the callback has run and alpha is
		// exactly 1.
		YAction.FadeTo1(image, 1, () => done = true);
		Host.Run(0.5f);
		Assert.InRange(image.color.a, 0.5f, 0.9f);
		Host.Run(0.6f);
		Assert.True(done);
		Assert.Equal(1, image.color.a);

		var text = go.GetComponent<Text>();
		YAction.Blink(text, 1, 2);
		// Sampled over 50 frames, the blink must reach full transparency at least once, then end
		// fully opaque.
		var alphas = Enumerable.Range(0, 50).Select(_ => { Host.Frame(); return text.color.a; }).ToList();
		Assert.Contains(0f, alphas);
		Host.Run(0.5f);
		Assert.Equal(1, text.color.a);

		var overlay = go.GetComponent<Overlay>();
		// Black to clear: partly faded after 0.2 s and exactly clear after 10 s.
		overlay.SetOverlayColor(Color.black, Color.clear);
		Host.Run(0.2f);
		float mid = go.GetComponent<SpriteRenderer>().color.a;
		Host.Run(10);
		Assert.InRange(mid, 0.1f, 0.9f);
		Assert.True(go.GetComponent<SpriteRenderer>().color == Color.clear);

		// White to black over 1 s, so red is near 0.5 at the halfway point.
		tint.GetComponent<ColorTo>().ChangeColorTo(Color.white, Color.black, 1);
		Host.Run(0.5f);
		Assert.Equal(0.5f, tint.GetComponent<SpriteRenderer>().color.r, 1);
		Host.Run(0.6f);
		Assert.True(tint.GetComponent<SpriteRenderer>().color == Color.black);
	}

	[Fact]
	public void DebugPanelButtonsWorkOnlyWithDebugOn()
	{
		var hero = Play.InGame(3, 0.1f);
		// Without isDebugON the debug panel is not created.
		Assert.Null(GameObject.Find(UI + "debug"));

		hero = Play.InGame(3, 1, () => YUtil.isDebugON = true);
		const string D = UI + "debug/debugBtnPanel/otherBtnPanel/";
		Assert.StartsWith("FPS: 6", Play.Text(UI + "debug/fpsText"));
		// hideOtherBtn toggles the other buttons: the first click hides them and the second brings
		// them back.
		Play.Click(UI + "debug/debugBtnPanel/hideOtherBtn");
		Assert.Null(GameObject.Find(D + "showLogBtn"));
		Play.Click(UI + "debug/debugBtnPanel/hideOtherBtn");
		Play.Click(D + "showLogBtn");
		Host.Frame();
		Assert.Contains("RoomId: 3", Play.Text(UI + "debug/logText"));
		Play.Click(D + "showControlBtn");
		// showControlBtn makes the on-screen control image fully transparent.
		Assert.Equal(0, GameObject.Find(UI + "controlBtnPanel/LeftBtn").GetComponent<Image>().color.a);
		Play.Click(D + "scaleDecreaselBtn");
		Assert.Equal(4.2f, Object.FindObjectOfType<Camera>().orthographicSize, 3);
		Play.Click(D + "scaleTo1");
		Assert.Equal(3.2f, Object.FindObjectOfType<Camera>().orthographicSize, 3);
		Play.Click(D + "invincibleBtn");
		// The button both switches the hero's buff state and rewrites its own label to show the
		// new state.
		Assert.Equal((BuffState.Invincible, "无敌状态\nTrue"), (hero.getBuffState(), Play.Text(D + "invincibleBtn/Text")));
		Play.Click(D + "jumpNoLimit");
		Assert.True(hero.isJumpNolimit);
		float speed = hero.moveSpeed;
		Play.Click(D + "moveBtn");
		Assert.True(hero.moveSpeed > speed);
		// Deleting room info resets the start-room state to 0 and leaves GameScene as the active
		// scene.
		Play.Click(D + "deleteRoomInfoBtn");
		Host.Frame();
		Assert.Equal(0, PlayerPrefs.GetInt(StartRoom.Key_StartRoomState));
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
	}
}
