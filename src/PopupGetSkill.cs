/*
 * Announces a newly gained skill or prop by customising the prefab's image, title, description and
 * highlighted prop child for the given id. Only "Props.DoubleJump" and "Props.Teleport" are
 * customised; other ids show the prefab unchanged. Start wires the cancel button, which re-enables
 * hero input and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
/*
 *
 *  获得技能/道具 页面
*/
public class PopupGetSkill : Popup
{
    public static GameObject popupObj = null;
    public static System.Action<bool> callback = null;
    public static void Show(string propId, System.Action<bool> cb = null)
    {
        popupObj = Popup.Show("PopupGetSkill");
        callback = cb;

        if(propId == "Props.DoubleJump" || propId == "Props.Teleport")
        {
            Image img = popupObj.transform.Find("popup/image").GetComponent<Image>();
            YUtil.SetImageSprite(img, "Sprites/UI/" + propId);

            Transform textPath = popupObj.transform.Find("popup/Text_get");
            // The title is the "PopGet.Title" text filled with the localized prop name, and the
            // description key is the id plus ".Des", e.g. "Props.Teleport.Des".
            YUtil.UpdateText(textPath, "PopGet.Title", YUtil.GetStringByKey(propId));
            Transform textPath2 = popupObj.transform.Find("popup/Text_info");
            YUtil.UpdateText(textPath2, propId + ".Des");

            Transform btnID0 = popupObj.transform.Find("popup/Props.DoubleJump");
            Transform btnID1 = popupObj.transform.Find("popup/Props.Teleport");
            // Both prop children are hidden first so that only the child named after propId ends
            // up visible.
            btnID0.gameObject.SetActive(false);
            btnID1.gameObject.SetActive(false);
            Transform btnID = popupObj.transform.Find("popup/" + propId);
            btnID.gameObject.SetActive(true);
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
        if (null == popupObj)
        {
            return;
        }

        Transform buttonCancle = popupObj.transform.Find("popup/Button_cancel");
        YUtil.setClickCallback(buttonCancle, () =>
        {
            AudioCtrl.Ins.PlayBtnClick();
            YUtil.isHeroCanResponse = true;
            RemovePopup();
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
