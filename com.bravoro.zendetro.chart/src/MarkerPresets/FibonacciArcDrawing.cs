/*
 * A chart drawing fixed by two points that draws arcs centred on the second point at three
 * percentage levels of the distance between the points. The constructor allocates two (time,
 * value) points and three default levels. Properties flattens this state and the inherited
 * appearance fields into a list of named dynamic properties, and callBack reads the same names
 * back, rebuilds the pen and repaints. Those names must match exactly between the two methods for
 * an edit to round-trip. Paint converts both points to screen pixels and sizes each arc from their
 * distance.
 */
using System.Collections;
using System.Drawing;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.util;
using ChartElements;

namespace MarkerPresets {
	internal partial class FibonacciArcDrawing : ChartDrawingObject {
		/// <summary>
		/// When true, each level is drawn as a full circle instead of a half arc; it is exposed as
		/// "Show Full Arc".
		/// </summary>
		private bool showFullArc;

		public FibonacciArcDrawing(ChartPanel p, int stick) {
			chartPanel = p;
			// Each point holds [0] as the time, exposed as a DATETIME "X" property, and [1] as the
			// price value, exposed as "Y".
			points = new double[2][];
			for (int i = 0; i < 2; i++) {
				points[i] = new double[2];
			}
			stickTo = stick;
			// Levels are percentages, not fractions; Paint divides them by 100.
			levels = new double[3];
			levels[0] = 61.8;
			levels[1] = 50d;
			levels[2] = 38.2;
			// Starts at -1, outside the valid point indexes 0 and 1.
			selectedPoint = -1;
			showFullArc = false;
		}

		public override ArrayList Properties {
			get {
				// A new list is built on every read, so the result is a snapshot; changing it has
				// no effect until it is passed to callBack.
				propertyList = ArrayList.Synchronized(new ArrayList());
				propertyList.Add(new DynProperty("Visible", IsVisible(), DynProperty.BOOL, "hidden"));
				propertyList.Add(new DynProperty("Stick to", stickTo, DynProperty.LINESTICK, "appearance"));
				propertyList.Add(new DynProperty("Color", color2, DynProperty.COLOR, "appearance"));
				propertyList.Add(new DynProperty("Style", style, DynProperty.CSSTYLE, "appearance"));
				propertyList.Add(new DynProperty("Width", width, DynProperty.LINEWIDTH, "appearance"));
				propertyList.Add(new DynProperty("Show Full Arc", showFullArc, DynProperty.BOOL, "appearance"));
				propertyList.Add(new DynProperty("WinNum", winNum, DynProperty.INTEGER, "hidden"));
				propertyList.Add(new DynProperty("CanDr", canDrag, DynProperty.BOOL, "hidden"));
				for (int i = 0; i < points.Length; i++) {
					propertyList.Add(new DynProperty("X" + i, points[i][0], DynProperty.DATETIME, "hidden"));
					propertyList.Add(new DynProperty("Y" + i, points[i][1], DynProperty.DOUBLE, "hidden"));
				}
				for (int i = 0; i < levels.Length; i++) {
					// Produces the keys "Arc0%", "Arc1%" and "Arc2%", which callBack looks up by
					// the same names.
					propertyList.Add(new DynProperty("Arc" + i + "%", levels[i], DynProperty.DOUBLE, "General"));
				}
				return propertyList;
			}
		}

		public override void callBack(ArrayList prop) {
			propertyList = prop;
			try {
				// A failure reading or casting Visible is swallowed so the other settings still
				// apply; the casts below are not guarded and throw on a missing name or a value of
				// the wrong type.
				SetVisible((bool)DynProperty.getPropValue(propertyList, "Visible"));
			} catch {
			}
			color2 = (int)DynProperty.getPropValue(propertyList, "Color");
			pen = new Pen(Color.FromArgb(color2));
			style = (int)DynProperty.getPropValue(propertyList, "Style");
			width = (int)DynProperty.getPropValue(propertyList, "Width");
			stickTo = (int)DynProperty.getPropValue(propertyList, "Stick to");
			showFullArc = (bool)DynProperty.getPropValue(propertyList, "Show Full Arc");
			for (int i = 0; i < levels.Length; i++) {
				levels[i] = (double)DynProperty.getPropValue(propertyList, "Arc" + i + "%");
			}
			winNum = (int)DynProperty.getPropValue(propertyList, "WinNum");
			canDrag = (bool)DynProperty.getPropValue(propertyList, "CanDr");
			for (int i = 0; i < points.Length; i++) {
				points[i][0] = (double)DynProperty.getPropValue(propertyList, "X" + i);
				points[i][1] = (double)DynProperty.getPropValue(propertyList, "Y" + i);
			}
			// Runs only after every field has been read back, so the drawing and the panel refresh
			// see the complete new state.
			UpdateDrawing();
			chartPanel.Refresh();
		}

		/// <summary>
		/// The line through the points, then an arc per level around the second point, its
		/// radius that level of the distance between the points, on the first point's side (a
		/// full circle with Show Full Arc).
		/// </summary>
		public override void Paint(Graphics g, ChartPanel panel, ChartGrid grid) {
			base.Paint(g, panel, grid);
			Point a = ToScreen(panel, grid, points[0]), b = ToScreen(panel, grid, points[1]);
			// Pixel distance between the two screen points; for a=(100,200) and b=(100,100) it is
			// 100.
			double distance = System.Math.Sqrt((double)(a.X - b.X) * (a.X - b.X) + (double)(a.Y - b.Y) * (a.Y - b.Y));
			// The width is clamped to at least 1 pixel, so a width of 0 or below still draws.
			using (Pen p = new Pen(Color.FromArgb(color2), System.Math.Max(1, width)))
				for (int i = 0; i < levels.Length; i++) {
					// With distance 100 the default levels give radii 61, 50 and 38, since the
					// cast truncates.
					int r = (int)(distance * levels[i] / 100);
					// Zero radii are skipped. Screen Y grows downward and GDI+ sweeps clockwise,
					// so a start of 0 covers the lower half when a lies below b, and a start of
					// 180 covers the upper half otherwise.
					if (r > 0)
						g.DrawArc(p, b.X - r, b.Y - r, 2 * r, 2 * r, a.Y > b.Y ? 0 : 180, showFullArc ? 360 : 180);
				}
		}
	}
}
