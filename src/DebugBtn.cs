/*
 * Builds the in-game debug overlay and the on-screen movement controls under the UICanvas node of
 * CanvasNode. Start finds the Hero, turns the control panel on and records the LeftBtn image
 * alpha. When YUtil.isDebugON is true it also shows the debug panel and runs initDebugBtn.
 * initDebugBtn wires each debug button through initBtn to a callback that toggles panels, changes
 * camera zoom, switches hero cheats, steps move speed or clears saved data. The camera size
 * captured there is read each frame by ShowLog_OnText through getCameraNormalSize.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugBtn : MonoBehaviour
{
    /// <summary>
    /// UICanvas transform; every path given to initBtn is resolved relative to it, so it must be
    /// set in Start before any button is wired.
    /// </summary>
    private Transform parent = null;

    private GameObject logText = null;
    private GameObject controlBtnPanel = null;
    private GameObject otherBtnPanel = null;
    private GameObject hideOtherBtn = null;

    /// <summary>
    /// Alpha of the LeftBtn image as authored, used as the "visible" value by the joystick
    /// show/hide toggle.
    /// </summary>
    private float controlBtnAlpha; //摇杆透明度


    //Camera
    private Camera m_camera;
    /// <summary>
    /// Captured only inside initDebugBtn, so it stays 0 when debug mode is off and
    /// getCameraNormalSize then returns 0.
    /// </summary>
    private float cameraNormalSize;

    //Hero
    private Hero hero;
    /// <summary>
    /// Baselines read once at init, so each moveBtn press adds 10% of the original speed instead of
    /// compounding.
    /// </summary>
    private float oldMoveSpeed;
    private float oldControlTime;

    void Start()
    {
        hero = FindObjectOfType<Hero>();
        //初始化摇杆
        GameObject CanvasNode = GameObject.Find("CanvasNode");
        parent = CanvasNode.transform.Find("UICanvas");
        // Forces the canvas active so its children can be shown even if the scene saved it
        // inactive.
        parent.gameObject.SetActive(true);//删了nodeCanvas会导致debug无法显示
        controlBtnPanel = parent.Find("controlBtnPanel").gameObject;
        controlBtnPanel.SetActive(true);//删了nodeCanvas会导致False无法开启控制UI
        Transform leftBtnTrans = controlBtnPanel.transform.Find("LeftBtn");
        Image leftBtnImg = leftBtnTrans.GetComponent<Image>();
        // Read before any toggle has run, so this holds the scene's own alpha rather than 0.
        controlBtnAlpha = leftBtnImg.color.a;
        //Debug按钮
        Transform debugPanel = parent.Find("debug");
        // The panel follows the flag, and its buttons are only wired when the flag is on.
        debugPanel.gameObject.SetActive(YUtil.isDebugON);
        if (YUtil.isDebugON)
        {
            initDebugBtn();
        }
    }

    /// <summary>
    /// Shows or hides the whole panel, separately from the alpha toggle, which only fades the
    /// buttons.
    /// </summary>
    public void SetCtrlBtnActive(bool isActive)
    {
        controlBtnPanel.SetActive(isActive);
    }


    //Debug按钮
    private void initDebugBtn()
    {
        GameObject debugBtnPanel = parent.Find("debug/debugBtnPanel").gameObject;
        debugBtnPanel.SetActive(true);//删了nodeCanvas会导致False无法开启DebugUI
        otherBtnPanel = parent.Find("debug/debugBtnPanel/otherBtnPanel").gameObject;

        //折叠按钮
        hideOtherBtn = initBtn("debug/debugBtnPanel/hideOtherBtn", () =>
        {
            // Reads activeInHierarchy after the flip, so the fold button is fully opaque while the
            // panel is open and transparent while it is folded.
            otherBtnPanel.SetActive(!otherBtnPanel.activeInHierarchy);
            YUtil.setButtonAlpha(hideOtherBtn, otherBtnPanel.activeInHierarchy ? 1f : 0f);
        });

        //是否显示Log页面
        logText = parent.Find("debug/logText").gameObject;
        logText.SetActive(!YUtil.isEditorRuntime()); 
		logText.SetActive(false);
        string defaultPath = "debug/debugBtnPanel/otherBtnPanel/";

        initBtn(defaultPath + "showLogBtn", () =>
        {
            logText.SetActive(!logText.activeInHierarchy);
        });

        //显示摇杆
        initBtn(defaultPath + "showControlBtn", () =>
        {
            Transform leftBtnTrans = controlBtnPanel.transform.Find("LeftBtn");
            Transform rightBtnTrans = controlBtnPanel.transform.Find("RightBtn");
            Transform jumpBtnTrans = controlBtnPanel.transform.Find("JumpBtn");
            Image leftBtnImg = leftBtnTrans.GetComponent<Image>();
            // Example with an authored alpha of 0.5: the first click sees 0.5, sets image alpha 0
            // and button alpha 0; the next sees 0 and restores 0.5 and 1. Exact float equality
            // holds because the same stored value is written back.
            float newA = leftBtnImg.color.a == controlBtnAlpha ? 0 : controlBtnAlpha;
            float btnA = newA == controlBtnAlpha ? 1 : 0;
            YUtil.setButtonAlpha(leftBtnTrans, newA, btnA);
            YUtil.setButtonAlpha(rightBtnTrans, newA, btnA);
            YUtil.setButtonAlpha(jumpBtnTrans, newA, btnA);
        });


        //摄像机缩放
        m_camera = FindObjectOfType<CameraFollow>().GetComponent<Camera>();
        cameraNormalSize = m_camera.orthographicSize;

        //缩放视野
        initBtn(defaultPath + "scaleDecreaselBtn", () =>
        {
            // A larger orthographic size shows more of the world (5 becomes 6), which zooms out.
            m_camera.orthographicSize+=1;
        });
        initBtn(defaultPath + "scaleIncreaselBtn", () =>
        {
            // Only subtracts while the size is above 1, so 2 stops at 1, though 1.5 would still
            // drop to 0.5.
            if (m_camera.orthographicSize > 1)
            {
                m_camera.orthographicSize-=1;
            }
        });
        initBtn(defaultPath + "scaleTo1", () =>
        {
            m_camera.orthographicSize = cameraNormalSize;
        });


        //hero 无敌
        initBtn(defaultPath + "invincibleBtn", (GameObject btn) =>
        {
            // Passes true when the hero is not currently invincible and false when it is, so each
            // click toggles the state.
            Game.GetGame().getHero().changeBuffState(!(Game.GetGame().getHero().getBuffState() == BuffState.Invincible));
            //改变显示状态文字
            Text text = btn.transform.Find("Text").GetComponent<Text>();
            text.text = string.Format("无敌状态\n{0}", (Game.GetGame().getHero().getBuffState() == BuffState.Invincible));
        });
        initBtn(defaultPath + "jumpNoLimit", (GameObject btn) =>
        {
            var isActive = Game.GetGame().getHero().isJumpNolimit;
            Game.GetGame().getHero().isJumpNolimit = !isActive;
            //改变显示状态文字
            Text text = btn.transform.Find("Text").GetComponent<Text>();
            text.text = string.Format("无限跳\n{0}", Game.GetGame().getHero().isJumpNolimit);
        });
        //增加人物移速
        oldMoveSpeed = hero.moveSpeed;
        oldControlTime = hero.controlTime;
        initBtn(defaultPath + "moveBtn", (GameObject btn) =>
        {
            hero.moveSpeed = hero.moveSpeed + oldMoveSpeed * 0.1f;
            hero.controlTime = oldControlTime / (hero.moveSpeed / oldMoveSpeed);//速度变快，减小操纵时间
            // Trace: presses give 110%, 120%, 130%, 140% and 150%. The sixth would give 160%,
            // which exceeds 150.33%, so speed and control time snap back to base. The small margin
            // tolerates float error at 150%.
            if(hero.moveSpeed > oldMoveSpeed * 1.503333f)
            {
                hero.moveSpeed = oldMoveSpeed;
                hero.controlTime = oldControlTime;
            }
            // Called after both values are final, including after a reset.
            hero.calcJumpVariable();
            //改变显示文字
            Text text = btn.transform.Find("Text").GetComponent<Text>();
            // Example: a ratio of 1.3 shows "+30%", and a reset shows "+0%".
            text.text = string.Format("人物速度\n+{0:N0}%", (hero.moveSpeed / oldMoveSpeed - 1) * 100);
        });

        
        //清除房间本地数据
        initBtn(defaultPath + "deleteRoomInfoBtn", () =>
        {
            // Reloading GameScene right after deleting the data makes the scene rebuild from the
            // cleared state.
            UserInfo.getIns().DeletData();
            SceneManager.LoadScene("GameScene");

        });


    }

    public float getCameraNormalSize()
    {
        return cameraNormalSize;
    }

    //Debug按钮初始化函数，Button
    private GameObject initBtn(string name, UnityEngine.Events.UnityAction onClickCallback)
    {
        // Returns the button's GameObject, or null when the path is not found, in which case no
        // listener is added. A found object is assumed to carry a Button.
        Transform trans = parent.Find(name);
        if (trans != null)
        {
            GameObject btnObj = trans.gameObject;
            Button btn = btnObj.GetComponent<Button>();
            btn.onClick.AddListener(onClickCallback);
            return btnObj;
        }

        return null;
    }

    //Debug按钮初始化函数，带Btn参数的Button
    private GameObject initBtn(string name, UnityEngine.Events.UnityAction<GameObject> onClickCallback)
    {
        Transform trans = parent.Find(name);
        if (trans != null)
        {
            GameObject btnObj = trans.gameObject;
            Button btn = btnObj.GetComponent<Button>();
            // Wraps the callback in a closure capturing btnObj so the handler can rewrite its own
            // label text.
            btn.onClick.AddListener(() =>
            {
                onClickCallback(btnObj);
            });
            return btnObj;
        }

        return null;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
