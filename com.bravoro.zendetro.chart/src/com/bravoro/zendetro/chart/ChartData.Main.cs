using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace com.bravoro.zendetro.chart
{
	internal partial class ChartData
	{
		/// <summary>
		/// The compared symbol's data arrived: its bars are read through a new market-data
		/// matrix over its cash item, and the series draws them.
		/// </summary>
		public void DoAfterLoad()
		{
			if (Caller == null || CurrentItem == null || Caller.chart == null)
				return;
			if (DataSource != null)
				DataSource.Dispose();
			DataSource = new ChartDataMatrix(Caller.chart, CurrentItem);
			Caller.SetData(DataSource);
			IsActive = true;
			Caller.chart.Invalidate();
		}
	}

	internal partial class ColorScheme
	{
		/// <summary>Brush of texts in the scheme's colour.</summary>
		public Brush color
		{
			get { return BorderPen != null ? new SolidBrush(BorderColor) : Brushes.Black; }
		}

		/// <summary>The scheme's track image, or an empty 1x1 image.</summary>
		public Image icon
		{
			get { return Image ?? new Bitmap(1, 1); }
		}
	}

	partial class FormHolder
	{
		/// <summary>Prints the chart panel as it is shown, scaled into the page margins.</summary>
		public void printCharts()
		{
			if (panel == null)
				return;
			using (PrintDocument doc = new PrintDocument())
			{
				doc.DocumentName = panel.GetSymbol();
				doc.PrintPage += new PrintPageEventHandler(PrintPage);
				using (PrintDialog dialog = new PrintDialog())
				{
					dialog.Document = doc;
					if (dialog.ShowDialog() == DialogResult.OK)
						doc.Print();
				}
			}
		}

		private void PrintPage(object sender, PrintPageEventArgs e)
		{
			using (Bitmap bmp = new Bitmap(System.Math.Max(1, panel.Width), System.Math.Max(1, panel.Height)))
			{
				panel.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
				Rectangle m = e.MarginBounds;
				float scale = System.Math.Min((float)m.Width / bmp.Width, (float)m.Height / bmp.Height);
				e.Graphics.DrawImage(bmp, m.X, m.Y, bmp.Width * scale, bmp.Height * scale);
			}
			e.HasMorePages = false;
		}
	}
}
