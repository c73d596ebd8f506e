using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ToastLong : MonoBehaviour {

    /// <summary>
    /// Only one long toast exists. Show replaces the current one and kills its pending removal
    /// sequence.
    /// </summary>
    public static GameObject popupObj = null;

    // Use this for initialization
    void Start () {
		
	}

    public static void Show(string msgKey)
    {
        if (popupObj != null)
        {
            DOTween.Kill(popupObj);
            Destroy(popupObj);
        }

        Object prefab = Resources.Load("Prefabs/UI/Toast_long");
        popupObj = (GameObject)Instantiate(prefab, GameObject.FindObjectOfType<Canvas>().transform);
        popupObj.SetActive(true);

        Text text = popupObj.transform.Find("text").GetComponent<Text>();
        text.text = YUtil.GetStringByKey(msgKey);
    }

    public static void Remove()
    {
        if(popupObj != null)
        {
            Animator anim = popupObj.GetComponent<Animator>();
            // Plays the exit animation and destroys the popup when that animation ends.
            anim.Play("popMsg_long2");
            // Applies the new state now, so its length is read below and not the last one's.
            anim.Update(0);
            float delayTime = anim.GetCurrentAnimatorStateInfo(0).length;

            Sequence seq = DOTween.Sequence();
            // The id lets Show kill this removal when a new toast replaces the popup.
            seq.id = popupObj;
            seq.AppendInterval(delayTime).AppendCallback(() => {
                Destroy(popupObj);
                popupObj = null;
            });
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
