/*
 * Declares P/Invoke entry points in IQ32.dll for registering and removing a client app by window
 * handle, setting a callback, and setting or clearing auto-login. The caller must keep the
 * callback delegate referenced for as long as native code may call it.
 */
using System;
using System.Runtime.InteropServices;

internal class NativeMethods
{
	[DllImport("IQ32.dll", EntryPoint = "SetCallbackFunction")]
	public static extern void SetCallbackFunction(Delegate callback);
	[DllImport("IQ32.dll", EntryPoint = "RegisterClientApp")]
	public static extern int RegisterClientApp(int windowHandle, string productName, string productKey, string productVersion);
	[DllImport("IQ32.dll", EntryPoint = "RemoveClientApp")]
	public static extern void RemoveClientApp(int windowHandle);
	[DllImport("IQ32.dll", EntryPoint = "SetAutoLogin")]
	public static extern void SetAutoLogin(string user, string password);
	[DllImport("IQ32.dll", EntryPoint = "ClearAutoLogin")]
	public static extern void ClearAutoLogin();
}
