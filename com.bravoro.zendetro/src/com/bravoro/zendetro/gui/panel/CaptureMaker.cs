using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using com.bravoro.zendetro.Win32;
using CommonLib;

namespace com.bravoro.zendetro.gui.panel {
    /// <summary>
    /// Handles screenshots of the desktop or windows and returns the taken image
    /// as a Bitmap.
    ///
    /// The delay the application waits before a hidden control is captured
    /// can be set.
    /// </summary>
    public class CaptureMaker {


        /// <summary>
        /// Gives the Delay in milliseconds the capturemaker wait until the image is
        /// captured from the screen
        /// </summary>
        public static int HideDelay {
            // Clamped on set to the range 0 to 1000 milliseconds.
            get {
                return hideDelay;
            }
            set {
                if(value < 0) {
                    hideDelay = 0;
                    return;
                }
                if(value > 1000) {
                    hideDelay = 1000;
                    return;
                }

                hideDelay = value;
            }
        }
		/// <summary>
		/// Returns the primary screen only, not the whole virtual desktop across monitors.
		/// </summary>
		public static Size GetDesktopSize()
		{
			int width = User32.GetSystemMetrics(User32.SM_CXSCREEN);
			int height = User32.GetSystemMetrics(User32.SM_CYSCREEN);
			return new Size(width, height);
		}

        /// <summary>
        /// Screenshots the desktop and returns the image.
        /// </summary>
        /// <returns>Bitmap</returns>
        public static Bitmap Desktop() {
			int width = User32.GetSystemMetrics(User32.SM_CXSCREEN);
			int height = User32.GetSystemMetrics(User32.SM_CYSCREEN);
			IntPtr hdcScreen = User32.GetDesktopWindow();
			return CaptureMaker.Window(hdcScreen, 0, 0, width, height);
        }
		/// <summary>
		/// Captures only the working area of the screen holding the control, which leaves out the
		/// taskbar.
		/// </summary>
		public static Bitmap DesktopWA(Control ctl)
		{
			Rectangle r = Screen.GetWorkingArea(ctl);
			IntPtr hdcScreen = User32.GetDesktopWindow();
			return CaptureMaker.Window(hdcScreen, r.X, r.Y, r.Width, r.Height);
		}
        /// <summary>
        /// Screenshots the given Window of the application and returns the image.
        /// This is the same as calling Control(ctl, false, false).
        /// </summary>
        /// <param name="ctl">A Control from whom the window shall be screenshotted</param>
        /// <returns>Bitmap</returns>
        public static Bitmap Control(Control ctl) {
            return Control(ctl, false, false);
        }


        /// <summary>
        /// Screenshots the given Window of the application and returns the image.
        /// </summary>
        /// <param name="ctl">A Control from whom the window shall be screenshotted</param>
        /// <param name="client">Defines whether the shall be captures from as screen or as a client
        /// coordinates.<BR></BR>True: client coordinates will be captured only
        /// <BR></BR>False: the window borders will be captured as well</param>
        /// <param name="under">Defines wether the object shall be hidden and the desktop
        /// underneath it captured instead of the control itself.</param>
        /// <returns>Bitmap</returns>
        public static Bitmap Control(Control ctl, bool client, bool under) {
            Bitmap result;
            Rectangle r, sr;
            // r is in the control's client coordinates and sr in screen coordinates; the capture
            // reads r from the control's own device context and sr from the desktop.
            if(client) {
                r = ctl.ClientRectangle;
                sr = ctl.RectangleToScreen(r);
            }
            else {
                sr = ctl.Bounds;
                // Bounds are relative to the parent, so they are converted to screen coordinates
                // through the parent when one exists.
                if(ctl.Parent != null) {
                    sr = ctl.Parent.RectangleToScreen(sr);
                }
                r = ctl.RectangleToClient(sr);
            }
            // Hides the control and waits HideDelay so the area behind it can repaint before the
            // desktop is read.
            if(under) {
                bool vis = ctl.Visible;
                if(vis == true) {
                    ctl.Visible = false;
                    Thread.Sleep(CaptureMaker.HideDelay);
                }
                IntPtr hdcScreen = User32.GetDesktopWindow();
                result = CaptureMaker.Window(hdcScreen, sr);
                // Restores the visibility the control had before the capture.
                if(ctl.Visible != vis)
                    ctl.Visible = vis;
            } else {
                // Mono has no user32/gdi32 capture: the control's screen rectangle is then read from the screen.
                try { result = CaptureMaker.Window(ctl.Handle, r); } catch (EntryPointNotFoundException) { result = CaptureMaker.FromScreen(sr); }
            }
            return result;
        }

        static Bitmap FromScreen(Rectangle sr) {
            // The area a menu just closed left (popup.makeshot's) is repainted only as its X events are read.
            Application.DoEvents();
            Bitmap result = new Bitmap(sr.Width, sr.Height);
            // X reads nothing off the screen: only the part on it is copied, and the rest stays empty.
            Rectangle on = Rectangle.Intersect(sr, SystemInformation.VirtualScreen);
            if(!on.IsEmpty)
                using(Graphics g = Graphics.FromImage(result))
                    g.CopyFromScreen(on.Location, new Point(on.X - sr.X, on.Y - sr.Y), on.Size);
            return result;
        }
		
		/// <summary>
		/// Screenhost an Rectangle given by Window handle
		/// </summary>
		/// <param name="handle">The Window Handle</param>
		/// <param name="r">Rectangle defining the Window</param>
		/// <returns>Bitmap</returns>
        public static Bitmap Window(IntPtr handle, Rectangle r) {
            return Window(handle, r.X, r.Y, r.Width, r.Height);
        }
        /// <summary>
        /// Screenhosts the Window and returns a Screenshot as Bitmap object.
        /// <BR></BR>This is the archetype for all screenshot calls. The method calls
        /// BitBlt using the device context of the handle of the window.<BR></BR>
        /// </summary>
        /// <param name="wndHWND">The handle of the window to screenshot</param>
        /// <param name="x">The x-coordinate</param>
        /// <param name="y">The y-coordinate</param>
        /// <param name="width">The width</param>
        /// <param name="height">The height</param>
        /// <returns>Bitmap</returns>
        public static Bitmap Window(IntPtr wndHWND, int x, int y, int width, int height) {
            //get the window's screen buffer device
            IntPtr hDC = User32.GetDC(wndHWND);
            //create another device to it - window compatible
            IntPtr hCompatibleMemDC = GDI32.CreateCompatibleDC(hDC);

            //create bitmap for the window handle with the correct dimensions
            IntPtr hCompatibleBitmap = GDI32.CreateCompatibleBitmap(hDC, width, height);
            // Bitmap creation fails for a zero or too large size; both device contexts are
            // released before returning null.
            if(hCompatibleBitmap == System.IntPtr.Zero) {
                User32.ReleaseDC(wndHWND, hDC);
                GDI32.DeleteDC(hCompatibleMemDC);
                return null;
            }
            //select the bitmap to be handled
            IntPtr hOldBitmap = GDI32.SelectObject(hCompatibleMemDC, hCompatibleBitmap);
            //copy the window content into the bitmap
            GDI32.BitBlt(hCompatibleMemDC, 0, 0, width, height, hDC, x, y, (int) ( GDI32.TernaryRasterOperations.SRCCOPY ));

            //unselect the bitmap
            GDI32.SelectObject(hCompatibleMemDC, hOldBitmap);
            //set bitmap object property for handling
            Bitmap result = Image.FromHbitmap(hCompatibleBitmap);
            //release resources -> make it free
            User32.ReleaseDC(wndHWND, hDC);
            GDI32.DeleteDC(hCompatibleMemDC);
            GDI32.DeleteObject(hCompatibleBitmap);
            //return the bitmap

            return result;
        }

        /// <summary>
        /// Default wait of 5 milliseconds after hiding a control before capturing.
        /// </summary>
        private static int hideDelay = 5;
    }
}
