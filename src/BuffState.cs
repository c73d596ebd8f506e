/*
 * Buff states: NoneBuff is zero and so the default, Invincible one.
 */
using UnityEngine;

/**
 * ========================================================
 * 类功能：BuffState类
 * 
 */

public enum BuffState
{
    NoneBuff,//无BUFF
    Invincible,//无敌
}
