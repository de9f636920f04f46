using System;

namespace RemotingObjects
{
	/// <summary>
	/// Description of XmlEventsShimForIntgractiveBrokers.
	/// </summary>
	public class EventQuoteShim : MarshalByRefObject
	{
		/// <summary>
		/// Each shim holds one target delegate and forwards calls to it.
		/// </summary>
		private event QuoteEvent MyEvent;
		
		// The RemoteObject calls this constructor
		private EventQuoteShim( QuoteEvent targetQuote)
		{
			this.MyEvent += targetQuote;
		}


		public void FireQuoteEvent(string symbol, decimal bid, decimal ask, decimal lastPrice, long time)
		{
			// With no target attached the call does nothing.
			if (MyEvent != null)
				MyEvent(symbol, bid, ask, lastPrice, time);
		}

		// The Client calls this method to get an object that can
		// receive event notifications
		public static QuoteEvent Create(QuoteEvent target)
		{
			// The returned delegate points at a MarshalByRefObject, so a remote caller fires it
			// through a proxy into this process.
			EventQuoteShim objShim = new EventQuoteShim(target);
			return new QuoteEvent(objShim.FireQuoteEvent);

		}
	}
	
		public class EventNotifyShim : MarshalByRefObject
	{
		private event NotifyEvent MyEvent;
		
		// The RemoteObject calls this constructor
		private EventNotifyShim(NotifyEvent targetNotify)
		{
			this.MyEvent += targetNotify;
		}


		public void FireNotifyEvent(int code,NotifyEventArgs args)
		{
			if (MyEvent != null)
				MyEvent(code,args);
		}

		// The Client calls this method to get an object that can
		// receive event notifications
		public static NotifyEvent Create(NotifyEvent target)
		{
			// Same pattern as EventQuoteShim, for notify events.
			EventNotifyShim objShim = new EventNotifyShim(target);
			return new NotifyEvent(objShim.FireNotifyEvent);

		}
	}

	// QuoteEvent and NotifyEvent are declared once, in Remoting.cs.
}
