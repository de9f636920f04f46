/*
 * Declares the user32 DDEML entry points and the constants the client code passes to them. Each
 * XTYP_ value joins a transaction code with its class bit; for example, XTYP_ADVSTART is 0x0030 |
 * 0x1000 = 0x1030, and XTYP_REQUEST is 0x00B0 | 0x2000 = 0x20B0. Callers in this namespace create
 * and query string handles with CP_WINANSI and request data as CF_TEXT.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BravoRo.ExcelDDE
{
	internal sealed class UnsafeNative
	{
		internal const uint XCLASS_BOOL = 0x1000;
		internal const uint XCLASS_FLAGS = 0x4000;
		internal const uint XCLASS_NOTIFICATION = 0x8000;
		/// <summary>
		/// The advise callback returns this value to acknowledge an XTYP_ADVDATA transaction.
		/// </summary>
		internal const uint DDE_FACK = 0x8000;
		internal const int CP_WINANSI = 1004;
		internal const int CP_WINUNICODE = 1200;
		internal const uint CF_TEXT = 1;
		internal const uint XTYP_ADVSTART = 0x0030 | XCLASS_BOOL;
		internal const uint XTYP_ADVSTOP = 0x0040 | XCLASS_NOTIFICATION;
		internal const uint XTYP_ADVDATA = 0x0010 | XCLASS_FLAGS;
		public const uint XCLASS_DATA = 0x2000;
		public const uint XTYP_REQUEST = 0x00B0 | XCLASS_DATA;

		[DllImport("user32")]
		internal static extern uint DdeInitialize(
			ref uint pidInst, 
			DdeCallback pfnCallback, 
			uint afCmd,
			uint ulRes
			);

		[DllImport("user32")]
		internal static extern bool DdeUninitialize(
			uint	pidInst
			);

		[DllImport("user32")]
		internal static extern IntPtr DdeCreateStringHandle(
			uint pidInst,
			string sz,
			int iCodePage
			);

		[DllImport("user32")]
		internal static extern bool DdeFreeStringHandle(
			uint pidInst,
			IntPtr hsz
			);

		[DllImport("user32")]
		internal static extern IntPtr DdeConnect(
			uint pidInst,
			IntPtr hszService,
			IntPtr hszTopic,
			IntPtr pCC
			);

		[DllImport("user32")]
		internal static extern bool DdeDisconnect(
			IntPtr hData
			);

		[DllImport("user32")]
		internal static extern IntPtr DdeClientTransaction (
			IntPtr pData,
			uint cbData,
			IntPtr hConv,
			IntPtr hszItem,
			uint wFmt,
			uint wType,
			uint dwTimeout,
			ref uint pdwResult
			);

		/// <summary>
		/// Called with a null destination and cbMax 0 to get the size, then again with a buffer of
		/// that size to copy the bytes.
		/// </summary>
		[DllImport("user32")]
		internal static extern uint DdeGetData (
			IntPtr hData,
			[Out] byte[] pDst,
			uint cbMax,
			uint cbOff
			);

		/// <summary>
		/// cchMax is the StringBuilder capacity, which bounds how many characters come back.
		/// </summary>
		[DllImport("user32")]
		internal static extern uint DdeQueryString(
			uint idInst,
			IntPtr hsz,
			StringBuilder psz,
			uint cchMax,
			int iCodePage
			);

		[DllImport("user32")]
		public static extern bool DdeFreeDataHandle(
			IntPtr hData
			);

		/// <summary>
		/// Signature of the callback handed to DdeInitialize. The delegate instance must stay
		/// referenced for as long as DDEML can call it.
		/// </summary>
		internal delegate IntPtr DdeCallback(uint uType,uint uFmt,IntPtr hConv,IntPtr hsz1,IntPtr hsz2,IntPtr hData,uint dwData1,uint dwData2);
	}
}
