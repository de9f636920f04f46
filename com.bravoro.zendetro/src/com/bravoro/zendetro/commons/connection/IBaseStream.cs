/*
 * Base of the history, news, order and quote stream interfaces, so code holding any of them can
 * connect, configure, watch and message a vendor stream in the same way. Dispose comes from
 * IDisposable.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.message;

namespace com.bravoro.zendetro.commons.connection
{
	/// <summary>
	/// The connection contract every vendor stream implements: connect, parameters, rules,
	/// send/receive notifications and the message listeners.
	/// </summary>
	public interface IBaseStream : IDisposable
	{
		bool Connect(Hashtable parameters);
		void Disconnect();
		bool Connected { get; }
		bool EnableReconnect { get; set; }
		int ReconnectInterval { get; set; }
		/// <summary>Utils.MODE_* bit flags.</summary>
		int Mode { get; set; }
		string VendorName { get; }

		Hashtable GetParameters();
		void SetParameters(Hashtable pTable);
		void InitRules(RulesSet rs);

		bool IsForex(string symbol);
		bool IsOption(string symbol);
		bool IsFutures(string symbol);

		event ConnectStateDelegate OnConnect;
		event ConnectStateDelegate OnDisconnect;
		event MessageSndRcvDelegate OnMessageSndRcv;
		event VendorMessageDelegate VendorMessage;

		void SendMessageToVendor(Hashtable message);

		void AddListener(IMessageListener listener);
		void RemoveListener(IMessageListener listener);

		/// <summary>
		/// Each send has a blocking form that returns a result string. Its Begin form instead takes
		/// a SendMessageDelegate, whose signature also carries a result string.
		/// </summary>
		string SendTextMessage(string message, string pin);
		void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack);
		string SendXmlMessage(string message);
		void BeginSendXmlMessage(string message, SendMessageDelegate callBack);
	}
}
