/*
 * Turns a text-message XML response into a single TextMessage. ResponseProcessor reads the message
 * element's content and its pin, targetPin, time and num attributes.
 */
using com.bravoro.zendetro; 
using System;

using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.xmlmessage
{
	/// <summary>
	/// Summary description for TextMessageProcessor.
	/// </summary>
	public class TextMessageProcessor : IXMLProcessor 
	{
		public TextMessageProcessor()
		{
		}

		private object abstract_Decoder;

		#region IXMLProcessor Members
		
		public object  ParentDecoder 
		{
			get 
			{ 
				return  abstract_Decoder;
			}

			set 
			{ 
				abstract_Decoder = value;
			}
		}
		
		public virtual  Message [] processXMLMessage (string xmlText)
		{
			TextMessage message = new TextMessage ();
			// The element content is passed through ConvertUtil.getRussString before it is stored.
			message.Text = ConvertUtil.getRussString(ResponseProcessor.getTagValue(xmlText,"message"));
			message.Pin = ResponseProcessor.getAttribute(xmlText,"message","pin");
			message.TargetPin = ResponseProcessor.getAttribute(xmlText,"message","targetPin");
			// The time attribute goes through Convert.ToInt64 and then Utils.getTime; a
			// non-numeric string makes Convert.ToInt64 throw FormatException, and the message is
			// not built.
			message.Time = com.bravoro.zendetro.util.Utils.getTime(Convert.ToInt64(ResponseProcessor.getAttribute(xmlText,"message","time")));
			message.Num = ResponseProcessor.getAttribute(xmlText,"message","num");
			
			return  new Message[]{message};
		}

		#endregion
	}
}
