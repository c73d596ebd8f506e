/*
 * Revive popup that offers three ways to continue: spend a stored life, buy lives in-app, or watch
 * a rewarded video. Every successful path reports true to the static callback and removes the
 * popup, while cancel reports false. A failed purchase only shows a message and keeps the popup
 * open. Lives that are bought or earned are added first, and then one is spent on the revive.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupRelive : Popup {
    public static GameObject popupObj = null;
    public static System.Action<bool> callback;
    /// <summary>
    /// Lives granted by a purchase and by a video, read in Start from index 1 of the PopupHero
    /// tables.
    /// </summary>
    private int propnum, propVideonum;

    public static void Show(System.Action<bool> cb = null) {
        popupObj = Popup.Show("PopupRelive");
        callback = cb;
    }

    public override void RemovePopup() {
        base.RemovePopup();
        GameObject.Destroy(popupObj);
        popupObj = null;
        callback = null;
    }

    // Use this for initialization
    void Start() {
        // Handlers are wired only when Show created the popup object.
        if (popupObj == null) {
            return;
        }
        Transform Button_cancel = popupObj.transform.Find("popup/Button_cancel");
        YUtil.setClickCallback(Button_cancel, () => {
            AudioCtrl.Ins.PlayBtnClick();
            if (callback != null) {
                callback(false);
            }
            RemovePopup();
        });

        // item1 blood
        propnum = PopupHero.propNums[1];
        Transform Button_blood_buy = popupObj.transform.Find("popup/Button_blood_buy");
        YUtil.setClickCallback(Button_blood_buy, () => {
            AudioCtrl.Ins.PlayBtnClick();
            Umeng.Analytics.Event("IAP_HeroBuyBlood");
            CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Life, IAPCallback);
        });

        // set price
        Text item1_price_text = Button_blood_buy.Find("price").GetComponent<Text>();
        string priceStr = CrossIAPManager.Ins.GetPriceStringWithID(CrossIAPManager.ProductID_Life);
        // An empty price string leaves the prefab's default price text in place.
        if (priceStr != string.Empty) {
            item1_price_text.text = priceStr;
        }
        // set num
        Text item1_num_text = Button_blood_buy.Find("num").GetComponent<Text>();
        item1_num_text.text = propnum.ToString();

        Transform Button_blood = popupObj.transform.Find("popup/Button_blood");
        YUtil.setClickCallback(Button_blood, () => {
            AudioCtrl.Ins.PlayBtnClick();
            Toast.ShowMsgByKey("Msg.UseOneBlood");
            UserInfo.getIns().LifeNumChange(-1);
            if (callback != null) {
                callback(true);
            }
            RemovePopup();
        });


        // item2 video
        propVideonum = PopupHero.propVideoNums[1];
        Transform Button_video = popupObj.transform.Find("popup/Button_video");
        YUtil.setClickCallback(Button_video, () => {
            VideoAds.ShowRewardedAd(VideoEndsCallback);
            Umeng.Analytics.Event("Video_HeroRelive");
        });

        // Exactly one of the use and buy buttons is active: with any life stored the player spends
        // one, otherwise they buy.
        if (UserInfo.getIns().GetLifeNum() > 0) {
            Button_blood_buy.gameObject.SetActive(false);
            Button_blood.gameObject.SetActive(true);
        } else {
            Button_blood_buy.gameObject.SetActive(true);
            Button_blood.gameObject.SetActive(false);
        }

        Text bloodText = popupObj.transform.Find("popup/icon_blood/Text").GetComponent<Text>();
        bloodText.text = UserInfo.getIns().GetLifeNum().ToString();
    }

    void IAPCallback(bool complete) {
        if (complete) {
            // 统计
            Umeng.GA.Pay(0.99, Umeng.GA.PaySource.AppStore, "Life", propnum, 1);
            Toast.ShowMsgByKey("Msg.BuySuccess");
            // Adds the purchased lives, and the later -1 consumes one for this revive; for
            // example, propnum 5 with 0 stored leaves 4.
            UserInfo.getIns().LifeNumChange(propnum);
            // 获得弹窗
            TipsGetProp.Show(PopupProp.PropLifeName, propnum);

            UserInfo.getIns().LifeNumChange(-1);
            // Called before RemovePopup, which clears the static callback.
            if (callback != null) {
                callback(true);
            }
            RemovePopup();
        } else {
            Toast.ShowMsgByKey("Msg.BuyFail");
        }
    }

    void VideoEndsCallback(bool complete) {
        // An unfinished video does nothing, so the popup stays open for another choice.
        if (complete) {
            if (callback != null) {
                callback(true);
                // The completion event is logged only when a callback is set, but the lives are
                // granted either way.
                Umeng.Analytics.Event("VideoDone_QuickLife");
            }
            UserInfo.getIns().LifeNumChange(propVideonum);
            // 获得弹窗
            TipsGetProp.Show(PopupProp.PropLifeName, propVideonum);

            UserInfo.getIns().LifeNumChange(-1);

            RemovePopup();
        }
    }
    // Update is called once per frame
    void Update() {
    }
}
