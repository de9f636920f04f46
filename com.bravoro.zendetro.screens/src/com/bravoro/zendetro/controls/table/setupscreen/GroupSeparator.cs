using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.table.setupscreen
{
	/// <summary>
	/// The caption of a property group in the settings table: the group's name in bold followed
	/// by a line to the right edge.
	/// </summary>
	public class GroupSeparator : Control
	{
		public GroupSeparator()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			Height = 20;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (Font bold = new Font(Font, FontStyle.Bold))
			{
				SizeF size = e.Graphics.MeasureString(Text, bold);
				int y = (int)(size.Height / 2) + 1;
				using (Brush brush = new SolidBrush(ForeColor))
					e.Graphics.DrawString(Text, bold, brush, 0, 0);
				int x = (int)size.Width + 4;
				if (x < Width)
					e.Graphics.DrawLine(SystemPens.ControlDark, x, y, Width, y);
			}
		}
	}
}
