/*
 * Drives a spike trap whose base sprite stretches while the spike row rides on top, moving between
 * a fixed low height of 0.5 and maxHeight. DoActive starts a delay tween, after which FixedUpdate
 * steps height each physics tick by speed times sign, clamps it at either end, and then either
 * reverses at once or parks with sign 0 while a tween timer waits out the pause. Every pending
 * timer carries the game object as its id, so DoInActive and OnDestroy can kill them all, with
 * Init resetting the motion state.
 */
using DG.Tweening;
using UnityEngine;

public class FlexThorn : AutoDevice
{
    [Header("刺的个数(每个刺宽20px)")]
    public float num = 3;
    [Header("高度")]
    public float maxHeight = 2;
    [Header("下降所需时间")]
    public float downTime = 0.5f;
    [Header("上升所需时间")]
    public float upTime = 0.5f;
    [Header("初始延迟时间")]
    public float delayTime;
    [Header("最高点停留时间")]
    [Tooltip("一组交替上下的板，停留时间设置为延迟时间+下降时间+上升时间就是对称的运动")]
    public float stayTime = 1;
    [Header("最低点停留时间")]
    public float maxHeightStayTime;

    private Transform baseTrans;
    private Transform thorn;

    private float thornWidth = 0.2f;
    private float minHeight = 0.5f;
    private float speedDown;
    private float speedUp;

    private float height;
    private float speed;
    private int sign;

    public override void Start()
    {
        base.Start();
        baseTrans = transform.Find("base");
        thorn = transform.Find("thorn");
        // Base scale is in hundredths: with num 3 the width is 0.2*3*100 = 60 and the resting
        // height 0.5*100 = 50, matching the 100x factor FixedUpdate applies.
        baseTrans.DOScale(new Vector3(thornWidth * num * 100, minHeight * 100, 1), 0);
        thorn.DOLocalMoveY(minHeight, 0);
        // The sprite's size, not its scale, is widened so a row of num spikes tiles across 0.2*num
        // units, e.g. 0.6 for 3.
        SpriteRenderer sr = thorn.GetComponent<SpriteRenderer>();
        Vector2 size = sr.size;
        size.x = thornWidth * num;
        sr.size = size;

        // Units per second over the travel range: maxHeight 2 and downTime 0.5 give (2-0.5)/0.5 =
        // 3, or 0.06 per 0.02 s tick. speedDown drives the rise (sign 1) and speedUp the fall
        // (sign -1).
        speedDown = (maxHeight - minHeight) / downTime;
        speedUp = (maxHeight - minHeight) / upTime;
        height = minHeight;
        sign = 1;
    }

    void Init()
    {
        // sign 0 freezes FixedUpdate's step, and height goes back to the bottom.
        speed = 0;
        sign = 0;
        height = minHeight;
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
        Init();
        // This is only a timer: the rise and its sound start when the delayTime interval ends, and
        // the shared id lets DoInActive cancel it.
        Sequence s = DOTween.Sequence().SetId(gameObject);
        s.AppendInterval(delayTime).OnComplete(() =>
        {
            sign = 1;
            speed = speedDown;
            AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierFlexThorn, AudioVar.Ins.barrierFlexThornVol);
        });
    }

    public override void DoInActive()
    {
        base.DoInActive();
        Init();
        DOTween.Kill(gameObject);
    }

    private void OnDestroy()
    {
        DOTween.Kill(gameObject);
    }

    void FixedUpdate()
    {
        // Height can pass a limit by up to one tick's step before this check clamps it; the same
        // call then applies the new direction, so the written height never stays outside the
        // range.
        if (sign == 1 && height > maxHeight)
        {
            height = maxHeight;
            if (maxHeightStayTime > 0)
            {
                speed = 0;
                sign = 0;
                // sign 0 parks the spikes at the top until this callback sets the falling
                // direction.
                Sequence s = DOTween.Sequence().SetId(gameObject);
                s.AppendInterval(maxHeightStayTime).AppendCallback(() =>
                {
                    sign = -1;
                    speed = speedUp;
                });
            }
            else
            {
                sign = -1;
                speed = speedUp;
            }
        }
        else if (sign == -1 && height < minHeight)
        {
            height = minHeight;
            // stayTime governs the pause at the bottom, before the next rise and its sound.
            if (stayTime > 0)
            {
                speed = 0;
                sign = 0;
                Sequence s = DOTween.Sequence().SetId(gameObject);
                s.AppendInterval(stayTime).AppendCallback(() =>
                {
                    sign = 1;
                    speed = speedDown;
                    AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierFlexThorn, AudioVar.Ins.barrierFlexThornVol);
                });
            }
            else
            {
                sign = 1;
                speed = speedDown;
                AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierFlexThorn, AudioVar.Ins.barrierFlexThornVol);
            }
        }
        height += speed * sign * Time.fixedDeltaTime;

        // Base and spikes follow the same value: height 1.25 gives base scale y 125 and spikes at
        // local y 1.25.
        Vector3 scale = baseTrans.localScale;
        scale.y = height * 100;
        baseTrans.localScale = scale;

        Vector3 pos = thorn.transform.localPosition;
        pos.y = height;
        thorn.transform.localPosition = pos;
    }
}
