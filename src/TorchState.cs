using UnityEngine;
using UnityEngine.UI;

/**
 * ========================================================
 * 类功能：TorchState类
 * 创建日期：2016/06/25
 * 
 */
public enum TorchState
{
    LightOff,//灭火状态
    Lighting,//从灭火到点燃中
    /// <summary>
    /// A single step between Lighting and LightOn that leads into LightOn.
    /// </summary>
    LightingEnd,//=> LightOn
    LightOn,//点燃状态

}
