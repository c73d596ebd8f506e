/*
 * Shows the mural gallery, with one item per entry in PopupMap.pictureRoomId, found as bihua1 to
 * bihuaN in the scroll content. Items whose room torch is unlit are painted black and left out of
 * the count. Lit items open PopupPictureShare with their index. The progress text shows the lit
 * count over the total, and closing returns to the pause popup.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class PopupPicture : Popup
{

	public static GameObject popupObj = null;
	public static Action<bool> callback;

	public static void Show(Action<bool> cb = null)
	{
		JalranoPoint._currentState = JalranoPoint.PageState.MuralsPage;

		popupObj = Popup.Show("PopupPicture" , false);
		callback = cb;
	}

	public override void RemovePopup()
	{
		base.RemovePopup();
		Destroy(popupObj);
		popupObj = null;
		callback = null;
		PopupPause.Show();
	}

	void Start()
	{
		if (popupObj == null)
			return;
		
		Transform closeBtn = popupObj.transform.Find("closeBtn");
		YUtil.setClickCallback(closeBtn, () =>
		{
			YUtil.isHeroCanResponse = true;
			Time.timeScale = 1;
			AudioCtrl.Ins.AudioStateChange();
			RemovePopup();
			AudioCtrl.Ins.PlayBtnClick();
		});

		int count = PopupMap.pictureRoomId.Length;

		for (int i = 0; i < PopupMap.pictureRoomId.Length; ++i)
		{
			Transform bihua = popupObj.transform.Find("Scroll View/Viewport/Content/bihua" + (i + 1));

			// Looks up the raw room number with no 1000 offset, so only the first area's rooms
			// count.
			RoomInfo roomInfo = UserInfo.getIns().GetRoomInfo(PopupMap.pictureRoomId[i]);
			if (roomInfo == null || !roomInfo.torchLighted)
            {
				SetItemBlack(bihua);
				// The count starts at the total and drops by one for each unlit room, e.g. 10
				// entries with 3 unlit passes 7 and 10 to the progress text.
				--count;
			}
			else
			{
				Transform bihuaBtn = bihua.Find("Btn");
				// The loop index is copied so each handler keeps its own picture index.
				int index = i;
				EventTriggerListener.Get(bihuaBtn.gameObject).onClick = (GameObject go) =>
				{
					AudioCtrl.Ins.PlayBtnClick();
					int textIndex = index;

					PopupPictureShare.Show(textIndex, (b) => 
					{
						// The callback passed to the share popup sets isHeroCanResponse to false
						// when it fires.
						YUtil.isHeroCanResponse = false;
					});
				};
			}
		}

		Transform textProgress = popupObj.transform.Find("textProgress");
		YUtil.UpdateText(textProgress, "Picture.Gather", count, PopupMap.pictureRoomId.Length);
	}

	void SetItemBlack(Transform bihua)
	{
		// Tints every active Image under the item black, including its button.
		Image[] images = bihua.GetComponentsInChildren<Image>();

		foreach (Image image in images)
		{
			image.color = Color.black;
		}
	}

	void Update()
	{
		// Escape acts only while the state is still MuralsPage, so it does nothing here once
		// another page has taken over the state.
		if (Input.GetKeyDown(KeyCode.Escape) && JalranoPoint._currentState == JalranoPoint.PageState.MuralsPage)
		{
			Debug.Log("***************PopupPicture GetKeyDown Escape");
			YUtil.isHeroCanResponse = true;
			Time.timeScale = 1;
			AudioCtrl.Ins.AudioStateChange();
			RemovePopup();
			AudioCtrl.Ins.PlayBtnClick();
		}
	}
}
