/*
 * Event arguments that hand one CashItem, fixed at construction, to handlers.
 */
using System;

namespace com.bravoro.zendetro.cash
{
	public class LoadedItemArgs : EventArgs
	{
		private CashItem cashItem;

		public CashItem CashItem
		{
			get
			{
				return cashItem;
			}
		}

		public LoadedItemArgs(CashItem cashItem)
		{
			this.cashItem = cashItem;
		}
	} 
}
