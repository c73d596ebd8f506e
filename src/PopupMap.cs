/*
 * Shows the world map popup, marking each room as explored, torch-lit or current from the saved
 * user data, and lets the player pick a room to teleport to. Show creates the popup and stores it
 * in the static popupObj, while SetValue reuses an existing instance. Both paths reach
 * JalranoStart, which wires the buttons and then calls SetMapInfo to draw the map. A room click
 * records teleportRoomId and opens the teleport panel; that panel's button saves data and runs
 * TeleportAction, which hides the UI and loads the game scene two seconds later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class PopupMap : Popup
{
	/// <summary>
	/// Static handle that every Find in JalranoStart and SetMapInfo searches from, so it must point
	/// at this popup before either runs.
	/// </summary>
	public static GameObject popupObj = null;
	public static Action<bool> callback = null;

	Transform teleportTrans;
	/// <summary>
	/// Set by a room click and read by TeleportAction; in the second area it already carries the
	/// 1000 offset.
	/// </summary>
	int teleportRoomId;
	/// <summary>
	/// Room numbers that hold a picture, in ascending order; SetMapInfo uses the order to mark the
	/// next picture room as the destination, and PopupPicture indexes it directly.
	/// </summary>
	public static int[] pictureRoomId = new int[] {8, 13, 25, 30, 37, 43, 49, 55, 65, 78};
	/// <summary>
	/// Denominator for MapPercentage; the room scans run to mapCount + 20 and skip any room number
	/// that has no object.
	/// </summary>
	public static int mapCount = 82;

	public static void Show(Action<bool> cb = null)
	{
		JalranoPoint._currentState = JalranoPoint.PageState.MapPage;

		popupObj = Popup.Show("PopupMap" , true);
		callback = cb;
	}

	public override void RemovePopup()
	{
		base.RemovePopup();
		Destroy(popupObj);
		popupObj = null;
		callback = null;
		JalranoPoint._currentState = JalranoPoint.PageState.MainPage;
	}

	/// <summary>
	/// Called from SetValue; when popupObj is null it returns without wiring anything.
	/// </summary>
	void JalranoStart()
	{
		if(popupObj == null)
			return;
		
		Transform closeBtn = popupObj.transform.Find("closeBtn");
		YUtil.setClickCallback(closeBtn, () =>
		{
			YUtil.isHeroCanResponse = true;
			Time.timeScale = 1;
			AudioCtrl.Ins.AudioStateChange();
			HideGameObject();
            AudioCtrl.Ins.PlayBtnClick();
        });

        Transform bbs = popupObj.transform.Find("bbsBtn");
        YUtil.setClickCallback(bbs, () =>
        {
            AudioCtrl.Ins.PlayBtnClick();
            SDK.ShowGSD();
        });

        teleportTrans = popupObj.transform.Find("teleport_obj");
		Transform teleportBtn = teleportTrans.Find("adjust/bg/btn_teleport");
		// Data is saved before TeleportAction starts the delayed scene load.
		EventTriggerListener.Get(teleportBtn.gameObject).onClick = (GameObject go) =>
		{
            UserInfo.getIns().SaveData();
            TeleportAction();
            Debug.Log("teleport RoomId:" + teleportRoomId);
		};
		teleportTrans.gameObject.SetActive(false);

		// A click on the popup's own object only dismisses an open teleport panel; the map stays
		// open.
		EventTriggerListener.Get(this.gameObject).onClick = (GameObject go) =>
		{
			teleportTrans.gameObject.SetActive(false);
		};

		SetMapInfo();
	}

	public void SetValue()
	{
        JalranoPoint._currentState = JalranoPoint.PageState.MapPage;
        // Points the static handle at this instance so JalranoStart works when the object is
        // reused instead of created through Show.
        popupObj = this.gameObject;
        JalranoStart();
    }

	/// <summary>
	/// On a successful purchase it teleports to the last selected teleportRoomId; a failed purchase
	/// does nothing.
	/// </summary>
	public void BuyPropCallback(bool buySuccess) 
	{
		if (buySuccess)
		{
			TeleportAction();
		}
		else
		{
		}
	}

	void TeleportAction()
	{
		GameUI gameUI = GameObject.FindObjectOfType<GameUI>();
		if (gameUI != null)
		{
			gameUI.SetGameUIActive(false);
		}
		DebugBtn debugBtn = GameObject.FindObjectOfType<DebugBtn>();
		debugBtn.SetCtrlBtnActive(false);

		Time.timeScale = 1;
		// Stored in YUtil before the scene reload so the new GameScene can read the destination.
		YUtil.teleportRoomId = teleportRoomId;
		// The scene loads two seconds after this call, while the camera transfer animation started
		// below plays.
		DOVirtual.DelayedCall(2, () =>
		{
			YUtil.isHeroCanResponse = true;
			Game.startSource = StartSource.Teleport;
			SceneManager.LoadScene("GameScene");
		});
		teleportTrans.gameObject.SetActive(false);
		HideGameObject();

		GameObject.FindObjectOfType<CameraFollow>().StartTransferAni();
		// Logs the source and target rooms, e.g. from "room5" to "room1013".
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic["from"] = "room" + UserInfo.getIns().GetCurrentRoomId();
		dic["to"] = "room" + teleportRoomId;
		Umeng.Analytics.Event("Hero_Teleport", dic);
	}

	/// <summary>
	/// Works in two passes: the first hides every marker and wires clicks, and the second turns
	/// markers on from saved data. A single pass would break the picture chain, because resetting a
	/// later room would hide the destination an earlier room had just turned on.
	/// </summary>
	void SetMapInfo()
	{
		Transform mapInfo = popupObj.transform;
		int currentId = UserInfo.getIns().GetCurrentRoomId();
		// 时之森缩放数
		int offsetNum = currentId > 1000 ? 1000 : 0;

		// 时之森
		// The second area is drawn as a horizontal mirror of the first: x scale and x position
		// are both negated, once only, as a reopen reuses the already mirrored map.
		if (currentId > 1000 && mapInfo.Find("map").localScale.x > 0)
		{
			Transform map = mapInfo.Find("map");
			Vector3 tempScale = map.localScale;
			tempScale.x *= -1;
			map.localScale = tempScale;
			Vector3 tempPosition = map.localPosition;
			tempPosition.x *= -1;
			map.localPosition = tempPosition;
		}

		// Rooms are looked up by name, room1 to room102, and missing numbers are skipped.
		for (int i = 1; i <= mapCount + 20; i++)
		{
			Transform roomTrans = mapInfo.Find("map/room" + i);
			if (roomTrans != null)
			{
				Transform imageTrans = roomTrans.Find("image");
				Transform image1Trans = roomTrans.Find("image (1)");
				Image image1 = image1Trans.GetComponent<Image>();
				image1.raycastTarget = true;

				// A for-loop variable is shared by all closures, so each handler copies its own
				// room number.
				int j = i;
				EventTriggerListener.Get(image1Trans.gameObject).onClick = (GameObject go) =>
				{
					int roomId = j;
					// Room 1 keeps id 1 in both areas; any other room gets +1000 in the second
					// area, e.g. room7 while in room 1003 gives 1007.
					if (currentId > 1000 && roomId > 1)
					{
						roomId += 1000;
					}
					// When teleporting is not available, a click only logs the room id.
					if (UserInfo.getIns().IsTeleport())
					{
						if (roomId != UserInfo.getIns().GetCurrentRoomId())
						{
							PopTeleportPanel(image1Trans.position);
							
							teleportRoomId = roomId;
                            AudioCtrl.Ins.PlayBtnClick();
                        }
                        else
						{
							teleportTrans.gameObject.SetActive(false);
                            AudioCtrl.Ins.PlayBtnWrong();
                        }
					}
					Debug.Log("select roomId:" + roomId);
				};

				Transform image2Trans = roomTrans.Find("image (2)");

				imageTrans.gameObject.SetActive(false);
				image1Trans.gameObject.SetActive(false);
				image2Trans.gameObject.SetActive(false);

				// 图案
				int pictureIndex = System.Array.IndexOf(pictureRoomId, i);
				if (pictureIndex != -1)
				{
					Transform destination = roomTrans.Find("Destination");

					Transform bihua = roomTrans.Find("icon_bihua");
					Image image = bihua.Find("Image").GetComponent<Image>();
					if (image != null)
						image.raycastTarget = false;
					destination.gameObject.SetActive(false);
					bihua.gameObject.SetActive(false);
					// In the first area the first picture room, 8, starts out marked as the
					// destination.
					if (pictureIndex == 0 && currentId < 1000)
					{
						imageTrans.gameObject.SetActive(true);
						destination.gameObject.SetActive(true);
					}
				}
			}
		}

		for (int i = 1; i <= mapCount + 20; i++)
		{
			Transform roomTrans = mapInfo.Find("map/room" + i);
			if (roomTrans != null)
			{
				// Saved data is keyed with the area offset, e.g. room3 in the second area reads
				// room 1003.
				RoomInfo roomInfo = UserInfo.getIns().GetRoomInfo(i + offsetNum);

				Transform uncompletedTrans = roomTrans.Find("image");
				Transform lightedTrans = roomTrans.Find("image (1)");
				Transform faceTrans = roomTrans.Find("image (2)");

				// 场景是否是开图玩法探测到的
				bool roomIsInMap = UserInfo.getIns().RoomsInMapContains(i + offsetNum);
				if (roomIsInMap)
				{
					uncompletedTrans.gameObject.SetActive(true);
				}
				// 灯是否是被点亮的状态
				if (i == 1 || (roomInfo != null && roomInfo.torchLighted))
				{
					lightedTrans.gameObject.SetActive(true);
				}

				// 是否是当前场景
				if (currentId == i + offsetNum)
				{
					faceTrans.gameObject.SetActive(true);
				}

				// 是否图案场景
				int pictureIndex = System.Array.IndexOf(pictureRoomId, i);
				// A lit picture room shows its icon and moves the destination to the next picture
				// room. E.g. with room 13 lit, room 25 becomes the destination; if 25 is also lit,
				// its later iteration turns its icon back on and moves the destination to 30.
				if (pictureIndex != -1 && currentId < 1000 && roomInfo != null && roomInfo.torchLighted)
				{
					Transform bihua = roomTrans.Find("icon_bihua");
					bihua.gameObject.SetActive(true);
					Transform destination = roomTrans.Find("Destination");
					destination.gameObject.SetActive(false);
					if (pictureIndex + 1 < pictureRoomId.Length)
					{
						Transform nextRoomTrans = mapInfo.Find("map/room" + pictureRoomId[pictureIndex + 1]);
						Transform nextBihua = nextRoomTrans.Find("icon_bihua");
						nextBihua.gameObject.SetActive(false);
						Transform nextDestination = nextRoomTrans.Find("Destination");
						nextDestination.gameObject.SetActive(true);
                        Transform nextTrans = nextRoomTrans.Find("image");
						nextTrans.gameObject.SetActive(true);
					}
				}
			}
		}

		// 本场景探索进度
		Transform textProgress = mapInfo.Find("textProgress");
		// Progress text is filled in either way but shown only in the first area.
		YUtil.UpdateText(textProgress, "Map.Des", MapPercentage());
		if (currentId > 1000)
		{
			textProgress.gameObject.SetActive(false);
		}

		// 获得的道具
		Transform teleportNumTrans = mapInfo.Find("teleport_num");
		Text teleportText = teleportNumTrans.GetComponentInChildren<Text>();
		teleportText.text = UserInfo.getIns().GetReelNum().ToString();
		if (!UserInfo.getIns().IsTeleport())
		{
			teleportNumTrans.gameObject.SetActive(false);
		}
		teleportNumTrans.gameObject.SetActive(false);

		Transform torchTrans = mapInfo.Find("torch_num");
		Text torchText = torchTrans.GetComponentInChildren<Text>();
		torchText.text = UserInfo.getIns().GetTorchNum().ToString();
		Transform keyTrans = mapInfo.Find("key_num");
		Text keyText = keyTrans.GetComponentInChildren<Text>();
		keyText.text = UserInfo.getIns().GetKeyNum().ToString();
		Transform crystalTrans = mapInfo.Find("crystal_num");
		Text crystalText = crystalTrans.GetComponentInChildren<Text>();
		crystalText.text = UserInfo.getIns().GetCrystalNum().ToString();
	}

	/// <summary>
	/// Lit rooms × 100 / 82, capped at 100 and rounded to one decimal place; e.g. 30 lit gives
	/// 36.585…, shown as 36.6.
	/// </summary>
	public static double MapPercentage()
	{
		float scale = UserInfo.getIns().GetLightedRoomNum() * 100.0f / mapCount;
		if (scale > 100)
		{
			scale = 100;
		}
		Debug.Log("探索比率:" + scale + ", 点亮：" + UserInfo.getIns().GetLightedRoomNum() + "/总共: " + mapCount);
		return Math.Round(scale, 1);
	}

	void PopTeleportPanel(Vector3 position)
	{
		teleportTrans.gameObject.SetActive(true);
		// The panel is placed at the world position of the clicked room image.
		teleportTrans.position = position;
		Animator animator = teleportTrans.Find("adjust/bg").GetComponent<Animator>();
		// Fires the panel's "out" animation trigger on every open.
		animator.SetTrigger("out");
	}

	/// <summary>
	/// Escape does the same as the close button.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log("***************PopupMap GetKeyDown Escape");
			YUtil.isHeroCanResponse = true;
			Time.timeScale = 1;
			AudioCtrl.Ins.AudioStateChange();
			HideGameObject();
            AudioCtrl.Ins.PlayBtnClick();
        }
	}

	/// <summary>
	/// Only deactivates the object; popupObj is kept so SetValue can show it again. It also clears
	/// callback and returns the page state to the main page.
	/// </summary>
	void HideGameObject()
	{
		callback = null;
		JalranoPoint._currentState = JalranoPoint.PageState.MainPage;
		this.gameObject.SetActive(false);
	}
}
