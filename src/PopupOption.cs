/*
 * Runs the settings popup: Show sets the page state and records the instance, and Start wires the
 * buttons once popupObj is set. The sound and music toggles flip saved mute flags and then refresh
 * their label and the audio to match. The share, rate, leaderboard, credits and social buttons
 * call the SDK or open URLs built from localized strings. Closing by button or Escape goes through
 * RemovePopup, which destroys the popup and opens the pause popup.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class PopupOption : Popup
{

	public static GameObject popupObj = null;
	public static Action<bool> callback;

	public static void Show(Action<bool> cb = null)
	{
		JalranoPoint._currentState = JalranoPoint.PageState.SettingPage;

		popupObj = Popup.Show("PopupOption" , false);
		callback = cb;
	}

	public override void RemovePopup()
	{
		base.RemovePopup();
		Destroy(popupObj);
		popupObj = null;
		callback = null;
		// After the popup is destroyed the pause popup is reopened, so leaving settings returns to
		// the pause menu.
		PopupPause.Show();
	}

	void Start()
	{
		if(popupObj == null)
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

		Transform sfxTrans = popupObj.transform.Find("left/btn_sfx");
		// The initial label and toggle come from the saved flag; the third argument selects the
		// sfx labels rather than the music labels.
		SetSoundState(sfxTrans.gameObject, UserInfo.getIns().IsMuteAudio(), true);
		EventTriggerListener.Get(sfxTrans.gameObject).onClick = (GameObject go) =>
		{
			AudioCtrl.Ins.PlayBtnClick();
			// The flag is flipped first and then read back, so the label and the audio mute always
			// match the saved value.
			UserInfo.getIns().MuteAudioStateReverse();
			SetSoundState(go, UserInfo.getIns().IsMuteAudio(), true);
			AudioCtrl.Ins.MuteAduio(UserInfo.getIns().IsMuteAudio());
		};
		Transform musicTrans = popupObj.transform.Find("left/btn_music");
		SetSoundState(musicTrans.gameObject, UserInfo.getIns().IsMuteMusic(), false);
		EventTriggerListener.Get(musicTrans.gameObject).onClick = (GameObject go) =>
		{
			AudioCtrl.Ins.PlayBtnClick();
			UserInfo.getIns().MuteMusicStateReverse();
			SetSoundState(go, UserInfo.getIns().IsMuteMusic(), false);
			AudioCtrl.Ins.MuteMusic(UserInfo.getIns().IsMuteMusic());
		};

		Transform ctrlTrans = popupObj.transform.Find("left/btn_ctrl");
		EventTriggerListener.Get(ctrlTrans.gameObject).onClick = (GameObject go) =>
		{
			AudioCtrl.Ins.PlayBtnClick();
		};

		Transform gcTrans = popupObj.transform.Find("left/btn_gc");
		EventTriggerListener.Get(gcTrans.gameObject).onClick = (GameObject go) =>
		{
			AudioCtrl.Ins.PlayBtnClick();
			SDK.ShowShowLeaderboard();
		};

		// The leaderboard button takes the control button's position and the control button is
		// hidden, though its listener is still attached.
		gcTrans.position = ctrlTrans.position;
		ctrlTrans.gameObject.SetActive(false);

		// Read once here and used as the format argument in both the share URL and the rate URL.
		string appid = YUtil.GetStringByKey("Info.AppID.Appstore", string.Empty);
		Transform shareTrans = popupObj.transform.Find("right/btn_share");
		EventTriggerListener.Get(shareTrans.gameObject).onClick = (GameObject go) =>
		{
			AudioCtrl.Ins.PlayBtnClick();
			// In test builds a fixed page opens and the SDK share is skipped.
			if (YUtil.isGameTest)
			{
				Application.OpenURL("https://www.taptap.com/app/YOUR_APP_ID");
				return;
			}
			string text = YUtil.GetStringByKey("Share.Text", string.Empty);
			string url = string.Format(YUtil.GetStringByKey("Share.Url.IOS", string.Empty), appid);
			SDK.Share(text, url);
		};

		Transform commentTrans = popupObj.transform.Find("right/btn_rate");
		EventTriggerListener.Get(commentTrans.gameObject).onClick = (GameObject go) =>
		{
			AudioCtrl.Ins.PlayBtnClick();
			if (YUtil.isGameTest)
			{
				Application.OpenURL("https://www.taptap.com/app/YOUR_APP_ID/review");
				return;
			}
			string url = string.Format(YUtil.GetStringByKey("Rate.Url.Appstore", string.Empty), appid);
			Application.OpenURL(url);
		};

		Transform creditsTrans = popupObj.transform.Find("right/btn_credits");
		EventTriggerListener.Get(creditsTrans.gameObject).onClick = (GameObject go) =>
		{
			AudioCtrl.Ins.PlayBtnClick();
			PopupCredits.Show();
		};
		Transform weiboTrans = popupObj.transform.Find("right/btn_weibo");
		EventTriggerListener.Get(weiboTrans.gameObject).onClick = (GameObject go) =>
		{
			AudioCtrl.Ins.PlayBtnClick();
			Application.OpenURL(YUtil.GetStringByKey("Info.Weibo", string.Empty));
		};
		Transform fbTrans = popupObj.transform.Find("right/btn_fb");
		EventTriggerListener.Get(fbTrans.gameObject).onClick = (GameObject go) =>
		{
			AudioCtrl.Ins.PlayBtnClick();
			Application.OpenURL(YUtil.GetStringByKey("Info.Facebook", string.Empty));
		};
	}


	/// <summary>
	/// The toggle's isOn means muted; the label comes from one of four localized keys, chosen by
	/// isSfx and isMute.
	/// </summary>
	void SetSoundState(GameObject go, bool isMute, bool isSfx)
	{
		Toggle toggle = go.GetComponentInChildren<Toggle>();
		Text text = go.GetComponentInChildren<Text>();
		toggle.isOn = isMute;
		if (isSfx)
		{
			text.text = isMute ? YUtil.GetStringByKey("Optione.SfxOff", string.Empty) : YUtil.GetStringByKey("Optione.SfxOn", string.Empty);
		}
		else
		{
			text.text = isMute ? YUtil.GetStringByKey("Optione.MusicOff", string.Empty) : YUtil.GetStringByKey("Optione.MusicOn", string.Empty);
		}
	}

	/// <summary>
	/// Escape does the same as the close button.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log("***************PopupOption GetKeyDown Escape");
			YUtil.isHeroCanResponse = true;
			Time.timeScale = 1;
			AudioCtrl.Ins.AudioStateChange();
			RemovePopup();
			AudioCtrl.Ins.PlayBtnClick();
		}
	}
}
