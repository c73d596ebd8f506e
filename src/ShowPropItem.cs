/*
 * Shows one inventory prop. The part of the GameObject name before the first underscore is the
 * prop id; it serves as the text key for the hidden "pop" panel and picks which count or owned
 * flag UpdateText shows. Holding the pointer down on the item opens the panel, and releasing it
 * closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Ensures the EventTrigger that Start adds its pointer entries to is present.
/// </summary>
[RequireComponent(typeof(EventTrigger))]
public class ShowPropItem : MonoBehaviour {
    private string propId;
    // Use this for initialization
    void Start() {
        Transform pop = transform.Find("pop");
        pop.gameObject.SetActive(false);

        EventTrigger trigger = transform.GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback = new EventTrigger.TriggerEvent();
        entry.callback.AddListener((arg0) => pop.gameObject.SetActive(true));
        trigger.triggers.Add(entry);

        EventTrigger.Entry entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.PointerUp;
        entry2.callback = new EventTrigger.TriggerEvent();
        entry2.callback.AddListener((arg0) => pop.gameObject.SetActive(false));
        trigger.triggers.Add(entry2);

        // A name "abc_2" gives the prop id "abc" and the description key "abc.Des"; a name without
        // an underscore is used whole.
        string[] arr = name.Split('_');
        propId = arr[0];

        Transform textGetTrans = transform.Find("pop/Text_get");
        YUtil.UpdateText(textGetTrans, propId);

        Transform textInfoTrans = transform.Find("pop/Text_info");
        YUtil.UpdateText(textInfoTrans, propId + ".Des");

        // Start calls this once; it is public so the shown count can be refreshed later.
        UpdateText();
    }

    public void UpdateText() {
        // Counted props show their number, while double jump and teleport have no count and map to
        // the owned codes -1 or -2. An id that matches no case leaves the icon and text untouched.
        switch (propId) {
            case PopupProp.PropTorchName: {
                    int num = UserInfo.getIns().GetTorchNum();
                    SetItemStateByNum(num);
                }
                break;
            case PopupProp.PropKeyName: {
                    int num = UserInfo.getIns().GetKeyNum();
                    SetItemStateByNum(num);
                }
                break;
            case PopupProp.PropLifeName: {
                    int num = UserInfo.getIns().GetLifeNum();
                    SetItemStateByNum(num);
                }
                break;
            case PopupProp.PropMapName: {
                    int num = UserInfo.getIns().GetMapNum();
                    SetItemStateByNum(num);
                }
                break;
            case PopupProp.PropReelName: {
                    int num = UserInfo.getIns().GetReelNum();
                    SetItemStateByNum(num);
                }
                break;
            case PopupProp.PropCrystalName: {
                    int num = UserInfo.getIns().GetCrystalNum();
                    SetItemStateByNum(num);
                }
                break;
            case PopupProp.PropDoubleJumpName: {
                    if (UserInfo.getIns().IsDoubleJump()) {
                        SetItemStateByNum(-1);
                    } else {
                        SetItemStateByNum(-2);
                    }
                }
                break;
            case PopupProp.PropTeleportName: {
                    if (UserInfo.getIns().IsTeleport()) {
                        SetItemStateByNum(-1);
                    } else {
                        SetItemStateByNum(-2);
                    }
                }
                break;
        }
    }

    // -1: 已获得 -2:未获得
    void SetItemStateByNum(int num) {
        Text text = transform.Find("text").GetComponent<Text>();
        Image icon = transform.Find("icon").GetComponent<Image>();
        // -1 means owned (white, no number) and -2 means not owned (black, no number). Zero or
        // more shows white with the count, so a count of 0 still shows "0". Any other negative
        // value changes nothing.
        if (num == -1) {
            icon.color = Color.white;
            text.text = string.Empty;
        } else if (num == -2) {
            icon.color = Color.black;
            text.text = string.Empty;
        } else if (num >= 0) {
            icon.color = Color.white;
            text.text = num.ToString();
        }
    }

    // Update is called once per frame
    void Update() {
    }
}
