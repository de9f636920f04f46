/*
 * Paints a panel background from three tiled textures: a middle texture over the whole client
 * area, then a 20-pixel top strip and a 20-pixel bottom strip. The w400 flag picks the 400 image
 * set. With the other set, the whole pattern is painted a second time shifted 100 pixels left.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.element
{
	public class BackgroundPanel : System.Windows.Forms.Panel
	{
		public Image upSide;
		public Image middleSide;
		public Image downSide;
		public Image upSide400;
		public Image middleSide400;
		public Image downSide400;
		public bool w400=false;
		public BackgroundPanel()
		{
			this.DoubleBuffered=true;
			upSide = Resources.getBmp("resources.main.alerts.upSide.gif");
			middleSide= Resources.getBmp("resources.main.alerts.middleSide.gif");
			downSide= Resources.getBmp("resources.main.alerts.downSide.gif");
			upSide400 = Resources.getBmp("resources.main.alerts.upSide400.gif");
			middleSide400= Resources.getBmp("resources.main.alerts.middleSide400.gif");
			downSide400= Resources.getBmp("resources.main.alerts.downSide400.gif");
		}

		/// <summary>
		/// Brushes are built and disposed on every paint, so a change to w400 or to the images
		/// shows at the next repaint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			TextureBrush tb1=null, tb2=null,tb3=null;
			if(w400){
				tb1 = new TextureBrush(upSide400);
				tb2 = new TextureBrush(middleSide400);
				tb3 = new TextureBrush(downSide400);
			}else{
				tb1 = new TextureBrush(upSide);
				tb2 = new TextureBrush(middleSide);
				tb3 = new TextureBrush(downSide);
			}
			e.Graphics.FillRectangle(tb2, this.ClientRectangle);
			e.Graphics.FillRectangle(tb1, new Rectangle(0,0, this.ClientRectangle.Width,20));
			// Texture tiling follows the world transform, so translating before filling at (0,0)
			// starts the bottom texture at the strip's top edge. The reverse translation restores
			// the transform for the later passes.
			e.Graphics.TranslateTransform(0, this.ClientRectangle.Height - 20);
			e.Graphics.FillRectangle(tb3, new Rectangle(0,0, this.ClientRectangle.Width,20));
			e.Graphics.TranslateTransform(0, -(this.ClientRectangle.Height - 20));

			if(!w400){
				// Overpaints x from -100 to width-100 with the tiles shifted left, so the
				// rightmost 100 pixels keep the first pass.
				e.Graphics.TranslateTransform(-100, 0);
				e.Graphics.FillRectangle(tb2, this.ClientRectangle);
				e.Graphics.FillRectangle(tb1, new Rectangle(0,0, this.ClientRectangle.Width,20));
				e.Graphics.TranslateTransform(0, this.ClientRectangle.Height - 20);
				e.Graphics.FillRectangle(tb3, new Rectangle(0,0, this.ClientRectangle.Width,20));
				e.Graphics.TranslateTransform(0, -(this.ClientRectangle.Height - 20));
				e.Graphics.TranslateTransform(100, 0);
			}
			tb1.Dispose();
			tb2.Dispose();
			tb3.Dispose();
		}
	}
}
