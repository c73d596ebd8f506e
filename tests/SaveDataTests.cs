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
		UserInfo fresh = new UserInfo();
		fresh.LoadData();
		Assert.Equal(7, fresh.GetTorchNum());
		Assert.Equal(2, fresh.GetKeyNum());
		Assert.True(fresh.IsDoubleJump());
		Assert.True(fresh.IsMuteMusic());
		Assert.False(fresh.IsMuteAudio());
		Assert.Equal("German", fresh.GetLanguage());
		Assert.Equal(new[] { "chest_key" }, fresh.GetRoomInfo(8).openedChestList);
		Assert.Equal(2, fresh.GetLightedRoomNum());
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "RoomInfo.txt_Dis")));
	}
}
