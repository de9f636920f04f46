using System;

namespace com.bravoro.zendetro.chart.math
{
	/// <summary>
	/// Conversions between values and pixels of a grid whose value range [min, max] is drawn
	/// between the pixel rows bottom and top, step pixels per value unit, zoomed by zoom.
	/// </summary>
	internal static class ProMath
	{
		/// <summary>The value at pixel row y.</summary>
		public static double getValueAtY(double bottom, double top, double max, double min, double y, double step, double zoom)
		{
			if (step == 0 || zoom == 0)
				return min;
			return min + (bottom - y) / (step * zoom);
		}

		/// <summary>The pixel row of the value; negative when it lies above the top.</summary>
		public static double getYshift(double bottom, double top, double max, double min, double value, double step, double zoom)
		{
			double y = bottom - (value - min) * step * zoom;
			return y < top ? -1 : y;
		}
	}
}
