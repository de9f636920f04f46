using com.bravoro.zendetro.message;
using CommonLib;
using System.Net.Sockets;


namespace com.bravoro.zendetro.cash.indicators
{
		/// <summary>
		/// Events a strategy reports to the account (Strategy.SendStrategyEventAccountInfo).
		/// Values are implicit and start at 0 in listed order, so inserting a member renumbers
		/// every member after it.
		/// </summary>
		public enum StrategyEvents
		{
			AfterCreating,
			BeforeRemoving,
			BeforeOpenOrder,
			BeforeClosePosition,
			BeforeModifyOrder,
			BeforeCancelOrder,
			OnTradeError,
			OnException,
			OnAllowedTrade,
			OnDisabled,
			OnRunning,
			OnStandBy,
			OnStopped,
			OnExpired
		}
}

namespace QuoteCallbacks
{
	internal delegate void CashQuoteHandler(com.bravoro.zendetro.cash.CashItem ci, QuoteMessage quote);

}
