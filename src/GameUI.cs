/*
 * Drives the in-game HUD. Start records this component as the static instance, turns on the "game"
 * panel under the canvas, and wires the pause and map buttons. Update polls UserInfo every frame
 * and refreshes the torch text whenever the count changes, so other code can spend torches without
 * telling the HUD. An application pause opens the pause popup unless hero input is blocked or the
 * purchase flag is set.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
public class GameUI : MonoBehaviour {
	/// <summary>
	/// Set in Start and not cleared in OnDestroy, so GetIns returns null before the first Start and
	/// still returns the old component after it is destroyed.
	/// </summary>
	private static GameUI gameUIInstance=null;
	private Transform gameUI;

	private int oldTorchNum;
	// Use this for initialization
	void Start () {

		JalranoPoint._currentState = JalranoPoint.PageState.MainPage;
		gameUIInstance = this;
		// Cached before initGameUI runs, because initGameUI shows this value and Update compares
		// against it to detect changes.
		oldTorchNum = UserInfo.getIns ().GetTorchNum ();
		GameObject canvas = GameObject.Find ("CanvasNode");

		gameUI = canvas.transform.Find ("UICanvas/game");
		gameUI.gameObject.SetActive (true);
		initGameUI ();
		// The red dot on the map button starts hidden, and clicking the map button hides it again.
		SetMapRedPoint (false);

	}

	public void SetGameUIActive(bool isActive){
		gameUI.gameObject.SetActive (isActive);
	}

	public void FadeIn(){
		GameObject canvas = GameObject.Find ("CanvasNode");
		Image img = canvas.transform.Find ("UICanvas/image").GetComponent<Image> ();
		// Clicks are disabled before and after the fade, so the overlay never blocks input while
		// it turns transparent.
		img.raycastTarget=false;
		YAction.FadeTo0 (img, 1f,()=>{
			img.raycastTarget = false;
		});
	}

	public static GameUI GetIns(){
		return gameUIInstance;
	}

	private void initGameUI(){

		Transform stop = gameUI.Find ("Button_stop");
		YUtil.setClickCallback (stop, () => {
			AudioCtrl.Ins.PlayBtnClick();
			PopupPause.Show();
		});

		Transform map = gameUI.Find ("Button_map");
		YUtil.setClickCallback (map, () => {

			AudioCtrl.Ins.PlayBtnClick();
			ShowPopupMap();
			SetMapRedPoint(false);
			YUtil.isMapClicked=true;
		});

		SetTorchNum (oldTorchNum);

	}

	private void ShowPopupMap(){

		GameObject gameObject = GameObject.Find ("JalranoMapPoint");
		//如果加载的地图场景中有传送点对象

		if (gameObject != null) {
			JalranoPopupMap jalranoPopupMap = gameObject.GetComponent<JalranoPopupMap> ();
			jalranoPopupMap.ShowMap ();

		}

	}
	public void SetMapBtnActive(bool active){
		Transform map = gameUI.Find ("Button_map");
		map.gameObject.SetActive(active);
	}
	public void SetMapRedPoint(bool active){
		Transform redPoint = gameUI.Find ("Button_map/Image");
		redPoint.gameObject.SetActive (active);
	}

	public void SetTorchNum(int num){
		Text text_torch = gameUI.Find ("fire/Text").GetComponent<Text> ();
		text_torch.text = num.ToString ();
	}

	// Update is called once per frame
	void Update () {
		// If the cached count is 10 and the store now holds 9, the text is rewritten once to "9"
		// and later frames do nothing.
		if (oldTorchNum != UserInfo.getIns ().GetTorchNum ()) {
			oldTorchNum = UserInfo.getIns ().GetTorchNum ();
			SetTorchNum (oldTorchNum);
		}
	}

	//暂停游戏
	private void PauseGame(){
		// Popup.Show clears isHeroCanResponse, so a pause that happens while a popup is open does
		// not stack a second pause popup.
		if (YUtil.isHeroCanResponse && !YUtil.isFromIAPSuccess) {
			Debug.Log("GameUI.PauseGame.....");
			PopupPause.Show();

		}
		// The purchase flag suppresses exactly one pause and is cleared here.
		if (YUtil.isFromIAPSuccess) {
			YUtil.isFromIAPSuccess = false;;
		}

	}

	void OnApplicationPause(bool isPaused){
		Debug.Log ("GameUI.OnApplicationPause isPaused:" + isPaused);
		if (isPaused) {
			PauseGame();
		}
	}

	void OnApplicationFocus(bool hasFocus){  
		Debug.Log ("GameUI.OnApplicationFocus hasFocus:" + hasFocus);

	}  

	//退出游戏
	void OnDestroy(){

		AudioCtrl.Ins.StopBGM ();
		AudioCtrl.Ins.StopRoomBgAudio ();

	}
}
