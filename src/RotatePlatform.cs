/*
 * Turns the object about its local z axis in fixed steps. After delayTime it rotates by
 * degreePreRotate four times, pausing intervalTime after each step, and loops that forever. Start
 * and every activation first snap it to startZRotate. Every sequence is tagged with the GameObject
 * as its id, so DoInActive and OnDestroy can stop them all with one DOTween.Kill. A rotation sound
 * runs beside the motion, either as a one-shot repeated once per step or, with no interval, as one
 * looping clip that is stopped and destroyed on deactivation.
 */
using UnityEngine;
using DG.Tweening;

public class RotatePlatform : AutoDevice
{
    public float circlePreSecond = 1.5f;

    public float delayTime;

    public float intervalTime = 1f;

    AudioSource audio;

    public int startZRotate = 0;

    public bool isClockwise = false;

    public bool isLinear = false;

    public bool hasThorn = false;

    /// <summary>
    /// Step size in degrees: 180 with thorns, 90 otherwise, so the four steps of one loop cover 720
    /// or 360 degrees.
    /// </summary>
    int degreePreRotate = 0;

    public override void Start()
    {
        base.Start();
        Init();

		if(hasThorn){
			degreePreRotate = 180;
		} else {
			degreePreRotate = 90;
		}
    }

    void Init(){
        // 状态初始化
        transform.DOLocalRotate(new Vector3(0, 0, startZRotate), 0, RotateMode.Fast);
    }

    /// <summary>
    /// Target z angle after n steps from startZRotate, negative when clockwise. Its magnitude is
    /// wrapped into 1..360, so a whole turn becomes ±360 rather than 0. For example, start 0, step
    /// 90, clockwise, n 4 gives -360, and counterclockwise n 3 gives 270.
    /// </summary>
    Vector3 calcAngel(int n)
    {
        int angel = startZRotate + degreePreRotate * n * (isClockwise ? -1 : 1);

        float sign = Mathf.Sign(angel);
        angel = Mathf.Abs(angel);
        angel = angel >= 360 ? angel % 360 : angel;
        angel = angel == 0 ? 360 : angel;
        angel = (int)(angel * sign);

        return new Vector3(0, 0, angel);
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
        Sequence seq = DOTween.Sequence();
        seq.id = gameObject;
        // The delay sits in its own id-tagged sequence, so deactivating during the delay stops the
        // rotation from ever starting.
        seq.AppendInterval(delayTime).OnComplete(() =>
                {
                    // Seconds per step; for example, 90 degrees at 1.5 turns per second gives 90 /
                    // 540 ≈ 0.167 s.
                    float time = degreePreRotate / (circlePreSecond * 360);

                Sequence move = DOTween.Sequence();
                move.id = gameObject;
                // 旋转第1次
                var move1 = transform.DOLocalRotate(calcAngel(1), time);
                // 旋转第2次
                var move2 = transform.DOLocalRotate(calcAngel(2), time);

                    // 旋转第3次
                    var move3 = transform.DOLocalRotate(calcAngel(3), time);

                    // 旋转第4次
                    var move4 = transform.DOLocalRotate(calcAngel(4), time);

                if(isLinear){
                    move1.SetEase(Ease.Linear);
                    move2.SetEase(Ease.Linear);
                    move3.SetEase(Ease.Linear);
                    move4.SetEase(Ease.Linear);
                } 

                // 第1次旋转结束后，延时interv后第2次旋转
				move.Append(move1).AppendInterval(intervalTime).Append(move2).AppendInterval(intervalTime).Append(move3).AppendInterval(intervalTime).Append(move4).AppendInterval(intervalTime);

                // Each loop runs the four steps with their pauses, and -1 repeats it until it is
                // killed by id.
                move.SetLoops(-1);
                // 添加每圈旋转声音。只能加在Position为0处，不然每圈声音都有延时
                if(intervalTime > 0) {
                    // This sequence has the same period as one step plus its pause (time +
                    // intervalTime), so the sound fires once per step.
                    Sequence s = DOTween.Sequence();
                    s.id = gameObject;
                    s.AppendCallback(() => {
                            AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierRotatePlatform, AudioVar.Ins.barrierRotatePlatformVol);
                            }
                            ).AppendInterval(time + intervalTime);
                    s.SetLoops(-1);
                } else {
                    audio = AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierRotatePlatformLoop, AudioVar.Ins.barrierRotatePlatformLoopVol, true);
                }
            }
        );
    }

    public override void DoInActive()
    {
        base.DoInActive();
        Init();

        // Only the looping clip is kept in audio; the one-shot step sounds are not stored.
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
