using System;

namespace com.bravoro.zendetro.chart.graph.tools
{
	/// <summary>
	/// IAlertTool interface is uses for Alert object realization.
	/// </summary>
	public interface IAlertTool
	{
		/// <summary>
		/// Object identifier for Chart Alert Manager.
		/// </summary>
		string ID { get; set; }
	}
}
