using UnityEngine;

/**
 * ========================================================
 * 类功能：HeroState类
 * 创建日期：2016/04/28
 * 
 */

public enum HeroState
{
    /// <summary>
    /// Values run 0 to 5 in declaration order, and Idle is the default.
    /// </summary>
    Idle,//待机
    Walk,//移动
    JumpUp,//向上跳
    JumpDown,//向下跳
    Hurt,//受伤害
    Die,//死亡

}
