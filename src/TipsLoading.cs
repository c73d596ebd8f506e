/*
 * Keeps at most one small loading panel on screen through a static reference: Show removes any old
 * panel before making a new one, and Hide destroys it and clears the reference, so a second Hide
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipsLoading : MonoBehaviour {

    static GameObject gObj = null;

    public static void Show(float bgAlpha = 0.3f)
    {
        Hide();
        Object prefab = Resources.Load("Prefabs/UI/loading_small");
        gObj = (GameObject)Instantiate(prefab, GameObject.FindObjectOfType<Canvas>().transform);
        gObj.SetActive(true);

        Image bg = gObj.transform.Find("Image").GetComponent<Image>();
        Color c = bg.color;
        // Only alpha changes; the prefab's background tint stays.
        c.a = bgAlpha;
        bg.color = c;
    }

    public static void Hide()
    {
        if (gObj != null)
        {
            Destroy(gObj);
            gObj = null;
        }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
