/*
 * Pops a short-lived panel telling the player an item was gained, with its icon, name, count and
 * description, removed after 4 s; the map item also queues a toast and marks the map button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipsGetProp : MonoBehaviour
{
    public static void Show(string propId, int num = 1)
    {
        Object prefab = Resources.Load("Prefabs/UI/TipsGetProp");
        GameObject gObj = (GameObject)Instantiate(prefab, GameObject.FindObjectOfType<Canvas>().transform);
        gObj.SetActive(true);

        Image icon = gObj.transform.Find("popup/image").GetComponent<Image>();
        YUtil.SetImageSprite(icon, "Sprites/UI/" + propId);

        Text text = gObj.transform.Find("popup/Text_get").GetComponent<Text>();
        // The appended part takes the count, so num 3 shows "× 3"; {0}, if the localized title has
        // it, takes the item name.
        string str = YUtil.GetStringByKey("PopGet.Title") + " × {1}";
        text.text = string.Format(str, YUtil.GetStringByKey(propId), num);

        Transform textInfo = gObj.transform.Find("popup/Text_info");
        YUtil.UpdateText(textInfo, propId + ".Des");

        float delayTime = 4f;
        DOVirtual.DelayedCall(delayTime, () =>
        {
            Destroy(gObj);
        });

        if (propId == "Props.Map")
        {
            // The toast waits 3 s, one second before the panel goes away.
            Toast.ShowMsgByKey("Msg.MapRefresh", delayTime - 1);
            GameUI ui = GameObject.FindObjectOfType<GameUI>();
            if(ui != null) ui.SetMapRedPoint(true);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
