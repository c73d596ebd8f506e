/*
 * Drives the in-room devices (torches, chests, key door, switch door, crystal stone door and mural
 * door) the way a player meets them. Each test starts from a fresh save through Play.InGame, whose
 * optional setup callback edits UserInfo before the menu loads. The hero is placed at
 * room-relative points with Play.Stand, simulated time advances with Host.Run or Play.Until, and
 * then the test reads device state, UserInfo counters, toasts and saved files. Several tests save,
 * reload GameScene and check again to prove the state persists.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DeviceTests
{
	/// <summary>
	/// Searches anew on every call and matches by the parent Room's id. Single throws when a room
	/// holds none or several such components, which fails the test early. A reference taken before
	/// a scene reload would point at a destroyed object, so the checks after a reload call this
	/// again.
	/// </summary>
	static T In<T>(int room) where T : Component => Object.FindObjectsOfType<T>().Single(c => c.GetComponentInParent<Room>().m_info.roomId == room);

	[Fact]
	public void StandingStillLightsTheTorchSpendsOneAndSaves()
	{
		var hero = Play.InGame(3, 0.5f);
		var torch = In<Torch>(3);
		Assert.Equal(TorchState.Lighting, torch.getState());
		Assert.True(Play.Until(() => torch.getState() == TorchState.LightOn, 2.5f));
		Assert.True(torch.transform.Find("torch_fire").gameObject.activeSelf);
		// A fresh save holds 10 torches, as the HUD test reads, so one lit torch leaves 9.
		Assert.Equal(9, PlayerPrefs.GetInt("Key_Torch_Dis"));
		// Reads the room-info file from disk rather than UserInfo, so this passes only if lighting
		// wrote the save at once.
		Assert.Contains("\"roomId\":3,\"torchLighted\":true", File.ReadAllText(Path.Combine(Application.persistentDataPath, "RoomInfo.txt_Dis")));
		// One frame lets the toasts be built; Play.Toasts lists the already shown ones first,
		// which fixes this order.
		Host.Frame();
		Assert.Equal(new[] { "Game saved", "Map explored 2.4%" }, Play.Toasts());

		SceneManager.LoadScene("GameScene");
		Host.Run(1);
		Assert.Equal(TorchState.LightOn, In<Torch>(3).getState());
		Assert.Equal(9, UserInfo.getIns().GetTorchNum());
	}

	[Fact]
	public void TorchFailsWithNoneLeftAndStopsWhenTheHeroMoves()
	{
		// The setup runs after Fresh, so taking away 10 from the fresh count of 10 leaves no
		// torches before the game even loads.
		var hero = Play.InGame(3, 0.5f, () => UserInfo.getIns().TorchNumChange(-10));
		var torch = In<Torch>(3);
		Host.Run(2.5f);
		Assert.Equal(TorchState.LightingEnd, torch.getState());
		Assert.False(torch.transform.Find("progressBar").gameObject.activeSelf);
		Host.Frame();
		Assert.Equal(new[] { "You are out of torches. Get more?", "No torch left to light it" }, Play.Toasts());

		// A failed torch can be tried again only after leaving it.
		Host.KeyDown(KeyCode.RightArrow);
		// The right key stays down, so the hero keeps walking away from the torch during this
		// second.
		Host.Run(1);
		Assert.Equal(TorchState.LightOff, In<Torch>(3).getState());
	}

	[Fact]
	public void ChestOpensGivesItsPropAndStaysOpen()
	{
		var hero = Play.InGame(3, 0.1f);
		// Each Stand puts the hero at a different room-relative x in room 3, and each chest needs
		// about 2.5 s of standing to open.
		Play.Stand(hero, 3, -3);
		Host.Run(2.5f);
		Assert.Equal(1, UserInfo.getIns().GetKeyNum());
		Assert.Equal(ChestState.Opened, GameObject.Find("room3(Clone)/chest_key").GetComponent<Chest>().getState());
		Assert.Equal("Got Key × 1", Play.Text("CanvasNode/UICanvas/TipsGetProp(Clone)/popup/Text_get"));

		Play.Stand(hero, 3, -1);
		Host.Run(2.5f);
		// The second chest's reward shows up as room 10 on the map and as the red-point image on
		// the map button.
		Assert.True(UserInfo.getIns().RoomsInMapContains(10));
		Assert.NotNull(GameObject.Find("CanvasNode/UICanvas/game/Button_map/Image"));

		Play.Stand(hero, 3, 1);
		Host.Run(2.5f);
		Assert.True(UserInfo.getIns().IsDoubleJump());
		Assert.Equal("Got Double jump", Play.Text("CanvasNode/UICanvas/PopupGetSkill(Clone)/popup/Text_get"));
		// The skill popup holds hero input until its cancel button is clicked.
		Assert.False(YUtil.isHeroCanResponse);
		Play.Click("CanvasNode/UICanvas/PopupGetSkill(Clone)/popup/Button_cancel");
		Assert.True(YUtil.isHeroCanResponse);

		UserInfo.getIns().SaveData();
		SceneManager.LoadScene("GameScene");
		Host.Run(3);
		Assert.Equal(ChestState.Opened, GameObject.Find("room3(Clone)/chest_key").GetComponent<Chest>().getState());
		Assert.Equal(1, UserInfo.getIns().GetKeyNum());
	}

	[Fact]
	public void KeyDoorOpensOnlyWithAKey()
	{
		var hero = Play.InGame(3, 0.1f);
		var door = GameObject.Find("room3(Clone)/door");
		// The hero starts just left of the door at 3.8 and then walks into it for 1.5 s.
		Play.Stand(hero, 3, 3.8f);
		Host.KeyDown(KeyCode.RightArrow);
		Host.Run(1.5f);
		Host.KeyUp(KeyCode.RightArrow);
		Assert.Contains("You need a key to open this door", Play.Toasts());
		Assert.False(door.GetComponent<BoxCollider2D>().isTrigger);
		// With no key the collider stays solid, so the hero is stopped 0.5 left of the door's x,
		// checked to two decimals.
		Assert.Equal(door.transform.position.x - 0.5f, hero.transform.position.x, 2);

		// Once a key is owned, the same walk uses it up, turns the collider into a trigger and
		// records the door's name in room 3's opened list.
		UserInfo.getIns().KeyNumChange(1);
		Play.Stand(hero, 3, 3.8f);
		Host.Run(5);
		Host.KeyDown(KeyCode.RightArrow);
		Host.Run(0.5f);
		Host.KeyUp(KeyCode.RightArrow);
		Assert.True(door.GetComponent<BoxCollider2D>().isTrigger);
		Assert.Equal(0, UserInfo.getIns().GetKeyNum());
		Assert.Contains("door", UserInfo.getIns().GetRoomInfo(3).openedDoorList);
		Assert.Contains("The door opens", Play.Toasts());
		Host.Run(2.5f);
		Host.KeyDown(KeyCode.RightArrow);
		// The door is now a trigger, so walking right carries the hero into room 4 within 3 s.
		Assert.True(Play.Until(() => Play.CurrentRoom() == 4, 3));
	}

	[Fact]
	public void SwitchDoorAndCrystalDoorOpenAndStayOpen()
	{
		// Six crystals are added and saved before the scene loads, the count the stone door is
		// shown to need.
		var hero = Play.InGame(5, 0.1f, () => { for (int i = 0; i < 6; i++) UserInfo.getIns().CrystalNumAdd(); UserInfo.getIns().SaveData(); });
		// x = -3 is the switch; standing there removes the switch door's body and records
		// "switchDoor" as opened.
		Play.Stand(hero, 5, -3);
		Host.Run(3);
		Assert.Null(GameObject.Find("room5(Clone)/switchDoor/door/body"));
		Assert.Contains("switchDoor", UserInfo.getIns().GetRoomInfo(5).openedDoorList);

		Play.Stand(hero, 5, 3.5f);
		Host.Run(0.5f);
		// The stone door opens as soon as the hero arrives at 3.5, and input stays blocked for its
		// animation until about 6 s later.
		Assert.Equal("door_open", GameObject.Find("room5(Clone)/stoneDoor").GetComponent<Animator>().state);
		Assert.False(YUtil.isHeroCanResponse);
		Host.Run(6);
		Assert.True(YUtil.isHeroCanResponse);

		UserInfo.getIns().SaveData();
		SceneManager.LoadScene("GameScene");
		Host.Run(3.5f);
		Assert.Null(GameObject.Find("room5(Clone)/switchDoor/door/body"));
		Assert.NotNull(GameObject.Find("room5(Clone)/stoneDoor/hero_fire (5)"));
	}

	[Fact]
	public void StoneDoorShowsCrystalsAndStaysClosedShortOfSix()
	{
		// With three crystals the door shows crystal children only up to the one numbered (2) and
		// never plays door_open.
		var hero = Play.InGame(5, 0.1f, () => { for (int i = 0; i < 3; i++) UserInfo.getIns().CrystalNumAdd(); UserInfo.getIns().SaveData(); });
		Play.Stand(hero, 5, 3.5f);
		Host.Run(1);
		Assert.NotNull(GameObject.Find("room5(Clone)/stoneDoor/Props.Crystal (2)"));
		Assert.Null(GameObject.Find("room5(Clone)/stoneDoor/Props.Crystal (3)"));
		Assert.NotEqual("door_open", GameObject.Find("room5(Clone)/stoneDoor").GetComponent<Animator>().state);
	}

	[Fact]
	public void MuralDoorOpensWhenEveryPictureRoomIsLit()
	{
		var hero = Play.InGame(81, 0.1f, () =>
		{
			// Append adds room 81 after every picture room, so the mural room itself is also saved
			// as lit.
			foreach (int id in PopupMap.pictureRoomId.Append(81)) UserInfo.getIns().UpdateRoomInfo(new RoomInfo { roomId = id, torchLighted = true });
			UserInfo.getIns().SaveData();
		});
		Assert.NotNull(GameObject.Find("room81(Clone)/endPictures/end_pieces/lizi_10"));
		Play.Stand(hero, 81, -1);
		Host.Run(3.5f);
		Assert.NotNull(GameObject.Find("room81(Clone)/endPictures/end_pieces_ani"));
		Assert.Contains("endPictures", UserInfo.getIns().GetRoomInfo(81).openedDoorList);
		// Allows up to 13 s from the mural animation until the start room switches to its ending
		// state.
		Assert.True(Play.Until(() => Object.FindObjectOfType<StartRoom>().state == StartRoomState.GameEnding, 13));
	}
}
