// Stand-in for the Unity engine core (UnityEngine, UnityEngine.Events, UnityEngine.SceneManagement):
// game objects and transforms, components and their messages, the frame loop driven by Host, input,
// PlayerPrefs, JsonUtility, Resources, scenes and a plain 2D physics. Nothing is drawn and no sound
// is played. Host is the part that the player and the tests drive, in the place of Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => a * d;
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => $"({x:F2}, {y:F2})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		/// <summary>
		/// t is not clamped here, so a t outside 0 to 1 extrapolates: Lerp(a, b, 2) gives 2b − a.
		/// Unity's Vector3.Lerp clamps t and would give b.
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		static Quaternion Axis(float deg, float ax, float ay, float az)
		{
			double h = deg * Math.PI / 360;
			float s = (float)Math.Sin(h);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
		}

		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
				float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
				double ex = Math.Asin(Math.Clamp(-m12, -1, 1)), ey = Math.Atan2(m02, m22), ez = Math.Atan2(m10, m11);
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}

		static float Deg(double rad)
		{
			double d = rad * 180 / Math.PI % 360;
			if (d < 0) d += 360;
			return (float)(Math.Abs(d - 360) < 1e-4 ? 0 : d);
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		public static bool operator ==(Color p, Color q)
		{
			float dr = p.r - q.r, dg = p.g - q.g, db = p.b - q.b, da = p.a - q.a;
			return dr * dr + dg * dg + db * db + da * da < 1e-10f;
		}
		public static bool operator !=(Color p, Color q) => !(p == q);
		public override bool Equals(object o) => o is Color c && this == c;
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents => size * 0.5f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Min(float a, float b) => Math.Min(a, b);
	}

	public static class Random
	{
		/// <summary>
		/// The fixed seed 1 gives the same numbers on every run, unlike Unity, which seeds its
		/// generator differently on each launch. NextDouble stays below 1, so Range never returns
		/// max, which Unity's float Range can return.
		/// </summary>
		static readonly System.Random rng = new System.Random(1);
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					var v = new Vector3(Range(-1, 1), Range(-1, 1), Range(-1, 1));
					if (v.magnitude <= 1) return v;
				}
			}
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
	}

	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Write("Log", message);
		public static void LogWarning(object message) => Host.Write("Warning", message);
		public static void LogError(object message) => Host.Write("Error", message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		/// <summary>
		/// Only the type and message are written, without the stack trace that Unity logs with an
		/// exception.
		/// </summary>
		public static void LogException(Exception e) => Host.Write("Exception", e.GetType().Name + ": " + e.Message);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is a fixed 1136 by 640 whatever the display, where Unity reports the current
		/// screen or window size.
		/// </summary>
		public static int width => 1136;
		public static int height => 640;
	}

	public static class Application
	{
		/// <summary>A player platform, never an editor: no editor-only path of the game opens here.</summary>
		public static RuntimePlatform platform => RuntimePlatform.IPhonePlayer;
		public static string persistentDataPath => Host.DataPath;
		public static SystemLanguage systemLanguage => Host.SystemLanguage;
		/// <summary>
		/// Setting it changes nothing here: frames run only when Host.Frame is called, with the dt
		/// it is given.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Nothing opens here: the URL is only recorded in Host.OpenedUrls and logged.
		/// </summary>
		public static void OpenURL(string url)
		{
			Host.OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL " + url);
		}
		/// <summary>
		/// The program goes on after Quit: the call is counted and logged, OnApplicationQuit goes
		/// to live scripts, and frames still run if the driver calls them. PlayerPrefs are not
		/// saved here, though Unity writes them to disk on quit.
		/// </summary>
		public static void Quit()
		{
			Host.QuitCount++;
			Debug.Log("Application.Quit");
			Host.Send("OnApplicationQuit");
		}
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetKeyUp(KeyCode k) => up.Contains(k);
	}

	/// <summary>Ints and strings kept in PlayerPrefs.json under persistentDataPath, written on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string FilePath => Path.Combine(Host.DataPath, "PlayerPrefs.json");

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		internal static void Reload() => values = null;
		public static int GetInt(string key, int defaultValue = 0) =>
			Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
		public static string GetString(string key, string defaultValue = "") =>
			Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);
		public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void Save()
		{
			Directory.CreateDirectory(Host.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	/// <summary>Public fields of plain serializable classes, as Unity's JsonUtility writes them.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		/// <summary>
		/// System.Text.Json also writes and reads public properties, which Unity's JsonUtility
		/// skips. Private fields marked SerializeField are not written here, though JsonUtility
		/// writes them.
		/// </summary>
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}

	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object obj, float t = 0)
		{
			if (obj) Host.destroyQueue.Add((obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// The root of the object's hierarchy is kept whatever the object's depth. Unity
			// applies DontDestroyOnLoad only to root objects and gives a warning for a child.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Clone(original, parent, false);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var clone = (T)Host.Clone(original, null, true);
			var tr = clone as Transform ?? (clone as GameObject)?.transform ?? (clone as Component).transform;
			tr.position = position;
			tr.rotation = rotation;
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object => Host.Live<T>().FirstOrDefault();
		public static Object FindObjectOfType(Type type) => Host.Live<Component>().FirstOrDefault(type.IsInstanceOfType);
		public static T[] FindObjectsOfType<T>() where T : Object => Host.Live<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type) => Host.Live<Component>().Where(type.IsInstanceOfType).ToArray();
	}

	public sealed class GameObject : Object
	{
		internal Transform tr;
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true, isAsset, keep;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			isAsset = Host.buildingAsset;
			tr = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			tr.go = this;
			this.components.Add(tr);
			if (!isAsset) Host.roots.Add(this);
			foreach (var t in components)
			{
				if (t != typeof(RectTransform)) AddComponent(t);
			}
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && !destroyed && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			var before = Host.Subtree(this).Where(g => g.activeInHierarchy).ToList();
			selfActive = value;
			if (value)
			{
				// Wake only reaches scripts that are not yet awoken. A script that woke before
				// gets no OnEnable when its object is turned on again, whereas Unity sends
				// OnEnable on each activation.
				Host.Wake(this);
			}
			else
			{
				foreach (var g in before)
				{
					foreach (var b in g.components.OfType<Behaviour>().ToList())
					{
						if (b.enabled && b.awoken) Host.Call(b, "OnDisable");
					}
				}
			}
		}

		public static GameObject Find(string name)
		{
			foreach (var root in Host.roots.ToList())
			{
				if (!root.selfActive) continue;
				if (name.Contains('/'))
				{
					var parts = name.Split('/', 2);
					if (root.name != parts[0]) continue;
					var t = root.tr.Find(parts[1]);
					if (t != null && t.go.activeInHierarchy) return t.go;
					continue;
				}
				var found = Host.Subtree(root, false).FirstOrDefault(g => g.name == name);
				if (found != null) return found;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.type) == null) AddComponent(req.type);
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (activeInHierarchy) Host.Wake(this);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		/// <summary>Searches this object and the children that are active below it (all of them with includeInactive).</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			Host.Subtree(this, includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
		/// <summary>Searches this object and its parents; a search from an inactive object finds nothing.</summary>
		public T GetComponentInParent<T>()
		{
			if (!activeInHierarchy) return default;
			for (var t = tr; t != null; t = t.parentTr)
			{
				var c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;
		public GameObject gameObject => go;
		public Transform transform => go.tr;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (!go.activeInHierarchy) return;
				// As with SetActive, a script that has already woken gets no OnEnable when it is
				// enabled again, though Unity sends one each time a script is enabled.
				if (value) Host.Wake(go); else if (awoken) Host.Call(this, "OnDisable");
			}
		}
		public bool isActiveAndEnabled => on && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation { target = this, method = methodName, due = Time.time + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Host.invokes.Add(new Host.Invocation { target = this, method = methodName, due = Time.time + time, rate = repeatRate });
		public void CancelInvoke() => Host.invokes.RemoveAll(i => i.target == (object)this);
		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => parentTr; set => SetParent(value, true); }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (parentTr != null) parentTr.children.Remove(this);
			else Host.roots.Remove(go);
			parentTr = p;
			if (p != null) p.children.Add(this);
			else if (!go.isAsset) Host.roots.Add(go);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}

		public Transform root => parentTr == null ? this : parentTr.root;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Vector3 lossyScale => parentTr == null ? localScale : Vector3.Scale(parentTr.lossyScale, localScale);
		public Quaternion rotation
		{
			get => parentTr == null ? localRotation : parentTr.rotation * localRotation;
			set => localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value;
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => parentTr == null ? localPosition : parentTr.TransformPoint(localPosition);
			set => localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value);
		}

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var d = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}

		/// <summary>A path of child names, inactive children included, as Unity's Transform.Find.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Rect rect;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// The default is 3.2, where a new camera in Unity has an orthographic size of 5.
		/// </summary>
		public float orthographicSize = 3.2f;
		public Rect rect = new Rect(0, 0, 1, 1);
	}

	public class Canvas : Behaviour { }

	public class Sprite : Object
	{
		public Vector2 size = Vector2.one;
		/// <summary>A blank placeholder sprite of the given size in world units.</summary>
		public static Sprite Blank(string name, float width, float height) => new Sprite { name = name, size = new Vector2(width, height) };
		public Bounds bounds => new Bounds(Vector3.zero, size);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		Vector2? drawSize;
		public Vector2 size { get => drawSize ?? (sprite != null ? sprite.size : Vector2.one); set => drawSize = value; }
		public override Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)));
			}
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		/// <summary>A blank clip: it has a name and a length and holds no sound.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Pause or Stop because no clip ever ends here. Unity clears it
		/// when a clip that does not loop finishes.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
		public void Stop() => isPlaying = false;
	}

	public struct AnimatorStateInfo
	{
		public float length;
	}

	/// <summary>Keeps the state the code plays and the triggers it sets; lengths come from the placeholder.</summary>
	public class Animator : Behaviour
	{
		public string state = "";
		public Dictionary<string, float> lengths = new Dictionary<string, float>();
		public List<string> triggers = new List<string>();
		public void Play(string stateName) => state = stateName;
		/// <summary>Play already takes effect at once here, so there is nothing left to apply.</summary>
		public void Update(float deltaTime) { }
		/// <summary>
		/// Triggers only pile up in this list and change no state. In Unity a trigger drives a
		/// transition in the controller and is reset once it is used.
		/// </summary>
		public void SetTrigger(string name) => triggers.Add(name);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			new AnimatorStateInfo { length = lengths.TryGetValue(state, out var l) ? l : 1f };
	}

	public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constantMin, constantMax;
		}

		public struct MainModule
		{
			internal ParticleSystem system;
			public MinMaxCurve startLifetime { get => system.lifetime; set => system.lifetime = value; }
			public MinMaxCurve startSpeed { get => system.speed; set => system.speed = value; }
			public MinMaxCurve startSize { get => system.size; set => system.size = value; }
		}

		public MinMaxCurve lifetime, speed, size;
		public MainModule main => new MainModule { system = this };
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		/// <summary>A kinematic body moves by its velocity only: no gravity and it is not held up by ground.</summary>
		public bool isKinematic;
		internal Vector2 lastPosition;
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		/// <summary>
		/// Bodies never sleep here, so there is nothing to wake.
		/// </summary>
		public void WakeUp() { }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Vector2 Size => Vector2.zero;
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		/// <summary>
		/// Rotation is ignored: the box keeps its scaled size along the world axes, where Unity's
		/// bounds enclose the rotated shape. A capsule is taken as its box.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(Size.x * s.x), Math.Abs(Size.y * s.y)));
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 Size => size;
	}

	public class CapsuleCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 Size => size;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
	}

	public static class LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		/// <summary>Layers are project settings: a name first asked for gets the next free user layer.</summary>
		public static int NameToLayer(string name)
		{
			// Unity's NameToLayer returns -1 for a name not set among the project's layers. Here
			// any name gets a layer, and a name asked for again gets the same one.
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}
	}

	/// <summary>
	/// Plain physics: bodies integrate velocity and gravity each fixed step, colliders are axis-aligned
	/// boxes, and overlapping colliders get trigger and collision messages. The one response is that a
	/// dynamic body stops at a solid collider that has no dynamic body: on top of it when falling, so it
	/// can stand, and at its side when it moves into it from beside, so a wall or a closed door blocks;
	/// what it moves by then is the velocity its script sets each step.
	/// </summary>
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		const float Touch = 0.01f;

		static bool Overlap(Bounds a, Bounds b, float slack) =>
			a.min.x < b.max.x + slack && b.min.x < a.max.x + slack && a.min.y < b.max.y + slack && b.min.y < a.max.y + slack;

		public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
		{
			// The angle is ignored and the box is always axis-aligned, unlike Unity, which rotates
			// the box by the angle.
			var box = new Bounds(point, size);
			return Host.Live<Collider2D>().FirstOrDefault(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(c.bounds, box, 0));
		}

		internal static void Reset() => contacts.Clear();

		internal static void Step(float dt)
		{
			var bodies = Host.Live<Rigidbody2D>().ToList();
			foreach (var rb in bodies)
			{
				rb.lastPosition = rb.position;
				if (!rb.isKinematic) rb.velocity += gravity * rb.gravityScale * dt;
				rb.position += rb.velocity * dt;
			}
			var colliders = Host.Live<Collider2D>().Where(c => c.enabled).ToList();
			foreach (var rb in bodies.Where(b => !b.isKinematic))
			{
				foreach (var mine in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == rb))
				{
					foreach (var solid in colliders.Where(c => !c.isTrigger && (c.attachedRigidbody == null || c.attachedRigidbody.isKinematic)))
					{
						Bounds a = mine.bounds, b = solid.bounds;
						float fallen = rb.lastPosition.y - rb.position.y, moved = rb.position.x - rb.lastPosition.x;
						if (rb.velocity.y <= 0 && Overlap(a, b, 0) && a.min.y + fallen >= b.max.y - Touch)
						{
							rb.position += new Vector2(0, b.max.y - a.min.y);
							rb.velocity = Vector2.zero;
							continue;
						}
						// A wall stops a body that moved into it from beside; a top at the feet is ground.
						bool beside = a.min.y + fallen < b.max.y - Touch && a.max.y + fallen > b.min.y && (a.max.x - moved <= b.min.x + Touch || a.min.x - moved >= b.max.x - Touch);
						if (Overlap(a, b, 0) && beside && b.max.y > a.min.y + Touch)
						{
							rb.position += new Vector2(moved > 0 ? b.min.x - a.max.x : b.max.x - a.min.x, 0);
							rb.velocity = new Vector2(0, rb.velocity.y);
						}
					}
				}
			}
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
					if ((ra == null && rbb == null) || ra == rbb) continue;
					if (!a.isTrigger && !b.isTrigger && (ra == null || ra.isKinematic) && (rbb == null || rbb.isKinematic)) continue;
					if (Overlap(a.bounds, b.bounds, Touch)) now.Add((a, b));
				}
			}
			foreach (var pair in now) Contact(pair, contacts.Contains(pair) ? "Stay" : "Enter");
			foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList()) Contact(pair, "Exit");
			contacts = now;
		}

		static void Contact((Collider2D a, Collider2D b) p, string phase)
		{
			if (p.a.isTrigger || p.b.isTrigger)
			{
				Host.SendTo(p.a.gameObject, "OnTrigger" + phase + "2D", p.b);
				Host.SendTo(p.b.gameObject, "OnTrigger" + phase + "2D", p.a);
			}
			else
			{
				Host.SendTo(p.a.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = p.b });
				Host.SendTo(p.b.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = p.a });
			}
		}
	}

	/// <summary>Registered assets by path, and string tables read from Resources/&lt;path&gt;.txt.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			if (Host.assets.TryGetValue(path, out var obj)) return obj;
			if (Host.assetBuilders.TryGetValue(path, out var build))
			{
				Host.buildingAsset = true;
				try { obj = build(); }
				finally { Host.buildingAsset = false; }
				obj.name = path.Substring(path.LastIndexOf('/') + 1);
				return Host.assets[path] = obj;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			// A text file gives a new TextAsset on each call, named with the whole path. Unity
			// returns the same loaded asset, named with the file name alone.
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			var obj = Load(path);
			return systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
		}

		public static T Load<T>(string path) where T : Object => Load(path) as T;

		public static Object[] LoadAll(string path) =>
			Host.assetBuilders.Keys.Where(k => k.StartsWith(path + "/")).Select(Load).ToArray();
	}

	/// <summary>
	/// The host's part: what Unity does around the game's scripts. It keeps the scene, runs one frame a
	/// call, takes the driver's keys, registers the scene builders and assets, and records what the game
	/// asks of the device (URLs opened, quits) and what it logs.
	/// </summary>
	public static class Host
	{
		public class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float due, rate;
		}

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Func<Object>> assetBuilders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static bool buildingAsset;
		static int loading;
		static float fixedTime;
		static string pendingScene;

		public static string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".platformer-data");
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> Logs = new List<string>();
		public static int QuitCount;
		public static string SceneName { get; private set; } = "";
		/// <summary>Called with each line the game logs; the player prints them.</summary>
		public static Action<string> OnLog;
		/// <summary>Called when a Text's text is set; the player prints it.</summary>
		public static Action<Component, string> OnText;

		static Host()
		{
			// SDK.cs imports its iOS plugin as "__Internal": point that name at the stand-in library.
			AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) =>
				name == "__Internal" ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "lib__Internal.so")) : IntPtr.Zero;
		}

		internal static void Write(string kind, object message)
		{
			string line = kind == "Log" ? "" + message : kind + ": " + message;
			Logs.Add(line);
			OnLog?.Invoke(line);
		}

		/// <summary>Empties the scene and the clock, keys, tweens and saved preferences, for a fresh start.</summary>
		public static void Reset(string dataPath, bool clearData)
		{
			foreach (var g in roots.ToList()) Kill(g);
			roots.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			Physics2D.Reset();
			DG.Tweening.DOTween.Clear();
			Input.down.Clear(); Input.up.Clear(); Input.nextDown.Clear(); Input.nextUp.Clear();
			Time.timeScale = 1; Time.time = 0;
			fixedTime = 0;
			pendingScene = null;
			DataPath = dataPath;
			if (clearData && Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
			Directory.CreateDirectory(dataPath);
			PlayerPrefs.Reload();
			OpenedUrls.Clear();
			Logs.Clear();
			QuitCount = 0;
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static void RegisterAsset(string path, Func<Object> build) => assetBuilders[path] = build;

		/// <summary>Builds objects as a scene does: their Awake and OnEnable run once all are in place.</summary>
		public static T Build<T>(Func<T> build)
		{
			loading++;
			T result;
			try { result = build(); }
			finally { loading--; }
			foreach (var root in roots.ToList()) Wake(root);
			return result;
		}

		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded");
				return;
			}
			foreach (var g in roots.Where(r => !r.keep).ToList()) Kill(g);
			SceneName = name;
			Write("Log", "[Scene] " + name);
			Build(() => { build(); return 0; });
		}

		internal static void RequestScene(string name) => pendingScene = name;

		public static void KeyDown(KeyCode key) => Input.nextDown.Add(key);
		public static void KeyUp(KeyCode key) => Input.nextUp.Add(key);

		/// <summary>Sends OnApplicationPause(paused) to every live script, as when the app goes to the background and back.</summary>
		public static void Pause(bool paused) => Send("OnApplicationPause", paused);

		/// <summary>Runs frames of dt seconds (unscaled) until the given time has passed.</summary>
		public static void Run(float seconds, float dt = 1 / 60f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
		}

		/// <summary>One frame: Start, FixedUpdate and physics, Update, Invoke, tweens, LateUpdate, destroys, scene load.</summary>
		public static void Frame(float dt = 1 / 60f)
		{
			float scaled = dt * Time.timeScale;
			Time.deltaTime = scaled;
			Time.time += scaled;
			Input.down.Clear(); Input.up.Clear();
			Input.down.UnionWith(Input.nextDown); Input.up.UnionWith(Input.nextUp);
			Input.nextDown.Clear(); Input.nextUp.Clear();
			RunStarts();
			fixedTime += scaled;
			while (fixedTime >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = scaled;
			CallAll("Update");
			RunInvokes();
			DG.Tweening.DOTween.Update(scaled, dt);
			CallAll("LateUpdate");
			foreach (var d in destroyQueue.Where(d => d.due <= Time.time + 1e-4f).ToList())
			{
				destroyQueue.Remove(d);
				if (d.obj is GameObject g) Kill(g);
				else if (d.obj is Component c && c.go != null)
				{
					// A component destroyed on its own gets OnDestroy even if it never woke, and
					// gets no OnDisable. Unity sends OnDisable first and sends OnDestroy only to a
					// script whose object has been active.
					Call(c, "OnDestroy");
					c.destroyed = true;
					c.go.components.Remove(c);
				}
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		static void RunStarts()
		{
			for (int round = 0; round < 10; round++)
			{
				var pending = Behaviours().Where(b => b.awoken && !b.started && b.isActiveAndEnabled).ToList();
				if (pending.Count == 0) return;
				foreach (var b in pending)
				{
					if (b.started || !b.isActiveAndEnabled) continue;
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.Where(i => i.due <= Time.time + 1e-4f).ToList())
			{
				if (!inv.target)
				{
					invokes.Remove(inv);
					continue;
				}
				if (inv.rate > 0) inv.due += inv.rate; else invokes.Remove(inv);
				Call(inv.target, inv.method);
			}
		}

		internal static IEnumerable<GameObject> Subtree(GameObject g, bool includeInactive = true)
		{
			yield return g;
			foreach (var c in g.tr.children.ToList())
			{
				if (!includeInactive && !c.go.selfActive) continue;
				foreach (var d in Subtree(c.go, includeInactive)) yield return d;
			}
		}

		static IEnumerable<Behaviour> Behaviours() => Live<Behaviour>();

		/// <summary>Components of live, active objects in the scene, in hierarchy order.</summary>
		internal static IEnumerable<T> Live<T>() =>
			roots.Where(r => r.selfActive).ToList().SelectMany(r => Subtree(r, false)).SelectMany(g => g.components.OfType<T>().ToList());

		static void CallAll(string method)
		{
			foreach (var b in Behaviours().Where(b => b.started).ToList())
			{
				if (b && b.isActiveAndEnabled) Call(b, method);
			}
		}

		/// <summary>Awake and OnEnable for the active, enabled scripts under g that have not had them.</summary>
		internal static void Wake(GameObject g)
		{
			if (loading > 0 || g.isAsset || !g.activeInHierarchy) return;
			foreach (var o in Subtree(g).Where(o => o.activeInHierarchy).ToList())
			{
				foreach (var c in o.components.ToList())
				{
					if (!c.awoken && c is Behaviour)
					{
						c.awoken = true;
						Call(c, "Awake");
						if (((Behaviour)c).isActiveAndEnabled) Call(c, "OnEnable");
					}
				}
			}
		}

		static void Kill(GameObject g)
		{
			if (g.destroyed) return;
			foreach (var o in Subtree(g).ToList())
			{
				foreach (var c in o.components.ToList())
				{
					// Only OnDestroy is sent here. Unity first sends OnDisable to each active,
					// enabled script that is being destroyed.
					if (c.awoken) Call(c, "OnDestroy");
					c.destroyed = true;
				}
				o.destroyed = true;
			}
			if (g.tr.parentTr != null) g.tr.parentTr.children.Remove(g.tr);
			roots.Remove(g);
			destroyQueue.RemoveAll(d => d.obj == (Object)g);
		}

		/// <summary>Sends a message to every live script, like Unity's application events.</summary>
		internal static void Send(string method, params object[] args)
		{
			foreach (var b in Behaviours().ToList()) Call(b, method, args);
		}

		internal static void SendTo(GameObject g, string method, object arg)
		{
			if (!g.activeInHierarchy) return;
			foreach (var b in g.components.OfType<Behaviour>().ToList())
			{
				// Only enabled scripts get the message here. Unity also sends collision and
				// trigger messages to disabled scripts.
				if (b.enabled) Call(b, method, arg);
			}
		}

		/// <summary>Calls a script's method by name, as Unity sends messages; an exception is logged and the frame goes on.</summary>
		public static void Call(Component target, string method, params object[] args)
		{
			var key = (target.GetType(), method + args.Length);
			if (!methods.TryGetValue(key, out var mi))
			{
				for (var t = target.GetType(); t != null && mi == null; t = t.BaseType)
				{
					mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
				}
				methods[key] = mi;
			}
			if (mi == null) return;
			try
			{
				mi.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				Write("Exception", "  at " + target.GetType().Name + "." + method + " " + e.InnerException.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
			}
		}

		/// <summary>Unity's Instantiate: a deep copy with components and serialized fields, inner references re-pointed.</summary>
		internal static Object Clone(Object original, Transform parent, bool worldStays)
		{
			var srcGo = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			bool wasAsset = buildingAsset;
			buildingAsset = true;
			GameObject copy;
			try { copy = CopyTree(srcGo, map); }
			finally { buildingAsset = wasAsset; }
			foreach (var pair in map.ToList())
			{
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			}
			foreach (var g in Subtree(copy)) g.isAsset = buildingAsset;
			copy.name = srcGo.name + "(Clone)";
			copy.tr.localPosition = srcGo.tr.localPosition;
			copy.tr.localRotation = srcGo.tr.localRotation;
			copy.tr.localScale = srcGo.tr.localScale;
			if (!copy.isAsset) roots.Add(copy);
			if (parent != null) copy.tr.SetParent(parent, worldStays);
			Wake(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var types = src.tr is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
			var g = new GameObject(src.name, types) { layer = src.layer, tag = src.tag, selfActive = src.selfActive };
			map[src] = g;
			map[src.tr] = g.tr;
			if (src.tr is RectTransform r) ((RectTransform)g.tr).rect = r.rect;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = g;
				g.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in src.tr.children)
			{
				var cg = CopyTree(child.go, map);
				cg.tr.parentTr = g.tr;
				g.tr.children.Add(cg.tr);
				cg.tr.localPosition = child.localPosition;
				cg.tr.localRotation = child.localRotation;
				cg.tr.localScale = child.localScale;
			}
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false) || typeof(Component).Assembly == t.Assembly;
					bool listeners = false;
					for (var ft = f.FieldType; ft != null; ft = ft.BaseType) listeners |= ft.Namespace == "UnityEngine.Events";
					if (serialized && !listeners && !f.IsInitOnly && !f.IsLiteral) f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			// A dictionary is copied entry by entry, with its keys and values shared. Unity does
			// not serialize dictionaries, so a clone there keeps whatever the field's initializer
			// made.
			if (v is IDictionary dict)
			{
				var copy = (IDictionary)Activator.CreateInstance(v.GetType());
				foreach (DictionaryEntry e in dict) copy[e.Key] = e.Value;
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (v is Array arr)
			{
				var copy = Array.CreateInstance(v.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
				return copy;
			}
			if (v.GetType().IsDefined(typeof(SerializableAttribute), false))
			{
				var copy = Activator.CreateInstance(v.GetType());
				foreach (var f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) f.SetValue(copy, CopyValue(f.GetValue(v), map));
				return copy;
			}
			return v;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke()
		{
			foreach (var l in listeners.ToList()) l();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void Invoke(T0 arg)
		{
			foreach (var l in listeners.ToList()) l(arg);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		/// <summary>As in Unity, the scene changes at the end of the frame; the host's builder makes its objects.</summary>
		public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
		public static Scene GetActiveScene() => new Scene { name = Host.SceneName };
	}
}
