/*
 * Moves one arrow that ArrowMange spawns: act fires the "shot" trigger, waits one second, stops
 * the animator and plays a sound, then slides the arrow linearly along x and destroys it when the
 * move ends. All of its tweens are keyed by the game object, so leaving the room (DoInActive) or
 * destroying the arrow kills them together.
 */
using UnityEngine;
using DG.Tweening;

public class Arrow : AutoDevice
{
    public Arrow()
    {
    }
    public override void Start()
    {
        base.Start();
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

    }

    public override void DoInActive()
    {
        base.DoInActive();
        DOTween.Kill(this.gameObject);
        Destroy(this.gameObject);
    }

    public void act(float speed, float distance)
    {
        // The duration is |distance / speed|, so distance 12 at speed 10 takes 1.2 seconds. The
        // target is x minus distance, so a negative distance moves the arrow toward +x.
        Tweener t = this.transform.DOMoveX(this.transform.position.x - distance, Mathf.Abs(distance / speed)).SetEase(Ease.Linear);
        Sequence s = DOTween.Sequence();
        s.id = this.gameObject;
        s.AppendCallback(() =>
        {
            var anim = this.transform.GetComponent<Animator>();
            anim.SetTrigger("shot");
        }).AppendInterval(1f).AppendCallback(() =>
        {
            var anim = this.transform.GetComponent<Animator>();
            anim.enabled = false;
            AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierArrow, AudioVar.Ins.barrierArrowVol);
        }).Append(t).OnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }

    void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }
}
