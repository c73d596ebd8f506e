// Stand-in for Unity's UI (UnityEngine.UI) and its pointer events (UnityEngine.EventSystems): texts,
// images, buttons, toggles and event triggers keep what the code sets, and PointerInput lets a driver
// press, release, enter, leave and click an object as a finger or mouse would. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		string value = "";
		public string text
		{
			get => value;
			set
			{
				this.value = value;
				Host.OnText?.Invoke(this, value);
			}
		}
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite;
		public Sprite pressedSprite;
	}

	public class Selectable : Behaviour
	{
		public SpriteState spriteState;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			onClick.Invoke();
		}
	}

	public class ToggleGroup : Behaviour
	{
		public bool allowSwitchOff;
		internal IEnumerable<Toggle> toggles => Host.Live<Toggle>().Where(t => t.group == this);
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		bool on;
		public ToggleGroup group;

		/// <summary>In a group, turning one on turns the others off, and the last one on stays on unless the group allows none.</summary>
		public bool isOn
		{
			get => on;
			set
			{
				if (!value && group != null && !group.allowSwitchOff && !group.toggles.Any(t => t != this && t.on)) return;
				on = value;
				if (value && group != null)
				{
					foreach (var t in group.toggles.Where(t => t != this)) t.on = false;
				}
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			isOn = !isOn;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData { }

	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

	public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData data)
		{
			foreach (var e in triggers.Where(e => e.eventID == id).ToList()) e.callback.Invoke(data);
		}

		public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
		public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
		public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
		public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
		public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
	}

	/// <summary>
	/// The driver's pointer. Each event goes to the handlers on the object, or else on its nearest
	/// parent that has one, as Unity's event system sends it; inactive objects take no events.
	/// </summary>
	public static class PointerInput
	{
		static bool Send<T>(GameObject go, System.Action<T, PointerEventData> call) where T : class
		{
			if (go == null || !go.activeInHierarchy) return false;
			var data = new PointerEventData();
			for (var t = go.transform; t != null; t = t.parent)
			{
				var handlers = t.gameObject.GetComponents<T>().Where(h => (h as Behaviour).enabled).ToList();
				if (handlers.Count == 0) continue;
				foreach (var h in handlers)
				{
					try { call(h, data); }
					catch (System.Exception e) { Debug.LogException(e); }
				}
				return true;
			}
			return false;
		}

		public static void Enter(GameObject go) => Send<IPointerEnterHandler>(go, (h, d) => h.OnPointerEnter(d));
		public static void Exit(GameObject go) => Send<IPointerExitHandler>(go, (h, d) => h.OnPointerExit(d));
		public static void Down(GameObject go) => Send<IPointerDownHandler>(go, (h, d) => h.OnPointerDown(d));
		public static void Up(GameObject go) => Send<IPointerUpHandler>(go, (h, d) => h.OnPointerUp(d));

		/// <summary>A whole tap: enter, down, up, click, exit.</summary>
		public static bool Click(GameObject go)
		{
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogWarning("PointerInput: " + (go == null ? "no object" : go.name + " is not active"));
				return false;
			}
			Enter(go);
			Down(go);
			Up(go);
			bool clicked = Send<IPointerClickHandler>(go, (h, d) => h.OnPointerClick(d));
			Exit(go);
			return clicked;
		}
	}
}
