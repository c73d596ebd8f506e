/*
 * Runs the first-room tutorial as a step machine in guideStep. While StartRoom is in its GameGuide
 * state and the player is in this object's room, Update waits for the hero to pass the marker
 * points in order (point0, point1, point1_1, point2, point2_1, point3), showing and hiding StartUI
 * prompts. At point3 it takes over input and walks the hero to the torch. HeroGetTorch then arms
 * the map step, and a map click during GamePlay ends the guide and restores input.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StartGuide : MonoBehaviour {
    private StartRoom startRoom;
    private bool isHeroCtrl = false;
    private RoomInfo parentRoomInfo;
    private Hero hero;
    private Transform point1;
    private Transform point2;
    private Transform point3;
    private Transform point0;
    private Transform point1_1, point2_1;
    /// <summary>
    /// Current tutorial step; steps only move forward, so each prompt is shown once.
    /// </summary>
    private GuideStep guideStep;
    private StartUI startUI;

    // Use this for initialization
    void Start() {
        startRoom = FindObjectOfType<StartRoom>();
        // The room this guide belongs to; both branches of Update act only while it is the current
        // room.
        parentRoomInfo = gameObject.GetComponentInParent<Room>().m_info;
        hero = FindObjectOfType<Hero>();
        point0 = transform.Find("point0");
        point1 = transform.Find("point1");
        point1_1 = transform.Find("point1_1");
        point2 = transform.Find("point2");
        point2_1 = transform.Find("point2_1");
        point3 = transform.Find("point3");
        guideStep = GuideStep.None;
        startUI = FindObjectOfType<StartUI>();
    }

    // Update is called once per frame
    void Update() {
        if (startUI == null) {
            // Looked up again while missing, so a StartUI shown after Start is still found.
            startUI = FindObjectOfType<StartUI>();
        }
        if (startRoom != null &&
            startRoom.state == StartRoomState.GameGuide &&
            parentRoomInfo.roomId == UserInfo.getIns().GetCurrentRoomId()) {
            if (guideStep == GuideStep.None) {
                // The step changes to MoveCtrl at once, so only one delayed move prompt is queued
                // even though Update runs every frame.
                Sequence sequence = DOTween.Sequence();
                sequence.id = this.gameObject;
                sequence.AppendInterval(1.0f)
                .AppendCallback(() => {
                    startUI.ShowGuideMove();
                });
                guideStep = GuideStep.MoveCtrl;
            } else if (guideStep == GuideStep.MoveCtrl) {
                // Each check compares only x, so the hero has to move right past each marker in
                // turn.
                if (hero.transform.position.x >= point0.position.x) {
                    ToastLong.Remove();
                    startUI.HideControl();
                    guideStep = GuideStep.MoveOver;
                }
            } else if (guideStep == GuideStep.MoveOver) {
                if (hero.transform.position.x >= point1.position.x) {
                    startUI.ShowGuideAfterPoint1();
                    guideStep = GuideStep.Jump1;
                }
            } else if (guideStep == GuideStep.Jump1) {
                if (hero.transform.position.x >= point1_1.position.x) {
                    ToastLong.Remove();
                    startUI.HideControl();
                    guideStep = GuideStep.Jump1Over;
                }
            } else if (guideStep == GuideStep.Jump1Over) {
                if (hero.transform.position.x >= point2.position.x) {
                    startUI.ShowGuideAfterPoint2();
                    guideStep = GuideStep.Jump2;
                }
            } else if (guideStep == GuideStep.Jump2) {
                if (hero.transform.position.x >= point2_1.position.x) {
                    ToastLong.Remove();
                    startUI.HideControl();
                    guideStep = GuideStep.Jump2Over;
                }
            } else if (guideStep == GuideStep.Jump2Over) {
                if (isHeroCtrl) {
                    return;
                }
                if (hero.transform.position.x >= point3.position.x) {
                    guideStep = GuideStep.Torch;
                    isHeroCtrl = true;
                    hero.Idle();
                    Transform torch = transform.Find("torch");
                    BoxCollider2D torchCollider = torch.GetComponent<BoxCollider2D>();
                    // Walks from point3 to 0.15 past the torch collider's left edge. For example,
                    // torch x 10, width 1 and point3 at 8 give 10 - 0.5 - 8 + 0.15 = 1.65, started
                    // after 0.5 s.
                    ControlHero(torch.transform.position.x - torchCollider.size.x / 2 - point3.position.x + 0.15f, 0.5f);
                    Debug.Log("torch X:" + torch.transform.position.x + ", point3X:" + point3.position.x);
                    YUtil.isHeroCanResponse = false;
                    DebugBtn debugBtn = FindObjectOfType<DebugBtn>();
                    debugBtn.SetCtrlBtnActive(false);
                }
            }
        }
        // 点击地图
        if (guideStep == GuideStep.MapCtrl && startRoom != null
        && startRoom.state == StartRoomState.GamePlay
        && parentRoomInfo.roomId == UserInfo.getIns().GetCurrentRoomId() && YUtil.isMapClicked) {
            // Moving to GuideEnd first keeps this block from running again on later frames.
            guideStep = GuideStep.GuideEnd;
            startUI.ShowGuideMap(false);
            ToastLong.Remove();
            Sequence sequence = DOTween.Sequence();
            sequence.id = this.gameObject;
            // After 2 s it plays the room music, shows the closing toast and re-enables hero input
            // and the control buttons; the toast is removed 3 s later.
            sequence.AppendInterval(2).AppendCallback(() => {
                AudioCtrl.Ins.PlayRoomBg(AudioVar.Ins.roomBg1, AudioVar.Ins.roomBg1Vol);
                ToastLong.Show("GameStart.GuideOver");
                YUtil.isHeroCanResponse = true;
                DebugBtn debugBtn = FindObjectOfType<DebugBtn>();
                debugBtn.SetCtrlBtnActive(true);
            }).AppendInterval(3).AppendCallback(() => {
                ToastLong.Remove();
            });
        }
    }

    public void HeroGetTorch() {
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(3.5f).AppendCallback(() => {
            ToastLong.Show("GameStart.MapGuide");
            startUI.ShowGuideMap(true);
            guideStep = GuideStep.MapCtrl;
            // Clears the map click flag, so only a click made after this prompt ends the guide.
            YUtil.isMapClicked = false;
        });
    }

    /// <summary>
    /// Releases all held control buttons, blocks hero input and, after delay seconds, walks the
    /// hero by delta world units along x.
    /// </summary>
    public void ControlHero(float delta, float delay = 0) {
        HeroControl heroControl = FindObjectOfType<HeroControl>();
        if (heroControl != null) {
            heroControl.ResetBtnState();
            heroControl.LeftBtnUp();
            heroControl.RightBtnUp();
            heroControl.JumpBtnUp();
        }
        YUtil.isHeroCanResponse = false;
        hero.Idle();
        Sequence sequence = DOTween.Sequence();
        sequence.id = this.gameObject;
        sequence.AppendInterval(delay).AppendCallback(() => {
            hero.Walk();
            int absFace = hero.getFaceDirection();
            // Flips the hero when its face direction is -1, before the move starts.
            if (absFace == -1) {
                hero.Flip();
            }
            float speed = 1.8f;
            Vector2 targetPos = new Vector2(hero.transform.position.x + delta, hero.transform.position.y);
            // The duration is delta divided by a speed of 1.8; for example, delta 1.65 takes about
            // 0.92 s.
            hero.DoMovePosition(targetPos, delta / speed);
        });
    }

    private void OnDestroy() {
        DOTween.Kill(this.gameObject);
    }
}
