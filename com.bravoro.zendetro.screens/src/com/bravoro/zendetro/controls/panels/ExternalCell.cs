using System;
using System.Windows.Forms;
using System.Collections;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.gui.panel;
using com.bravoro.zendetro.gui.screen;

namespace com.bravoro.zendetro.controls.panels {
	/// <summary>
	/// Delegate OrderSubmitListener (listener for OrderSubmit event)
	/// </summary>
	public delegate void CellSubmitOrderHandler(InformerCellBase sender, Hashtable hash);

	/// <summary>
	/// Interface for buy/sell cell's
	/// </summary>
	public interface IExternalCell {
		/// <summary>
		/// IInstrument sets
		/// </summary>
		/// <param name="instr"></param>
		void SetSymbol(IInstrument instr);
		/// <summary>
		/// sets amount
		/// </summary>
		/// <param name="amount"></param>
		void SetAmount(double amount);
		/// <summary>
		/// Comments sets
		/// </summary>
		/// <param name="comment"></param>
		void SetComment(string comment);

		/// <summary>
		/// WorkspaceEvent that submit order
		/// </summary>
		event CellSubmitOrderHandler SubmitOrder;
		/// <summary>
		/// WorkspaceEvent that amount was changed
		/// </summary>
		event AmountChangedHandler AmountChanged2;

		/// <summary>
		/// Switches the amount display between lots and plain amounts.
		/// </summary>
		void UpdateLots(bool useLots);
		/// <summary>
		/// Locks or unlocks the cell's controls.
		/// </summary>
		void LockedCell(bool locked);
		/// <summary>
		/// Puts the cell into demo mode; DemoSetProperty then supplies its property list.
		/// </summary>
		void DemoMode();
		void DemoSetProperty(ArrayList props);
		/// <summary>
		/// Sets the route that the cell's orders are sent on.
		/// </summary>
		void SetRoute(string route);
	}
}
