/*
 * Contracts and callbacks for a remoting service: ILogin takes credentials plus quote and
 * notification callbacks and returns a long. IControl reads instruments and parameters and changes
 * per-symbol or global settings. Each IControl method takes a long id first and returns an int,
 * with data passed back through out parameters.
 */
using System;
using System.Xml.Serialization;
using RemotingObjects;
using com.bravoro.zendetro.message;

namespace RemotingObjects
{
	#region Delegate

	public delegate void CloseUserDelegate (long id);
	public delegate long AuthenticateDelegate (string login, string password);
	public delegate void NotifyEvent(int code, NotifyEventArgs args);
	public delegate void QuoteEvent(string symbol, decimal bid, decimal ask, decimal lastPrice, long time);

	#endregion

	#region Interface
	public interface ILogin
	{
		long Login(String login, String password, QuoteEvent callBackQuote, NotifyEvent callBackNotify);
	}

	public interface IControl
	{
		int GetInstruments ( long id, out Instrument[] instrument );
		int GetInstrument ( long id, String symbol, out Instrument instrument );
		int SetFormula (long id, String symbol, int hashCode);
		int SetHolded (long id, String symbol, bool hold);
		/// <summary>
		/// Overloads without a symbol apply the setting with no symbol given, as SetBlocker and
		/// SetAverage also do.
		/// </summary>
		int SetHolded (long id, bool hold);
		int SetBlocker (long id, String symbol,	String blocker);
		int SetBlocker (long id, String blocker);
		int SetDiscount (long id, String symbol, int hashCode, decimal val, bool autosend);
		int SetAverage (long id, String symbol, int average);
		int SetAverage (long id, int average);
		int SetParameter (long id, String symbol, String name, decimal val, bool autosend);
		/// <summary>
		/// Returns a parameter together with its range, step and a decimal-place count through the
		/// out arguments.
		/// </summary>
		int GetParameter (long id, String symbol, String name, out decimal value, out decimal min, out decimal max, out decimal inc, out int dec);
		int Ping(long id);
		int Disconnect(long id);
	}
	#endregion
}
