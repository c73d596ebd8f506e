/*
 * A platform that grows from zero width to its original x scale, stays, shrinks back and waits,
 * looping forever once Action runs. Start records the original scale and then collapses it, so
 * Start must run before Action. The tweens are keyed by the game object, which CancelAction and
 * OnDestroy kill.
 */
using UnityEngine;
using DG.Tweening;

public class FlexPlatform : MonoBehaviour
{
    [Header("编号，从低到高，从1开始编号")]
    public int index = 1;
    private float orignScaleX = 0;

    void Start()
    {
        Vector3 scale = this.transform.localScale;
        orignScaleX = scale.x;
        Init();
    }

    void Init()
    {
        Vector3 scale = this.transform.localScale;
        scale.x = 0;
        this.transform.localScale = scale;
    }

    public void Action(float delayTime, float flexTime, float stayTime, float repeatTime)
    {
        Init();
        Sequence s = DOTween.Sequence();
        s.id = this.gameObject;
        s.AppendInterval(delayTime).OnComplete(() =>
        {
            Sequence s2 = DOTween.Sequence();
            s2.id = this.gameObject;
            var t1 = transform.DOScaleX(orignScaleX, flexTime);
            var t2 = transform.DOScaleX(0.0f, flexTime);
            // The trailing interval pads each loop to repeatTime. With the defaults, 5 − 2 × 0.2 −
            // 1.5 = 3.1 seconds of waiting.
            s2.AppendCallback(() =>
            {
                AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierFlexPlatform , AudioVar.Ins.barrierFlexPlatformVol);
            }).Append(t1).AppendInterval(stayTime).Append(t2).AppendInterval(repeatTime - flexTime * 2 - stayTime).SetLoops(-1);
        });
    }

    public void CancelAction()
    {
        Init();
        DOTween.Kill(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }
}
