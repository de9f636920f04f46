/*
 * Captures the whole virtual desktop, across all monitors, into one bitmap before any window
 * appears. It then shows that frozen image in a borderless topmost window that covers the same
 * area. Pressing the mouse starts a selection, moving it redraws a red rectangle, and releasing it
 * hands a cropped copy to the handler. Enter hands over a copy of the full capture, and Esc closes
 * with nothing. The capture belongs to the form and is disposed with it, so the handler always
 * receives a separate image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.screen
{
	/// <summary>
	/// Takes a screenshot for the bug report: the whole screen is captured and shown full screen;
	/// the area dragged with the mouse (or the whole screen on Enter) goes to the handler, Esc
	/// gives nothing.
	/// </summary>
	public class ScreenShotForm : Form
	{
		private readonly Bitmap screen;
		private readonly ScreenShotHandler handler;
		private Point start;
		private Rectangle selection = Rectangle.Empty;
		private bool selecting;

		private ScreenShotForm(Bitmap screen, ScreenShotHandler handler)
		{
			this.screen = screen;
			this.handler = handler;
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			Bounds = SystemInformation.VirtualScreen;
			TopMost = true;
			ShowInTaskbar = false;
			Cursor = Cursors.Cross;
			KeyPreview = true;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
		}

		public static void ShowScreen(ScreenShotHandler handler)
		{
			Rectangle bounds = SystemInformation.VirtualScreen;
			// Math.Max keeps each side at least 1 pixel, because a Bitmap cannot be created with a
			// zero width or height.
			Bitmap bitmap = new Bitmap(Math.Max(1, bounds.Width), Math.Max(1, bounds.Height));
			using (Graphics g = Graphics.FromImage(bitmap))
				g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
			// Show is not modal, so ShowScreen returns before the user chooses anything; the
			// result arrives later through the handler.
			new ScreenShotForm(bitmap, handler).Show();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The form's bounds equal the captured area, so form coordinates match bitmap
			// coordinates. The image can therefore be drawn unscaled at 0,0, and selections map
			// straight onto it.
			e.Graphics.DrawImageUnscaled(screen, 0, 0);
			if (selection.Width > 0 && selection.Height > 0)
				using (Pen pen = new Pen(Color.Red, 2))
					e.Graphics.DrawRectangle(pen, selection);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			selecting = true;
			start = e.Location;
			selection = Rectangle.Empty;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!selecting)
				return;
			// Taking min and max keeps the size positive whichever way the user drags. Example:
			// dragging from (200,150) to (50,100) gives left 50, top 100, width 150 and height 50.
			selection = Rectangle.FromLTRB(Math.Min(start.X, e.X), Math.Min(start.Y, e.Y), Math.Max(start.X, e.X), Math.Max(start.Y, e.Y));
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			selecting = false;
			// A selection of 2 pixels or less on either side, such as from a plain click, is
			// ignored, and the form stays open for another try.
			if (selection.Width > 2 && selection.Height > 2)
				Finish(screen.Clone(selection, screen.PixelFormat));
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Enter)
				Finish((Image)screen.Clone());
			else if (e.KeyCode == Keys.Escape)
				Close();
		}

		private void Finish(Image image)
		{
			// Closing disposes the capture, but the image passed in is a clone, so the handler can
			// still use it.
			Close();
			if (handler != null)
				handler(image);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				screen.Dispose();
			base.Dispose(disposing);
		}
	}
}
