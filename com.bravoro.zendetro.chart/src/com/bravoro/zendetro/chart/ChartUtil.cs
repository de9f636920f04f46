using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.bravoro.zendetro.chart
{
	/// <summary>Small drawing helpers of the chart.</summary>
	internal static class ChartUtil
	{
		/// <summary>Line style codes of the chart settings: 0 solid, 1 dash, 2 dot, 3 dash-dot, 4 dash-dot-dot.</summary>
		public static DashStyle GetDashStyle(int style)
		{
			switch (style)
			{
				case 1: return DashStyle.Dash;
				case 2: return DashStyle.Dot;
				case 3: return DashStyle.DashDot;
				case 4: return DashStyle.DashDotDot;
				default: return DashStyle.Solid;
			}
		}

		/// <summary>An opaque colour: a fully transparent one becomes black.</summary>
		public static int ColorCheck(int argb)
		{
			Color c = Color.FromArgb(argb);
			return c.A == 0 ? Color.Black.ToArgb() : Color.FromArgb(255, c).ToArgb();
		}

		/// <summary>A small circle of radius r around x, y (the handles of a selected line).</summary>
		public static void DrawRound(Graphics g, Pen pen, int x, int y, int r)
		{
			g.DrawEllipse(pen, x - r / 2, y - r / 2, r, r);
		}
	}

	/// <summary>Colour adjustments in hue, saturation and brightness.</summary>
	internal static class HSBColor
	{
		/// <summary>The colour with its saturation lowered by half (a softened label colour).</summary>
		public static Color ProccesSaturation(Color color)
		{
			float h = color.GetHue(), s = color.GetSaturation() / 2, b = color.GetBrightness();
			return FromHsb(color.A, h, s, b);
		}

		private static Color FromHsb(int a, float h, float s, float l)
		{
			if (s == 0)
			{
				int v = (int)(l * 255);
				return Color.FromArgb(a, v, v, v);
			}
			float q = l < 0.5f ? l * (1 + s) : l + s - l * s;
			float p = 2 * l - q;
			float hk = h / 360f;
			return Color.FromArgb(a, Channel(p, q, hk + 1f / 3), Channel(p, q, hk), Channel(p, q, hk - 1f / 3));
		}

		private static int Channel(float p, float q, float t)
		{
			if (t < 0) t += 1;
			if (t > 1) t -= 1;
			float v;
			if (t < 1f / 6) v = p + (q - p) * 6 * t;
			else if (t < 0.5f) v = q;
			else if (t < 2f / 3) v = p + (q - p) * (2f / 3 - t) * 6;
			else v = p;
			return Math.Max(0, Math.Min(255, (int)Math.Round(v * 255)));
		}
	}

	/// <summary>Colours of the chart style sample.</summary>
	public class IndicatorPalette
	{
		public Color lineColor = Color.Black;
		public Color barUpColor = Color.Green;
		public Color barDownColor = Color.Red;
		public Color volumeColor = Color.SteelBlue;
		public Color solidColor = Color.LightSteelBlue;
	}
}
