/*
 * Turns XML messages into other messages by looking up the processor registered for the XML's tag
 * name. Any XML message returns true, even when no processor matches or it throws, leaving list
 * empty; other codes return false with list untouched.
 */
using System;
using System.Collections;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.xmlmessage
{
	public class XmlMessageController : IMessageTransformator
	{
		protected Hashtable FProcessors = new Hashtable();

		public XmlMessageController()
		{
		}

		public virtual void setXMLProcessor(String tag, IXMLProcessor proc)
		{
			// Registering a tag again replaces its earlier processor.
			FProcessors[tag] = proc;
		}

		public virtual IXMLProcessor getXMLProcessor(String tag)
		{
			return (IXMLProcessor) FProcessors[tag];
		}

		#region IMessageTransformator Members

		public bool TransformMessage(Message message, ref ArrayList list)
		{
			if (message.Code == MessageCode.MESSAGE_XML)
			{
				list = new ArrayList();
				XMLMessage m = (XMLMessage) message ;
				String tag = ResponseProcessor.GetTagName(m.XMLText);
				if (tag != null)
				{
					IXMLProcessor p = getXMLProcessor(tag);
					if (p != null)
					{
						Message[] o = null;
						try
						{
							o = p.processXMLMessage(m.XMLText);
						}
						catch (System.Exception exception)
						{
							Utils.log("TransformMessage:: Exception while " + m.XMLText);
							Utils.log("TransformMessage:: Exception message " + exception.Message);
						} // for try/catch block

						if (o != null)
						{
							list.AddRange(o);
						}
					}
				}
				return true;
			}
			return false;
		}

		#endregion
	}
}
