/*
 * Runs the opening guide: Show puts the start panel under the first Canvas found, Start hides the
 * hero and the panel's parts and plays a timed sequence of text, hero fade-in, hero move and
 * camera logo, and the public ShowGuide and HideControl methods reveal or hide the control hints
 * step by step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartUI : MonoBehaviour
{
    Text text;
    Transform img;
    Transform btnMap;
    Transform control1;
    Transform control2;
    Hero hero;

    List<string> msgTexts = new List<string>();

    /// <summary>
    /// Holds the last panel made by Show; a second Show overwrites it and leaves the earlier panel
    /// in place.
    /// </summary>
    static GameObject gObj = null;

    GuideStep guideStep;

    public static void Show()
    {
        Object prefab = Resources.Load("Prefabs/UI/start");
        gObj = (GameObject)Instantiate(prefab, GameObject.FindObjectOfType<Canvas>().transform);
        gObj.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        hero = GameObject.FindObjectOfType<Hero>();
        hero.SetAlphaZero();

        text = this.transform.Find("Text").GetComponent<Text>();
        text.gameObject.SetActive(false);

        img = this.transform.Find("Image");
        img.gameObject.SetActive(false);

        btnMap = this.transform.Find("Button_map");
        btnMap.gameObject.SetActive(false);

        control1 = this.transform.Find("control1");
        control1.gameObject.SetActive(false);
        control2 = this.transform.Find("control2");
        control2.gameObject.SetActive(false);

        msgTexts.Add(YUtil.GetStringByKey("GameStart.Hero"));
        msgTexts.Add(YUtil.GetStringByKey("GameStart.Move"));
        msgTexts.Add(YUtil.GetStringByKey("GameStart.Jump1"));
        msgTexts.Add(YUtil.GetStringByKey("GameStart.Jump2"));

        Sequence seq = DOTween.Sequence();
        // Tagging the sequence with this object lets OnDestroy kill it, so pending steps do not
        // run after the panel is gone.
        seq.id = this.gameObject;

        // Intervals add up: text at 0.5 s, hero fade-in at 3.5 s, text hidden at 7.5 s, hero move
        // at 8.5 s and the camera logo at 9.5 s.
        seq.AppendInterval(0.5f).AppendCallback(() => { ShowText(0); }); // 出现第一句话
        seq.AppendInterval(3).AppendCallback(() => { hero.FadeIn(2); guideStep = GuideStep.Start; }); // 人物开始显现
        seq.AppendInterval(4).AppendCallback(() => { HideText(); }); // 让第1句话消失
        seq.AppendInterval(1).AppendCallback(() => {
            guideStep = GuideStep.Move;
            StartRoom room = GameObject.FindObjectOfType<StartRoom>();
            // Moves the hero by the start room's torch offset; the room must be in the scene by
            // this point.
            hero.ControlMove(room.torchPosDelta, 0f);
        });
        seq.AppendInterval(1).AppendCallback(() => { GameObject.FindObjectOfType<CameraFollow>().StartLogoShow(); });
    }

    public void ShowGuideMove()
    {
        ToastLong.Show("GameStart.Move");
        control1.gameObject.SetActive(true);
        Animator ani1 = control1.GetComponent<Animator>();
        DebugBtn btn = GameObject.FindObjectOfType<DebugBtn>();
        // Turns on the control buttons and lets the hero respond to input from this step on.
        btn.SetCtrlBtnActive(true);
        YUtil.isHeroCanResponse = true;
    }

    public void ShowGuideAfterPoint1()
    {
        ToastLong.Show("GameStart.Jump1");
        control1.gameObject.SetActive(true);
        Animator ani1 = control1.GetComponent<Animator>();
        control2.gameObject.SetActive(true);
        Animator ani2 = control2.GetComponent<Animator>();
        ani2.Play("btn_start_jump");
    }

    public void HideControl()
    {
        control1.gameObject.SetActive(false);
        control2.gameObject.SetActive(false);
    }

    public void ShowGuideAfterPoint2()
    {
        ToastLong.Show("GameStart.Jump2");
        control1.gameObject.SetActive(true);
        Animator ani1 = control1.GetComponent<Animator>();
        ani1.Play("btn_start");
        control2.gameObject.SetActive(true);
        Animator ani2 = control2.GetComponent<Animator>();
        ani2.Play("btn_start_jump");
    }

    public void ShowGuideMap(bool isShow)
    {
        btnMap.gameObject.SetActive(isShow);
    }

    void ShowText(int i)
    {
        // An out-of-range index keeps the previous text but still shows it.
        if(i >=0 && i < msgTexts.Count)
        {
            text.text = msgTexts[i];
        }
        text.gameObject.SetActive(true);

        // Each call adds a fresh copy of the hidden template image, removed 8 s later, so the
        // template itself stays reusable.
        Transform imgItem = Object.Instantiate(img, img.parent);
        imgItem.gameObject.SetActive(true);
        Object.Destroy(imgItem.gameObject, 8f);
    }

    void HideText()
    {
        text.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }
}
