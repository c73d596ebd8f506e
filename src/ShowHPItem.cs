/*
 * Builds a row of HP markers by cloning the hidden "item" template once per point of maximum HP,
 * each clone shifted right by one item width. Every frame it recolors them: the first HP markers
 * keep the template color and the rest turn black, with alpha kept.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShowHPItem : MonoBehaviour {
    private List<Transform> items = new List<Transform>();
    private Color originColor;

    // Use this for initialization
    void Start() {
        Transform item = transform.Find("item");
        float itemWidth = item.GetComponent<RectTransform>().rect.width;
        originColor = item.GetComponent<Image>().color;

        item.gameObject.SetActive(false);
        int hpMax = UserInfo.getIns().GetHPMax();
        // Example: hpMax 3 and an item width of 40 give offsets 0, 40 and 80. hpMax is read only
        // here, so a later change adds no markers.
        for (int i = 1; i <= hpMax; i++) {
            Vector3 localPosition = item.localPosition + new Vector3(itemWidth * (i - 1), 0);
            var clone = Instantiate(item, item.parent) as Transform;
            clone.gameObject.SetActive(true);
            clone.localPosition = localPosition;
            items.Add(clone);
            UpdateItems();
        }
    }

    void UpdateItems() {
        // The current HP is reread on every call, so the row follows damage and healing each
        // frame.
        int hp = UserInfo.getIns().GetHP();
        for (int i = 0; i < items.Count; i++) {
            Image img = items[i].GetComponent<Image>();
            if (i < hp) {
                img.color = new Color(originColor.r, originColor.g, originColor.b, img.color.a);
            } else {
                img.color = new Color(0, 0, 0, img.color.a);
            }

        }
    }
    // Update is called once per frame
    void Update() {
        UpdateItems();
    }
}
