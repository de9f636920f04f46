/*
 * Decodes an order-dialog packet into one OrderDialogMessage whose code comes from the virtual
 * MessageCode. Subclasses reuse this layout by overriding only that property, and the base value
 * is 0.
 */
using System;
using VeldeVo.FX.Processors.Dialog;

namespace VeldeVo.FX.Processors
{
	public class OrderDialogMessageProcessor : FXProcessor
	{
		public OrderDialogMessageProcessor(Object parentDecoder) : base(parentDecoder)
		{
		}

		public virtual int MessageCode
		{
			get 
			{ 
				return 0;
			}
		}

		public override com.bravoro.zendetro.message.Message[] processMessage(byte[] data)
		{
			com.bravoro.zendetro.message.OrderDialogMessage message = new com.bravoro.zendetro.message.OrderDialogMessage();
			((com.bravoro.zendetro.message.Message) message).Code = MessageCode;
			message.DialogId = com.bravoro.zendetro.util.ConvertUtil.convertBytesToInt(data, FOffset);
			message.OrderId = com.bravoro.zendetro.util.ConvertUtil.convertBytesToInt(data, 4 + FOffset).ToString();
			message.Price = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 8 + FOffset);
			// The order id and bound order id arrive as integers but are stored as their decimal
			// text.
			message.BoundToOrderId = com.bravoro.zendetro.util.ConvertUtil.convertBytesToInt(data, 12 + FOffset).ToString();
			message.OrderType = data[16 + FOffset];
			message.OrderType = OrderDialog.OrderTypeFromFXToStd(message.OrderType);
			// The comment is optional: a length byte sits 17 bytes past FOffset, followed by that
			// many bytes of text starting at 18.
			if (data.Length > 17 + FOffset)
			{
				int commentLength = data[17 + FOffset];
				message.Comment = com.bravoro.zendetro.util.ConvertUtil.convertBytesToString(data, 18 + FOffset, commentLength);
			}
			com.bravoro.zendetro.message.Message[] result = new com.bravoro.zendetro.message.Message[1];
			result[0] = message;
			return result;
		}
	}
}
