/*
 * Shows the game over screen with two choices: load saved data, which hands control back to the
 * caller through the callback, or leave for the main menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class PopupGameOver : Popup
{
    public static GameObject popupObj = null;
    public static System.Action<bool> callback = null;

    public static void Show(System.Action<bool> cb = null)
    {
        popupObj = Popup.Show("PopupGameOver");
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

        Transform buttonLoad = popupObj.transform.Find("popup/Button_loadData");
        // Invokes the callback with true before RemovePopup, which would otherwise clear it first.
        YUtil.setClickCallback(buttonLoad, () =>
        {
            AudioCtrl.Ins.PlayBtnClick();
            if (null != callback)
                callback(true);
            RemovePopup();
        });


        Transform buttonHome = popupObj.transform.Find("popup/Button_home");
        // Going home re-enables hero input and loads MainScene without invoking the callback or
        // calling RemovePopup.
        YUtil.setClickCallback(buttonHome, () =>
        {
            AudioCtrl.Ins.PlayBtnClick();
            YUtil.isHeroCanResponse = true;
            SceneManager.LoadScene("MainScene");
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
