using UnityEngine;
using UnityEngine.UI;

/**
 * ========================================================
 * 类功能：EndDoorState类
 * 创建日期：2016/07/02
 * 
 */
public enum EndDoorState
{
    /// <summary>
    /// Closed is 0, so an unassigned EndDoorState reads as closed.
    /// </summary>
    Closed,//门关着状态

    Opening,//从关-->开过程中
    Opened,//开着状态
}
