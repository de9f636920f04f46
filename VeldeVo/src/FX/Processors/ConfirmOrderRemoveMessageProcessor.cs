/*
 * Decodes a cancel-order dialog packet into a single OrderDialogMessage. When the packet is long
 * enough it reuses the base class's full order-dialog layout; otherwise it reads only the dialog
 * id, order id and price.
 */
using System;
using VeldeVo.FX.Processors.Dialog;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.message;

namespace VeldeVo.FX.Processors
{
	public class ConfirmOrderRemoveMessageProcessor : OrderDialogMessageProcessor
	{
		public ConfirmOrderRemoveMessageProcessor(Object parentDecoder) : base(parentDecoder)
		{
		}

		public override int MessageCode
		{
			get
			{
				return Message.CODE_CANCEL_ORDER;
			}
		}

		public override com.bravoro.zendetro.message.Message[] processMessage(byte[] data)
		{
			// With FOffset 0, a 12-byte packet takes the short path below, while a 20-byte packet
			// goes to the base layout.
			if (data.Length > 15 + FOffset)
			{
				return base.processMessage(data);
			}
			com.bravoro.zendetro.message.OrderDialogMessage message = new com.bravoro.zendetro.message.OrderDialogMessage();
			((com.bravoro.zendetro.message.Message) message).Code = Message.CODE_CANCEL_ORDER;
			message.DialogId = ConvertUtil.convertBytesToInt(data, FOffset);
			message.OrderId = ConvertUtil.convertBytesToInt(data, 4 + FOffset).ToString();
			message.Price = ConvertUtil.convertBytesToFloat(data, 8 + FOffset);
			com.bravoro.zendetro.message.Message[] result = new com.bravoro.zendetro.message.Message[1];
			result[0] = message;
			return result;
		}
	}
}
