/*
 * How filter conditions combine: Or is 0, And is 1.
 */
using System.Windows.Forms;

namespace NetTrader.controls.screen.filter
{
	public enum FilteringRule 
	{
		Or = 0,
		And = 1
	}
}
