/*
 * Checks how the game page picks and lays out rooms: the saved room, a teleport target, the room
 * used for id 99, camera and music on a room change, a mirrored second-area room, the opening
 * tutorial and the ending. Rooms sit at multiples of Room.SCENE_WIDTH, and only the current room
 * and its linked neighbours are instantiated, which Play.Rooms reads back sorted. Game.startSource
 * and YUtil.teleportRoomId are static and carry over a scene reload, so setting them before
 * LoadScene steers the next start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameStartTests
{
	/// <summary>
	/// Looked up on each use, so it still finds the live camera after a reload.
	/// </summary>
	static Camera Camera => Object.FindObjectOfType<Camera>();

	[Fact]
	public void SpawnRoomIsTeleportThenSavedThenRoomOne()
	{
		var hero = Play.InGame(3);
		Assert.Equal(3, Play.CurrentRoom());
		// Room 3's origin lies two screen widths right of zero, and the hero spawns 2.5 units
		// right of it.
		Assert.Equal(2 * Room.SCENE_WIDTH + 2.5f, hero.transform.position.x, 2);
		// The current room is loaded together with both neighbours.
		Assert.Equal(new[] { 2, 3, 4 }, Play.Rooms());
		// Last picks the newest start event; its hp field reads "3" because the save is fresh.
		var start = Umeng.Analytics.events.Last(e => e.name == "Hero_Start_Game").fields;
		Assert.Equal(("MainScene", "room3", "3"), (start["startSource"], start["startRoom"], start["hp"]));

		YUtil.teleportRoomId = 5;
		Game.startSource = StartSource.Teleport;
		SceneManager.LoadScene("GameScene");
		Host.Run(1);
		Assert.Equal(5, Play.CurrentRoom());
		// The teleport id is consumed by the load and reset to 0.
		Assert.Equal(0, YUtil.teleportRoomId);
		Assert.Equal("Teleport", Umeng.Analytics.events.Last(e => e.name == "Hero_Start_Game").fields["startSource"]);

		Play.InGame(99);
		// With room 99 saved, the game opens in room 1, which loads together with rooms 2 and 81.
		Assert.Equal(1, Play.CurrentRoom());
		Assert.Equal(new[] { 1, 2, 81 }, Play.Rooms());
	}

	[Fact]
	public void WalkingIntoTheNextRoomMovesCameraReloadsLinksAndMusic()
	{
		var hero = Play.InGame(3, 0.5f, () =>
		{
			// Opening room 3's door lets the held right key carry the hero into room 4; room 4 is
			// saved as lit.
			UserInfo.getIns().UpdateRoomInfo(new RoomInfo { roomId = 3, openedDoorList = { "door" } });
			UserInfo.getIns().UpdateRoomInfo(new RoomInfo { roomId = 4, torchLighted = true });
			UserInfo.getIns().SaveData();
		});
		Assert.Equal(2 * Room.SCENE_WIDTH, Camera.transform.position.x, 2);
		var black = hero.transform.Find("room_black/black").GetComponent<SpriteRenderer>();
		// The dark overlay is 0.85 opaque in room 3 and reads 0 once the hero stands in room 4.
		Assert.Equal(0.85f, black.color.a, 2);

		Host.KeyDown(KeyCode.RightArrow);
		Assert.True(Play.Until(() => Play.CurrentRoom() == 4, 3));
		// 0.3 s lets the camera settle on room 4's origin three widths out before it is read.
		Host.Run(0.3f);
		Assert.Equal(3 * Room.SCENE_WIDTH, Camera.transform.position.x, 2);
		Assert.Equal(new[] { 3, 4, 5 }, Play.Rooms());
		Assert.Equal(0, black.color.a);
		Assert.Equal(JalranoPoint.Instance._bgm1, JalranoPoint.Instance._audioSource.clip);
		Assert.True(JalranoPoint.Instance._audioSource.isPlaying);

		// Room 5 is two screens wide: the camera waits at its left edge, then follows the hero.
		hero.transform.position = new Vector3(3.45f * Room.SCENE_WIDTH, -2.3f);
		Assert.True(Play.Until(() => Play.CurrentRoom() == 5, 2));
		Host.Frame();
		Assert.Equal(4 * Room.SCENE_WIDTH, Camera.transform.position.x, 2);
		// The camera stays at room 5's left edge until the hero passes 4.2 widths, and then
		// matches the hero's x to one decimal.
		Assert.True(Play.Until(() => hero.transform.position.x > 4.2f * Room.SCENE_WIDTH, 6));
		Host.Frame();
		Assert.Equal(hero.transform.position.x, Camera.transform.position.x, 1);
	}

	[Fact]
	public void NoRoomChangeWhileDead()
	{
		var hero = Play.InGame(3);
		// Full HP is 3, so this kills the hero; moving him a whole width right must not change the
		// current room.
		UserInfo.getIns().HPChange(-3);
		hero.transform.position = new Vector3(3 * Room.SCENE_WIDTH, -2.3f);
		Host.Run(0.5f);
		Assert.Equal(3, Play.CurrentRoom());
	}

	[Fact]
	public void MirroredRoomPlacesLinksAndFacesAsTheCodeSays()
	{
		var hero = Play.InGame(1002);
		var room = Object.FindObjectsOfType<Room>().Single(r => r.m_info.roomId == 1002);
		Assert.Equal(-7 * Room.SCENE_WIDTH, room.transform.position.x, 2);
		// The room links to 1003, yet only rooms 1 and 1002 are instantiated.
		Assert.Equal((1, 1003), (room.linkRoom1, room.linkRoom2));
		// The negative x scale mirrors the room, and the hero faces left (-1) to match.
		Assert.Equal(-1, room.transform.localScale.x);
		Assert.Equal(-1, hero.getFaceDirection());
		Assert.Equal(new[] { 1, 1002 }, Play.Rooms());
	}

	[Fact]
	public void OpeningTorchGuideAndMapEndTheTutorial()
	{
		// Fresh does not set the GamePlay start state, so Start runs the opening sequence instead
		// of dropping into play.
		Play.Menu();
		Play.Click("CanvasNode/UICanvas/Button_start");
		Host.Run(1.5f);
		var hero = Object.FindObjectOfType<Hero>();
		var startRoom = Object.FindObjectOfType<StartRoom>();
		Assert.NotNull(GameObject.Find("CanvasNode/UICanvas/start(Clone)"));
		Assert.False(YUtil.isHeroCanResponse);
		Assert.Null(GameObject.Find("CanvasNode/UICanvas/game"));
		// During the opening the start overlay is up, the HUD is absent, input is locked and the
		// hero is fully transparent.
		Assert.Equal(0, hero.GetComponent<SpriteRenderer>().color.a);

		Assert.True(Play.Until(() => startRoom.state == StartRoomState.GameGuide, 15));
		Assert.True(hero.transform.Find("hero_fire").gameObject.activeSelf);
		// Up to 8 s more is allowed for the control panel to appear and input to return.
		Assert.True(Play.Until(() => GameObject.Find("CanvasNode/UICanvas/controlBtnPanel") != null && YUtil.isHeroCanResponse, 8));
		Assert.Equal(2, Play.CurrentRoom());
		Assert.Equal("Hold left or right to walk.", Play.Text("CanvasNode/UICanvas/Toast_long(Clone)/text"));

		// Walking right past the guide's points shows the jump hints, then the guide walks to the torch.
		Host.KeyDown(KeyCode.RightArrow);
		Assert.True(Play.Until(() => ToastLong.popupObj != null && ToastLong.popupObj.transform.Find("text").GetComponent<UnityEngine.UI.Text>().text == "Hold jump to reach the platform.", 6));
		// Input is locked again while the guide moves the hero to the torch.
		Assert.True(Play.Until(() => !YUtil.isHeroCanResponse, 4));
		Host.KeyUp(KeyCode.RightArrow);
		Assert.True(Play.Until(() => startRoom.state == StartRoomState.GamePlay, 6));
		// The tutorial's end is saved to PlayerPrefs as the enum's int value.
		Assert.Equal((int)StartRoomState.GamePlay, PlayerPrefs.GetInt(StartRoom.Key_StartRoomState));
		// Lighting the tutorial torch spends one of the 10 torches.
		Assert.Equal(9, UserInfo.getIns().GetTorchNum());

		Assert.True(Play.Until(() => GameObject.Find("CanvasNode/UICanvas/start(Clone)/Button_map") != null, 5));
		Play.Click("CanvasNode/UICanvas/game/Button_map");
		Assert.True(Play.Until(() => YUtil.isHeroCanResponse && ToastLong.popupObj != null, 5));
	}

	[Fact]
	public void EndingWalksToEndPointRollsNamesAndSaves()
	{
		// The setup runs after InGame writes GamePlay, so it overwrites that with GameEnding and
		// room 1 plays the ending.
		var hero = Play.InGame(1, 0, () => PlayerPrefs.SetInt(StartRoom.Key_StartRoomState, (int)StartRoomState.GameEnding));
		var endPoint = GameObject.Find("room1(Clone)/endPoint").transform;
		Assert.True(Play.Until(() => PopupEndNames.popupObj != null, 12));
		// The names roll before the hero has passed the end point.
		Assert.True(hero.transform.position.x <= endPoint.position.x);
		Assert.True(Play.Until(() => StartRoom.GetState() == StartRoomState.GameEnd, 21));
		// When the ending finishes, room 1 is saved as the archive room.
		Assert.Equal(1, UserInfo.getIns().GetArchiveRoomId());

		SceneManager.LoadScene("GameScene");
		Host.Run(1);
		hero = Object.FindObjectOfType<Hero>();
		// After a reload the hero spawns at the end point, facing left.
		Assert.Equal(endPoint.position.x, hero.transform.position.x, 1);
		Assert.Equal(-1, hero.getFaceDirection());
	}
}
