// Stand-in for DOTween (DG.Tweening, DG.Tweening.Core, DG.Tweening.Plugins.Options): tweens and
// sequences that move values over time on the stand-in engine's clock, with the shortcuts the game
// calls. Tweens start on the next update, read their start value then, and follow their ease; a
// sequence is a timeline of tweens, intervals and callbacks, and may loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core { internal class Namespace { } }
namespace DG.Tweening.Plugins.Options { internal class Namespace { } }

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

	public enum RotateMode { Fast, FastBeyond360 }

	public abstract class Tween
	{
		public object id;
		public object target;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1, doneLoops;
		internal float elapsed;
		internal bool started, killed, ignoreTimeScale;
		internal TweenCallback onComplete;

		internal abstract float Duration { get; }
		internal float Total => Duration * Math.Max(loops, 1);
		internal virtual void Startup() { }
		/// <summary>Puts the tween at a position within one loop, from 0 to Duration.</summary>
		internal abstract void Goto(float position);
		internal virtual void Rewind() { }

		public void Kill(bool complete = false)
		{
			// Completing here only moves the tween to its end position and does not call
			// onComplete, whereas DOTween's Kill(true) completes the tween, which fires its
			// OnComplete, and then kills it.
			if (complete && !killed) Goto(Duration);
			killed = true;
		}

		/// <summary>Moves the tween on by dt; returns false once it has completed.</summary>
		internal bool Advance(float dt)
		{
			if (!started)
			{
				started = true;
				Startup();
			}
			elapsed += dt;
			for (int guard = 0; guard < 1000; guard++)
			{
				if (elapsed < Duration)
				{
					Goto(elapsed);
					return true;
				}
				Goto(Duration);
				doneLoops++;
				if (loops != -1 && doneLoops >= loops)
				{
					onComplete?.Invoke();
					return false;
				}
				elapsed -= Duration;
				Rewind();
				if (Duration <= 0) return true;
			}
			return true;
		}
	}

	public class Tweener : Tween
	{
		readonly float duration;
		readonly Action startup;
		readonly Action<float> apply;

		internal Tweener(object target, float duration, Action startup, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			this.apply = apply;
			DOTween.active.Add(this);
		}

		internal override float Duration => duration;
		internal override void Startup() => startup();

		internal override void Goto(float position)
		{
			if (target is UnityEngine.Object o && !o) return;
			float k = duration <= 0 ? 1 : Mathf.Clamp01(position / duration);
			switch (ease)
			{
				case Ease.Linear: break;
				case Ease.InQuad: k = k * k; break;
				case Ease.InOutQuad: k = k < 0.5f ? 2 * k * k : 1 - 2 * (1 - k) * (1 - k); break;
				default: k = 1 - (1 - k) * (1 - k); break;
			}
			apply(k);
		}
	}

	public sealed class Sequence : Tween
	{
		class Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		readonly List<Item> items = new List<Item>();
		float end;

		internal Sequence() => DOTween.active.Add(this);

		internal override float Duration => end;

		internal void Add(float at, Tween tween, TweenCallback callback)
		{
			if (tween != null)
			{
				DOTween.active.Remove(tween);
				end = Math.Max(end, at + tween.Total);
			}
			else
			{
				end = Math.Max(end, at);
			}
			items.Add(new Item { at = at, tween = tween, callback = callback });
		}

		internal void Extend(float interval) => end += interval;

		internal override void Goto(float position)
		{
			foreach (var item in items.OrderBy(i => i.at).ToList())
			{
				if (killed) return;
				if (item.at > position) continue;
				if (item.callback != null)
				{
					if (item.fired) continue;
					item.fired = true;
					try { item.callback(); }
					catch (Exception e) { Debug.LogWarning("DOTween callback: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim()); }
				}
				else
				{
					var t = item.tween;
					if (!t.started)
					{
						t.started = true;
						t.Startup();
					}
					float local = Math.Min(position - item.at, t.Total);
					float d = t.Duration;
					// A nested tween is only positioned here. Only Advance calls onComplete, so a
					// nested tween's onComplete never fires inside a sequence, unlike DOTween,
					// which runs the callbacks of nested tweens.
					t.Goto(d <= 0 ? d : local >= t.Total ? d : local % d);
				}
			}
		}

		internal override void Rewind()
		{
			foreach (var item in items.AsEnumerable().Reverse())
			{
				item.fired = false;
				if (item.tween != null && item.tween.started) item.tween.Goto(0);
			}
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> active = new List<Tween>();

		public static Sequence Sequence() => new Sequence();

		/// <summary>Kills the running tweens whose id or target is the given object; returns how many.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			var hit = active.Where(t => !t.killed && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))).ToList();
			foreach (var t in hit) t.Kill(complete);
			return hit.Count;
		}

		internal static void Clear() => active.Clear();

		/// <summary>Called once a frame by the stand-in engine with the scaled and unscaled time.</summary>
		internal static void Update(float scaled, float unscaled)
		{
			foreach (var t in active.ToList())
			{
				if (t.killed) continue;
				bool running;
				try { running = t.Advance(t.ignoreTimeScale ? unscaled : scaled); }
				catch (Exception e)
				{
					Debug.LogWarning("DOTween: " + e.GetType().Name + ": " + e.Message);
					running = false;
				}
				if (!running) t.killed = true;
			}
			active.RemoveAll(t => t.killed);
		}

		internal static Tweener To(object target, float duration, Func<float> get, Action<float> set, float to)
		{
			float from = 0;
			return new Tweener(target, duration, () => from = get(), k => set(from + (to - from) * k));
		}

		internal static Tweener To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 to)
		{
			Vector3 from = Vector3.zero;
			return new Tweener(target, duration, () => from = get(), k => set(from + (to - from) * k));
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var s = DOTween.Sequence();
			s.ignoreTimeScale = ignoreTimeScale;
			s.Add(delay, null, callback);
			return s;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static Sequence Append(this Sequence s, Tween t) { s.Add(s.Duration, t, null); return s; }
		public static Sequence AppendInterval(this Sequence s, float interval) { s.Extend(interval); return s; }
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.Duration, null, callback); return s; }
	}

	/// <summary>The DO... shortcuts that the game calls.</summary>
	public static class ShortcutExtensions
	{
		public static Tweener DOMoveX(this Transform t, float to, float duration) =>
			DOTween.To(t, duration, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), to);
		public static Tweener DOMoveX(this Rigidbody2D rb, float to, float duration) =>
			DOTween.To(rb, duration, () => rb.position.x, x => rb.position = new Vector2(x, rb.position.y), to);
		public static Tweener DOLocalMoveX(this Transform t, float to, float duration) =>
			DOTween.To(t, duration, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), to);
		public static Tweener DOLocalMoveY(this Transform t, float to, float duration) =>
			DOTween.To(t, duration, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), to);
		public static Tweener DOScaleX(this Transform t, float to, float duration) =>
			DOTween.To(t, duration, () => t.localScale.x, x => t.localScale = new Vector3(x, t.localScale.y, t.localScale.z), to);
		public static Tweener DOScale(this Transform t, Vector3 to, float duration) =>
			DOTween.To(t, duration, () => t.localScale, v => t.localScale = v, to);

		/// <summary>Fast mode turns each axis the short way, never more than 180 degrees.</summary>
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 from = Vector3.zero, change = Vector3.zero;
			return new Tweener(t, duration, () =>
			{
				from = t.localEulerAngles;
				change = endValue - from;
				if (mode == RotateMode.Fast) change = new Vector3(Short(change.x), Short(change.y), Short(change.z));
			}, k => t.localRotation = Quaternion.Euler(from + change * k));
		}

		static float Short(float d)
		{
			d %= 360;
			if (d > 180) d -= 360;
			if (d < -180) d += 360;
			return d;
		}

		public static Tweener DOFade(this SpriteRenderer r, float to, float duration) =>
			DOTween.To(r, duration, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), to);
		public static Tweener DOFade(this Graphic g, float to, float duration) =>
			DOTween.To(g, duration, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), to);
	}
}
