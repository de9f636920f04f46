/*
 * Declares the DDEML imports from user32, together with the transaction-type constants the
 * callback compares against. It also holds a small record of one open conversation and a
 * global-namespace DdeException that carries a failure message. Each transaction type combines a
 * base code with an XCLASS flag. That flag tells the callback which kind of value it must return
 * for the transaction.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace com.bravoro.zendetro.export.Dde
{
	/// <summary>
	/// The DDE Management Library (user32) entry points the DDE client, service and context use.
	/// </summary>
	internal sealed class Ddeml
	{
		internal const uint XCLASS_BOOL = 0x1000;
		internal const uint XCLASS_DATA = 0x2000;
		internal const uint XCLASS_FLAGS = 0x4000;
		internal const uint XCLASS_NOTIFICATION = 0x8000;
		/// <summary>
		/// XTYP_CONNECT carries XCLASS_BOOL, so the callback answers it with a true or false
		/// handle. 0x0060 | 0x1000 gives 0x1060; in the same way REQUEST is 0x20B0 and DISCONNECT
		/// is 0x80C0.
		/// </summary>
		internal const uint XTYP_CONNECT = 0x0060 | XCLASS_BOOL;
		internal const uint XTYP_DISCONNECT = 0x00C0 | XCLASS_NOTIFICATION;
		internal const uint XTYP_EXECUTE = 0x0050 | XCLASS_FLAGS;
		internal const uint XTYP_POKE = 0x0090 | XCLASS_FLAGS;
		internal const uint XTYP_REQUEST = 0x00B0 | XCLASS_DATA;

		/// <summary>
		/// Must match the native DDE callback signature. The delegate instance passed to
		/// DdeInitialize has to stay referenced while the instance lives, or the garbage collector
		/// can free it while native code still calls it.
		/// </summary>
		internal delegate IntPtr DdeDelegate(uint uType, uint uFmt, IntPtr hConv, IntPtr hsz1, IntPtr hsz2, IntPtr hData, uint dwData1, uint dwData2);

		[DllImport("user32")]
		internal static extern uint DdeInitialize(ref uint pidInst, DdeDelegate pfnCallback, uint afCmd, uint ulRes);

		[DllImport("user32")]
		internal static extern bool DdeUninitialize(uint idInst);

		[DllImport("user32")]
		internal static extern IntPtr DdeCreateStringHandle(uint idInst, string psz, int iCodePage);

		[DllImport("user32")]
		internal static extern bool DdeFreeStringHandle(uint idInst, IntPtr hsz);

		[DllImport("user32")]
		internal static extern IntPtr DdeConnect(uint idInst, IntPtr hszService, IntPtr hszTopic, IntPtr pCC);

		[DllImport("user32")]
		internal static extern bool DdeDisconnect(IntPtr hConv);

		[DllImport("user32")]
		internal static extern IntPtr DdeNameService(uint idInst, IntPtr hsz1, IntPtr hsz2, uint afCmd);

		[DllImport("user32")]
		internal static extern IntPtr DdeClientTransaction(IntPtr pData, uint cbData, IntPtr hConv, IntPtr hszItem, uint wFmt, uint wType, uint dwTimeout, ref uint pdwResult);

		[DllImport("user32")]
		internal static extern IntPtr DdeClientTransaction(byte[] pData, uint cbData, IntPtr hConv, IntPtr hszItem, uint wFmt, uint wType, uint dwTimeout, ref uint pdwResult);

		[DllImport("user32")]
		internal static extern uint DdeGetData(IntPtr hData, [Out] byte[] pDst, uint cbMax, uint cbOff);

		[DllImport("user32")]
		internal static extern bool DdeFreeDataHandle(IntPtr hData);

		[DllImport("user32")]
		internal static extern uint DdeQueryString(uint idInst, IntPtr hsz, StringBuilder psz, uint cchMax, int iCodePage);
	}

	/// <summary>
	/// One open conversation: its handle, service and topic.
	/// </summary>
	internal sealed class DdeConversationImpl
	{
		private IntPtr handle;
		private string service;
		private string topic;
		private bool paused;

		/// <summary>
		/// Keeps the plain service and topic names next to the handle, so GetService and GetTopic
		/// return them without any DDEML call.
		/// </summary>
		internal DdeConversationImpl(IntPtr handle, string service, string topic)
		{
			this.handle = handle;
			this.service = service;
			this.topic = topic;
		}

		internal IntPtr Handle
		{
			get { return handle; }
		}

		internal string GetTopic()
		{
			return topic;
		}

		internal string GetService()
		{
			return service;
		}

		internal bool GetIsPaused()
		{
			return paused;
		}
	}
}

/// <summary>
/// A failed DDEML call; wrapped by com.bravoro.zendetro.export.Dde.DdeException for callers.
/// </summary>
public class DdeException : Exception
{
	public DdeException(string message) : base(message)
	{
	}
}
