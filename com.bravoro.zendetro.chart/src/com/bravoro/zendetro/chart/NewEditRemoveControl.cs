/*
 * Draws a strip of Add, Edit and Remove buttons and reports clicks, hover tooltips and a dropdown
 * request through string events. OnPaint recomputes the three button rectangles from the current
 * client width on each paint. The mouse handlers test the cursor against those same rectangles, so
 * hit testing follows the last paint. Mouse movement sets hover flags and calls Refresh, which
 * repaints the hovered button in hot colors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.chart
{
	public class NewEditRemoveControl : System.Windows.Forms.Control
	{
		/// <summary>
		/// Hover flags: OnMouseMove sets at most one of them, OnMouseLeave clears all three, and
		/// OnPaint reads them to choose the hot or normal fill.
		/// </summary>
		private bool newButtonMouseOver = false;
		private bool editButtonMouseOver = false;
		private bool deleteButtonMouseOver= false;

		private System.Drawing.Image arrowDown;

		/// <summary>
		/// Filled in by OnPaint; until the first paint they are empty, so mouse events match no
		/// button.
		/// </summary>
		private Rectangle newButtonRect    = new Rectangle();
		private Rectangle editButtonRect   = new Rectangle();
		private Rectangle deleteButtonRect = new Rectangle();

		/// <summary>
		/// Text sent through ToolTipChanged when the cursor moves onto the matching button.
		/// </summary>
		public string newButtonToolTip    = "";
		public string editButtonToolTip   = "";
		public string removeButtonToolTip = "";

		private bool editButtonAllowed = true;
		public  bool EditButtonAllowed
		{
			get {return editButtonAllowed;}
			// Refresh repaints at once, which also recomputes or zeroes the button's hit
			// rectangle.
			set {editButtonAllowed = value; Refresh();}
		}

		private bool removeButtonAllowed = true;
		public  bool RemoveButtonAllowed
		{
			get {return removeButtonAllowed;}
			set {removeButtonAllowed = value; Refresh();}
		}

		/// <summary>
		/// Last text sent through ToolTipChanged; it starts empty, so clearing the tooltip before
		/// any button was hovered raises nothing.
		/// </summary>
		string lastOutput = "";

		public NewEditRemoveControl()
		{
			InitializeComponent();

			arrowDown = Resources.getBmp("resources.main.arrowDown1.gif");

			// Every mouse move forces a full repaint, so double buffering keeps the redraw from
			// flickering.
			DoubleBuffered = true;
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint(pe);

			Graphics g = pe.Graphics;

			Pen cPenNormal = new Pen(Color.FromArgb(180, 150, 150));
			Pen cPenHot    = new Pen(Color.FromArgb(255, 170, 39));

			StringFormat stFormat = new StringFormat();
			stFormat.Alignment     = StringAlignment.Center;
			stFormat.LineAlignment = StringAlignment.Center;

			Font font = new Font("Tahoma", 8, FontStyle.Bold);

			#region Calc layout
				int gap = 6;
				// Example: client width 330 gives width 306 and width3 102, so Edit starts at 114
				// and Remove at 222 and ends at 324. Add is a fixed 50 pixels inside its 102-pixel
				// slot.
				int width = this.ClientRectangle.Width - gap*4;

				int width3 = width / 3;

				// New
				int x = gap;
				newButtonRect.X = x; newButtonRect.Y = 2; 
				newButtonRect.Width = 50; newButtonRect.Height = 15;

				// Edit
				x = x+gap+width3;
				editButtonRect.X = x; editButtonRect.Y = 2;
				editButtonRect.Width  = width3; editButtonRect.Height = 15;

				// Remove
				x = x+gap+width3;
				deleteButtonRect.X = x; deleteButtonRect.Y = 2;
				deleteButtonRect.Width  = width3; deleteButtonRect.Height = 15;

				Rectangle arrowRect = newButtonRect;
				arrowRect.X  = newButtonRect.Width-14 + newButtonRect.X;
				arrowRect.Width = 14;
			#endregion Calc layout

			#region New
			if (newButtonMouseOver)
				ChartResources.fill(g, newButtonRect, 4, "",
					Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, cPenHot,
					false, null, null, false, false);
			else
				ChartResources.fill(g, newButtonRect, 4, "",
					Color.FromArgb(250, 250, 250), Color.FromArgb(230, 180, 180), Color.Black, cPenNormal,
					false, null, null, false, false);

			// The text is nudged down one pixel and the rectangle restored, because the same
			// rectangle is used for hit testing.
			newButtonRect.Y += 1; // small tune
			g.DrawString("Add", font, new SolidBrush(Color.FromArgb(120, 80, 80)), newButtonRect, stFormat);
			newButtonRect.Y -= 1;
			#endregion New

			#region Edit
			if (editButtonAllowed)
			{
				if (editButtonMouseOver)
					ChartResources.fill(g, editButtonRect, 4, "",
						Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, cPenHot,
						false, null, null, false, false);
				else
					ChartResources.fill(g, editButtonRect, 4, "",
						Color.White, Color.Gainsboro, Color.Black, cPenNormal,
						true, null, null, false, false);

				g.DrawString("Edit", font, Brushes.Black, editButtonRect, stFormat);
			}
			else
				editButtonRect.Width = 0;
			#endregion Edit

			#region Remove
			if (removeButtonAllowed)
			{
				if (deleteButtonMouseOver)
					ChartResources.fill(g, deleteButtonRect, 4, "",
						Color.FromArgb(255, 250, 212), Color.FromArgb(255, 212, 80), Color.Black, cPenHot,
						false, null, null, false, false);
				else
					ChartResources.fill(g, deleteButtonRect, 4, "",
						Color.White, Color.Gainsboro, Color.Black, cPenNormal,
						true, null, null, false, false);

				g.DrawString("Remove", font, Brushes.Black, deleteButtonRect, stFormat);				
			}
			else 
				deleteButtonRect.Width = 0;

			#endregion Remove
		}

		/// <summary>
		/// Raises ToolTipChanged only when the text differs from the last one sent, so moving
		/// within one button fires the event once.
		/// </summary>
		private void raiseToolTip(string output)
		{
			if (lastOutput != output)
			{
				if (ToolTipChanged!=null)
					ToolTipChanged(output);
				lastOutput = output;
			}
		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove (e);

			// The flags are cleared first so that only the button under the cursor stays hot.
			newButtonMouseOver    = false;
			deleteButtonMouseOver = false;
			editButtonMouseOver   = false;

			bool hot = false;
			// The tests run in order and the first match wins.
			if (newButtonRect.Contains(e.Location))
			{
				newButtonMouseOver = hot = true;
				raiseToolTip(newButtonToolTip);
			}
			else if (editButtonRect.Contains(e.Location))
			{
				editButtonMouseOver = hot = true;
				raiseToolTip(editButtonToolTip);
			}
			else if (deleteButtonRect.Contains(e.Location))
			{
				deleteButtonMouseOver = hot = true;
				raiseToolTip(removeButtonToolTip);
			}
			if (hot)
				this.Cursor = Cursors.Hand;
			else
			{
				this.Cursor = Cursors.Default;
				// Leaving every button sends an empty text, which clears the tooltip once.
				raiseToolTip("");
			}	

			Refresh();
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);

			newButtonMouseOver = editButtonMouseOver = deleteButtonMouseOver = false;
			this.Cursor = Cursors.Default;
			raiseToolTip("");
			Refresh();
		}

		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown (e);

			// Without a ButtonClicked subscriber nothing happens, not even the dropdown request.
			if (ButtonClicked==null)
				return;

			if (newButtonRect.Contains(e.Location))
			{
				if (DivideNewButton)
				{
					// Example: with Add spanning 6 to 56, a click at X above 42 raises
					// ContextMenuNeeded with an empty string instead of New.
					if (e.Location.X > newButtonRect.Right-14)
					{
						if (ContextMenuNeeded!=null)
							ContextMenuNeeded("");
						return;
					}
				}
				ButtonClicked("New");
			}
			else if (editButtonRect.Contains(e.Location)) 
				ButtonClicked("Edit");
			else if (deleteButtonRect.Contains(e.Location)) 
				ButtonClicked("Remove");
		}

		/// <summary>
		/// When true, the rightmost 14 pixels of Add act as a separate dropdown area.
		/// </summary>
		public bool DivideNewButton = false;

		public event StringHandler ButtonClicked;
		public event StringHandler ToolTipChanged;
		public event StringHandler ContextMenuNeeded;

		/// <summary>
		/// Disposes the designer container only on explicit disposal, not on finalization.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null)
					components.Dispose();
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
