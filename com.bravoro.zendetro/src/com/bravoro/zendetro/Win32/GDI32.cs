/*
 * Declares the gdi32.dll entry points for copying pixels between device contexts, with BitBlt's
 * raster code held in an enum. Under the usual GDI sequence, a caller creates a compatible DC and
 * bitmap and selects the bitmap in. It then calls BitBlt, selects the old object back, and frees
 * both with DeleteObject and DeleteDC.
 */
using System;
using System.Runtime.InteropServices;

namespace com.bravoro.zendetro.Win32
{
	/// ------------------------------------------------------------------------
	/// Provides access to the unmanaged graphics device interface dll
	public class GDI32
	{
		/// <summary>
		/// Raster operation codes for BitBlt.
		/// </summary>
		public enum TernaryRasterOperations
		{
			SRCCOPY = 0x00CC0020
		}

		/// <summary>
		/// dwRop is declared as int, so SRCCOPY must be cast from the enum when it is passed.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
	}
}
