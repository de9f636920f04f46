/*
 * Wraps a PT2 frame's text as an XMLMessage coded CODE_XML: the first 4 bytes are skipped and the
 * rest is decoded as UTF-8, so a frame shorter than 4 bytes makes GetString throw. The stored
 * ParentDecoder takes no part in decoding.
 */
using System;

namespace VeldeVo.PT2.Processors
{
	public class XmlPureMessageProcessor : IMessageProcessor
	{
		public XmlPureMessageProcessor()
		{
		}
		private object parentDecoder;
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

		public com.bravoro.zendetro.message.Message[] processMessage(byte[] message)
		{
			com.bravoro.zendetro.message.XMLMessage xmlMessage = new com.bravoro.zendetro.message.XMLMessage();
			xmlMessage.XMLText = System.Text.Encoding.UTF8.GetString(message, 4, message.Length - 4);
			((com.bravoro.zendetro.message.Message) xmlMessage).Code = com.bravoro.zendetro.message.Message.CODE_XML;
			com.bravoro.zendetro.message.Message[] result = new com.bravoro.zendetro.message.Message[1];
			result[0] = xmlMessage;
			return result;
		}
	}
}
