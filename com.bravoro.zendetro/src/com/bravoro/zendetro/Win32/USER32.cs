using System;
using System.Runtime.InteropServices;

using POINT = com.bravoro.zendetro.Win32.POINT;
using RECT = com.bravoro.zendetro.Win32.RECT;
using PAINTSTRUCT = com.bravoro.zendetro.Win32.PAINTSTRUCT;
using MSG = com.bravoro.zendetro.Win32.MSG;
using SIZE = com.bravoro.zendetro.Win32.SIZE;
using BLENDFUNCTION = com.bravoro.zendetro.Win32.BLENDFUNCTION;
using TRACKMOUSEEVENTS = com.bravoro.zendetro.Win32.TRACKMOUSEEVENTS;

namespace com.bravoro.zendetro.Win32
{
	/// ------------------------------------------------------------------------
	/// Provides access to an unmanaged user dll
	public class User32 
	{

        #region GetDeskTop
		/// <summary>
		/// Indexes for GetSystemMetrics that give the primary screen width and height.
		/// </summary>
		public const int SM_CXSCREEN = 0;
		public const int SM_CYSCREEN = 1;

		/// <summary>
		/// Gives a handle to the WINDOWS DESKTOP 
		/// </summary>
		[DllImport("user32.dll", EntryPoint="GetDesktopWindow")]
		public static extern IntPtr GetDesktopWindow();

		/// <summary>
		/// Get a handler of device context for the desktop (Monitor) 
		/// </summary>
		[DllImport("user32.dll", EntryPoint="GetWindowDC")]
		public static extern IntPtr GetWindowDC(int ptr);

		/// <summary>
		/// This function creates a new caret shape for the system caret (cursor).
		/// </summary>
		/// <returns>TRUE on success, otherwise FALSE</returns>
		[DllImport("user32.dll", EntryPoint="CreateCaret")]
		public static extern bool CreateCaret( IntPtr hWnd, int hBitmap, int nWidth, int nHeight);

		/// <summary>
		/// This function destroys a caret's current shape, frees the caret from the window,
		/// and removes the caret from the screen.
		/// </summary>
		/// <returns>TRUE on success, otherwise FALSE</returns>
		[DllImport("user32.dll", EntryPoint="DestroyCaret")]
		public static extern bool DestroyCaret();
		
		/// <summary>
		/// Move the caret (cursor) to a new position.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="SetCaretPos")]
		public static extern bool SetCaretPos( int X, int Y );

		#endregion

        #region Declaration
		/// <summary>
		/// Gets an attribute information of a IntPtr
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern int GetWindowLong( IntPtr hWnd, int nIndex );

		/// <summary>
		/// Returns the mouse position on the screen
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern int GetCursorPos( ref POINT pos );

		/// <summary>
		/// Sets an attribute of a windows object
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern int SetWindowLong( IntPtr hWnd, int nIndex, int newLong );

		/// <summary>
		/// Gets an attribute of the system
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern int GetSystemMetrics( int dwFlags );

		/// <summary>
		/// Gets a system attribute/parameter
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool SystemParametersInfo ( uint uiAction, uint uiParam, ref int bRetValue, uint fWinINI );

		/// <summary>
		/// Makes an animation while opening a window
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool AnimateWindow( IntPtr hWnd, uint dwTime, uint dwFlags );

		/// <summary>
		/// Refreshes the window
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool InvalidateRect ( IntPtr hWnd, ref RECT rect, bool erase );

		/// <summary>
		/// Loads a cursor from the default ressource set to set a cursor of the server application
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern IntPtr LoadCursor ( IntPtr hInstance, uint cursor );

		/// <summary>
		/// Sets the wanted cursor to the cursor for the server application
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern IntPtr SetCursor ( IntPtr hCursor );

		/// <summary>
		/// Checks if the server application has the window focus
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern IntPtr GetFocus ();

		/// <summary>
		/// Sets the focus to the server application
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern IntPtr SetFocus ( IntPtr hWnd );

		/// <summary>
		/// Releases the capture 
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool ReleaseCapture ();

		/// <summary>
		/// Waits a new windows message on windows request
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool WaitMessage ();

		/// <summary>
		/// Translates a message to a windows message
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool TranslateMessage( ref MSG msg );

		/// <summary>
		/// Dispatches a message
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool DispatchMessage( ref MSG msg );

		/// <summary>
		/// Post a new message in the queue (no result)
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool PostMessage( IntPtr hWnd, int Msg, uint wParam, uint lParam );

		/// <summary>
		/// Sends a new message in the queue (waits after message is readed)
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern uint SendMessage( IntPtr hWnd, int Msg, uint wParam, uint lParam );

		/// <summary>
		/// Gets a message from the que
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool GetMessage( ref MSG msg, int hWnd, uint wFilterMin, uint wFilterMax );

		/// <summary>
		/// Gets a message from the que (doesn't wait for one)
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool PeekMessage( ref MSG msg, int hWnd, uint wFilterMin, uint wFilterMax, uint wFlag );

		/// <summary>
		/// Prepares a paint for a object with the PAINTSTRUCT
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern IntPtr BeginPaint( IntPtr hWnd, ref PAINTSTRUCT ps );

		/// <summary>
		/// Finishes the request of paint for a object with the PAINTSTRUCT
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool EndPaint( IntPtr hWnd, ref PAINTSTRUCT ps );

		/// <summary>
		/// Prepares a paint for a object with the DDB
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern IntPtr GetDC( IntPtr hWnd );

		/// <summary>
		/// Gets the window device context for a avlid handle
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern IntPtr GetWindowDC( IntPtr hWnd );

		/// <summary>
		/// Releases a DDB request for repaint
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern int ReleaseDC( IntPtr hWnd, IntPtr hDC );

		/// <summary>
		/// Makes a windows object available with a given show extent
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern int ShowWindow( IntPtr hWnd, short cmdShow );
		
		/// <summary>
		/// Moves the window to the position x,y with height and width
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool MoveWindow ( IntPtr hWnd, int x, int y, int width, int height, bool repaint );

		/// <summary>
		/// Moves the window to the position x,y with height and width
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern int SetWindowPos ( IntPtr hWnd, IntPtr hWndAfter, int x, int y, int width, int height, uint flags );

		/// <summary>
		/// Used to update a layered window from a source device context in one call, with colour
		/// key and alpha blending.
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool UpdateLayeredWindow ( IntPtr hwnd, IntPtr hdcDst,ref POINT pptDst, ref SIZE psize, IntPtr hdcSrc, ref POINT pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags );
		/// <summary>
		/// Gets the window coordinates of an window object
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool GetWindowRect ( IntPtr hWnd, ref RECT rect );
		/// <summary>
		/// Uses internal client to host coordinate translation
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool ClientToScreen ( IntPtr hWnd, ref POINT pt );
		/// <summary>
		/// Uses internal screen to host coordinate translation
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool ScreenToClient ( IntPtr hWnd, ref POINT pt );

		/// <summary>
		/// Tracks the mouse position
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool TrackMouseEvent ( ref TRACKMOUSEEVENTS tme );

		/// <summary>
		/// Sets the window region to the desired region
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool SetWindowRgn ( IntPtr hWnd, IntPtr hRgn, bool redraw );

		
		/// <summary>
		/// Gets the handle of the parent object
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern IntPtr GetParent ( IntPtr hWnd );

		/// <summary>
		/// Draws a focus rectange
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool DrawFocusRect ( IntPtr hWnd, ref RECT rect );
		/// <summary>
		/// Draw a control by its drawing function
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool DrawFrameControl( IntPtr hdc, ref RECT lprc, uint uType, uint uState );
		/// <summary>
		/// Hides the caret
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool HideCaret( IntPtr hWnd );
		/// <summary>
		/// Shows the Caret
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool ShowCaret( IntPtr hWnd );

		/// <summary>
		/// Draws a border line
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern bool DrawEdge( IntPtr hdc, ref RECT qrc, uint edge, uint grfFlags );

		#endregion
        #region Misc
		/// <summary>
		/// Gets the status of a key
		/// </summary>
		[DllImport("User32.dll",CharSet=CharSet.Auto)]
		public static extern UInt16 GetKeyState( int virtKey );
		#endregion

        #region use in window
		/// <summary>
		/// Every member is static; instances carry no state.
		/// </summary>
		public User32()
		{
		}
        #endregion
	}
}
