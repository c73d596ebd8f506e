/*
 * Starts and stops the FlexPlatform children together as the room activates and deactivates. Each
 * child's start is delayed by its index times intervalTime. With interval 1, platform 3 starts
 * after 3 seconds, so the platforms appear one after another. Children without FlexPlatform are
 * skipped.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class FlexGroup : AutoDevice
{
    [Header("两个板之间间隔出现时间")]
    public float intervalTime = 1;
    [Header("每个板停留时间")]
    public float stayTime = 1.5f;
    [Header("单个板循环时间")]
    public float repeatTime = 5;
    [Header("单个板收缩为0时间")]
    public float flexTime = 0.2f;

    public FlexGroup()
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
        // Only direct children are visited.
        foreach (Transform tr in this.gameObject.transform)
        {
            FlexPlatform fp = tr.GetComponent<FlexPlatform>();
            if (fp != null)
            {
                fp.Action(fp.index * intervalTime, flexTime, stayTime, repeatTime);
            }
        }
    }

    public override void DoInActive()
    {
        base.DoInActive();
        foreach (Transform tr in this.gameObject.transform)
        {
            FlexPlatform fp = tr.GetComponent<FlexPlatform>();
            if (fp != null)
            {
                fp.CancelAction();
            }
        }
    }
}
