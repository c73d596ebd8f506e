/*
 * Drives a three-part pillar whose middle "body" child stretches in y between minHeight and
 * maxHeight, with the "top" child kept on its upper end. AutoDevice activation calls DoActive to
 * set the first direction. After that, FixedUpdate changes bodyHeight by speed on each physics
 * step, clamps it at each limit and reverses it after an optional rest. Inspector heights include
 * the top and bottom pieces, so both sprite heights are subtracted to get body heights. Rests run
 * as DOTween sequences tagged with this GameObject.
 */
using UnityEngine;
using DG.Tweening;

//升降柱子
public class Pillar : AutoDevice
{
    [Header("开始移动方向，勾选则先下降")]
    public bool startDown;
    /// <summary>
    /// Signed growth rate of the body in units per second; it is zero while resting and after Init.
    /// </summary>
    float speed;
    Transform top;  //顶
    Transform body; //身体（移动）
    Transform bottom;   //底
    SpriteRenderer spriteTop;
    SpriteRenderer spriteBody;
    SpriteRenderer spriteBottom;
    float bodyOrignHeight;  //身体大小
    float bodyHeight;     //身体高度(动态改变)

    [Header("最小高度（柱子的总高度，包括顶和底）")]
    public float minHeight = 1f;
    [Header("最大高度")]
    public float maxHeight = 2f;
    [Header("初始高度")]
    public float startHeight = 1f;

    [Header("上升速度")]
    public float speedUp = 0.5f;
    [Header("下降速度")]
    public float speedDown = 0.5f;
    [Header("最高点停留时间")]
    public float restTimeUp = 0.2f;
    [Header("最低点停留时间")]
    public float restTimeDown = 0.2f;

    /// <summary>
    /// The value is 1 when rising, -1 when falling and 0 when resting; each limit check acts only
    /// on its matching direction.
    /// </summary>
    int sign = 1;

    public override void Start ()
    {
        base.Start();
        top = transform.Find("top");
        body = transform.Find("body");
        bottom = transform.Find("bottom");
        spriteTop = top.GetComponent<SpriteRenderer>();
        spriteBody = body.GetComponent<SpriteRenderer>();
        spriteBottom = bottom.GetComponent<SpriteRenderer>();

        // Example: with a body sprite 1 high, top and bottom 0.25 each, and startHeight 1,
        // bodyHeight is 0.5, the scale is 0.5 and the top sits at 0.5 + 0.25 = 0.75.
        bodyOrignHeight = spriteBody.bounds.size.y;
        bodyHeight = startHeight - spriteTop.bounds.size.y - spriteBottom.bounds.size.y;
        Vector3 pillarScale = body.localScale;
        pillarScale.y = bodyHeight / bodyOrignHeight;
        body.localScale = pillarScale;

        float topHeight = bodyOrignHeight * body.localScale.y + spriteBottom.bounds.size.y;
        top.localPosition = new Vector3(0, topHeight, 0);
    }

    private void Init()
    {
        // Resets to startHeight with motion stopped; DoActive sets the direction right after
        // calling this.
        speed = 0;
        sign = 0;
        bodyHeight = startHeight - spriteTop.bounds.size.y - spriteBottom.bounds.size.y;
    }

    public override void Update ()
    {
        base.Update();
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    //设备开始
    public override void DoActive()
    {
        base.DoActive();
        Init();
        if (startDown) {
            speed = -1f * Mathf.Abs(speedDown);
            sign = -1;
        } else {
            speed = Mathf.Abs(speedUp);
            sign = 1;
            float maxBodyHeight = maxHeight - spriteTop.bounds.size.y - spriteBottom.bounds.size.y;
            // The rising sound plays only when the body is below its maximum, so a pillar already
            // at the top stays quiet.
            if (speed > 0 && bodyHeight < maxBodyHeight) {
                AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierPillar, AudioVar.Ins.barrierPillarVol);
            }
        }
    }
    //设备结束
    public override void DoInActive()
    {
        base.DoInActive();
        Init();
        // Killing pending rest sequences stops them from restarting motion after deactivation.
        DOTween.Kill(gameObject);
    }

    void OnDestroy()
    {
        DOTween.Kill(gameObject);
    }

    void FixedUpdate()
    {
        // A zero speed in either direction disables all movement, including rests.
        if (speedUp == 0 || speedDown == 0)
            return;

        //身体高度
        float maxBodyHeight = maxHeight - spriteTop.bounds.size.y - spriteBottom.bounds.size.y;
        float minBodyHeight = minHeight - spriteTop.bounds.size.y - spriteBottom.bounds.size.y;
        // At the top, the height is clamped, then the pillar either rests for restTimeUp with sign
        // 0, which also keeps this block from firing again, or reverses at once.
        if (bodyHeight > maxBodyHeight && sign == 1) {
            bodyHeight = maxBodyHeight;
            if (restTimeUp > 0) {
                speed = 0;
                sign = 0;
                Sequence s = DOTween.Sequence();
                s.SetId(gameObject);
                s.AppendInterval(restTimeUp).AppendCallback(() => {
                    speed = -1f * Mathf.Abs(speedDown);
                    sign = -1;
                });
            } else {
                speed = -1f * Mathf.Abs(speedDown);
                sign = -1;
            }
        }

        if (bodyHeight < minBodyHeight && sign == -1) {
            bodyHeight = minBodyHeight;
            if (restTimeDown > 0) {
                speed = 0;
                sign = 0;
                Sequence s = DOTween.Sequence();
                s.SetId(gameObject);
                s.AppendInterval(restTimeDown).AppendCallback(() => {
                    speed = Mathf.Abs(speedUp);
                    sign = 1;
                    AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierPillar, AudioVar.Ins.barrierPillarVol);
                });
            } else {
                speed = Mathf.Abs(speedUp);
                sign = 1;
                AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierPillar, AudioVar.Ins.barrierPillarVol);
            }
        }

        bodyHeight += speed * Time.fixedDeltaTime;

        Vector3 pillarScale = body.localScale;
        pillarScale.y = bodyHeight / bodyOrignHeight;
        body.localScale = pillarScale;

        // The top is placed from bodyHeight directly, so it stays level with the scaled body's
        // upper edge.
        float topHeight = bodyHeight + spriteBottom.bounds.size.y;
        top.localPosition = new Vector3(0, topHeight, 0);
    }
}
