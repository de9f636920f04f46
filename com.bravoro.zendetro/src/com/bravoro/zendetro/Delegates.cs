/*
 * Delegate types used by the caches' events. ReloadDelegate's ref parameters let the handler hand
 * back the history data, the local-time flag and the server offset to the quote cache that asked.
 */
using System.Collections;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro
{
	public delegate void UserUpdateDelegate(BaseDataCache cache, object[] accounts);
	public delegate void LoadDelegate(QuoteCache sender, CashItem item);
	public delegate void ReloadDelegate(IQuoteListenerController sender, string symbol, int period, int itemType, int count, long from,
		ref ArrayList data, ref bool showLocalTime, ref int serverOffset, ReloadHistoryParams historyParams);
}
