/*
 * Keeps a chart drawing object with a user-chosen number of points and edits it through a generic
 * property list. Properties builds a fresh DynProperty list on every read. callBack takes the
 * edited list, reallocates the points to the new count and rereads each one by name, then rebuilds
 * pen and fill and repaints. Points with no stored entries, as after raising the count, are placed
 * near the last point that had them.
 */
using System.Collections;
using System.Drawing;
using ChartElements;
using App.Studies;
using com.bravoro.zendetro.util;
using System.Windows.Forms;
namespace MarkerPresets
{
	internal partial class PointSeriesTool:ChartDrawingObject
	{
        #region Backing Fields
		private Brush backgroundBrush;
		private Color backgroundColor;
        #endregion

		public bool drawBackground = true;

		/// <summary>
		/// Sizes the points array; the constructor replaces this default with its pCount argument.
		/// </summary>
		private int pointCount = 3;

		public PointSeriesTool(com.bravoro.zendetro.chart.ChartPanel p, int stick, int pCount)
		{
			pointCount = pCount;

			chartPanel = p;
			points = new double[pointCount][];
			for (int i = 0; i < pointCount; i++)
			{
				points[i] = new double[2];
			}
			stickTo = stick;
			selectedPoint = -1;
			
			SetBackgroundColor(Color.Red);
		}


		public override ArrayList Properties
		{
			get
			{
				propertyList = ArrayList.Synchronized(new ArrayList());

				object[] po = new object[2];
				po[0] = 3;
				po[1] = 10;
				propertyList.Add(new DynProperty("Point count", pointCount, DynProperty.INTEGER, "General", po));
				propertyList.Add(new DynProperty("Visible", IsShown(), DynProperty.BOOLEAN, "hidden"));

				propertyList.Add(new DynProperty("Draw background", drawBackground, DynProperty.BOOLEAN, "appearance"));
				propertyList.Add(new DynProperty("Color of background", GetBackgroundColor().ToArgb(), DynProperty.COLOR, "appearance"));

				propertyList.Add(new DynProperty("Color", color2, DynProperty.COLOR, "appearance"));

				propertyList.Add(new DynProperty("WinNum", winNum, DynProperty.INTEGER, "hidden"));
				propertyList.Add(new DynProperty("CanDr", canDrag, DynProperty.BOOLEAN, "hidden"));
				// Names run X0, Y0, X1, Y1 and so on, and callBack looks the points up by these
				// same names.
				for (int i = 0; i < points.Length; i++)
				{
					propertyList.Add(new DynProperty("X" + i, points[i][0], DynProperty.DATETIME, "hidden"));
					propertyList.Add(new DynProperty("Y" + i, points[i][1], DynProperty.DOUBLE, "hidden"));
				}
				return propertyList;
			}
		}


		public override void callBack(ArrayList prop)
		{
			propertyList = prop;
			pointCount = (int) DynProperty.getPropValue(propertyList, "Point count");

			// Reallocating zeroes every coordinate, so each point must be reread below.
			points = new double[pointCount][];
			for (int i = 0; i < pointCount; i++)
			{
				points[i] = new double[2];
			}


			propertyList = prop;
			IsShown((bool) DynProperty.getPropValue(propertyList, "Visible"));
			color2 = (int) DynProperty.getPropValue(propertyList, "Color");
			pen = new Pen(Color.FromArgb(color2));

			drawBackground = (bool) DynProperty.getPropValue(propertyList, "Draw background");
			int oc = (int) DynProperty.getPropValue(propertyList, "Color of background");
			SetBackgroundColor(Color.FromArgb(oc));

			winNum = (int) DynProperty.getPropValue(propertyList, "WinNum");
			canDrag = (bool) DynProperty.getPropValue(propertyList, "CanDr");
			// tmp is computed at most once, so all missing points share one screen anchor. Point
			// 0's entries must exist, since the fallback reads the point before.
			double[] tmp = null;
			int tsize = 10;
			for (int i = 0; i < points.Length; i++)
			{
				try
				{
					points[i][0] = (double) DynProperty.getPropValue(propertyList, "X" + i);
					points[i][1] = (double) DynProperty.getPropValue(propertyList, "Y" + i);
				}
				catch
				{
					if (tmp == null)
					{
						tmp = App.Studies.ChartState.TimePriceToScreen(chartPanel, points[i - 1][0], points[i - 1][1], winNum, stickTo);
					}
					// Raising the count from 3 to 5 leaves X3, Y3, X4 and Y4 absent, so points 3
					// and 4 both land 10 pixels along the y axis from point 2's screen position.
					double[] m = App.Studies.ChartState.ScreenToTimePrice(chartPanel, (int) tmp[0], (int) (tmp[1] + tsize), winNum, stickTo);
					points[i][0] = m[0];
					points[i][1] = m[1];
				}
			}

			RebuildFillAndPen();
			chartPanel.Refresh();
		}
	}
}
