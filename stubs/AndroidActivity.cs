// Stand-in for the Android side behind AndroidJavaClass: the UnityPlayer class and its current
// activity. Each call the game makes is recorded in AndroidActivity.calls; GetSysVersion answers
// AndroidActivity.sysVersion, the device's API level, which the driver sets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class AndroidActivity
	{
		public static int sysVersion;
		public static readonly List<string> calls = new List<string>();
	}

	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args)
		{
			AndroidActivity.calls.Add(methodName + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
			Debug.Log("[Android] " + methodName + " " + string.Join(" ", args));
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			object value = methodName == "GetSysVersion" ? AndroidActivity.sysVersion : default(T);
			return (T)value;
		}

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => fieldName == "currentActivity" ? (T)new AndroidJavaObject() : null;

		/// <summary>No native reference is held here, so there is nothing to release.</summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
