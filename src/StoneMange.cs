/*
 * Spawns copies of a hidden stone child. After delayTime it clones the child at the child's
 * position every repeatRate seconds, activates the clone and parents it here. This continues until
 * deactivation kills the id-tagged sequences. When isInLinkRoomActive is set, Update and
 * LateUpdate call CheckInActive and CheckActive with that flag in place of the base Update and
 * LateUpdate.
 */
using UnityEngine;
using DG.Tweening;

public class StoneMange : AutoDevice
{
    [Header("首次运动，延迟时间")]
    public float delayTime;

    //  管理插入stone
    private Transform stone;
    [Header("重复时间")]
    public float repeatRate = 5;

    [Header("处在相连房间是否激活")]
    public bool isInLinkRoomActive = true;

    public override void Start()
    {
        base.Start();
        stone = transform.Find("stone");
        // The child stays inactive and weightless as a template. Clones copy both settings, so
        // each clone stays invisible until it is activated.
        stone.GetComponent<Rigidbody2D>().gravityScale = 0;
        stone.gameObject.SetActive(false);
    }

    public override void Update()
    {
        if(isInLinkRoomActive) {
            CheckInActive(isInLinkRoomActive);
        } else {
            base.Update();
        }
    }

    public override void LateUpdate()
    {
        if(isInLinkRoomActive) {
            CheckActive(isInLinkRoomActive);
        } else {
            base.LateUpdate();
        }
    }

    public override void DoActive()
    {
        base.DoActive();
        Sequence seq = DOTween.Sequence();
        seq.id = gameObject;
        seq.AppendInterval(delayTime).OnComplete(() =>
                {
                Sequence s = DOTween.Sequence();
                s.id = gameObject;
                // The callback comes before the interval, so with delay 2 and repeat 5, stones
                // appear at 2, 7 and 12 seconds.
                s.AppendCallback(createStone).AppendInterval(repeatRate);
                s.SetLoops(-1);
                }
            );
    }
    public override void DoInActive()
    {
        base.DoInActive();
        // 去除DoTween动画；去掉Id相关的所有Tweener和Sequence动画
        DOTween.Kill(gameObject, false);
    }

    private void createStone()
    {
        Transform t = Object.Instantiate(stone, stone.position, stone.rotation);
        t.gameObject.SetActive(true);
        t.parent = transform;
    }
    void OnDestroy()
    {
        // 去除DoTween动画；去掉Id相关的所有Tweener和Sequence动画
        DOTween.Kill(gameObject, false);
    }
}
