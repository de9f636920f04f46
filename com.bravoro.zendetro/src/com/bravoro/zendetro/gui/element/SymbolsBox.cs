/*
 * Shows a fixed drop-down list of 114 symbol pictures. Each item's text is just its index, and
 * OnDrawItem draws every item as a small bitmap loaded from embedded resources by that index
 * instead of drawing the text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.gui.element
{
	public class SymbolsBox : ComboBox
	{
		public SymbolsBox()
		{
			MaxDropDownItems = 8;
			DrawMode = DrawMode.OwnerDrawFixed;
			DropDownStyle = ComboBoxStyle.DropDownList;

			Items.Clear();

			for(int i=0; i<114; i++)
				Items.Add(i.ToString());

			this.SelectedIndex = 0;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// The background is cleared only when the state is exactly Selected or None. Combined
			// flags, such as Selected together with Focus, skip this step.
			if ((e.State == DrawItemState.Selected) || (e.State == DrawItemState.None)) 
			{
				e.DrawBackground();
			}

			if (e.Index >= 0)
			{
				string res = getNameRes(e.Index);
				Bitmap bmp = getBitmap(res, "small");
				e.Graphics.DrawImage(bmp, e.Bounds.Width/2 - bmp.Width/2 , e.Bounds.Top);
			}

			base.OnDrawItem(e);
		}

		public static String getNameRes(int i)
		{
			// Turns the index into a one-based name padded to three digits: 0 gives "001.BMP", 41
			// gives "042.BMP" and 113 gives "114.BMP".
			String num = (i+1) + "";
			if (num.Length==1)
				num = "00" + num;
			else if (num.Length==2)
				num = "0" + num;

			return (num + ".BMP");
		}

		public static Bitmap getBitmap(String s, String size)
		{
			// For index 0 and size "small" this builds "resources.symbols.small.001.BMP". Pure
			// white pixels in the result are then made transparent.
			Bitmap bitmap = Resources.getBmp("resources.symbols." + size.ToLower() + "." + s);
			Color color = Color.FromArgb(255, 255, 255);
			bitmap.MakeTransparent(color);
			return (bitmap);
		}
	}
}
