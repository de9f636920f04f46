/*
 * Adds market-data subscription to the base stream, for one symbol or a symbol array, each with an
 * object array of services. The blocking forms return bool. The Begin forms, UnBeginSubscribeGroup
 * among them, take a callback whose signature carries the symbols and services.
 */
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.commons.connection
{
	public interface IQuoteStream : IBaseStream
	{
		bool Subscribe(string symbol, object[] services);
		bool Unsubscribe(string symbol, object[] services);
		bool SubscribeGroup(string[] symbols, object[] services);
		bool UnSubscribeGroup(string[] symbols, object[] services);
		void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services);
		void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack, object[] services);
		void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services);
		void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack, object[] services);
		InstrumentMessage GetInstrumentMessage(string symbol);
	}
}
