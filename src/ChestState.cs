using UnityEngine;
using UnityEngine.UI;

/**
 * ========================================================
 * 类功能：ChestState类
 * 创建日期：2016/06/27
 * 
 */
public enum ChestState
{
    /// <summary>
    /// Closed is 0, so an unassigned ChestState reads as closed.
    /// </summary>
    Closed,//门关着状态

    Opening,//从关---开过程中
    Opened,//开着状态
}
