/*
 * Checks UserInfo persistence. Counters, flags and language go through PlayerPrefs, and per-room
 * state goes into a RoomInfo.txt_Dis file under persistentDataPath. Each test starts with
 * Play.Fresh(), takes the UserInfo singleton and calls LoadData before changing anything. The
 * tests also pin down clamping, which changes are saved at once, deletion, and how the YUtil
 * helpers treat missing targets.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void UserInfoSavesAndLoadsThroughPlayerPrefsAndTheRoomFile()
	{
		Play.Fresh();
		var user = UserInfo.getIns();
		user.LoadData();
		user.TorchNumChange(-3);
		user.KeyNumChange(2);
		user.UnLockDoubleJump();
		user.MuteMusicStateReverse();
		user.SetLanguage(YUtil.LANGUAGE_GERMAN);
		user.UpdateRoomInfo(new RoomInfo { roomId = 8, torchLighted = true, openedChestList = { "chest_key" } });
		user.SaveData();

		PlayerPrefs.Save();
		// A new instance rather than getIns(), so the asserts below read only what LoadData finds
		// in storage.
		UserInfo fresh = new UserInfo();
		fresh.LoadData();
		// 7 is the starting 10 torches, as seen after DeletData below, less the 3 spent.
		Assert.Equal(7, fresh.GetTorchNum());
		Assert.Equal(2, fresh.GetKeyNum());
		Assert.True(fresh.IsDoubleJump());
		Assert.True(fresh.IsMuteMusic());
		Assert.False(fresh.IsMuteAudio());
		Assert.Equal("German", fresh.GetLanguage());
		Assert.Equal(new[] { "chest_key" }, fresh.GetRoomInfo(8).openedChestList);
		// Only room 8 was lit here, yet the count is 2, so a fresh save already counts one lighted
		// room.
		Assert.Equal(2, fresh.GetLightedRoomNum());
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "RoomInfo.txt_Dis")));
	}
}

public class SaveRulesTests
{
	[Fact]
	public void CountsClampAndOnlyLossesSaveAtOnce()
	{
		Play.Fresh();
		var user = UserInfo.getIns();
		user.LoadData();
		// HP stays within 0 and 3: −5 stops at 0 and +5 stops at 3.
		user.HPChange(-5);
		Assert.Equal(0, user.GetHP());
		user.HPChange(5);
		Assert.Equal(3, user.GetHP());

		user.TorchNumChange(5);
		// A gain is not written to PlayerPrefs, but the loss below is written at once and clamped
		// from 15 to 0.
		Assert.False(PlayerPrefs.HasKey("Key_Torch_Dis"));
		user.TorchNumChange(-20);
		Assert.Equal(0, PlayerPrefs.GetInt("Key_Torch_Dis", -1));
		// The true argument makes this gain save at once.
		user.ReelNumChange(3, true);
		Assert.Equal(5, PlayerPrefs.GetInt("Key_Reel_Dis"));

		user.UpdateRoomInfo(new RoomInfo { roomId = 1003, torchLighted = true });
		user.UpdateRoomInfo(new RoomInfo { roomId = 4, torchLighted = true });
		Assert.Equal(2, user.GetLightedRoomNum());
		Assert.Equal(2.4, PopupMap.MapPercentage());
		// Nothing is stored yet, so GetLanguage is empty while YUtil.Language falls back to
		// English.
		Assert.Equal("", user.GetLanguage());
		Assert.Equal("English", YUtil.Language);
	}

	[Fact]
	public void DeleteClearsPreferencesRoomFileAndStartRoomState()
	{
		Play.Fresh();
		var user = UserInfo.getIns();
		user.LoadData();
		user.KeyNumChange(1);
		user.UpdateRoomInfo(new RoomInfo { roomId = 2, torchLighted = true });
		user.SaveData();
		PlayerPrefs.SetInt(StartRoom.Key_StartRoomState, (int)StartRoomState.GameEnd);
		user.DeletData();
		// DeletData clears both the item keys and the start-room state key.
		Assert.False(PlayerPrefs.HasKey("Key_Key_Dis") || PlayerPrefs.HasKey(StartRoom.Key_StartRoomState));
		user.LoadData();
		Assert.Null(user.GetRoomInfo(2));
		Assert.Equal((10, 0), (user.GetTorchNum(), user.GetKeyNum()));
	}

	[Fact]
	public void UtilityCallsIgnoreMissingTargets()
	{
		Play.Fresh();
		YUtil.UpdateText(null, "Msg.GameSave");
		Assert.Contains("Error: YUtil.UpdateText textTrans is null", Host.Logs);
		// A null button gives null back instead of throwing.
		Assert.Null(YUtil.setClickCallback(null, () => { }));
		var image = Host.Build(() => new GameObject("icon", typeof(UnityEngine.UI.Image))).GetComponent<UnityEngine.UI.Image>();
		// SetImageSprite reports whether the sprite path resolved, and on success replaces the
		// image's sprite.
		Assert.False(YUtil.SetImageSprite(image, "Sprites/UI/Props.Nothing"));
		Assert.True(YUtil.SetImageSprite(image, "Sprites/UI/Props.Key"));
		Assert.Equal("Props.Key", image.sprite.name);
	}
}
