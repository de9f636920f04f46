/*
 * Decodes a propose-price frame into one DialogProposePriceMessage. With FOffset 3, the dialog id
 * is read from bytes 3 to 6, the bid from bytes 7 to 10 and the ask from bytes 11 to 14.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using VeldeVo.FX.Processors;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
	public class DialogProposePriceMessageProcessor : FXProcessor
	{
		public DialogProposePriceMessageProcessor(object parentDecoder):base(parentDecoder)
		{
		}


		public override Message[] processMessage(byte[] data)
		{
			DialogProposePriceMessage message=new DialogProposePriceMessage();
			message.DialogId= ConvertUtil.convertBytesToInt(data,FOffset);
			message.BidPrice=ConvertUtil.convertBytesToFloat(data,FOffset+4);
			message.AskPrice=ConvertUtil.convertBytesToFloat(data,FOffset+8);            
			Message[] m = new Message[1];
			m[0] = message;
			return m;
		}
	}
}
