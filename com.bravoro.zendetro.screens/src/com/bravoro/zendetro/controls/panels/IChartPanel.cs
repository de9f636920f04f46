/*
 * Defines OptionKind and a chart panel contract that chooses tools and chart types by string name,
 * treats tick type as an int and passes settings as an ArrayList.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Collections;

using com.bravoro.zendetro.cache;

namespace com.bravoro.zendetro.controls.panels
{
	internal enum OptionKind
	{
		Call,
		Put
	}

	public interface IChartPanel
	{
		/// <summary>
		/// Matches the EventHandler signature, so it can be subscribed directly to such events.
		/// </summary>
		void actionExportChart(object sender, EventArgs e);
		void ZoomAll();
		void actionPrintChart(object sender, EventArgs e);
		int getTicType();
		int Amount{get;}
		bool loaded{get;}
		void addLinesTool(string toolName);
		void editIndicator(string toolName);
		void applyChartAction(string toolName);
		void changeTicType(int ticType);
		void changeChartType(string toolName);
		ArrayList Properties{get;set;}
		void callBack(ArrayList properties);
	}
}
