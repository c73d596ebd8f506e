/*
 * Sets up the title screen. It loads saved data, starts the SDK, reports map progress, and hides
 * every button. After a 1.5-second delay it reveals the start button with localized text. Pressing
 * start fades an overlay in, and GameScene loads only when that fade completes. Exactly one logo
 * is shown, chosen from the active language.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;

public class MainUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		// Must run first, because LoadUserInfo applies the saved or system language to YUtil, and
		// the localized strings and logo choice below read that language.
		UserInfo.getIns ().LoadData ();

		SDKInit ();

		SDK.GameCenterLogin ();
		// The map percentage is scaled by 10 and truncated, so 42.37 becomes 423.
		SDK.ReportScore ((long)(PopupMap.MapPercentage()*10));

		// Reset here because Popup.Show clears this flag whenever a popup opens.
		YUtil.isHeroCanResponse = true;

		GameObject canvas = GameObject.Find ("CanvasNode");
		Transform btn = canvas.transform.Find ("UICanvas/Button_start");
		btn.gameObject.SetActive (false);

		Transform btn_language = canvas.transform.Find ("UICanvas/btn_language");
		Transform btn_archive = canvas.transform.Find ("UICanvas/btn_archive");
		btn_language.gameObject.SetActive (false);
		btn_archive.gameObject.SetActive (false);


		Transform btn_games = canvas.transform.Find ("UICanvas/btn_games");
		btn_games.gameObject.SetActive (false);
		Text text_games = btn_games.GetComponentInChildren<Text>();
		text_games.text = YUtil.GetStringByKey ("MainScene.Games", string.Empty);


		YUtil.setClickCallback (btn_games, () => {
			AudioCtrl.Ins.PlayBtnClick();

		});
		YUtil.setClickCallback (btn_language, () => {
			AudioCtrl.Ins.PlayBtnClick();
			PopupLanguage.Show ();

		});

		YUtil.setClickCallback (btn_archive, () => {
			AudioCtrl.Ins.PlayBtnClick();
		});



		Sequence seq = DOTween.Sequence ();
		// Tagging the sequence with this GameObject lets DOTween find or kill it by that id.
		seq.id = gameObject;
		seq.AppendInterval (1.5f).AppendCallback (() => {

			btn.gameObject.SetActive(true);
			btn_language.gameObject.SetActive(false);

			DateTime begin = new DateTime (2017, 8, 16);
			var now=DateTime.Now;
			Debug.LogFormat("month:{0}, day:{1}",now.Month, now.Day);
			long elapsedTicks=now.Ticks-begin.Ticks;
			TimeSpan elapsedSpan=new TimeSpan(elapsedTicks);
			Debug.Log("elapsedSpan day:"+elapsedSpan.Days);
			// Hides the games button once more than four whole days have passed since the fixed
			// start date. TimeSpan.Days truncates, so 4 days and 23 hours still counts as 4.
			if(elapsedSpan.Days>4){
				btn_games.gameObject.SetActive (false);

			}

			Text text_start = btn.transform.Find ("Text").GetComponent<Text> ();
			YAction.FadeTo1 (text_start, 1f, null);
			text_start.text = YUtil.GetStringByKey ("MainScene.Start", string.Empty);

			Text text_archive = btn.transform.Find ("text_archive").GetComponent<Text> ();
			// {1:N1} prints the percentage with one decimal place, so 42.37 shows as 42.4.
			string text = "<color=#FEF2B280>{0}</color> <color=#FF974A80>{1:N1}%</color>";
			string arg0 = YUtil.GetStringByKey ("MainScene.Archive1", string.Empty);
			text_archive.text = string.Format (text, arg0, PopupMap.MapPercentage());
			text_archive.gameObject.SetActive (false);

		});

		YUtil.setClickCallback (btn, () => {
			AudioCtrl.Ins.PlayBtnClick();
			btn.gameObject.SetActive(false);
			btn_language.gameObject.SetActive(false);
			btn_archive.gameObject.SetActive(false);
			btn_games.gameObject.SetActive(false);
			Image img = canvas.transform.Find ("UICanvas/image").GetComponent<Image> ();
			// The scene load and the analytics event wait for the fade callback, so the screen is
			// fully covered before GameScene replaces it.
			YAction.FadeTo1 (img, 1f,()=>{
				Game.startSource = StartSource.MainScene;
				SceneManager.LoadScene("GameScene");
				Umeng.Analytics.Event ("Main_Btn_Start");
			});
		});

		GameObject scene = GameObject.Find ("scene");
		Transform cn = scene.transform.Find ("logo_cn");
		cn.gameObject.SetActive (false);
		Transform en = scene.transform.Find ("logo_en");
		en.gameObject.SetActive (false);
		Transform cn2 =scene.transform.Find ("logo_cn2");
		cn2.gameObject.SetActive (false);


		// All three logos were hidden above, and exactly one is turned on here; any language other
		// than the two Chinese variants gets the English logo.
		if(YUtil.Language=="Chinese"){
			cn.gameObject.SetActive(true);
		}else if(YUtil.Language=="ChineseTraditional"){
			cn2.gameObject.SetActive(true);
		}else{
			en.gameObject.SetActive(true);
		}

	}

	void SDKInit(){
		SDK.InitSDK ();
	}

	// Update is called once per frame
	void Update () {
		
	}
}
