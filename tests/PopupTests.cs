/*
 * Checks the in-game popups (HUD, pause, options, map, mural gallery, shop, buy prompt, relive and
 * game over) by clicking through Play.Click and reading texts, PlayerPrefs, time scale, audio
 * sources and recorded platform calls. Paths are built from the UI prefix, and Shown is true only
 * for active objects. Popups opened straight through their static Show need one frame before their
 * children can be found and clicked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using Xunit;

public class PopupTests
{
	const string UI = "CanvasNode/UICanvas/";

	static bool Shown(string path) => GameObject.Find(UI + path) != null;

	[Fact]
	public void HudFollowsTorchesAndOpensPauseAndMap()
	{
		Play.InGame(3, 0.1f);
		// The HUD shows the fresh count of 10 and picks up a change on the next frame.
		Assert.Equal("10", Play.Text(UI + "game/fire/Text"));
		UserInfo.getIns().TorchNumChange(-1);
		Host.Frame();
		Assert.Equal("9", Play.Text(UI + "game/fire/Text"));
		Object.FindObjectOfType<GameUI>().SetMapRedPoint(true);

		Play.Click(UI + "game/Button_map");
		// Opening the map marks it as clicked and hides the red point set just before.
		Assert.True(Shown("PopupMap") && YUtil.isMapClicked && !Shown("game/Button_map/Image"));
		Play.Click(UI + "PopupMap/closeBtn");
		Assert.False(Shown("PopupMap"));

		Play.Click(UI + "game/Button_stop");
		Host.Frame();
		Assert.True(Shown("PopupPause(Clone)"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void PausePopupStopsTimeAndAudioAndItsButtonsLeadOn()
	{
		// Room 2 is used because it has the bgWind source checked here.
		Play.InGame(2, 0.1f);
		var wind = Object.FindObjectsOfType<AudioSource>().Single(a => a.name == "bgWind");
		Play.Press(KeyCode.Escape);
		Assert.False(wind.isPlaying);
		Assert.Equal(JalranoPoint.PageState.PausePage, JalranoPoint._currentState);
		// Outside test builds the pause popup hides the hero and delete buttons.
		Assert.False(Shown("PopupPause(Clone)/Button_hero") || Shown("PopupPause(Clone)/Button_delete"));
		Play.Click(UI + "PopupPause(Clone)/Button_resume");
		Assert.True(wind.isPlaying);
		// Room 2 has no room music, and its idle source is not started by the resume.
		Assert.False(JalranoPoint.Instance._audioSource.isPlaying);
		Assert.Equal((1f, JalranoPoint.PageState.MainPage), (Time.timeScale, JalranoPoint._currentState));

		// Reopened directly; opening murals replaces the pause popup, and closing them brings
		// pause back, so Home can be clicked.
		PopupPause.Show();
		Host.Frame();
		Play.Click(UI + "PopupPause(Clone)/Button_pictures");
		Host.Frame();
		Assert.True(Shown("PopupPicture(Clone)") && !Shown("PopupPause(Clone)"));
		Play.Click(UI + "PopupPicture(Clone)/closeBtn");
		Host.Frame();
		Play.Click(UI + "PopupPause(Clone)/Button_home");
		Host.Frame();
		// Going home also restores time scale 1.
		Assert.Equal(("MainScene", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));
	}

	[Fact]
	public void DeleteButtonOnlyInTestBuildsWipesTheSave()
	{
		// The setup runs after Fresh, so isGameTest stays true and the delete button appears.
		Play.InGame(3, 0.1f, () => YUtil.isGameTest = true);
		UserInfo.getIns().KeyNumChange(2);
		UserInfo.getIns().SaveData();
		Play.Press(KeyCode.Escape);
		Play.Click(UI + "PopupPause(Clone)/Button_delete");
		Host.Frame();
		// Delete removes the saved keys, the start state and the room file, and returns to the
		// menu.
		Assert.False(PlayerPrefs.HasKey("Key_Key_Dis") || PlayerPrefs.HasKey(StartRoom.Key_StartRoomState));
		Assert.False(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "RoomInfo.txt_Dis")));
		Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void OptionsFlipSoundAndMusicAndReachShareRateLinksLeaderboardAndCredits()
	{
		// A positive sign-in answer lets the leaderboard button show its board.
		Play.InGame(3, 0.1f, () => LocalUser.signInAnswer = true);
		PopupOption.Show();
		Host.Frame();
		const string O = UI + "PopupOption(Clone)/";
		Assert.Equal("Sound on", Play.Text(O + "left/btn_sfx/Text"));
		Play.Click(O + "left/btn_sfx");
		Play.Click(O + "left/btn_music");
		Assert.Equal(("Sound off", "Music off"), (Play.Text(O + "left/btn_sfx/Text"), Play.Text(O + "left/btn_music/Text")));
		// Each toggle stores 1 for muted, and the wind source mutes at once.
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("Key_MuteAudio_Dis"), PlayerPrefs.GetInt("Key_MuteMusic_Dis")));
		Assert.True(Object.FindObjectsOfType<AudioSource>().Single(a => a.name == "bgWind").mute);

		Play.Click(O + "right/btn_share");
		Assert.Contains("_Share Come explore the castle with me! https://example.com/app/idYOUR_APP_ID", Native.Calls());
		Play.Click(O + "right/btn_rate");
		Play.Click(O + "right/btn_fb");
		// Rate and Facebook open their pages in click order.
		Assert.Equal(new[] { "https://example.com/app/idYOUR_APP_ID?action=write-review", "https://example.com/facebook" }, Host.OpenedUrls);
		Play.Click(O + "left/btn_gc");
		Assert.Contains("Map_Percentage", GameCenterPlatform.shownLeaderboards);
		Play.Click(O + "right/btn_credits");
		Host.Frame();
		Play.Click(UI + "PopupCredits(Clone)/closeBtn");
		// Options opened in game close back onto the pause popup.
		Play.Click(O + "closeBtn");
		Host.Frame();
		Assert.True(Shown("PopupPause(Clone)"));
	}

	[Fact]
	public void MapShowsProgressAndTeleportsToALitRoom()
	{
		var hero = Play.InGame(3, 0.1f, () =>
		{
			// Teleport is unlocked and rooms 3, 5 and 8 are saved as lit before the game loads.
			UserInfo.getIns().UnLockTeleport();
			UserInfo.getIns().UpdateRoomInfo(new RoomInfo { roomId = 3, torchLighted = true });
			UserInfo.getIns().UpdateRoomInfo(new RoomInfo { roomId = 5, torchLighted = true });
			UserInfo.getIns().UpdateRoomInfo(new RoomInfo { roomId = 8, torchLighted = true });
			UserInfo.getIns().SaveData();
		});
		Play.Click(UI + "game/Button_map");
		const string M = UI + "PopupMap/";
		Assert.Equal("Explored 4.9%", Play.Text(M + "textProgress"));
		Assert.True(Shown("PopupMap/map/room3/image (2)") && Shown("PopupMap/map/room5/image (1)") && !Shown("PopupMap/map/room9/image"));
		// Room 8 shows a mural icon and room 13 the destination mark.
		Assert.True(Shown("PopupMap/map/room8/icon_bihua") && Shown("PopupMap/map/room13/Destination"));
		Assert.Equal("10", Play.Text(M + "torch_num/Text"));

		Play.Click(M + "map/room3/image (1)");
		// Clicking the current room offers no teleport; the lit room 5 does.
		Assert.False(Shown("PopupMap/teleport_obj"));
		Play.Click(M + "map/room5/image (1)");
		Play.Click(M + "teleport_obj/adjust/bg/btn_teleport");
		// The teleport completes within 3.5 s and logs the source and target rooms.
		Assert.True(Play.Until(() => Play.CurrentRoom() == 5, 3.5f));
		Assert.Contains(Umeng.Analytics.events, e => e.name == "Hero_Teleport" && e.fields["from"] == "room3" && e.fields["to"] == "room5");
		Host.Run(0.5f);
		Assert.True(JalranoPoint.Instance && JalranoPoint.Instance._audioSource.isPlaying);
		Assert.Equal(JalranoPoint.Instance._bgm1, JalranoPoint.Instance._audioSource.clip);
		Play.Press(KeyCode.Escape);
		// After the teleport one Escape opens exactly one pause popup.
		Assert.Single(Object.FindObjectOfType<Canvas>().transform.Cast<Transform>(), t => t.name == "PopupPause(Clone)");

		// In the second area the map is mirrored once, however often it is reopened.
		Play.InGame(1002, 0.1f);
		// Opened twice to check that reopening does not flip the mirror back.
		for (int i = 0; i < 2; i++)
		{
			Play.Click(UI + "game/Button_map");
			Assert.True(GameObject.Find(M + "map").transform.localScale.x < 0);
			Play.Click(M + "closeBtn");
		}
	}

	[Fact]
	public void GalleryBlacksOutUncollectedMuralsAndOpensOne()
	{
		Play.InGame(3, 0.1f, () =>
		{
			// With only room 13 lit, the gallery counts 1 of 10 murals and blacks out mural 1.
			UserInfo.getIns().UpdateRoomInfo(new RoomInfo { roomId = 13, torchLighted = true });
			UserInfo.getIns().SaveData();
		});
		PopupPicture.Show();
		Host.Frame();
		const string P = UI + "PopupPicture(Clone)/";
		Assert.Equal("Murals 1/10", Play.Text(P + "textProgress"));
		Assert.Equal(Color.black, GameObject.Find(P + "Scroll View/Viewport/Content/bihua1").GetComponent<UnityEngine.UI.Image>().color);
		Play.Click(P + "Scroll View/Viewport/Content/bihua2/Btn");
		Host.Frame();
		const string S = UI + "PopupPictureShare(Clone)/image/";
		Assert.Equal("Mural 2", Play.Text(S + "Text_info"));
		Assert.True(Shown("PopupPictureShare(Clone)/image/bihua2") && !Shown("PopupPictureShare(Clone)/image/bihua1"));
		Play.Click(S + "Button_share");
		// Right after a share click the close button leaves the popup open.
		Play.Click(S + "closeBtn");
		Assert.True(Shown("PopupPictureShare(Clone)"));
		// After 2 s the share is recorded and close works, leaving the page state on the murals
		// page.
		Host.Run(2);
		Play.Click(S + "Button_share");
		Assert.Contains("_Share Come explore", Native.Calls());
		Play.Click(S + "closeBtn");
		Host.Frame();
		Assert.False(Shown("PopupPictureShare(Clone)"));
		Assert.Equal(JalranoPoint.PageState.MuralsPage, JalranoPoint._currentState);
	}

	[Fact]
	public void ShopAndBuyPropSayNotAvailableAndRewardOnlyAWatchedVideo()
	{
		Play.InGame(3, 0.1f);
		PopupHero.Show();
		Host.Frame();
		const string H = UI + "PopupHero(Clone)/";
		Assert.Equal(("10", "30", "1"), (Play.Text(H + "right/Props.Torch/num"), Play.Text(H + "right/Props.Life/num"), Play.Text(H + "right/Props.Torch_Video/num")));
		Assert.Equal("10", Play.Text(H + "left/Grid/Props.Torch/text"));
		Assert.Equal(Color.black, GameObject.Find(H + "left/Grid/Props.DoubleJump/icon").GetComponent<UnityEngine.UI.Image>().color);
		Play.Click(H + "right/Props.Torch");
		Host.Frame();
		// Buying torches directly only toasts "Not available".
		Assert.Contains("Not available", Play.Toasts());

		Play.Click(H + "right/Props.Torch_Video");
		// While the ad answer is Failed, the video is requested but gives no torch.
		Assert.Equal((10, 1), (UserInfo.getIns().GetTorchNum(), Advertisement.requests.Count));
		Advertisement.answer = ShowResult.Finished;
		// A finished video adds one torch, and the grid updates at once.
		Play.Click(H + "right/Props.Torch_Video");
		Assert.Equal(11, UserInfo.getIns().GetTorchNum());
		Assert.Equal("11", Play.Text(H + "left/Grid/Props.Torch/text"));
		Play.Click(H + "closeBtn");

		bool? answer = null;
		PopupBuyProp.Show("Props.Reel", ok => answer = ok);
		Host.Frame();
		Assert.Equal("You are out of scrolls. Get more?", Play.Text(UI + "PopupBuyProp(Clone)/popup/Text_info"));
		// The ad answer is still Finished, so the video button grants scrolls, bringing the count
		// to 4, and passes true to the callback.
		Play.Click(UI + "PopupBuyProp(Clone)/popup/Button_video");
		Assert.Equal((true, 4), (answer.Value, UserInfo.getIns().GetReelNum()));
	}

	[Fact]
	public void ReliveCancelLeadsToGameOverWhoseChoicesReloadOrGoHome()
	{
		var hero = Play.InGame(3, 0.1f);
		PopupRelive.Show(ok => Assert.False(ok));
		Host.Frame();
		// With a failed ad the relive popup stays open, and the callback must get false.
		Play.Click(UI + "PopupRelive(Clone)/popup/Button_video");
		Assert.True(Shown("PopupRelive(Clone)"));
		Host.Frame();
		Object.Destroy(GameObject.Find(UI + "PopupRelive(Clone)"));
		UserInfo.getIns().HPChange(-3);
		// ReliveCallback is private, so it is found through reflection; passing false after HP
		// reaches 0 leads to the game-over popup.
		var relive = typeof(Hero).GetMethod("ReliveCallback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		relive.Invoke(hero, new object[] { false });
		Host.Frame();
		Play.Click(UI + "PopupGameOver(Clone)/popup/Button_loadData");
		Host.Frame();
		// Load Data restarts with Relive as the start source, and HP is back to 3 after 0.5 s.
		Assert.Equal(StartSource.Relive, Game.startSource);
		Host.Run(0.5f);
		Assert.Equal(3, UserInfo.getIns().GetHP());
		PopupGameOver.Show();
		Host.Frame();
		Play.Click(UI + "PopupGameOver(Clone)/popup/Button_home");
		Host.Frame();
		Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
	}
}
