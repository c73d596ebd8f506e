/*
 * Horizontal direction as a signed unit: left -1, none 0, right +1.
 */
using UnityEngine;

/**
 * ========================================================
 * 类功能：MoveDirection类
 * 创建日期：2016/04/28
 * 
 */

public enum MoveDirection
{
	Left  = -1,
	None  = 0,  
	Right = 1,  
}
