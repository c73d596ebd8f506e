/*
 * Lets the player pick the game language from a toggle group whose toggle names are language
 * identifiers. Start turns on the toggle that matches the current YUtil.Language. The OK button
 * applies the first toggle that is on to both YUtil and the saved user info, then reloads
 * MainScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class PopupLanguage : Popup
{

    public static GameObject popupObj = null;
    public static System.Action<bool> callback = null;
    public static void Show(System.Action<bool> cb = null)
    {
        popupObj = Popup.Show("PopupLanguage");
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
        YUtil.setClickCallback(btnClose, () =>
        {
            YUtil.isHeroCanResponse = true;
            RemovePopup();
            AudioCtrl.Ins.PlayBtnClick();
        });

        Transform btnToggleGroup = popupObj.transform.Find("ToggleGroup");
        Toggle[] toggles = btnToggleGroup.GetComponentsInChildren<Toggle>();

        foreach(Toggle toggle in toggles)
        {
            // Matching is by GameObject name, so each toggle must be named exactly as the language
            // value it stands for.
            if(toggle.name == YUtil.Language)
                toggle.isOn = true;

            // Toggles only play a click sound here; the choice is not applied until OK is pressed.
            EventTriggerListener.Get(toggle.gameObject).onClick = delegate (GameObject go)
            {
                AudioCtrl.Ins.PlayBtnClick();
            };
        }

        Transform btnOK = popupObj.transform.Find("btn_ok");
        YUtil.setClickCallback(btnOK, () =>
        {
            AudioCtrl.Ins.PlayBtnClick();

            foreach (Toggle toggle in toggles)
            {
                if (toggle.isOn)
                {
                    YUtil.SetLanguage(toggle.name);
                    UserInfo.getIns().SetLanguage(toggle.name);
                    break;
                }
            }
            // The scene reloads even when no toggle is on, and in that case the language is left
            // as it was.
            SceneManager.LoadScene("MainScene");
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
