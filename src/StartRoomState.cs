using UnityEngine;

/**
 * ========================================================
 * 类功能：StartRoomState类
 * 创建日期：2016/04/28
 * 
 */
public enum StartRoomState
{
    /// <summary>
    /// Declared in phase order; GameStart is 0 and so is the default value.
    /// </summary>
    GameStart,
    GameGuide,//开启引导动画
    GamePlay,//游戏开始
    GameEnding,//结束动画   宝箱的结束动画
    GameEnd,//游戏结束，离场场
}
