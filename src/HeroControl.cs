/*
 * Turns two on-screen touch buttons and the keyboard into movement and jump commands for the
 * single Hero in the scene. Touch events reach the handlers registered in InitBtn. These share the
 * isMoveDown, isLeftEnter and isRightEnter flags, so a finger can slide from one button onto the
 * other and keep moving. Keyboard keys are polled in Update. Both paths end in LeftBtnDown/Up,
 * RightBtnDown/Up and the jump methods, which check YUtil.isHeroCanResponse before driving the
 * hero. Delayed checks run as DOTween sequences tagged with this GameObject, so OnDestroy can kill
 * them.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;

public class HeroControl : MonoBehaviour
{
    Hero hero;
    /// <summary>
    /// These flags record which direction is held; each release handler reads the other flag to
    /// fall back to that direction instead of stopping.
    /// </summary>
    bool isLeftDown;
    bool isRightDown;
    //手指是否按住屏幕
    bool isMoveDown;
    //是否进入左右方向键范围
    bool isLeftEnter;
    bool isRightEnter;
    Transform LeftBtn;
    Transform RightBtn;

    void Start()
    {
        // A Hero and children named "LeftBtn" and "RightBtn" must exist here, because InitBtn and
        // every handler use them directly.
        hero = FindObjectOfType<Hero>();
        LeftBtn = transform.Find("LeftBtn");
        RightBtn = transform.Find("RightBtn");
        InitBtn();
    }

    void InitBtn()
    {
        // Pressing down moves the hero only if the pointer is already over this button; otherwise
        // the enter handler starts the move when a held finger slides in.
        EventTriggerListener.Get(LeftBtn.gameObject).onDown = (GameObject go) => {
            isMoveDown = true;
            if (isLeftEnter) {
                LeftBtnDown();
                SetBtnPressed(go);
            }
        };
        // Lifting stops the hero and resets both buttons, since the finger may have slid onto the
        // other button before it was lifted.
        EventTriggerListener.Get(LeftBtn.gameObject).onUp = (GameObject go) => {
            isMoveDown = false;
            hero.Move(MoveDirection.None);
            SetBtnNormal(LeftBtn.gameObject);
            SetBtnNormal(RightBtn.gameObject);
        };
        EventTriggerListener.Get(LeftBtn.gameObject).onEnter = (GameObject go) => {
            isLeftEnter = true;
            if (isMoveDown) {
                LeftBtnDown();
                SetBtnPressed(go);
            }
        };
        // Leaving a button does not stop the hero at once; CheckIsNoMove waits so that an enter on
        // the other button can arrive first.
        EventTriggerListener.Get(LeftBtn.gameObject).onExit = (GameObject go) => {
            isLeftEnter = false;
            SetBtnNormal(go);
            CheckIsNoMove();
        };


        EventTriggerListener.Get(RightBtn.gameObject).onDown = (GameObject go) => {
            isMoveDown = true;
            if (isRightEnter) {
                RightBtnDown();
                SetBtnPressed(go);
            }
        };
        EventTriggerListener.Get(RightBtn.gameObject).onUp = (GameObject go) => {
            isMoveDown = false;
            hero.Move(MoveDirection.None);
            SetBtnNormal(LeftBtn.gameObject);
            SetBtnNormal(RightBtn.gameObject);
        };
        EventTriggerListener.Get(RightBtn.gameObject).onEnter = (GameObject go) => {
            isRightEnter = true;
            if (isMoveDown) {
                RightBtnDown();
                SetBtnPressed(go);
            }
        };
        EventTriggerListener.Get(RightBtn.gameObject).onExit = (GameObject go) => {
            isRightEnter = false;
            SetBtnNormal(go);
            CheckIsNoMove();
        };
    }
    //检查是否不动
    void CheckIsNoMove()
    {
        // Example: sliding from left to right fires the left exit and then the right enter. If the
        // right enter lands within the 0.1 s interval, isRightEnter is true when the callback runs
        // and the hero keeps moving right.
        Sequence s = DOTween.Sequence();
        s.SetId(gameObject);
        s.AppendInterval(0.1f).AppendCallback(() => {
            if (!isLeftEnter && !isRightEnter) {
                hero.Move(MoveDirection.None);
            }
        });

    }

    //更换成按住状态图片
    void SetBtnPressed(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        Image img = go.GetComponent<Image>();
        img.sprite = button.spriteState.pressedSprite;
    }

    //更换成普通状态图片
    void SetBtnNormal(GameObject go)
    {
        // Clearing the held flag keeps LeftBtnUp and RightBtnUp from falling back to a direction
        // whose button is shown as released.
        if (go == LeftBtn.gameObject) {
            isLeftDown = false;
        } else if (go == RightBtn.gameObject) {
            isRightDown = false;
        }

        Button button = go.GetComponent<Button>();
        Image img = go.GetComponent<Image>();
        img.sprite = button.spriteState.highlightedSprite;
    }

    public void ResetBtnState()
    {
        // Dropping the finger-down state means a later enter will not start movement until a new
        // press.
        isMoveDown = false;
        SetBtnNormal(LeftBtn.gameObject);
        SetBtnNormal(RightBtn.gameObject);
    }

    void Update()
    {
        //按下向左键
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A)) {
            LeftBtnDown();
        }

        //抬起向左键
        if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A)) {
            LeftBtnUp();
        }

        //按下向右键
        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D)) {
            RightBtnDown();
        }

        //抬起向右键
        if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D)) {
            RightBtnUp();
        }

        // The shared YUtil.isJumpKeyDown flag makes Up or W send one JumpBtnDown per press and one
        // JumpBtnUp per release.
        if (!YUtil.isJumpKeyDown) {
            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) {
                YUtil.isJumpKeyDown = true;
                JumpBtnDown();
            }
        }

        if (YUtil.isJumpKeyDown) {
            //抬起向上键
            if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.W)) {
                YUtil.isJumpKeyDown = false;
                JumpBtnUp();
            }
        }
    }

    public void LeftBtnDown()
    {
        // When the hero cannot respond, isLeftDown stays false, so a later right release will not
        // fall back to the left.
        if (!YUtil.isHeroCanResponse) return;

        isLeftDown = true;
        hero.Move(MoveDirection.Left);
        YUtil.isLeftClicked = true;
    }

    public void LeftBtnUp()
    {
        // The flag is cleared before the response check, so a release during a blocked period
        // still counts. Example: hold D, then A, then release A: isRightDown is true, so the hero
        // turns back to the right.
        isLeftDown = false;
        if (!YUtil.isHeroCanResponse) return;

        if (isRightDown) {
            hero.Move(MoveDirection.Right);
        } else {
            hero.Move(MoveDirection.None);
        }
    }

    public void RightBtnDown()
    {
        if (!YUtil.isHeroCanResponse) return;

        isRightDown = true;
        hero.Move(MoveDirection.Right);
        YUtil.isRightClicked = true;
    }

    public void RightBtnUp()
    {
        isRightDown = false;
        if (!YUtil.isHeroCanResponse) return;

        if (isLeftDown) {
            hero.Move(MoveDirection.Left);
        } else {
            hero.Move(MoveDirection.None);
        }
    }

    public void JumpBtnDown()
    {
        if (!YUtil.isHeroCanResponse) return;

        hero.Jump(true);
        YUtil.isJumpClicked = true;
    }

    public void JumpBtnUp()
    {
        // The release is not gated by isHeroCanResponse, so a jump begun earlier still gets its
        // matching release.
        hero.Jump(false);
    }

    void OnDestroy()
    {
        DOTween.Kill(gameObject);
    }
}
