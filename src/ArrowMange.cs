/*
 * Spawns arrows on a timer while its room is active. DoActive waits delayTime, then loops forever,
 * calling createArrow every repeatRate seconds. DoInActive kills both sequences through their
 * shared game-object id. Each arrow is a clone of the hidden child "arrow" and gets the absolute
 * speed and a signed distance.
 */
using UnityEngine;
using DG.Tweening;

public class ArrowMange : AutoDevice
{
    [Header("初始延迟时间")]
    public float delayTime;
    [Header("发射间隔")]
    public float repeatRate = 3;
    [Header("箭的速度")]
    public float speed = 10;
    [Header("箭的移动距离")]
    public float distance = 12;
    private Transform arrow;
    private RoomInfo parentRoomInfo;

    public ArrowMange()
    {
    }

    public override void Start()
    {
        base.Start();
        // The template is hidden so that only clones fire. Start must run before createArrow,
        // which relies on it.
        arrow = transform.Find("arrow");
        arrow.gameObject.SetActive(false);
        parentRoomInfo = this.gameObject.GetComponentInParent<Room>().m_info;
    }

    public override void Update()
    {
        base.Update();

    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    public override void DoActive()
    {
        base.DoActive();
        Sequence s = DOTween.Sequence();
        s.id = this.gameObject;
        s.AppendInterval(delayTime).OnComplete(() =>
        {
            Sequence s2 = DOTween.Sequence();
            s2.id = this.gameObject;
            // SetLoops(-1) repeats without end, so the loop stops only when DOTween.Kill is called
            // with this game object.
            s2.AppendCallback(createArrow).AppendInterval(repeatRate).SetLoops(-1);
        });
    }

    public override void DoInActive()
    {
        base.DoInActive();
        DOTween.Kill(this.gameObject);
    }

    private void createArrow()
    {
        Transform ar = Instantiate(arrow, arrow.parent);
        ar.gameObject.SetActive(true);
        ar.parent = this.transform;
        // The direction follows the sign of localScale.x and flips again when the room id exceeds
        // 1000. For example, scale 1 in room 1001 gives distance -12, and the arrow moves toward
        // +x.
        var transformScale = this.transform.localScale.x;
        if (parentRoomInfo.roomId > 1000)
            transformScale = transformScale * -1;
        Arrow arrow2C = ar.GetComponent<Arrow>();
        arrow2C.act(Mathf.Abs(speed), Mathf.Abs(distance) * transformScale);
    }

    void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }
}
