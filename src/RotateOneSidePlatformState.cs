using UnityEngine;
using UnityEngine.UI;

//转圈状态
enum RotateOneSidePlatformState
{
    /// <summary>
    /// Idle is 0, so an unassigned state means not rotating.
    /// </summary>
    Idle,//静止状态
    Rotate,//围着圈
}
