/*
 * Plays the end credits animation and removes the popup on its own once the animation has run,
 * using a DOTween sequence as the timer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupEndNames : Popup
{
    public static GameObject popupObj = null;
    public static System.Action<bool> callback = null;
    public static void Show(System.Action<bool> cb = null)
    {
        popupObj = Popup.Show("PopupCreditsAni");
        callback = cb;

        //这里可以获取动画时长
        float duration = 20;
        // Falls back to 20 seconds when the prefab has no Animator; otherwise waits for the length
        // of the current state on layer 0.
        Animator credits = popupObj.GetComponent<Animator>();
        if (credits != null)
        {
            duration = credits.GetCurrentAnimatorStateInfo(0).length;
        }

        Sequence sequence = DOTween.Sequence();
        // Calls the cb argument captured here instead of the static callback, then destroys
        // whatever popupObj holds at that moment without clearing the static fields.
        sequence.AppendInterval(duration).AppendCallback(() =>
        {
            if (cb != null) { cb(true); }
            GameObject.Destroy(popupObj);
        });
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
    }

    // Update is called once per frame
    void Update()
    {

    }
}
