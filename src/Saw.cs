/*
 * Moves the object back and forth along local x, or along y when isY is set, at a constant speed
 * between minX and maxX, resting at each end. It also spins the object about z at circlePreSecond
 * turns per second. Start and each activation put it back at startX with a zero z angle, and
 * activation also starts a looping saw sound. All sequences share the GameObject as their id, so
 * DoInActive and OnDestroy stop them with a single DOTween.Kill.
 */
using UnityEngine;
using DG.Tweening;

public class Saw : AutoDevice
{
    public float minX;
    public float maxX;

    /// <summary>
    /// Start coordinate on the moving axis; it is also used for y when isY is set.
    /// </summary>
    public float startX;

    /// <summary>
    /// Units per second. The sign picks which end is reached first, and zero leaves the saw still.
    /// </summary>
    public float speed;

    [Header("转速，圈每秒")]
    public float circlePreSecond = 1f;

    [Header("min点停留时间")]
    public float minXRestTime;

    [Header("max点停留时间")]
    public float maxXRestTime;

    [Header("勾选则是在Y轴运动")]
    public bool isY;

    AudioSource audio;

    public override void Start()
    {
        base.Start();
        Init();
    }

    void Init(){
        // 状态初始化
        var temp = transform.localPosition;
        if (isY) {
            temp.y = startX;
        } else {
            temp.x = startX;
        }
        transform.localPosition = temp;

        // The spin is about z only, so clearing the z angle resets the rotation.
        var temp1 = transform.localEulerAngles;
        temp1.z = 0;
        transform.localEulerAngles = temp1;
    }

    //每帧更新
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

        // An existing source is reused. DoInActive and OnDestroy destroy it and clear the field,
        // so a new one is created after them.
        if (audio == null) { 
        audio = AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierSaw, AudioVar.Ins.barrierSawVol, true);
        } else {
		    audio.Play();
        }

        float target = 0;
        float other = 0;
        if (speed > 0) {
            target = maxX;
            other = minX;
        } else if (speed < 0) {
            target = minX;
            other = maxX;
        } else {
            // With zero speed nothing moves or spins, although the saw sound has already started.
            return;
        }
        
        if(Mathf.Abs(speed) > 0) {
            Tweener move;
            Tweener move1;
            Tweener move2;
            // Each leg lasts distance / |speed|. With minX -2, maxX 3, startX 0 and speed 2, the
            // legs take 1.5 s to 3, 2.5 s to -2 and 1 s back to 0.
            if (isY) {
                move = transform.DOLocalMoveY(target, Mathf.Abs((target - startX) / speed)).SetEase(Ease.Linear);
                move1 = transform.DOLocalMoveY(other, Mathf.Abs((other - target) / speed)).SetEase(Ease.Linear);
                move2 = transform.DOLocalMoveY(startX, Mathf.Abs((startX - other) / speed)).SetEase(Ease.Linear);
            } else {
                move = transform.DOLocalMoveX(target, Mathf.Abs((target - startX) / speed)).SetEase(Ease.Linear);
                move1 = transform.DOLocalMoveX(other, Mathf.Abs((other - target) / speed)).SetEase(Ease.Linear);
                move2 = transform.DOLocalMoveX(startX, Mathf.Abs((startX - other) / speed)).SetEase(Ease.Linear);
            }

            Sequence seq = DOTween.Sequence();
            seq.id = gameObject;
            // left; target: min

            // right; target: max;
            if (speed > 0) {
            // The rest after each leg belongs to the end just reached, so the order of the two
            // rests follows the direction of travel.
            seq.Append(move).AppendInterval(maxXRestTime).Append(move1).AppendInterval(minXRestTime).Append(move2);
            } else {
            seq.Append(move).AppendInterval(minXRestTime).Append(move1).AppendInterval(maxXRestTime).Append(move2);
            }
            seq.SetLoops(-1);

            // A rate of zero or less leaves the saw sliding without spinning.
            if (circlePreSecond > 0) {
                // Seconds per half turn; for example, 1 turn per second gives 180 / 360 = 0.5 s.
                float halftime = 180 / (circlePreSecond * 360);
                // 逆时针旋转先转180度
                var move3 = transform.DOLocalRotate(new Vector3(0, 0, 180), halftime).SetEase(Ease.Linear);
                // 再转180度回到原来
                var move4 = transform.DOLocalRotate(new Vector3(0, 0, 360), halftime, RotateMode.FastBeyond360).SetEase(Ease.Linear);

                // The second half targets 360 with FastBeyond360, so the two halves add up to one
                // full turn per loop.
                Sequence seq1 = DOTween.Sequence();
                seq1.id = gameObject;
                // Append 可以保证在前一个动作完成后才执行下一个动作。 Join是合并
                seq1.Append(move3).Append(move4);
                seq1.SetLoops(-1);
            }
        }

        // 移动速度=移动距离/移动时间
        // 移动时间 = 移动距离/移动速度
    }

    public override void DoInActive()
    {
        base.DoInActive();
        // Init runs before the kill, so the saw is already back at startX with zero angle when its
        // tweens are dropped.
        Init();
        if (audio != null) {
        audio.Stop();
        AudioCtrl.Ins.DestroyAudio(audio);
        audio = null;
        }

        // 去除DoTween动画；去掉Id相关的所有Tweener和Sequence动画
        DOTween.Kill(gameObject, false);
    }

    void OnDestroy()
    {
        if (audio != null) {
        audio.Stop();
        AudioCtrl.Ins.DestroyAudio(audio);
        audio = null;
        }
        // 去除DoTween动画；去掉Id相关的所有Tweener和Sequence动画
        DOTween.Kill(gameObject, false);
    }
}
