
/*
 * Wraps an FX frame's text as an XMLMessage: the first 4 bytes are skipped and the rest is decoded
 * as UTF-8, so a frame shorter than 4 bytes gives a negative count and GetString throws.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using System.Text;

namespace VeldeVo.FX.Processors
{
	/// <summary>
	/// Summary description for XmlPureMessageProcessor.
	/// </summary>
	public class XmlPureMessageProcessor :FXProcessor
	{
		public XmlPureMessageProcessor(object parentObject):base(parentObject)
		{
		}

		#region IMessageProcessor Members
		public override Message []  processMessage (byte [] message)
		{
			XMLMessage xmlMessage=new XMLMessage();
			xmlMessage.XMLText=System.Text.Encoding.UTF8.GetString(message,4,message.Length-4);
			xmlMessage.Code=Message.CODE_XML;
			return new Message[]{xmlMessage};
		}
		#endregion
	}
}
