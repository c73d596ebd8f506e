/*
 * Runs the hero shop, where torches, lives and reels can be bought by in-app purchase or earned by
 * watching a rewarded video ad. Start wires six buttons under "right/": one per prop and one per
 * prop with a "_Video" suffix, each showing its quantity and, for purchases, the localized price.
 * A successful purchase or completed ad adds the quantity to the player's stock through UserInfo,
 * then UpdateText refreshes the matching entry under "left/Grid/" and shows a tip. PopupBuyProp
 * also reads the static quantity tables, so changing them alters both screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupHero : Popup
{

    public static GameObject popupObj = null;
    public static System.Action<bool> callback = null;
    /// <summary>
    /// Quantities per purchase, indexed 0 torch, 1 life, 2 reel; PopupBuyProp reads indexes 0 and 2
    /// as well, so this order must be kept.
    /// </summary>
    public static int[]  propNums = new int[] {10, 30, 30};
    /// <summary>
    /// Quantities per completed video ad, in the same index order, e.g. one ad grants 3 reels.
    /// </summary>
    public static int[] propVideoNums = new int[] { 1, 3, 3 };

    public static void Show(System.Action<bool> cb = null)
    {
        popupObj = Popup.Show("PopupHero");
        callback = cb;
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
        if (null == popupObj)
        {
            return;
        }
        Transform btnClose = popupObj.transform.Find("closeBtn");
        // Closing re-enables hero input, sets Time.timeScale to 1 so game time runs at normal
        // speed, and has AudioCtrl update its audio state before the popup is destroyed.
        YUtil.setClickCallback(btnClose, () =>
        {
            YUtil.isHeroCanResponse = true;
            Time.timeScale = 1f;
            AudioCtrl.Ins.AudioStateChange();
            RemovePopup();
            AudioCtrl.Ins.PlayBtnClick();
        });

        string heroPre = "right/";
        #region 买火把
        {
            // Each region declares its own propnum, so every click handler captures the quantity
            // of its own button and not a shared variable.
            int propnum = PopupHero.propNums[0];
            Transform btn_2 = popupObj.transform.Find(heroPre + "Props.Torch");
            YUtil.setClickCallback(btn_2, () => {
                Umeng.Analytics.Event("Shop_BuyTorch");
                CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Torch, (complete) => {
                    if (complete)
                    {
                        Toast.ShowMsgByKey("Msg.BuySuccess");
                        // Adds the full quantity; e.g. a torch purchase passes 10 to
                        // TorchNumChange, and the tip then shows 10.
                        UserInfo.getIns().TorchNumChange(propnum, true);
                        UpdateText("Props.Torch", propnum);
                        // Analytics gets a fixed 0.99, whatever price the store reports.
                        Umeng.GA.Pay(0.99, Umeng.GA.PaySource.AppStore, "Torch", propnum, 1);
                    }
                    else
                    {
                        // On failure only a toast is shown, and the stock and counters stay
                        // unchanged.
                        Toast.ShowMsgByKey("Msg.BuyFail");
                    }
                });
            });

            LocalPriceString(btn_2, CrossIAPManager.ProductID_Torch);

            Text num = btn_2.Find("num").GetComponent<Text>();
            num.text = propnum.ToString();
        }
        #endregion

        #region 视频看广告买火把
        {
            int propnum = PopupHero.propVideoNums[0];
            Transform btn_2 = popupObj.transform.Find(heroPre + "Props.Torch_Video");
            YUtil.setClickCallback(btn_2, () => {
                // An ad that does not complete grants nothing and shows no message.
                VideoAds.ShowRewardedAd((complete) =>
                {
                    if (complete)
                    {
                        UserInfo.getIns().TorchNumChange(propnum, true);
                        UpdateText("Props.Torch", propnum);
                        Umeng.Analytics.Event("VideoDone_ShopTorch");
                    }
                }, false);
                // Sent at click time, before the ad ends; the completion event comes from the
                // callback.
                Umeng.Analytics.Event("Video_ShopTorch");
            });

            Text num = btn_2.Find("num").GetComponent<Text>();
            num.text = propnum.ToString();
        }
        #endregion

        #region Lifte
        {
            int propnum = PopupHero.propNums[1];
            Transform btn_2 = popupObj.transform.Find(heroPre + "Props.Life");
            YUtil.setClickCallback(btn_2, () => {
                Umeng.Analytics.Event("Shop_BuyLife");
                CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Life, (complete) => {
                    if (complete)
                    {
                        Toast.ShowMsgByKey("Msg.BuySuccess");
                        // Lives follow the torch pattern, with 30 per purchase taken from index 1.
                        UserInfo.getIns().LifeNumChange(propnum, true);
                        UpdateText("Props.Life", propnum);
                        Umeng.GA.Pay(0.99, Umeng.GA.PaySource.AppStore, "Life", propnum, 1);
                    }
                    else
                    {
                        Toast.ShowMsgByKey("Msg.BuyFail");
                    }
                });
            });

            LocalPriceString(btn_2, CrossIAPManager.ProductID_Life);

            Text num = btn_2.Find("num").GetComponent<Text>();
            num.text = propnum.ToString();
        }
        #endregion

        #region 视频看广告买Lifte
        {
            int propnum = PopupHero.propVideoNums[1];
            Transform btn_2 = popupObj.transform.Find(heroPre + "Props.Life_Video");
            YUtil.setClickCallback(btn_2, () => {
                VideoAds.ShowRewardedAd((complete) =>
                {
                    if (complete)
                    {
                        UserInfo.getIns().LifeNumChange(propnum, true);
                        UpdateText("Props.Life", propnum);
                        Umeng.Analytics.Event("VideoDone_ShopLife");
                    }
                }, false);
                Umeng.Analytics.Event("Video_ShopLife");
            });

            Text num = btn_2.Find("num").GetComponent<Text>();
            num.text = propnum.ToString();
        }
        #endregion

        #region 买卷轴
        {
            int propnum = PopupHero.propNums[2];
            Transform btn_5 = popupObj.transform.Find(heroPre + "Props.Reel");
            YUtil.setClickCallback(btn_5, () => {
                Umeng.Analytics.Event("Shop_BuyReel");
                CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Reel, (complete) => {
                    if (complete)
                    {
                        Toast.ShowMsgByKey("Msg.BuySuccess");
                        UserInfo.getIns().ReelNumChange(propnum, true);
                        UpdateText("Props.Reel", propnum);
                        Umeng.GA.Pay(0.99, Umeng.GA.PaySource.AppStore, "Reel", propnum, 1);
                    }
                    else
                    {
                        Toast.ShowMsgByKey("Msg.BuyFail");
                    }
                });
            });

            LocalPriceString(btn_5, CrossIAPManager.ProductID_Reel);

            Text num = btn_5.Find("num").GetComponent<Text>();
            num.text = propnum.ToString();
        }
        #endregion

        #region 视频看广告买卷轴
        {
            // Reels by video use index 2, so one completed ad adds 3 reels.
            int propnum = PopupHero.propVideoNums[2];
            Transform btn_2 = popupObj.transform.Find(heroPre + "Props.Reel_Video");
            YUtil.setClickCallback(btn_2, () => {
                VideoAds.ShowRewardedAd((complete) =>
                {
                    if (complete)
                    {
                        UserInfo.getIns().ReelNumChange(propnum, true);
                        UpdateText("Props.Reel", propnum);
                        Umeng.Analytics.Event("VideoDone_ShopReel");
                    }
                }, false);
                Umeng.Analytics.Event("Video_ShopReel");
            });

            Text num = btn_2.Find("num").GetComponent<Text>();
            num.text = propnum.ToString();
        }
        #endregion
    }

    //点击购买内现实的本地价格
    private void LocalPriceString(Transform btn, string productID)
    {
        // Replaces the prefab's price text with the store's localized price for productID; an
        // empty string keeps the prefab text.
        Text priceText = btn.Find("price").GetComponent<Text>();
        string strPrice = CrossIAPManager.Ins.GetPriceStringWithID(productID);
        if (strPrice != string.Empty)
            priceText.text = strPrice;
    }

    //购买成功后刷新剩余道具数量
    private void UpdateText(string propId, int propnum)
    {
        string itemPath = "left/Grid/" + propId;
        // The grid entry is found by prop id, so a child of "left/Grid" must carry exactly that
        // name; a missing entry only logs, and the tip still shows.
        Transform trItem = popupObj.transform.Find(itemPath);
        if (trItem != null)
        {
            ShowPropItem item = trItem.GetComponent<ShowPropItem>();
            // Refreshes only an entry that has a ShowPropItem component; the caller has already
            // changed the stock before this runs.
            if (item != null)
                item.UpdateText();
        }
        else
            Debug.Log("PopupHero.UpdateText --- Path error: " + itemPath);

        TipsGetProp.Show(propId, propnum);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
