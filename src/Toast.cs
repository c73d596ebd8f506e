/*
 * Shows a short message popup: each ShowMsg makes its own instance, keeps it hidden for delayTime,
 * then shows it and destroys it once its current animation state has played, or after 5 s if it
 * has no Animator.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Toast : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    public static void ShowMsg(string msgStr, float delayTime = 0f)
    {
        Object prefab = Resources.Load("Prefabs/UI/Toast");
        GameObject gObj = (GameObject)Instantiate(prefab, GameObject.FindObjectOfType<Canvas>().transform);
        // Starts hidden so nothing shows during the delay.
        gObj.SetActive(false);

        Text text = gObj.transform.Find("text").GetComponent<Text>();
        text.text = msgStr;

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(delayTime).AppendCallback(() =>
        {
            gObj.SetActive(true);

            float duration = 5;
            Animator anim = gObj.GetComponent<Animator>();
            if (anim != null)
            {
                AnimatorStateInfo animInfo = anim.GetCurrentAnimatorStateInfo(0);
                duration = animInfo.length;
            }
            Destroy(gObj, duration);
        });
    }

    public static void ShowMsgByKey(string msgKey, float delayTime = 0f)
    {
        // Looks up the localized text for msgKey before showing it.
        ShowMsg(YUtil.GetStringByKey(msgKey), delayTime);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
