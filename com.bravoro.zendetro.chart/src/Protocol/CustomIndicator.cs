/*
 * Wraps a script module as a chart indicator. The constructor binds the module and its data to the
 * panel and picks the starting window. The property list adds window number and own-scale settings
 * to the script's own properties, and callBack applies them before refreshing and repainting.
 */
using System;
using System.Collections;
using PTLRuntime;

using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.cash.indicators;
using App.Studies.Stick;

namespace Protocol
{
	internal partial class CustomIndicator: IndicatorBase
	{
		private PTLIndicator scriptModule;
		private bool hidden;
		public override System.Collections.ArrayList Properties
		{
			get
			{
				ArrayList prop = PropertySource().Properties;
				DynProperty winNum = new DynProperty("Win num", WindowNumber(), DynProperty.INTEGER, "Parameters");
				winNum.Minimal = 0;
				// Maximal equals the number of view states, one past the last index, so picking it
				// asks for a new panel.
				winNum.Maximal = chart.ViewStates.Count;
				winNum.Increment = 1;
				winNum.DecimalPlaces = 0;
				prop.Add(winNum);
				prop.Add(new DynProperty("Own scale", OwnScale(), DynProperty.BOOLEAN, "hidden"));
				return prop;
			}//Properties
		}//Properties
		public override void callBack(System.Collections.ArrayList prop)
		{
			try
			{
				int winNum = (int)DynProperty.getPropValue(prop, "Win num", 0);
				// A number at or past the view-state count is clamped to that count and a panel is
				// added; e.g. 5 with 3 states gives window 3.
				if (winNum >= chart.ViewStates.Count)
				{
					WindowNumber(chart.ViewStates.Count);
					ChartResources.AddPanel(chart);
				}
				else
					WindowNumber(winNum);
				OwnScale((bool)DynProperty.getPropValue(prop, "Own scale", OwnScale()));
				PropertySource().callBack(prop);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("CustomInd::callBack {0}", ex.Message);
			}
			// This runs even when applying the properties failed, because the catch only logs the
			// message.
			if (scriptModule.NeedRecalc)
				scriptModule.Refresh();
			ChartResources.Repaint(chart);
		} // callBack()

		#region Constructor
		public CustomIndicator (ChartPanel p, Processor indicatorModule, bool setParam)
		{
			chart = p;
			scriptModule = (PTLIndicator)indicatorModule;
			if (setParam)
			{
				scriptModule.Symbol = p.GetSymbol();
				scriptModule.Period = p.GetPeriod();
			}
			
			scriptModule=(PTLIndicator)indicatorModule;
			precision=scriptModule.LinesCount;
			SetData((IDoubleMatrix)scriptModule);
			// Scripts that ask for a separate window start in window 1, others in window 0.
			if (scriptModule.SeparateWindow)
				WindowNumber(1);
			else
				WindowNumber(0);
		}//CustomIndicator
		#endregion
	}//CustomIndicator
	
}
