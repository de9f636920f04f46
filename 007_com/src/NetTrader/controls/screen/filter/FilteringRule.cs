using System.Windows.Forms;
using com.bravoro.zendetro.tablecontrol;
using com.bravoro.utils;

namespace NetTrader.controls.screen.filter
{
	/// <summary>
	/// Explicit values: Or is 0, so a default rule combines filters with Or.
	/// </summary>
	public enum FilteringRule 
	{
		Or = 0,
		And = 1
	}
}
