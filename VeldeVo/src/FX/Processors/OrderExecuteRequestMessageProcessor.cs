/*
 * Decodes an order-execute request packet into one message: DialogId is the integer at FOffset,
 * OrderId is the integer at FOffset+4 as decimal text, and Price is the float at FOffset+8.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
	public class OrderExecuteRequestMessageProcessor : VeldeVo.FX.Processors.FXProcessor
	{
		public OrderExecuteRequestMessageProcessor(object parentDecoder):base(parentDecoder){}
		
		public override Message[] processMessage(byte[] data)
		{
			OrderExecuteRequestMessage oerm = new OrderExecuteRequestMessage();
			oerm.DialogId = ConvertUtil.convertBytesToInt(data, this.FOffset);
			oerm.OrderId = ConvertUtil.convertBytesToInt(data, 4+this.FOffset).ToString();
			oerm.Price = ConvertUtil.convertBytesToFloat(data, 8+this.FOffset);
			return new Message[]{oerm};
		}
	}
}
