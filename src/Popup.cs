/*
 * Opens UI popups from prefabs under Resources/Prefabs/UI. It can freeze game time and audio,
 * releases the hero's held buttons, and blocks hero input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class Popup : MonoBehaviour {

	public static GameObject Show(string filename,bool isPausePlay=false){
		// A timeScale of 0 halts all scaled-time updates, so the game stays frozen behind the
		// popup.
		if (isPausePlay) {
			//暂停游戏
			Time.timeScale = 0;
			//暂停音乐
			AudioCtrl.Ins.AudioStateChange();
		}

		Object prefab = Resources.Load ("Prefabs/UI/"+filename);
		// The popup is parented to whichever Canvas FindObjectOfType returns first.
		GameObject popupGameObj = (GameObject)Instantiate (prefab, FindObjectOfType<Canvas> ().transform);

		popupGameObj.SetActive (true);
		HeroControl heroControl = FindObjectOfType<HeroControl> ();
		//弹出框弹出时，关闭按钮及相关操作
		if (heroControl != null) {
			// Releasing the left, right and jump buttons stops any held movement from continuing
			// under the popup.
			heroControl.LeftBtnUp ();
			heroControl.RightBtnUp ();
			heroControl.JumpBtnUp ();
		}

		YUtil.isHeroCanResponse = false;
		return popupGameObj;
	}

	public virtual void RemovePopup(){
		
	}


	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
