using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.element
{
	/// <summary>
	/// Price button of the market order panels: shows the bid or ask price with an arrow for the
	/// last move, and raises PriceClick with the shown price when clicked.
	/// </summary>
	public class MarketOrderButton : UserControl
	{
		private decimal value;
		private int decimalPlaces = 4;
		private ArrowState arrowState = ArrowState.Null;
		private Color arrowUpColor = Color.Green;
		private Color arrowDownColor = Color.Red;
		private ButtonType buttonType = ButtonType.BidButton;
		private bool cancelVisible;

		/// <summary>Lets the owner format the price text (the text is passed by ref).</summary>
		public event OnPriceDrawDelegate OnDrawPrice;
		/// <summary>Raised on a click with the price shown.</summary>
		public event PriceClickDelegate PriceClick;

		public MarketOrderButton()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public decimal Value
		{
			get { return value; }
			set
			{
				// The arrow follows the move from the previous price; a reset to 0 clears it.
				if (value == 0 || this.value == 0)
					arrowState = ArrowState.Null;
				else if (value > this.value)
					arrowState = ArrowState.Up;
				else if (value < this.value)
					arrowState = ArrowState.Down;
				this.value = value;
				Invalidate();
			}
		}

		public int DecimalPlaces
		{
			get { return decimalPlaces; }
			set { decimalPlaces = value; Invalidate(); }
		}

		public ArrowState ArrowState
		{
			get { return arrowState; }
			set { arrowState = value; Invalidate(); }
		}

		public Color ArrowUpColor
		{
			get { return arrowUpColor; }
			set { arrowUpColor = value; }
		}

		public Color ArrowDownColor
		{
			get { return arrowDownColor; }
			set { arrowDownColor = value; }
		}

		public ButtonType ButtonType
		{
			get { return buttonType; }
			set { buttonType = value; Invalidate(); }
		}

		public bool CancelVisible
		{
			get { return cancelVisible; }
			set { cancelVisible = value; Invalidate(); }
		}

		/// <summary>The price text: the value with DecimalPlaces digits, or the owner's format.</summary>
		public string PriceText
		{
			get
			{
				if (value == 0)
					return "-";
				string text = value.ToString("F" + decimalPlaces);
				if (OnDrawPrice != null)
					OnDrawPrice((float)value, ref text);
				return text;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Rectangle rc = ClientRectangle;
			string caption = buttonType == ButtonType.BidButton ? "Sell" : "Buy";
			using (StringFormat format = new StringFormat())
			{
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Near;
				g.DrawString(caption, Font, Brushes.Black, new RectangleF(rc.X, rc.Y + 4, rc.Width, rc.Height), format);
				format.LineAlignment = StringAlignment.Center;
				using (Font priceFont = new Font(Font.FontFamily, Font.Size * 1.6f, FontStyle.Bold))
				using (Brush brush = new SolidBrush(ForeColor))
					g.DrawString(PriceText, priceFont, brush, rc, format);
			}
			if (arrowState != ArrowState.Null)
			{
				int cx = rc.Right - 12;
				int cy = rc.Bottom - 12;
				Point[] arrow = arrowState == ArrowState.Up
					? new Point[] { new Point(cx - 5, cy + 3), new Point(cx + 5, cy + 3), new Point(cx, cy - 4) }
					: new Point[] { new Point(cx - 5, cy - 3), new Point(cx + 5, cy - 3), new Point(cx, cy + 4) };
				using (Brush brush = new SolidBrush(arrowState == ArrowState.Up ? arrowUpColor : arrowDownColor))
					g.FillPolygon(brush, arrow);
			}
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// No order at a price that is not there yet.
			if (value != 0 && PriceClick != null)
				PriceClick(this, (double)value);
		}
	}
}
