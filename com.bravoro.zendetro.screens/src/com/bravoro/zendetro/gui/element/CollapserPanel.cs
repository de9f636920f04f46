/*
 * A WinForms header strip that draws its own caption and a plus or minus sign and flips a
 * collapsed flag when clicked. InitializeComponent builds hidden picture boxes that only carry
 * designer images, and loadImages copies those images into static fields. Mouse enter and leave
 * set the active flag, updateActive picks a background from active and vertical, and OnPaint draws
 * the text, the sign and any borders. The Collapsed setter raises ValueChanged, while SetCollapsed
 * only repaints. StaticState turns off mouse handling and sign drawing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Clickable header that toggles Collapsed and swaps to the active images and brush while the
	/// mouse is over it.
	/// </summary>
	public class CollapserPanel : UserControl
	{
		/// <summary>
		/// Shared by every instance: the caption uses activeBrush while hovered and brPassive
		/// otherwise.
		/// </summary>
		public static SolidBrush activeBrush = new SolidBrush(Color.FromArgb(80, 120, 160));
		public static SolidBrush brPassive = new SolidBrush(Color.FromArgb(60, 60, 60));
		public StringFormat TextFormat;

		private IContainer components = null;
		/// <summary>
		/// These boxes stay invisible; they exist only so loadImages can read their Image
		/// properties.
		/// </summary>
		private PictureBox passiveFon;
		private PictureBox activeFon;
		private PictureBox activePlus;
		private PictureBox passivePlus;
		private PictureBox passiveMinus;
		private PictureBox activeMinus;
		private PictureBox activeFonVertical;
		private PictureBox passiveFonVertical;

		public static Image minusBmp;
		public static Image activeMinusBmp;
		public static Image plusBmp;
		public static Image activePlusBmp;

		public static Image backgroundBmp;
		public static Image activeBackGroundBmp;

		public static Image backgroundVerticalBmp;
		public static Image activeBackGroundVerticalBmp;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CollapserPanel));
			this.passiveFon = new PictureBox();
			this.activeFon = new PictureBox();
			this.activePlus = new PictureBox();
			this.passivePlus = new PictureBox();
			this.passiveMinus = new PictureBox();
			this.activeMinus = new PictureBox();
			this.activeFonVertical = new PictureBox();
			this.passiveFonVertical = new PictureBox();
			((ISupportInitialize)(this.passiveFon)).BeginInit();
			((ISupportInitialize)(this.activeFon)).BeginInit();
			((ISupportInitialize)(this.activePlus)).BeginInit();
			((ISupportInitialize)(this.passivePlus)).BeginInit();
			((ISupportInitialize)(this.passiveMinus)).BeginInit();
			((ISupportInitialize)(this.activeMinus)).BeginInit();
			((ISupportInitialize)(this.activeFonVertical)).BeginInit();
			((ISupportInitialize)(this.passiveFonVertical)).BeginInit();
			this.SuspendLayout();
			// 
			// passiveFon
			// 
			this.passiveFon.BorderStyle = BorderStyle.FixedSingle;
			this.passiveFon.Image = (Image)resources.GetObject("passiveFon.Image");
			this.passiveFon.Location = new Point(111, 0);
			this.passiveFon.Name = "passiveFon";
			this.passiveFon.Size = new Size(9, 21);
			this.passiveFon.SizeMode = PictureBoxSizeMode.AutoSize;
			this.passiveFon.TabIndex = 1;
			this.passiveFon.TabStop = false;
			this.passiveFon.Visible = false;
			// 
			// activeFon
			// 
			this.activeFon.BorderStyle = BorderStyle.FixedSingle;
			this.activeFon.Image = (Image)resources.GetObject("activeFon.Image");
			this.activeFon.Location = new Point(126, 0);
			this.activeFon.Name = "activeFon";
			this.activeFon.Size = new Size(9, 21);
			this.activeFon.SizeMode = PictureBoxSizeMode.AutoSize;
			this.activeFon.TabIndex = 2;
			this.activeFon.TabStop = false;
			this.activeFon.Visible = false;
			// 
			// activePlus
			// 
			this.activePlus.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.activePlus.BackColor = Color.Transparent;
			this.activePlus.Image = (Image)resources.GetObject("activePlus.Image");
			this.activePlus.Location = new Point(388, 5);
			this.activePlus.Name = "activePlus";
			this.activePlus.Size = new Size(10, 10);
			this.activePlus.SizeMode = PictureBoxSizeMode.AutoSize;
			this.activePlus.TabIndex = 5;
			this.activePlus.TabStop = false;
			this.activePlus.Visible = false;
			// 
			// passivePlus
			// 
			this.passivePlus.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.passivePlus.BackColor = Color.Transparent;
			this.passivePlus.Image = (Image)resources.GetObject("passivePlus.Image");
			this.passivePlus.Location = new Point(388, 5);
			this.passivePlus.Name = "passivePlus";
			this.passivePlus.Size = new Size(10, 10);
			this.passivePlus.SizeMode = PictureBoxSizeMode.AutoSize;
			this.passivePlus.TabIndex = 6;
			this.passivePlus.TabStop = false;
			this.passivePlus.Visible = false;
			// 
			// passiveMinus
			// 
			this.passiveMinus.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.passiveMinus.BackColor = Color.Transparent;
			this.passiveMinus.Image = (Image)resources.GetObject("passiveMinus.Image");
			this.passiveMinus.Location = new Point(388, 7);
			this.passiveMinus.Name = "passiveMinus";
			this.passiveMinus.Size = new Size(10, 4);
			this.passiveMinus.SizeMode = PictureBoxSizeMode.AutoSize;
			this.passiveMinus.TabIndex = 7;
			this.passiveMinus.TabStop = false;
			this.passiveMinus.Visible = false;
			// 
			// activeMinus
			// 
			this.activeMinus.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.activeMinus.BackColor = Color.Transparent;
			this.activeMinus.Image = (Image)resources.GetObject("activeMinus.Image");
			this.activeMinus.Location = new Point(388, 7);
			this.activeMinus.Name = "activeMinus";
			this.activeMinus.Size = new Size(10, 4);
			this.activeMinus.SizeMode = PictureBoxSizeMode.AutoSize;
			this.activeMinus.TabIndex = 8;
			this.activeMinus.TabStop = false;
			this.activeMinus.Visible = false;
			// 
			// activeFonVertical
			// 
			this.activeFonVertical.BorderStyle = BorderStyle.FixedSingle;
			this.activeFonVertical.Image = (Image)resources.GetObject("activeFonVertical.Image");
			this.activeFonVertical.Location = new Point(204, 5);
			this.activeFonVertical.Name = "activeFonVertical";
			this.activeFonVertical.Size = new Size(21, 9);
			this.activeFonVertical.SizeMode = PictureBoxSizeMode.AutoSize;
			this.activeFonVertical.TabIndex = 10;
			this.activeFonVertical.TabStop = false;
			this.activeFonVertical.Visible = false;
			// 
			// passiveFonVertical
			// 
			this.passiveFonVertical.BorderStyle = BorderStyle.FixedSingle;
			this.passiveFonVertical.Image = (Image)resources.GetObject("passiveFonVertical.Image");
			this.passiveFonVertical.Location = new Point(177, 5);
			this.passiveFonVertical.Name = "passiveFonVertical";
			this.passiveFonVertical.Size = new Size(21, 9);
			this.passiveFonVertical.SizeMode = PictureBoxSizeMode.AutoSize;
			this.passiveFonVertical.TabIndex = 9;
			this.passiveFonVertical.TabStop = false;
			this.passiveFonVertical.Visible = false;
			// 
			// CollapserPanel
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
			this.Controls.Add(this.activeFonVertical);
			this.Controls.Add(this.passiveFonVertical);
			this.Controls.Add(this.passiveMinus);
			this.Controls.Add(this.activeMinus);
			this.Controls.Add(this.passivePlus);
			this.Controls.Add(this.activePlus);
			this.Controls.Add(this.activeFon);
			this.Controls.Add(this.passiveFon);
			this.Cursor = Cursors.Hand;
			this.Name = "CollapserPanel";
			this.Size = new Size(403, 19);
			((ISupportInitialize)(this.passiveFon)).EndInit();
			((ISupportInitialize)(this.activeFon)).EndInit();
			((ISupportInitialize)(this.activePlus)).EndInit();
			((ISupportInitialize)(this.passivePlus)).EndInit();
			((ISupportInitialize)(this.passiveMinus)).EndInit();
			((ISupportInitialize)(this.activeMinus)).EndInit();
			((ISupportInitialize)(this.activeFonVertical)).EndInit();
			((ISupportInitialize)(this.passiveFonVertical)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Per-instance flag, starts false, so loadImages runs in every constructor.
		/// </summary>
		private bool imagesLoaded = false;
		private void loadImages()
		{
			imagesLoaded = true;
			// These fields are static, so each new instance overwrites them with its own designer
			// images; every instance then paints from the last loaded set.
			backgroundBmp = passiveFon.Image;
			activeBackGroundBmp = activeFon.Image;

			backgroundVerticalBmp = passiveFonVertical.Image;
			activeBackGroundVerticalBmp = activeFonVertical.Image;

			minusBmp = passiveMinus.Image;
			plusBmp = passivePlus.Image;
			activeMinusBmp = activeMinus.Image;
			activePlusBmp = activePlus.Image;

		}

		/// <summary>
		/// Backing store for the overridden Text, which OnPaint draws; the base Text is never set.
		/// </summary>
		string text = "";

		private bool active;
		private bool collapsed;

		public CollapserPanel()
		{
			// InitializeComponent must run first, because loadImages reads images from the picture
			// boxes it creates.
			this.InitializeComponent();

			if (!imagesLoaded) loadImages();

			this.DoubleBuffered = true;
			this.Font = new Font("Tahoma", 8, FontStyle.Bold);
			TextFormat = new StringFormat();
			TextFormat.LineAlignment = StringAlignment.Center;
			TextFormat.Alignment = StringAlignment.Near;
			TextFormat.FormatFlags = StringFormatFlags.NoWrap;
		}

		public override string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
				// Invalidate so OnPaint redraws the new caption.
				this.Invalidate();
			}
		}

		protected override void OnMouseEnter(System.EventArgs e)
		{
			// In static state hover, click and double-click are ignored and no plus or minus sign
			// is drawn.
			if (staticState) return;
			active = true;
			updateActive();
			this.Invalidate();
		}
		protected override void OnMouseLeave(System.EventArgs e)
		{
			if (staticState) return;
			active = false;
			updateActive();
			this.Invalidate();
		}

		protected override void OnClick(System.EventArgs e)
		{
			if (staticState) return;
			// Goes through the Collapsed setter, so ValueChanged fires on every click.
			Collapsed = !Collapsed;
		}

		protected override void OnDoubleClick(System.EventArgs e)
		{
			// Without this a fast second click would toggle only once.
			OnClick(e);
		}

		/// <summary>
		/// Chooses one of four backgrounds from vertical and active; for example vertical and
		/// hovered gives activeBackGroundVerticalBmp.
		/// </summary>
		private void updateActive()
		{
			if (vertical)
			{
				if (active)
				{
					this.BackgroundImage = activeBackGroundVerticalBmp;
				}
				else
				{
					this.BackgroundImage = backgroundVerticalBmp;
				}
			}
			else
			{
				if (active)
				{
					this.BackgroundImage = activeBackGroundBmp;
				}
				else
				{
					this.BackgroundImage = backgroundBmp;
				}
			}
		}

		/// <summary>
		/// Changes the state without swapping the background or raising ValueChanged, so a caller
		/// can sync it without a feedback loop.
		/// </summary>
		public void SetCollapsed(bool value)
		{
			collapsed = value;
			this.Invalidate();
		}
		public bool Collapsed
		{
			get
			{
				return collapsed;
			}
			set
			{
				collapsed = value;
				// Reapplies the background for the current hover and orientation before the
				// repaint.
				updateActive();
				this.Invalidate();
				// The event args are null, so handlers must not read them.
				if (ValueChanged != null) ValueChanged(this, null);
			}
		}

		/// <summary>
		/// Raised only by the Collapsed setter, so by clicks and by code that assigns Collapsed.
		/// </summary>
		public event EventHandler ValueChanged;


		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle ownRect = this.ClientRectangle;
			if (vertical)
			{
				// Rotating by -90 and shifting by the height draws the text bottom to top, so the
				// rectangle width becomes the control height.
				e.Graphics.RotateTransform(-90);
				e.Graphics.TranslateTransform(-ownRect.Height, 0);
				ownRect.Width = this.ClientRectangle.Height;
				ownRect.Height = this.ClientRectangle.Width;
				// The one-pixel shift moves the caption and, in vertical mode, the borders drawn
				// from this rectangle.
				ownRect.Y += 1;

				e.Graphics.DrawString(Text, this.Font, active ? activeBrush : brPassive, ownRect, TextFormat);
			}
			else
			{
				// Horizontal text starts 5 pixels in; Width is unchanged, so the sign position
				// does not move.
				ownRect.X += 5;
				e.Graphics.DrawString(Text, this.Font, active ? activeBrush : brPassive, ownRect, TextFormat);
			}
			// With the designer width of 403, the sign lands at x 403 - 15 = 388, the same spot as
			// the hidden plus and minus boxes.
			if (!staticState)
				if (active)
				{
					// The sign sits 15 pixels from the right end: 5 of margin plus a 10-pixel
					// image; minus is placed lower because it is only 4 pixels high.
					if (collapsed) e.Graphics.DrawImage(activePlusBmp, ownRect.Width - 5 - 10, 5);
					else e.Graphics.DrawImage(activeMinusBmp, ownRect.Width - 5 - 10, 8);
				}
				else
				{
					if (collapsed) e.Graphics.DrawImage(plusBmp, ownRect.Width - 5 - 10, 5);
					else e.Graphics.DrawImage(minusBmp, ownRect.Width - 5 - 10, 8);
				}

			// In vertical mode the borders use the rotated rectangle, so Top and Bottom follow the
			// rotated axes.
			if (!this.vertical) ownRect = this.ClientRectangle;
			if (TopBorder) e.Graphics.DrawLine(Pens.DarkGray, ownRect.X, ownRect.Y, ownRect.Right, ownRect.Y);
			if (BottomBorder) e.Graphics.DrawLine(Pens.DarkGray, ownRect.X, ownRect.Bottom, ownRect.Right, ownRect.Bottom);
			if (LeftBorder) e.Graphics.DrawLine(Pens.DarkGray, ownRect.X, ownRect.Y, ownRect.X, ownRect.Bottom);
			if (RightBorder) e.Graphics.DrawLine(Pens.DarkGray, ownRect.Right, ownRect.Y, ownRect.Right, ownRect.Bottom);
		}

		/// <summary>
		/// Plain fields read only in OnPaint; changing one shows up at the next repaint, not at
		/// once.
		/// </summary>
		public bool TopBorder = false;
		public bool BottomBorder = false;
		public bool LeftBorder = false;
		public bool RightBorder = false;

		private bool vertical = false;

		public bool Vertical
		{
			get
			{
				return vertical;
			}
			set
			{
				vertical = value;
				// Only the background is swapped; no Invalidate, so the text turns on the next
				// repaint.
				updateActive();
			}
		}


		/// <summary>
		/// Gates the mouse handlers and the sign drawing in OnPaint.
		/// </summary>
		private bool staticState = false;

		public bool StaticState
		{
			get
			{
				return staticState;
			}
			set
			{
				staticState = value;
				// The hand cursor is shown only while the header reacts to clicks.
				if (staticState) this.Cursor = Cursors.Default;
				else this.Cursor = Cursors.Hand;
				// Repaint so the sign is added or removed right away.
				this.Invalidate();
			}
		}


	}

}
