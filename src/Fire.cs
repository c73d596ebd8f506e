/*
 * A flame jet that cycles while its room is active. After delayTime, it loops Emit, stayTime, Idle
 * and intervalTime forever. Emit and Idle only swap the start lifetime, speed and size ranges, so
 * the particle system keeps running and shifts between a large flame and a small one. DoInActive
 * goes back to Idle and kills the loop by its game-object id.
 */
using UnityEngine;
using DG.Tweening;

public class Fire : AutoDevice
{
    [Header("首次运动，延迟时间")]
    public float delayTime;
    [Header("粒子最小生存时间")]
    public float minLifeTime = 0.4f;
    [Header("粒子最大生存时间")]
    public float maxLifeTime = 0.8f;
    [Header("粒子最小速度")]
    public float minSpeed = 3;
    [Header("粒子最大速度")]
    public float maxSpeed = 4;
    [Header("火焰停留时间")]
    public float stayTime = 1;
    [Header("两次火焰间隔时间")]
    public float intervalTime = 2;
    private ParticleSystem part;
    /// <summary>
    /// MainModule is a struct that wraps the particle system. Setting its properties through this
    /// cached copy still changes the live system.
    /// </summary>
    ParticleSystem.MainModule main;

    public Fire()
    {
    }

    public override void Start()
    {
        base.Start();
        part = transform.Find("fire_particle").GetComponent<ParticleSystem>();
        main = part.main;
        Idle();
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
            // One cycle lasts stayTime + intervalTime. The defaults 1 + 2 give a burst every 3
            // seconds.
            s2.AppendCallback(Emit).AppendInterval(stayTime).AppendCallback(Idle).AppendInterval(intervalTime).SetLoops(-1);
        });
    }
    void Emit()
    {
        // With TwoConstants, each new particle takes a random value between constantMin and
        // constantMax.
        ParticleSystem.MinMaxCurve mmc;
        mmc = new ParticleSystem.MinMaxCurve();
        mmc.mode = ParticleSystemCurveMode.TwoConstants;
        mmc.constantMin = minLifeTime;
        mmc.constantMax = maxLifeTime;
        main.startLifetime = mmc;

        mmc = new ParticleSystem.MinMaxCurve();
        mmc.mode = ParticleSystemCurveMode.TwoConstants;
        mmc.constantMin = minSpeed;
        mmc.constantMax = maxSpeed;
        main.startSpeed = mmc;

        mmc = new ParticleSystem.MinMaxCurve();
        mmc.mode = ParticleSystemCurveMode.TwoConstants;
        mmc.constantMin = 0.3f;
        mmc.constantMax = 0.6f;
        main.startSize = mmc;
        AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierFire , AudioVar.Ins.barrierFireVol);
    }

    void Idle()
    {
        ParticleSystem.MinMaxCurve mmc;
        mmc = new ParticleSystem.MinMaxCurve();
        mmc.mode = ParticleSystemCurveMode.TwoConstants;
        mmc.constantMin = 0.1f;
        mmc.constantMax = 0.2f;
        main.startLifetime = mmc;

        mmc = new ParticleSystem.MinMaxCurve();
        mmc.mode = ParticleSystemCurveMode.TwoConstants;
        mmc.constantMin = 1;
        mmc.constantMax = 2;
        main.startSpeed = mmc;

        mmc = new ParticleSystem.MinMaxCurve();
        mmc.mode = ParticleSystemCurveMode.TwoConstants;
        mmc.constantMin = 0.2f;
        mmc.constantMax = 0.3f;
        main.startSize = mmc;
    }

    public override void DoInActive()
    {
        base.DoInActive();
        // Idle is applied before the kill so the flame is small even if the loop stops during a
        // burst.
        Idle();
        DOTween.Kill(this.gameObject);
    }

    void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }
}
