/*
 * Plain field containers for unmanaged calls: point, rectangle, size, message, paint,
 * mouse-tracking and blend structures. Each uses sequential layout, so native field order equals
 * declaration order.
 */
using System;
using System.Runtime.InteropServices;

namespace com.bravoro.zendetro.Win32
{
	/// <summary>
	/// The Win32 structures passed by reference to the USER32 functions, in their native layout.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;
		public int y;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SIZE
	{
		public int cx;
		public int cy;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct MSG
	{
		public IntPtr hwnd;
		public int message;
		public IntPtr wParam;
		public IntPtr lParam;
		public int time;
		/// <summary>
		/// The message point is stored as two separate ints, pt_x and pt_y. They take the same
		/// sequential positions that a nested POINT would.
		/// </summary>
		public int pt_x;
		public int pt_y;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct PAINTSTRUCT
	{
		public IntPtr hdc;
		public int fErase;
		public RECT rcPaint;
		public int fRestore;
		public int fIncUpdate;
		/// <summary>
		/// rgbReserved is marshalled inline as a fixed block of 32 bytes, so the managed struct
		/// keeps the native size.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public byte[] rgbReserved;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TRACKMOUSEEVENTS
	{
		public int cbSize;
		public uint dwFlags;
		public IntPtr hWnd;
		public uint dwHoverTime;
	}

	/// <summary>
	/// Pack = 1 keeps the four bytes contiguous, with no padding between them.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct BLENDFUNCTION
	{
		public byte BlendOp;
		public byte BlendFlags;
		public byte SourceConstantAlpha;
		public byte AlphaFormat;
	}
}
