using NetTrader.controls.screen.filter;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Interface ItemListener (listener for changing of any ITableItem)
	/// </summary>
	public interface IItemListener
	{
		/// <summary>
		/// Called when the given item has changed.
		/// </summary>
		void updateItem( ITableItem item );
	}
}
