/*
 * Lets scripts hang pointer callbacks on any GameObject: Get returns the object's listener, adding
 * one the first time, and each overridden EventTrigger handler passes the object to its delegate,
 * doing nothing while that delegate is null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 给任意对象加上指针事件回调：点击、按下、抬起、进入、离开
/// </summary>
public class EventTriggerListener : EventTrigger
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;
	public VoidDelegate onDown;
	public VoidDelegate onUp;
	public VoidDelegate onEnter;
	public VoidDelegate onExit;

	//获取（没有则添加）对象上的监听
	public static EventTriggerListener Get(GameObject go)
	{
		// Repeated Get calls share one listener, so assigning onClick replaces an earlier handler.
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if (listener == null) {
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null) onClick(gameObject);
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		if (onDown != null) onDown(gameObject);
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		if (onUp != null) onUp(gameObject);
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		if (onEnter != null) onEnter(gameObject);
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		if (onExit != null) onExit(gameObject);
	}
}
