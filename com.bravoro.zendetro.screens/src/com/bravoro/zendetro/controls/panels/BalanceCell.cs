using System;
using com.bravoro.zendetro.gui.element;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// Cell view of the balance panel: a position balance shown as the default cell shows any row
	/// (its columns' labels), copied per row as the cell table asks.
	/// </summary>
	public class BalanceCell : DefaultCell
	{
		public BalanceCell(ITableItem associatedItem)
			: base(associatedItem)
		{
		}

		public override Cell Copy(ITableItem item)
		{
			return new BalanceCell(item);
		}
	}
}
