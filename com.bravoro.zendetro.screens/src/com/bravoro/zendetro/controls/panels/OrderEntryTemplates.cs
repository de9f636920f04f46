using System;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
	/// <summary>
	/// The Extended order entry template: the standard order entry panel with all its fields
	/// (order types, duration, route, prices).
	/// </summary>
	public class ExtendedOrderEntryPanel : StandartOrderEntryPanel
	{
		public ExtendedOrderEntryPanel(MultiDataCache app, SessionSettings sessionSettings)
			: base(app, sessionSettings)
		{
		}
	}

	/// <summary>
	/// The Plus order entry template: the default (one-click) order entry panel.
	/// </summary>
	public class PlusOrderEntryPanel : DefaultOrderEntryPanel
	{
		public PlusOrderEntryPanel(MultiDataCache app, SessionSettings sessionSettings)
			: base(app, sessionSettings)
		{
		}
	}

	/// <summary>
	/// The TTO order entry template: the standard order entry panel; the TTO order types are the
	/// ones the route allows (OrderEntryBase.isAllowableOrdType).
	/// </summary>
	public class TTOOrderEntryPanel : StandartOrderEntryPanel
	{
		public TTOOrderEntryPanel(MultiDataCache app, SessionSettings sessionSettings)
			: base(app, sessionSettings)
		{
		}
	}
}
