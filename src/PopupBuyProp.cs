/*
 * Shows a purchase prompt for a single torch or reel, offered either as an in-app purchase or for
 * watching a rewarded video ad. Show stores the prop id and the caller's callback in static fields
 * and restyles the prefab's image, button icon and info text. Start then reads those statics to
 * wire the cancel, buy and video buttons and to fill in price and quantity. IAPCallback and
 * VideoEndsCallback receive the store and ad results, grant the props, send analytics, invoke the
 * callback with true and close the popup. Only "Props.Torch" and "Props.Reel" are handled; any
 * other id keeps the prefab's defaults and grants nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBuyProp : Popup
{
    public static GameObject popupObj = null;
    public static System.Action<bool> callback = null;
    /// <summary>
    /// Static, so it is shared by every instance: Start and both result handlers read whatever id
    /// the latest Show call stored.
    /// </summary>
    private static string propID;
    /// <summary>
    /// Filled in Start from PopupHero's tables, index 0 for torch (10 bought, 1 per video) and
    /// index 2 for reel (30 and 3); both stay 0 for any other id.
    /// </summary>
    private int propnum;
    private int propVideonum;

    public static void Show(string propID, System.Action<bool> cb = null)
    {
        PopupBuyProp.propID = propID;
        popupObj = Popup.Show("PopupBuyProp");
        callback = cb;

        // Sprite paths and the text key are built from the id, e.g. "Props.Torch" loads
        // "Sprites/UI/Props.Torch" and the key "BuyTorch.Props.Torch".
        if (propID == "Props.Torch" || propID == "Props.Reel")
        {
            Image img = popupObj.transform.Find("popup/image").GetComponent<Image>();
            YUtil.SetImageSprite(img, "Sprites/UI/" + propID);

            Image imgButton = popupObj.transform.Find("popup/Button_Buy/icon").GetComponent<Image>();
            YUtil.SetImageSprite(imgButton, "Sprites/UI/" + propID);

            Text txtInfo = popupObj.transform.Find("popup/Text_info").GetComponent<Text>();
            txtInfo.text = YUtil.GetStringByKey("BuyTorch." + propID);
        }
    }

    public override void RemovePopup()
    {
        base.RemovePopup();
        GameObject.Destroy(popupObj);
        popupObj = null;
        callback = null;
    }

    // Use this for initialization
    void Start()
    {
        // Without a prior Show there is no popup object, so no button is wired.
        if (null == popupObj)
        {
            return;
        }

        Transform buttonCancle = popupObj.transform.Find("popup/Button_cancel");
        // Cancel reports false before closing, because RemovePopup sets the static callback to
        // null.
        YUtil.setClickCallback(buttonCancle, () =>
        {
            if (null != callback)
                callback(false);
            RemovePopup();
        });

        Transform buttonBuy = popupObj.transform.Find("popup/Button_Buy");

        YUtil.setClickCallback(buttonBuy, () =>
        {
            if (propID == "Props.Torch")
            {
                Umeng.Analytics.Event("IAP_HeroBuyTorch");
                CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Torch, this.IAPCallback);
            }
            else if (propID == "Props.Reel")
            {
                Umeng.Analytics.Event("IAP_HeroBuyReel");
                CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Reel, this.IAPCallback);
            }
        });

        Text priceText = buttonBuy.Find("price").GetComponent<Text>();
        if (propID == "Props.Torch")
        {
            string strPrice = CrossIAPManager.Ins.GetPriceStringWithID(CrossIAPManager.ProductID_Torch);
            // An empty price string keeps the price text the prefab already holds.
            if (strPrice != string.Empty)
                priceText.text = strPrice;

            propnum = PopupHero.propNums[0];
            propVideonum = PopupHero.propVideoNums[0];
        }
        else if (propID == "Props.Reel")
        {
            string strPrice = CrossIAPManager.Ins.GetPriceStringWithID(CrossIAPManager.ProductID_Reel);
            if (strPrice != string.Empty)
                priceText.text = strPrice;

            propnum = PopupHero.propNums[2];
            propVideonum = PopupHero.propVideoNums[2];
        }
        Text txtNum = buttonBuy.Find("num").GetComponent<Text>();
        txtNum.text = propnum.ToString();

        Transform buttonVideo = popupObj.transform.Find("popup/Button_video");
        YUtil.setClickCallback(buttonVideo, () => 
        {
            // The analytics event is sent when the ad is requested, not when it ends; the reward
            // arrives later through VideoEndsCallback.
            VideoAds.ShowRewardedAd(this.VideoEndsCallback, true);

            if (propID == "Props.Torch")
                Umeng.Analytics.Event("Video_HeroBuyTorch");
            else if (propID == "Props.Reel")
                Umeng.Analytics.Event("Video_HeroBuyReel");
        });
    }

    private void IAPCallback(bool complete)
    {
        if (complete)
        {
            if (propID == "Props.Torch")
            {
                Toast.ShowMsgByKey("Msg.BuySuccess");
                UserInfo.getIns().TorchNumChange(propnum - 1, true);
                TipsGetProp.Show(propID, propnum);
                Toast.ShowMsgByKey("Msg.GameSave", 2);
                // The reported amount is a fixed 0.99, whatever localized price the button shows.
                Umeng.GA.Pay(0.99, Umeng.GA.PaySource.AppStore, "Torch", propnum, 1);
            }
            else if (propID == "Props.Reel")
            {
                Toast.ShowMsgByKey("Msg.BuySuccess");
                UserInfo.getIns().ReelNumChange(propnum - 1, true);
                TipsGetProp.Show(propID, propnum);
                Umeng.GA.Pay(0.99, Umeng.GA.PaySource.AppStore, "Reel", propnum, 1);
            }

            // Must run before RemovePopup clears the callback.
            if (null != callback)
                callback(true);
            RemovePopup();
        }
        else
        {
            // A failed purchase keeps the popup open and does not invoke the callback.
            Toast.ShowMsgByKey("Msg.BuyFail");
        }
    }

    private void VideoEndsCallback(bool complete)
    {
        // An unfinished ad grants nothing and leaves the popup open.
        if (complete)
        {
            //成功观看完广告后获得奖励
            if (null != callback)
                callback(true);
            if(propID == "Props.Torch")
            {
                Toast.ShowMsgByKey("Msg.GameSave");
                UserInfo.getIns().TorchNumChange(propVideonum - 1, true);
                TipsGetProp.Show(propID, propVideonum);
                Umeng.Analytics.Event("VideoDone_QuickTorch");
            }
            else if (propID == "Props.Reel")
            {
                UserInfo.getIns().ReelNumChange(propVideonum - 1, true);
                TipsGetProp.Show(propID, propVideonum);
                Umeng.Analytics.Event("VideoDone_QuickReel");
            }
            RemovePopup();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
