/*
 * Turns a dialog-locked packet into one DialogLockedMessage holding the dialog id and the broker
 * id.
 */
using System;
using VeldeVo.FX.Processors.Dialog;

namespace VeldeVo.FX.Processors
{
	public class DialogLockedMessageProcessor : FXProcessor
	{
		public DialogLockedMessageProcessor(Object parentDecoder) : base(parentDecoder)
		{
		}

		public override com.bravoro.zendetro.message.Message[] processMessage(byte[] data)
		{
			com.bravoro.zendetro.message.dialog.DialogLockedMessage message = new com.bravoro.zendetro.message.dialog.DialogLockedMessage();
			message.DialogId = com.bravoro.zendetro.util.ConvertUtil.convertBytesToInt(data, FOffset);
			// The broker id directly follows the dialog id, so the two integers sit 4 bytes apart
			// starting at FOffset.
			message.BrokerId = com.bravoro.zendetro.util.ConvertUtil.convertBytesToInt(data, 4 + FOffset);			
			com.bravoro.zendetro.message.Message[] result = new com.bravoro.zendetro.message.Message[1];
			result[0] = message;
			return result;
		}
	}
}
