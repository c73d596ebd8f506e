using System;
using System.Runtime.InteropServices;

/// <summary>Reads what the iOS plugin stand-in recorded.</summary>
public static class Native
{
	[DllImport("__Internal")] static extern IntPtr _Calls();
	public static string Calls() => Marshal.PtrToStringUTF8(_Calls());
}
