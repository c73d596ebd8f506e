/*
 * Drives a door that opens once all Total_Crystal_Num crystals are collected. While the door is
 * closed, it shows one child crystal sprite at half alpha for each crystal the player holds. When
 * the count is complete and the hero stands at or left of the ctrlPoint child, the door takes
 * control from the hero for six seconds and plays its opening animation with its particles. It
 * then records its GameObject name in the bound room info, so that Start reopens it directly next
 * time. Its state only moves from Closed to Opened.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

/**
        结晶门。主要功能：获得6个结晶块，开启石门，属于通用房间事件类。
        state: Closed, Opened;
            Closed(灭掉粒子)
         */
public class StoneDoor : AutoDevice
{
    private StoneDoorState state;
    private Hero hero;
    private Transform ctrlPoint;

    public override void Start()
    {
        base.Start();
        // 初始休眠状态
        Idle();

        ctrlPoint = transform.Find("ctrlPoint");
        Debug.Log("Position x:" + ctrlPoint.position.x);
        hero = FindObjectOfType<Hero>();
        bool hasOpened = bindRoomInfo.openedDoorList.Contains(gameObject.name);
        if (hasOpened ){
            OpenDoor();
        }
    }

    private void SetParticleActive(bool active){
        // Children are found by Unity's duplicate naming: index 0 is "hero_fire" and index 2 is
        // "hero_fire (2)". Missing children are skipped.
        for (int i=0; i < Total_Crystal_Num; i++) {
            var name = string.Format("hero_fire ({0})", i);
            if(i == 0){
                name = "hero_fire";
            }
            var tran = transform.Find(name);
            if(tran != null) {
                tran.gameObject.SetActive(active);
            }
        }
    }

    //根据人物管理器中数据设置可视Item
    private void SetCrystalsActive(){
        // 隐藏所有显示,一个一个精灵调用setactive隐藏
        for (int i=0; i < Total_Crystal_Num; i++) {
            SetItemState(i, false);
        }

        int crystalsNum = UserInfo.getIns().GetCrystalNum();
        // With more crystals than Total_Crystal_Num, every crystal stays hidden.
        if(crystalsNum <= Total_Crystal_Num){
            for (int i=0; i < crystalsNum; i++) {
                SetItemState(i, true);
                // The door Animator is switched off whenever at least one crystal is shown;
                // OpenDoor switches it back on.
                var an = transform.GetComponent<Animator>();
                an.enabled = false;
                Blink(i);
            }
        }
    }

            private void SetItemState(int i, bool active) {
                var name = string.Format("Props.Crystal ({0})", i);
                if(i == 0){
                    name = "Props.Crystal";
                }
                var tran = transform.Find(name);
                if(tran != null) {
                    tran.gameObject.SetActive(active);
                } 
            }

            // 闪烁
            private void Blink(int i) {
                var name = string.Format("Props.Crystal ({0})", i);
                if(i == 0){
                    name = "Props.Crystal";
                }
                var tran = transform.Find(name);
                if(tran != null) {
                    var group = tran.GetComponent<SpriteRenderer>();
                    // A duration of 0 applies half alpha at once instead of animating it.
                    group.DOFade(0.5f, 0f);
                }
            }

    /**
             * 初始休眠状态
             * */
    private void Idle()
    {
        // 状态初始化
        state = StoneDoorState.Closed;
        // 休眠粒子特效
        SetParticleActive(false);
        // 隐藏Props
        SetCrystalsActive();
    }

    /**
             * 触发开启动画
             */
    private void OpenDoor()
    {
        // 因为启动动画,  所以设置Opened
        state = StoneDoorState.Opened;
        // 激活粒子
        SetParticleActive(true);
        // 显示所有结晶
        for (int i=0; i<Total_Crystal_Num; i++) {
            SetItemState(i, true);
        }
        // 设置开启门动画
        var animator = transform.GetComponent<Animator>();
        animator.enabled = true;
        animator.Play("door_open");
    }

    public override void Update()
    {
        base.Update();
        // Only the door in the room the player is currently in reacts.
        if(UserInfo.getIns().GetCurrentRoomId()!=bindRoomInfo.roomId){
            return;
        }

        // Opening sets state to Opened, so this block runs at most once per door.
        if (state == StoneDoorState.Closed
                && UserInfo.getIns().GetCrystalNum() == Total_Crystal_Num)
        {
            if (hero.transform.position.x <= ctrlPoint.position.x)
            {
                hero.OutControl();
                OpenDoor();

                // Control returns after six seconds. This sequence carries the door's id, so
                // DOTween.Kill in DoInActive or OnDestroy also drops it if it has not fired yet.
                Sequence seq = DOTween.Sequence();
                seq.id = gameObject;
                seq.AppendInterval(6).AppendCallback(() =>
                        {
                        hero.InControl();
                        }
                        );
                // Recording the name and saving the room info is what lets Start open the door at
                // once on a later load.
                bindRoomInfo.openedDoorList.Add(gameObject.name);
                UserInfo.getIns().UpdateRoomInfo(bindRoomInfo);
                AudioCtrl.Ins.PlayEffect(AudioVar.Ins.itemStoneDoor, AudioVar.Ins.itemStoneDoorVol);
            }
        }
    }
    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    public override void DoActive()
    {
        base.DoActive();
        // An opened door keeps all crystals shown, so only a closed door refreshes them from the
        // current count.
        if (state == StoneDoorState.Closed)
        {
            SetCrystalsActive();
        }
    }
    public override void DoInActive()
    {
        base.DoInActive();
        // 去除DoTween动画；去掉Id相关的所有Tweener和Sequence动画
        DOTween.Kill(gameObject, false);
    }

    void OnDestroy()
    {
        // 去除DoTween动画；去掉Id相关的所有Tweener和Sequence动画
        DOTween.Kill(gameObject, false);
    }

    // 共计6个待收集
    public static int Total_Crystal_Num = 6;
}
