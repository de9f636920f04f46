/*
 * Connects the Prinobex message processor to the platform's stream interfaces; only the news path
 * does any work. The constructor subscribes to the base class's OnNewsReceived event. The handler
 * turns each PrinobexAdvise into a NewsMessage and passes it to NotifyListeners. The order and
 * report members take no action: Begin methods return false, the others return null or do nothing.
 */
using System;
using System.Collections;
using System.Xml;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;
using QuateNor;
using TelveRex;

namespace TelveRex
{
    internal class TelveRex : GARLAVIOMsgProcessor, ISingleStream, IQuoteStream, IOrderStream, IHistoryStream, IBaseStream, IDisposable
    {
		/// <summary>
		/// Static, so ids stay unique across every vendor instance in the process: PRINOBEX1,
		/// PRINOBEX2 and so on.
		/// </summary>
		private static int advInd = 1;

		public TelveRex(string name):base(name)
		{
			// Subscribed once per instance, so each advise raised by this processor produces
			// exactly one NewsMessage.
			OnNewsReceived += new TickerEvent(TelveRex_OnNewsReceived);

		}

		/// <summary>
		/// Anything other than a PrinobexAdvise is ignored without notice.
		/// </summary>
		private void TelveRex_OnNewsReceived(object obj)
		{
			PrinobexAdvise advise = obj as PrinobexAdvise;
			if(advise != null)
			{
				NewsMessage msg = new NewsMessage();
				msg.NewsId = "PRINOBEX"+ (advInd++);
				msg.Category = "";
				// Uses the override if one was set, otherwise the "number   exchange-name" label
				// from GetSource.
				msg.Source = advise.MapedSource;
				msg.Headline = advise.Caption;
				// The raw Ticks of Date are sent with no conversion here.
				msg.Utcdatetime = advise.Date.Ticks;
				// Content is a string snapshot of the builder at this moment.
				msg.Content = advise.Text.ToString();
				msg.Symbol = "";
				msg.Priority = "";
				msg.Link = "";
				msg.Category = "";
				NotifyListeners(msg);
			}
		}


		/// <summary>
		/// Returns false without using callBack, so no order request is ever started.
		/// </summary>
		public bool BeginCancelOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
		{
			return false;
		}
		public bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
		{
			return false;
		}
		public bool BeginGetReport(Hashtable paramsTable, ReportSreamCallback callBack)
		{
			return false;
		}
		public bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
		{
			return false;
		}
		public bool BeginReplaceOrder(object orderId, Hashtable parameters, OrderStreamCallback callBack)
		{
			return false;
		}
		public string CancelOrder(object orderId, Hashtable parameters)
		{
			return null;
		}
		public string ClosePosition(Hashtable parameters)
		{
			return null;
		}
		public XmlDocument GetReport(Hashtable paramsTable)
		{
			return null;
		}
		public string PlaceOrder(Hashtable paramsTable)
		{
			return null;
		}
		public void Refuse(BrokerDialogEntry dialog)
		{
		}
		public string ReplaceOrder(object orderId, Hashtable parameters)
		{
			return null;
		}
		public void Submit(BrokerDialogEntry dialog)
		{
		}
	}
}
