/*
 * Three start sources, MainScene, Relive and Teleport, numbered from zero upward.
 */
using UnityEngine;

/**
 * ========================================================
 * 类功能：StartSource类
 * 创建日期：2016/04/28
 * 
 */
public enum StartSource
{
    MainScene,
    Relive,
    Teleport,
}
