/*
 * Turns one XML notification text into a single-element Message array. The news processor reads
 * its fields through ResponseProcessor inside try blocks, so a missing or malformed field leaves a
 * default or takes a fallback instead of failing the message. It also shifts the server timestamp
 * by the connection's hour offset. The execute processor reads an order notification strictly and
 * lets integer parse errors escape. It maps FX codes to standard ones through OrderDialog and uses
 * an orderid tag to tell closing orders from opening ones.
 */
using System;
using System.Resources;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using CommonLib;
using VeldeVo.FX.Processors.Dialog;
using VeldeVo;

namespace com.bravoro.zendetro.xmlmessage
{
	/// <summary>
	/// This class processes message from server in format sms-notify? News obtains message as sms-notify. 
	/// </summary>
	public class NewsMessageProcessor : IXMLProcessor
	{
		/// <summary>
		/// May stay null, in which case timestamps are kept as parsed.
		/// </summary>
		private IServerConnection itsServerConnection;


        private object itsParentDecoder;

		/// <summary>
		/// Constructor
		/// </summary>
		public NewsMessageProcessor() {}

        public IServerConnection ServerConnection
        {
            get
            {
                return itsServerConnection;
            }
            set
            {
                itsServerConnection = value;
            }
        }
        /// <summary>
        /// Example: with ServerTimeOffset 3, a parsed 12:00 becomes 09:00; with an offset of -2 it
        /// becomes 14:00.
        /// </summary>
        private DateTime ConvertFromServerTimeToZero(DateTime localTime)
        {
            if (itsServerConnection != null)
            {
                localTime = localTime.AddHours(-(itsServerConnection.ServerTimeOffset));
            }
            return localTime;
        }
		/// <summary>
		/// Getter/setter for Parent Decoder property
		/// Parent Decoder is an object which produced this decoder.
		/// Parent Decoder exists for saving references to subscribers.
		/// So reference from parentDecoder to decoder is transitive and weak.
		/// </summary>
		public object ParentDecoder
		{
			get
			{
				return itsParentDecoder;
			}
			set
			{
				itsParentDecoder = value;
			}
		}

		/// <summary>
		/// Process xml message, which must be coded as message from server, and returns
		/// NewsMessage
		/// </summary>
		/// <param name="xmlText">Xml massage</param>
		/// <returns>Array of Messages</returns>
		public virtual Message[] processXMLMessage(string xmlText)
		{
			NewsMessage thisMessage = new NewsMessage();
			// If the id or actual-time lookup throws, the catch reads a numeric utcdatetime
			// attribute instead. If that fails too, Utcdatetime keeps whatever NewsMessage starts
			// with.
			try
			{
				thisMessage.NewsId = ResponseProcessor.getAttribute(xmlText, "news ", "id");
				string newsDate = ResponseProcessor.getTagValue(xmlText, "actual-time");
                // Falls back to the local clock when the time string does not parse, and that
                // fallback is not shifted by the offset.
                DateTime newsdt = DateTime.Now; // default - current time
                try
				{
					// Expects day.month.year with a 24-hour time, parsed with the invariant
					// culture.
					newsdt = DateTime.ParseExact(newsDate, "dd.MM.yyyy HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    newsdt = ConvertFromServerTimeToZero(newsdt);
				}
				catch(Exception e1)
				{
					com.bravoro.zendetro.util.Utils.log("Error in processXMLMessage " + e1.Message);
				}
				thisMessage.Utcdatetime = newsdt.Ticks;
			}
			catch(Exception)
			{
				try
				{
					thisMessage.Utcdatetime = Convert.ToInt64(ResponseProcessor.getAttribute(xmlText, "news ", "utcdatetime"));
				}
				catch(Exception) {}
			}
			try
			{
				thisMessage.Headline = ConvertUtil.getRussString(ResponseProcessor.getTagValue(xmlText, "theme"));
			}
			catch(Exception) {}
			// The headline attribute is used when the theme tag is empty or unreadable, and it is
			// not passed through getRussString.
			if ((thisMessage.Headline == null) || (thisMessage.Headline.Length == 0))
			{
				try
				{
					thisMessage.Headline = ResponseProcessor.getAttribute(xmlText, "news ", "headline");
				}
				catch(Exception) {}
			}
			try
			{
				thisMessage.Content = ConvertUtil.getRussString(ResponseProcessor.getTagValue(xmlText, "content"));
			}
			catch(Exception) {}
			// Falls back to the text of the news element itself.
			if ((thisMessage.Content == null) || (thisMessage.Content.Length == 0))
			{
				try
				{
					thisMessage.Content = ConvertUtil.getRussString(ResponseProcessor.getTagValue(xmlText, "news "));
				}
				catch(Exception) {}
			}

			// Shared by the event and severity reads. Each property is set only when its attribute
			// parses as an integer; otherwise it keeps its prior value.
			int result;
			try
			{
				if(int.TryParse(ResponseProcessor.getAttribute(xmlText, "news ", "event"), out result))
				{
					thisMessage.Event = result;	
				}
			}
			catch(Exception)
			{
			}

			try
			{
				if(int.TryParse(ResponseProcessor.getAttribute(xmlText, "news ", "severity"), out result))
				{
					thisMessage.Severity = result;	
				}
			}
			catch(Exception)
			{
			}

			try
			{
				thisMessage.Source = ConvertUtil.getRussString(ResponseProcessor.getTagValue(xmlText, "source"));
			}
			catch(Exception) 
			{
				thisMessage.Source = "";
			}
			// A literal "null" text from the server is treated as no source.
			if (thisMessage.Source == "null")
			{
				thisMessage.Source = "";
			}

			// Link, priority and category become empty strings when their lookup throws.
			try
			{
				thisMessage.Link = ResponseProcessor.getTagValue(xmlText, "link");
			}
			catch(Exception) 
			{
				thisMessage.Link = "";
			}
			try
			{
				thisMessage.Priority = ResponseProcessor.getTagValue(xmlText, "priority");
			}
			catch(Exception) 
			{
				thisMessage.Priority = "";
			}
			try
			{
				thisMessage.Category = ResponseProcessor.getTagValue(xmlText, "category");
			}
			catch(Exception) 
			{
				thisMessage.Category = "";
			}
            // Unlike the fields above, Symbol is left as it was when the lookup throws.
            try
            {
                thisMessage.Symbol = ResponseProcessor.getTagValue(xmlText, "symbol");
            }
            catch (Exception)
            {
            }
			// Exactly one message is returned whether or not any field was read.
			return new Message[1] {thisMessage};
		}
	}


	/// <summary>
	/// Builds an ExecuteMessage from a garrivik-notify. Dialog id, order id, order type, instrument id
	/// and, for non-closing orders, operation type go through Int32.Parse, so a missing or
	/// non-numeric value throws out of processXMLMessage.
	/// </summary>
	public class ExecuteMessageProcessor : IXMLProcessor
	{
        private object itsParentDecoder;

		public ExecuteMessageProcessor() {}

		public object ParentDecoder
		{
			get
			{
				return itsParentDecoder;
			}
			set
			{
				itsParentDecoder = value;
			}
		}

		public virtual Message[] processXMLMessage(string xmlText)
		{
			ExecuteMessage thisMessage = new ExecuteMessage();
			string dialogIdd = ResponseProcessor.getAttribute(xmlText, "garrivik-notify", "dialogid");
			thisMessage.DialogId = Int32.Parse(dialogIdd);

			string orderIdd = ResponseProcessor.getAttribute(xmlText, "order", "id");
			thisMessage.OrderId = Int32.Parse(orderIdd);

			string orderTypee = ResponseProcessor.getAttribute(xmlText, "order", "ordertype");
            thisMessage.OrderType = Int32.Parse(orderTypee);
            // The raw FX order type is replaced by its standard code from OrderDialog.
            thisMessage.OrderType = OrderDialog.OrderTypeFromFXToStd(thisMessage.OrderType);

			// bstrMarket is optional, and a failed lookup leaves it unset.
			try
			{
				thisMessage.BstrMarket = ResponseProcessor.getAttribute(xmlText, "order", "bstrMarket");
			}
			catch(Exception) {}

			string pricee = ResponseProcessor.getAttribute(xmlText, "order", "price");
			float price = 0;
			// Price and amount start at 0 and go through TryParseFloat rather than Int32.Parse.
			CommonLib.Utils.TryParseFloat(pricee, ref price);
			thisMessage.Price = price;

			string instrumentIdd = ResponseProcessor.getAttribute(xmlText, "order", "instrumentid");
			thisMessage.InstrumentId = Int32.Parse(instrumentIdd);

			string amountt = ResponseProcessor.getAttribute(xmlText, "order", "amount");
			float amount = 0;
			CommonLib.Utils.TryParseFloat(amountt, ref amount);
			thisMessage.Amount = amount;

			// An orderid tag marks a closing order: BoundOrderId keeps its raw text and no
			// operation type is read. Otherwise the FX buy/sell code is parsed and mapped to the
			// standard one.
			if (ResponseProcessor.containTag(xmlText, "orderid"))
			{
				thisMessage.Close = true;
				thisMessage.BoundOrderId = ResponseProcessor.getTagValue(xmlText, "orderid");
			}
			else
			{
                string operationTypee = ResponseProcessor.getAttribute(xmlText, "order", "operationtype");
                thisMessage.OperationType = Int32.Parse(operationTypee);
                thisMessage.OperationType = OrderDialog.BuySellFromFXToStd(thisMessage.OperationType);
            }
			return new Message[1] {thisMessage};
		}
	}
}
