using UnityEngine;
using UnityEngine.UI;


/**
 * ========================================================
 * 类功能：GuideStep 枚举类
 * 创建日期：2016/09/25
 * 
 */


//引导步骤枚举
public enum GuideStep {
    Start,//开始
    Move, //移动引导动画
    Map,    //地图引导
    End,       //结束引导

    /// <summary>
    /// Numbering restarts at 10 after End (3). A step uses 1x and its finished state 2x: Jump1 12,
    /// Jump1Over 22.
    /// </summary>
    None        = 10,
    MoveCtrl    = 11,//移动控制
    MoveOver    = 21,//移动动画结束
    Jump1       = 12,//二段跳那一页引导
    Jump1Over   = 22,
    Jump2       = 13,//跳上平台引导
    Jump2Over   =23, 
    Torch       = 14,
    MapCtrl     = 15,//地图操作
    GuideEnd    =16, //结束阶段
}
