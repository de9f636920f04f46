/*
 * Builds one PropertyMessage from XML text. It takes the name and value attributes of a property
 * element through ResponseProcessor.getAttribute, then converts the value with
 * ConvertUtil.getRussString.
 */
using System;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;

namespace com.bravoro.zendetro.xmlmessage
{
	public class PropertyMessageProcessor : IXMLProcessor
	{
		private Object parentDecoder;

		public PropertyMessageProcessor()
		{
		}
		public Object ParentDecoder
		{ 
			get
			{
				return parentDecoder;
			}
			set
			{
				parentDecoder = value;
			}
		}

		virtual public com.bravoro.zendetro.message.Message[] processXMLMessage(String xmlText)
		{
			PropertyMessage     msg	        = new PropertyMessage();
				msg.Name = ResponseProcessor.getAttribute(xmlText, "property", "name");
				msg.Value = ResponseProcessor.getAttribute(xmlText, "property", "value");
				// Only the value is converted; the name is kept exactly as extracted.
				msg.Value = ConvertUtil.getRussString(msg.Value);
			
			return new Message[]{msg};
		}
	}
}
