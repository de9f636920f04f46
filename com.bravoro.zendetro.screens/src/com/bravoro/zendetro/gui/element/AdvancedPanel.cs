/*
 * Panel that draws a one-pixel rectangle in BorderColor around its client area after the normal
 * background.
 */
using System.Drawing;
using System.Windows.Forms;

using com.bravoro.zendetro.controls;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
	public class AdvancedPanel : Panel
	{
		private Pen _borderPen = new Pen(Color.Black);
		private Color _borderColor;
		

		public Color BorderColor
		{
			get
			{
				return _borderColor;
			}
			set
			{
				_borderColor=value;
				// The pen is black until BorderColor is first set.
				_borderPen.Color=_borderColor;
			}
		}


		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaintBackground (e);

			Rectangle myRec=this.ClientRectangle;
			// DrawRectangle covers Width+1 pixels, so a 100x50 client area is outlined from 0 to
			// 99 and 0 to 49.
			myRec.Width--;
			myRec.Height--;

			e.Graphics.DrawRectangle(this._borderPen,myRec);
		}



		
	}
}
