/*
 * Shows the mural picture popup for one entry of PopupMap.pictureRoomId, either the one matching
 * the current room or an index passed in, and reveals the matching "bihua" image and its text.
 * Both Show overloads store the popup object, callback, index and unlock delay in static fields,
 * and Start reads them once the instance starts, so only one such popup is tracked at a time.
 * Clicks and Escape are ignored until the delay ends. Closing then reports true to the callback
 * and tears the popup down through RemovePopup.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupPictureShare : Popup {
    public static float time = 1;
    public static GameObject popupObj;
    public static System.Action<bool> callback;
    /// <summary>
    /// Per-instance gate that the delayed call in Start sets; the close, share and rate handlers
    /// and Escape all return early while it is false.
    /// </summary>
    private bool isCanClicked = false;
    public static int index;
    public static void Show(System.Action<bool> cb = null) {
        JalranoPoint._currentState = JalranoPoint.PageState.PictureSharePage;
        popupObj = Popup.Show("PopupPictureShare");
        callback = cb;
        int roomId = UserInfo.getIns().GetCurrentRoomId();
        // Yields -1 when the current room has no picture; Start then hides every picture and reads
        // the text key "Picture.0".
        index = System.Array.IndexOf<int>(PopupMap.pictureRoomId, roomId);
        // Assigned after Popup.Show but still used, because Start runs later than the Show call
        // that creates the object.
        time = 4;
    }
    public static void Show(int i, System.Action<bool> cb = null) {
        JalranoPoint._currentState = JalranoPoint.PageState.PictureSharePage;
        popupObj = Popup.Show("PopupPictureShare");
        index = i;
        callback = cb;
        var anim = popupObj.transform.Find("image").GetComponent<Animator>();
        // This overload plays a different intro animation and uses a shorter 1.8 second lock.
        anim.Play("poppicture2");
        time = 1.8f;
    }
    public override void RemovePopup() {
        base.RemovePopup();
        GameObject.Destroy(popupObj);
        popupObj = null;
        // Clearing callback here is why both close paths invoke it before calling RemovePopup.
        callback = null;
        JalranoPoint._currentState = JalranoPoint.PageState.MuralsPage;
    }

    // Use this for initialization
    void Start() {
        // Without a popup object no handlers are wired, so the instance does nothing.
        if (popupObj == null) {
            return;
        }
        DOVirtual.DelayedCall(time, () => {
            isCanClicked = true;
        });
        // Hides every picture first; for example, index 2 then leaves only "image/bihua3" visible
        // and loads the text key "Picture.3".
        for (int i = 0; i < PopupMap.pictureRoomId.Length; i++) {
            var child = this.transform.Find("image/bihua" + (i + 1));
            child.gameObject.SetActive(false);
        }
        if (index != -1) {
            var child = this.transform.Find("image/bihua" + (index + 1));
            child.gameObject.SetActive(true);
        }

        Text text = popupObj.transform.Find("image/Text_info").GetComponent<Text>();
        text.text = YUtil.GetStringByKey("Picture." + (index + 1));
        // close popup
        Transform Button_cancel = popupObj.transform.Find("image/closeBtn");
        YUtil.setClickCallback(Button_cancel, () => {
            if (!isCanClicked) {
                return;
            }
            YUtil.isHeroCanResponse = true;
            Debug.Log("index:" + (index + 1));
            // In test builds, closing the fifth picture queues a toast 2 seconds later and removes
            // it 24 seconds after that.
            if (YUtil.isGameTest && index + 1 == 5) {
                Sequence sequence = DOTween.Sequence();
                sequence.AppendInterval(2).AppendCallback(() => {
                    ToastLong.Show("Msg.ThanksTest");
                }).AppendInterval(24).AppendCallback(() => {
                    ToastLong.Remove();
                });
            }
            if (callback != null) {
                callback(true);
            }
            RemovePopup();
            AudioCtrl.Ins.PlayBtnClick();
        });

        // share popup
        string appid = YUtil.GetStringByKey("Info.AppID.Appstore");
        Transform Button_share = popupObj.transform.Find("image/Button_share");
        EventTriggerListener.Get(Button_share.gameObject).onClick = (GameObject go) => {
            if (!isCanClicked) {
                return;
            }
            AudioCtrl.Ins.PlayBtnClick();
            if (YUtil.isGameTest) {
                Application.OpenURL("https://www.taptap.com/app/48482");
            } else {
                string shareText = YUtil.GetStringByKey("Share.Text");
                // The App Store id from the localized strings is substituted into the localized
                // share URL format.
                string url = string.Format(YUtil.GetStringByKey("Share.Url.IOS"), appid);
                SDK.Share(shareText, url);
            }
        };

        // rate popup
        Transform Button_rate = popupObj.transform.Find("image/Button_rate");
        EventTriggerListener.Get(Button_rate.gameObject).onClick = (GameObject go) => {
            if (!isCanClicked) {
                return;
            }
            AudioCtrl.Ins.PlayBtnClick();
        };
    }

    // Update is called once per frame
    void Update() {
        // Repeats the close button's logic, so the back key acts the same way once the lock has
        // expired.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Debug.Log("***************PopupPictureShare GetKeyDown Escape");
            if (!isCanClicked) {
                return;
            }
            YUtil.isHeroCanResponse = true;
            Debug.Log("index:" + (index + 1));
            if (YUtil.isGameTest && index + 1 == 5) {
                Sequence sequence = DOTween.Sequence();
                sequence.AppendInterval(2).AppendCallback(() => {
                    ToastLong.Show("Msg.ThanksTest");
                }).AppendInterval(24).AppendCallback(() => {
                    ToastLong.Remove();
                });
            }
            if (callback != null) {
                callback(true);
            }
            RemovePopup();
            AudioCtrl.Ins.PlayBtnClick();
        }
    }

    private void OnDestroy() {
        // Kills tweens registered under this popup's GameObject when it is destroyed.
        DOTween.Kill(this.gameObject);
    }
}
