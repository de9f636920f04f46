using System;
using System.Collections;
using System.Drawing;
using PTLRuntime;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.cash.indicators;

namespace Protocol
{
	/// <summary>
	/// Main part of a script indicator on the chart: the wrapped PTL module and its window.
	/// </summary>
	internal partial class CustomIndicator
	{
		public bool showLabels = true;
		public int UpSeriesColor = Color.Blue.ToArgb();
		private bool isScript;

		public PTLIndicator Indicator
		{
			get { return scriptModule; }
			set { setIndicator(value); }
		}

		public PTLIndicator Program
		{
			get { return scriptModule; }
			set { setIndicator(value); }
		}

		public PTLIndicator MyTemplate
		{
			get { return scriptModule; }
		}

		public PTLIndicator GetIndicator() { return scriptModule; }
		public PTLIndicator getIndicator() { return scriptModule; }

		public void setIndicator(PTLIndicator value)
		{
			if (value == null)
				return;
			scriptModule = value;
			precision = scriptModule.LinesCount;
			SetData((IDoubleMatrix)scriptModule);
		}

		public string Name
		{
			get { return scriptModule != null ? scriptModule.Name : ""; }
		}

		public int WindowIndex
		{
			get { return WindowNumber(); }
		}

		public bool IsVisible
		{
			get { return !hidden; }
		}

		/// <summary>The window of the indicator; above 0 for a script with a window of its own.</summary>
		public int PrNewWindow
		{
			get { return WindowNumber(); }
			set { WindowNumber(value); }
		}

		public bool separated() { return scriptModule != null && scriptModule.SeparateWindow; }
		public void setScript(bool value) { isScript = value; }

		/// <summary>The values of every line of the script, one array per line.</summary>
		public double[][] GetValuesSet()
		{
			int lines = scriptModule != null ? scriptModule.LinesCount : 0;
			double[][] result = new double[lines][];
			IDoubleMatrix m = (IDoubleMatrix)scriptModule;
			for (int i = 0; i < lines; i++)
			{
				IDoubleVector v = m[i];
				result[i] = new double[v.Length];
				for (int j = 0; j < v.Length; j++)
					result[i][j] = v[j];
			}
			return result;
		}

		/// <summary>The script's own properties (inputs and line styles).</summary>
		public ICaller PropertySource()
		{
			return (ICaller)scriptModule;
		}
	}
}
