/*
 * Runs the in-game pause popup, keeping its instance and callback in static fields so the static
 * Show and the instance button handlers share them. Show marks the page state as paused and
 * creates the popup. Start then wires the buttons. Resume, Escape or a navigation button closes
 * the popup through RemovePopup, while the home button reloads the main scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupPause : Popup
{
	/// <summary>
	/// Set by Show and cleared by RemovePopup; Start returns early when it is null, so buttons are
	/// wired only for a popup opened through Show.
	/// </summary>
	public static GameObject popupObj = null;
	public static Action<bool> callback;

	public PopupPause()
	{
	}

	public static void Show(Action<bool> cb = null)
	{
		JalranoPoint._currentState = JalranoPoint.PageState.PausePage;
		PopupPause.popupObj = Popup.Show("PopupPause", true);
		PopupPause.callback = cb;
	}

	public override void RemovePopup()
	{
		base.RemovePopup();
		UnityEngine.Object.Destroy(PopupPause.popupObj);
		PopupPause.popupObj = null;
		PopupPause.callback = null;
	}

	private void Start()
	{
		if (PopupPause.popupObj == null)
		{
			return;
		}
		Transform homeButton = PopupPause.popupObj.transform.Find("Button_home");
		YUtil.setClickCallback(homeButton, delegate
		{
			AudioCtrl.Ins.PlayBtnClick();
			// Time scale goes back to 1 before the scene loads, so the main scene runs at normal
			// speed.
			Time.timeScale = 1f;
			AudioCtrl.Ins.AudioStateChange();
			YUtil.isHeroCanResponse = true;
			SceneManager.LoadScene("MainScene");
		});
		Transform resumeButton = PopupPause.popupObj.transform.Find("Button_resume");
		YUtil.setClickCallback(resumeButton, delegate
		{
			YUtil.isHeroCanResponse = true;
			Time.timeScale = 1f;
			AudioCtrl.Ins.AudioStateChange();
			this.RemovePopup();
			AudioCtrl.Ins.PlayBtnClick();
			JalranoPoint._currentState = JalranoPoint.PageState.MainPage;
		});
		Transform heroButton = PopupPause.popupObj.transform.Find("Button_hero");
		YUtil.setClickCallback(heroButton, delegate
		{
			AudioCtrl.Ins.PlayBtnClick();
			PopupHero.Show(null);
			this.RemovePopup();
		});
		// The hero button gets a handler but stays hidden; the pictures and option buttons are
		// placed either side of centre (x -100 and 100, y 80).
		heroButton.gameObject.SetActive(false);
		Transform picturesButton = PopupPause.popupObj.transform.Find("Button_pictures");
		YUtil.setClickCallback(picturesButton, delegate
		{
			AudioCtrl.Ins.PlayBtnClick();
			PopupPicture.Show(null);
			this.RemovePopup();
		});
		picturesButton.localPosition = new Vector3(-100f, 80f, 0f);
		Transform optionButton = PopupPause.popupObj.transform.Find("Button_option");
		YUtil.setClickCallback(optionButton, delegate
		{
			AudioCtrl.Ins.PlayBtnClick();
			PopupOption.Show(null);
			this.RemovePopup();
		});
		optionButton.localPosition = new Vector3(100f, 80f, 0f);
		Transform deleteButton = PopupPause.popupObj.transform.Find("Button_delete");
		deleteButton.gameObject.SetActive(false);
		// The delete button shows only when YUtil.isGameTest is true; it erases user data, then
		// returns to the main scene.
		if (YUtil.isGameTest)
		{
			deleteButton.gameObject.SetActive(true);
			YUtil.setClickCallback(deleteButton, delegate
			{
				UserInfo.getIns().DeletData();
				AudioCtrl.Ins.PlayBtnClick();
				Time.timeScale = 1f;
				AudioCtrl.Ins.AudioStateChange();
				YUtil.isHeroCanResponse = true;
				SceneManager.LoadScene("MainScene");
			});
		}
	}

	private void Update()
	{
		// Escape, checked each frame, repeats the resume button's steps.
		if (!Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
		Debug.Log("***************PopupPause GetKeyDown Escape");
		YUtil.isHeroCanResponse = true;
		Time.timeScale = 1f;
		AudioCtrl.Ins.AudioStateChange();
		this.RemovePopup();
		AudioCtrl.Ins.PlayBtnClick();
		JalranoPoint._currentState = JalranoPoint.PageState.MainPage;
	}
}
