/*
 * Draws a scrollable vertical list of an alert's actions and lets the user remove or edit them
 * with the mouse. Each row shows an icon chosen by the action's code and enabled flag, the
 * action's text, an Edit link and a remove button. SetAlert stores the alert and calls Populate,
 * which wraps each action in an AlertActionItem. OnPaint then lays out every item's bounds, and
 * the mouse handlers hit-test those bounds, so hover and clicks always reflect the last paint.
 * OnMouseMove picks the active item, sets its hover state and raises TooltipSet; the click
 * handlers act on that item, removing its action from the alert or opening the chart's property
 * editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using com.bravoro.zendetro;
using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.controls.element;


namespace com.bravoro.zendetro.chart
{
	/// <summary>
	/// SetProChart must be called before any edit, since Edit reads the chart's PanelContext.
	/// </summary>
	public class ActionPanel : BackgroundPanel
	{
		/// <summary>
		/// True when every row fits in the panel; recomputed on each paint, and only when false are
		/// the scroll strips hit-tested.
		/// </summary>
		private bool showAll = true;

		/// <summary>
		/// Full-colour icons for enabled actions; the Off images below are drawn instead when an
		/// action is disabled.
		/// </summary>
		public Image SoundImage;
		public Image MessageImage;
		public Image OrderImage;
		public Image DrawingImage;
		public Image MailImage;
		public Image CancelOrderImage;
		public Image ClosePositionImage;
		public Image PaintBarImage;

		public Image SoundOffImage;
		public Image MessageOffImage;
		public Image OrderOffImage;
		public Image DrawingOffImage;
		public Image MailOffImage;
		public Image CancelOrderOffImage;
		public Image ClosePositionOffImage;
		public Image PaintBarOffImage;

		/// <summary>
		/// Textures for the top, middle and bottom bands of the row under the mouse; other rows use
		/// the gray upSide, middleSide and downSide textures.
		/// </summary>
		public Image upSideActive;
		public Image middleSideActive;
		public Image downSideActive;

		private Image delete;
		private Image arrowDownImage;

		private Image arrowUpImage;
		private Image arrowDownImage1;
		private Image editBitmap;

		public void SetProChart(object obj)
		{
			// The cast throws InvalidCastException when obj is not a ChartPanel.
			this.chart = (ChartPanel) obj;
		}

		
		/// <summary>
		/// Rebuilds the rows at once but leaves topIndex unchanged.
		/// </summary>
		public void SetAlert(ChartAlert alert)
		{
			this.alert = alert;
            Populate();
		}
		

		public ChartAlert alert;
		/// <summary>
		/// Index of the first row drawn while scrolling; only the scroll-strip clicks change it.
		/// </summary>
		private int topIndex;
		/// <summary>
		/// Number of rows that fitted in the last paint, used with topIndex to decide whether
		/// scrolling down is still possible.
		/// </summary>
		private int maxShowItems;
		/// <summary>
		/// Set in OnPaint, then narrowed to the arrow image or to zero width when no further scroll
		/// is possible, so clicks outside the arrow miss.
		/// </summary>
		public Rectangle scrollUpRect = new Rectangle();
		public Rectangle scrollDownRect = new Rectangle();
		/// <summary>
		/// Row under the pointer as of the last mouse move; null over the scroll strips or outside
		/// all rows.
		/// </summary>
		private AlertActionItem active = null;
		private int selectedIndex = -1;


		/// <summary>
		/// One item per action, kept in the same order as alert.ActionsList.
		/// </summary>
		private List<AlertActionItem> actionElements = new List<AlertActionItem>();
		private ChartPanel chart;
		private Container components;


		public ActionPanel()
		{
			InitializeComponent();
			SoundImage = Resources.getBmp("resources.main.alerts.sound.png");
			MessageImage = Resources.getBmp("resources.main.alerts.message.png");
			OrderImage = Resources.getBmp("resources.main.alerts.order.png");
			DrawingImage = Resources.getBmp("resources.main.alerts.drawing.png");
			MailImage = Resources.getBmp("resources.main.alerts.email.png");
			CancelOrderImage = Resources.getBmp("resources.main.alerts.cancelOrder.png");
			ClosePositionImage = Resources.getBmp("resources.main.alerts.closePosition.png");
			PaintBarImage = Resources.getBmp("resources.main.alerts.paintBar.png");

			SoundOffImage = Resources.getBmp("resources.main.alerts.soundGray.png");
			MessageOffImage = Resources.getBmp("resources.main.alerts.messageGray.png");
			OrderOffImage = Resources.getBmp("resources.main.alerts.orderGray.png");
			DrawingOffImage = Resources.getBmp("resources.main.alerts.drawingGray.png");
			MailOffImage = Resources.getBmp("resources.main.alerts.emailGray.png");
			CancelOrderOffImage = Resources.getBmp("resources.main.alerts.cancelOrderGray.png");
			ClosePositionOffImage = Resources.getBmp("resources.main.alerts.closePositionGray.png");
			PaintBarOffImage = Resources.getBmp("resources.main.alerts.paintBarGray.png");

			this.upSideActive = Resources.getBmp("resources.main.alerts.upSide.gif");
			this.middleSideActive = Resources.getBmp("resources.main.alerts.middleSide.gif");
			this.downSideActive = Resources.getBmp("resources.main.alerts.downSide.gif");
            
			this.upSide = Resources.getBmp("resources.main.alerts.upSideGray.gif");
			this.middleSide = Resources.getBmp("resources.main.alerts.middleSideGray.gif");
			this.downSide = Resources.getBmp("resources.main.alerts.downSideGray.gif");



			this.arrowDownImage1 = Resources.getBmp("resources.main.arrowDown1.gif");
			this.delete = Resources.getBmp("resources.main.action_deleteBlend.gif");
			this.arrowUpImage = Resources.getBmp("resources.main.alerts.arrowUp.gif");
			this.arrowDownImage = Resources.getBmp("resources.main.alerts.arrowDown.gif");
			this.editBitmap = Resources.getBmp("resources.main.alerts.write.png");
		}

		public event StringHandler TooltipSet;
		public void OnToolTip(string text)
		{
			if (TooltipSet != null)
            {
                TooltipSet(text);
            }
		}

		/// <summary>
		/// Requires a non-null alert. Old items and their hover state are discarded, and Refresh
		/// repaints at once so the new items get bounds.
		/// </summary>
		public void Populate()
		{
			actionElements.Clear();
			for (int i = 0; i < alert.ActionsList.Count; i++)
			{
				AlertActionItem e = new AlertActionItem();
				e.ChartAction = alert.ActionsList[i];
				actionElements.Add(e);
			}
			this.Refresh();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			int top = 20, left = 10;
			StringFormat stringFormatCenterCenter = new StringFormat();
			stringFormatCenterCenter.LineAlignment = StringAlignment.Center;
			stringFormatCenterCenter.Alignment = StringAlignment.Center;
			StringFormat stringFormatCenterLeft = new StringFormat();
			stringFormatCenterLeft.LineAlignment = StringAlignment.Center;
			stringFormatCenterLeft.Alignment = StringAlignment.Near;

			Graphics g = pe.Graphics;
			Font boldFont = new Font("Tahoma", 8, System.Drawing.FontStyle.Bold);
			Font smallFont = new Font("Microsoft Sans Serif", 7, System.Drawing.FontStyle.Regular);

			Pen desabledBorder = new Pen(Color.DarkGray);

			// Rows are 36 px apart plus a 20 px margin; for example, 5 actions need 200 px, so a
			// 150 px high panel switches to scroll mode.
			int height = (actionElements.Count) * 36 + 20;
			maxShowItems = 0;
			if (height > this.ClientRectangle.Height)
			{
				showAll = false;
				// In scroll mode the up strip sits at y 8 and rows start 12 px lower, at y 20.
				top = 8;
				scrollUpRect.X = 0;
				scrollUpRect.Y = top;
				scrollUpRect.Width = 230;
				scrollUpRect.Height = 15;
				top += 12;
				scrollDownRect.X = 0;
				scrollDownRect.Y = this.ClientRectangle.Height - 16;
				scrollDownRect.Width = 230;
				scrollDownRect.Height = 15;
			}
			else
			{
				showAll = true;
			}
			if (actionElements.Count == 0) //alert has no actions
			{
				Rectangle r1 = this.ClientRectangle;
				r1.Inflate(-5, -5);
				g.DrawString("<Add actions to set what Advisor should run>", new Font("Arial", 8, System.Drawing.FontStyle.Regular), Brushes.DimGray, r1, stringFormatCenterCenter);
				return;
			}

			// Zeroes every row's width first, so rows scrolled above topIndex or cut off at the
			// bottom have empty bounds and never match a mouse hit test.
			for (int i = 0; i < actionElements.Count; i++)
			{
				actionElements[i].itemBounds.Width = 0;
				actionElements[i].removeButtonBounds.Width = 0;
			}

			for (int i = 0; i < actionElements.Count; i++)
			{
				if (showAll || i >= topIndex)
				{
					AlertActionItem e = actionElements[i];
					e.itemBounds.X = left;
					e.itemBounds.Y = top;
					// Rows are 40 px high but stepped by 36, so neighbours overlap by 4 px; in
					// that band OnMouseMove ends with the lower row as active.
					e.itemBounds.Width = 215;
					e.itemBounds.Height = 40;

					e.removeButtonBounds.Width = 14;
					e.removeButtonBounds.Height = 14;
					e.removeButtonBounds.Y = e.itemBounds.Y + 10;
					// With left 10 and width 215 the row's Right is 225, so the remove button is a
					// 14 px square at x 208, 10 px below the row top.
					e.removeButtonBounds.X = e.itemBounds.Right - 17;
					e.editButtonBounds.Width = 60;
					e.editButtonBounds.Height = e.itemBounds.Height;
					e.editButtonBounds.Y = e.itemBounds.Y + 2;
					// The edit area starts at x 145 (225 - 80) and is 60 px wide; it holds the
					// pencil icon and the Edit text.
					e.editButtonBounds.X = e.itemBounds.Right - 80;

					// Stops at the first row whose bottom plus 5 px passes the panel. With top 20
					// and a 150 px panel, rows end at 60, 96 and 132; the fourth would end at 168,
					// so maxShowItems is 3.
					if (e.itemBounds.Bottom + 5 > this.ClientRectangle.Height)
					{
						e.itemBounds.Width = 0;
						break;
					}
					else
					{
						maxShowItems++;
					}

					TextureBrush upSideBrush = null;
					TextureBrush middleSideBrush = null;
					TextureBrush downSideBrush = null;
					if (e == this.active)
					{
						upSideBrush = new TextureBrush(this.upSideActive);
						middleSideBrush = new TextureBrush(this.middleSideActive);
						downSideBrush = new TextureBrush(this.downSideActive);
					}
					else
					{
						upSideBrush = new TextureBrush(this.upSide);
						middleSideBrush = new TextureBrush(this.middleSide);
						downSideBrush = new TextureBrush(this.downSide);
					}
					// The row background spans the whole client width, not only itemBounds.
					Rectangle r = this.ClientRectangle;
					r.Y = e.itemBounds.Y;
					r.Height = e.itemBounds.Height;

					// The middle texture fills the row, then 20 px top and bottom bands are drawn.
					// Each translation moves the texture origin to the band's top and is undone
					// right after, so later drawing is unaffected.
					g.FillRectangle(middleSideBrush, r);
					g.TranslateTransform(0, r.Y);
					g.FillRectangle(upSideBrush, new Rectangle(0, 0, r.Width, 20));
					g.TranslateTransform(0, -r.Y);
					g.TranslateTransform(0, r.Y + r.Height - 20);
					g.FillRectangle(downSideBrush, new Rectangle(0, 0, r.Width, 20));
					g.TranslateTransform(0, -(r.Y + r.Height - 20));


					g.DrawImageUnscaled(delete, e.removeButtonBounds);
					// The pencil icon is 18 px square, drawn 9 px below the top of the edit area.
					r = e.editButtonBounds;
					r.Width = 18;
					r.Height = 18;
					r.Y += 9;
					g.DrawImage(editBitmap, r);
					// Shifts the edit area 23 px right only while its text is drawn, then shifts
					// it back so the hit area is unchanged.
					e.editButtonBounds.X += 23;
					// hoverState 1 means the pointer is over the edit area, which underlines the
					// link.
					if (e.hoverState == 1)
					{
						g.DrawString("Edit", new Font(boldFont, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline), new System.Drawing.SolidBrush(Color.FromArgb(80, 120, 160)), e.editButtonBounds, stringFormatCenterLeft);
					}
					else
					{
						g.DrawString("Edit", boldFont, new System.Drawing.SolidBrush(Color.FromArgb(80, 120, 160)), e.editButtonBounds, stringFormatCenterLeft);
					}
					e.editButtonBounds.X -= 23;

					// The action icon is a 20 px square at the row's left edge, 11 px down; the
					// text starts 26 px to its right.
					r = e.itemBounds;
					r.Width = 20;
					r.Height = 20;
					r.Y += 11;

					Rectangle r2 = e.itemBounds;
					r2.Width -= 20;
					r2.X += 26;
					r2.Y += 2;
					g.DrawString(e.ChartAction.ToString(), boldFont, Brushes.DimGray, r2, stringFormatCenterLeft);
					// The action code picks the icon pair and Enabled picks full colour or gray;
					// codes outside 1 to 8 draw no icon.
					switch(e.ChartAction.GetCode())
					{
						case 1:
							if(e.ChartAction.Enabled)
							{
								g.DrawImage(this.SoundImage, r);
							}
							else
							{
								g.DrawImage(this.SoundOffImage, r);
							}
							break;
						case 2:
							if(e.ChartAction.Enabled)
							{
								g.DrawImage(this.MessageImage, r);
							}
							else
							{
								g.DrawImage(this.MessageOffImage, r);
							}
							break;
						case 3:
							if(e.ChartAction.Enabled)
							{
								g.DrawImage(this.OrderImage, r);
							}
							else
							{
								g.DrawImage(this.OrderOffImage, r);
							}
							break;
						case 4:
							if(e.ChartAction.Enabled)
							{
								g.DrawImage(this.DrawingImage, r);
							}
							else
							{
								g.DrawImage(this.DrawingOffImage, r);
							}
							break;
						case 5:
							if(e.ChartAction.Enabled)
							{
								g.DrawImage(this.MailImage, r);
							}
							else
							{
								g.DrawImage(this.MailOffImage, r);
							}
							break;
						case 6:
							if(e.ChartAction.Enabled)
							{
								g.DrawImage(this.CancelOrderImage, r);
							}
							else
							{
								g.DrawImage(this.CancelOrderOffImage, r);
							}
							break;
						case 7:
							if(e.ChartAction.Enabled)
							{
								g.DrawImage(this.ClosePositionImage, r);
							}
							else
							{
								g.DrawImage(this.ClosePositionOffImage, r);
							}
							break;
						case 8:
							if(e.ChartAction.Enabled)
							{
								g.DrawImage(this.PaintBarImage, r);
							}
							else
							{
								g.DrawImage(this.PaintBarOffImage, r);
							}
							break;

					}


					top += 36;

				}
			}
			if (showAll == false)
			{
				// The strips are filled white after the rows, covering any row that reaches under
				// them.
				g.FillRectangle(Brushes.White, scrollDownRect);
				g.FillRectangle(Brushes.White, scrollUpRect);

				if (topIndex > 0)
				{
					// Shrinks the 230 px strip by 85 px on each side and shifts it 8 px, giving a
					// 60 px target at x 93 that holds the arrow.
					scrollUpRect.Inflate(-85, 0);
					scrollUpRect.X += 8;
					g.DrawImageUnscaled(arrowUpImage, scrollUpRect);
				}
				else
				{
					// Zero width hides the up target while at the top of the list.
					scrollUpRect.Width = 0;
				}
				// For example, with 6 actions, topIndex 0 and 3 rows shown, 3 < 6, so the down
				// arrow is drawn.
				if ((topIndex + maxShowItems) < (actionElements.Count))
				{
					//Draw down arrow
					scrollDownRect.Inflate(-85, 0);
					scrollDownRect.X += 8;
					g.DrawImageUnscaled(arrowDownImage, scrollDownRect);
				}
				else
				{
					scrollDownRect.Width = 0;
				}
			}

		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Clears the highlight so no row stays lit once the pointer leaves the panel.
			if (active != null)
			{
				active.hoverState = -1;
				active = null;
				this.Refresh();
			}
			base.OnMouseLeave(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (showAll == false)
			{
				// A click on either strip is consumed even when it cannot scroll further.
				if (scrollUpRect.Contains(e.Location))
				{
					if (topIndex > 0)
					{
						topIndex--;
						this.Refresh();
					}
					return;
				}
				else if (scrollDownRect.Contains(e.Location))
				{
					// Keeps the last page full: topIndex stops at Count - maxShowItems.
					if (topIndex < (actionElements.Count - maxShowItems))
					{
						topIndex++;
						this.Refresh();
					}
					return;
				}
			}
			if (active == null)
			{
				return;
			}

			if (active.removeButtonBounds.Contains(e.Location))
			{
				// Removes the action from the alert itself; Populate then rebuilds the rows from
				// the shortened list.
				alert.ActionsList.Remove(active.ChartAction);
				Populate();
				return;
			}
			else if (active.editButtonBounds.Contains(e.Location))
			{
				Edit(active);
			}

		}


		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			// An empty tooltip is raised when the pointer is over no row.
			String tooltip = "";
			if (showAll == false)
			{
				// Over a scroll strip the handler returns early, clearing active without raising a
				// tooltip or repainting.
				if (scrollUpRect.Contains(e.Location))
				{
					this.Cursor = Cursors.Hand;
					active = null;
					return;
				}
				else if (scrollDownRect.Contains(e.Location))
				{
					this.Cursor = Cursors.Hand;
					active = null;
					return;
				}
				else
				{
					this.Cursor = Cursors.Default;
				}
			}
			// Every row is rescanned on each move. Rows not under the pointer are reset to
			// hoverState -1, the remove button sets 0 and the edit area sets 1.
			active = null;
			for (int i = 0; i < actionElements.Count; i++)
			{
				if (actionElements[i].itemBounds.Contains(e.Location))
				{
					active = actionElements[i];
					tooltip = active.ChartAction.GetToolTip();
					if (active.removeButtonBounds.Contains(e.Location))
					{
						active.hoverState = 0;
						tooltip = "Remove selected action.";
					}
					else if (active.editButtonBounds.Contains(e.Location))
					{
						active.hoverState = 1;
						tooltip = "Edit selected action.";
					}
				}
				else
				{
					actionElements[i].hoverState = -1;
				}
			}
			if (active != null)
			{
				this.Cursor = Cursors.Hand;
			}
			else
			{
				this.Cursor = Cursors.Default;
			}
			this.OnToolTip(tooltip);
			// Repaints on every mouse move so the highlight follows the pointer.
			this.Refresh();
		}

		/// <summary>
		/// Passes the action's Properties, the action itself and its text to the chart's property
		/// editor, then repaints to show any change.
		/// </summary>
		private void Edit(AlertActionItem active)
		{
			if (active == null)
			{
				return;
			}
			chart.PanelContext.editProperties(active.ChartAction.Properties, active.ChartAction, active.ChartAction.ToString(), false);
			Refresh();
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (active != null)
			{
				// A double click on the edit button acts as a single click; on the remove button its
				// first click has already removed the action, so it does nothing more and does not
				// also open the editor.
				if (active.removeButtonBounds.Contains(e.Location) || active.editButtonBounds.Contains(e.Location))
				{
					if (active.editButtonBounds.Contains(e.Location))
					{
						OnMouseClick(e);
					}
					return;
				}
				// A double click anywhere else on the row opens the editor.
				Edit(active);
			}
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
		}
		#endregion
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Per-row layout and hover state. The bounds are rewritten on each paint; hoverState is -1 for
	/// none, 0 for the remove button and 1 for the edit area.
	/// </summary>
	class AlertActionItem
	{
		public BaseChartAlertAction ChartAction;
		public Rectangle itemBounds = new Rectangle();
		public Rectangle removeButtonBounds = new Rectangle();
		public Rectangle editButtonBounds = new Rectangle();
		public int hoverState = -1;
	}
}
