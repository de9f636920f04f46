using System.Collections;
using com.bravoro.zendetro.message;
using CommonLib;

namespace VeldeVo
{
	/// <summary>
	/// Main interface for message decoding.
	/// </summary>
	public interface IMsgDecoder
	{
		/// <summary>
		/// Decode message and calls all message processors which must process this message
		/// </summary>
		/// <param name="msg">a message for decoding</param>
		/// <returns>array of processed messages</returns>
		Message[] Decode(byte[] msg);

		/// <summary>
		/// When we make login we should reset our decoder
		/// </summary>
		void Reset();

		/// <summary>
		/// A Map containing all available Instruments provided by the Quote Server.
		/// </summary>
		Hashtable InstrumentDecodeMap{get;}

		Hashtable SymbolDecodeMap{get;}

		int GetIdBySymbol(string symbol);
		string GetSymbolById(int id);
        bool SetSubscribed(string symbol, int service);
		bool SetUnsubscribed(string symbol, int service);
	}
}
