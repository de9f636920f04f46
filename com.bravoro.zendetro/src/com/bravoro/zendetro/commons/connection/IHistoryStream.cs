/*
 * Adds history retrieval to the base stream. The blocking call returns an ArrayList; the Begin
 * form returns a bool and takes a HistoryCallbackDelegate, whose signature carries an ArrayList.
 */
using System.Collections;
using com.bravoro.zendetro.cash;

namespace com.bravoro.zendetro.commons.connection
{
	public interface IHistoryStream : IBaseStream
	{
		ArrayList GetHistory(string symbol, int historyType, int period, int count, long from, ReloadHistoryParams historyParams);
		bool BeginGetHistory(string symbol, int historyType, int period, int count, long from, HistoryCallbackDelegate callBack);
	}
}
