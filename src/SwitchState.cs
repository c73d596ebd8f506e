using UnityEngine;

/**
* ========================================================
* 类功能：Switch-开关机关
* 创建日期：2017/04/16
* 
*/
public enum SwitchState {
    /// <summary>
    /// Closed is 0, so an unassigned SwitchState reads as closed.
    /// </summary>
    Closed,//门关着状态
    Opening,//从关-->开过程中
    Opened,//开着状态
}
