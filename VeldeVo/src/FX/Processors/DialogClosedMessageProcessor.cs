/*
 * Turns a dialog-closed packet into one DialogClosedMessage. Its only field, the dialog id, is
 * read at FOffset, and nothing else in the packet is looked at.
 */
using System;
using VeldeVo.FX.Processors.Dialog;

namespace VeldeVo.FX.Processors
{
	public class DialogClosedMessageProcessor : FXProcessor
	{
		public DialogClosedMessageProcessor(Object parentDecoder) : base(parentDecoder)
		{
		}

		public override com.bravoro.zendetro.message.Message[] processMessage(byte[] data)
		{
			com.bravoro.zendetro.message.dialog.DialogClosedMessage message = new com.bravoro.zendetro.message.dialog.DialogClosedMessage();
			message.DialogId = com.bravoro.zendetro.util.ConvertUtil.convertBytesToInt(data, FOffset);
			com.bravoro.zendetro.message.Message[] result = new com.bravoro.zendetro.message.Message[1];
			result[0] = message;
			return result;
		}
	}
}
