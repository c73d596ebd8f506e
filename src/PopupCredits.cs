/*
 * Shows the credits screen and closes it when its close button is clicked; Start needs the popup
 * object that Show stored before it can wire that button.
 */
using UnityEngine;
using UnityEngine.UI;
/*
  *
  * 制作人员页面
 */
public class PopupCredits : Popup
{
    public static GameObject popupObj = null;
    public static System.Action<bool> callback = null;
    public static void Show(System.Action<bool> cb = null)
    {
        popupObj = Popup.Show("PopupCredits");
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

        Transform btn_continue = popupObj.transform.Find("closeBtn");
        // The stored callback is never invoked here; closing only destroys the popup and plays the
        // click sound.
        YUtil.setClickCallback(btn_continue, () =>
        {
            RemovePopup();
            AudioCtrl.Ins.PlayBtnClick();
        });

    }
    // Update is called once per frame
    void Update()
    {

    }
}
