/*
 * Decodes a PT2 position frame into one PositionMessage by walking a cursor from byte 3. It reads
 * the account string, ten 4-byte fields copied in native byte order, the symbol string and an
 * optional position id. The trade side then comes from the sign of the amount.
 */
using System;

using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;


namespace VeldeVo.PT2.Processors 
{

	/// <summary>
	/// Summary description for PositionMessageProcessor.
	/// </summary>
	public class PositionMessageProcessor : IMessageProcessor 
	{
		public PositionMessageProcessor()
		{
		}

		private object abstract_Decoder;

		#region IMessageProcessor Members

		public object  ParentDecoder 
		{
			get 
			{ 
				return  abstract_Decoder;
			}

			set 
			{ 
				abstract_Decoder = value;
			}
		}

		public virtual  Message [] processMessage (byte [] buffer)
		{
			PositionMessage message = new PositionMessage ();
			int offset = 2+1;
			// Neither string loop checks the buffer end, so the frame must hold every byte its
			// length prefixes promise, or the read throws.
			int length = buffer [offset++];
			string str = "";
			for (int i = 0; i < length; ++i) 
			{
				str = str + (char)buffer [offset++];
			}
			message.Account = str;

			unsafe 
			{
				// The ten fixed fields take 40 bytes right after the account; with an account of
				// length 2 they span bytes 6 to 45, and the symbol's length byte is at 46.
				int integer=0;
				int * intPtr = & integer;
				for (int i=0;i<4;i++) 
				{
					((byte*)intPtr)[i]  = buffer[offset++];
				}
				// CloseableShares comes before Amount in the frame, and both are read as
				// whole-number ints.
				message.CloseableShares = integer;

			}

			unsafe 
			{
				int integer=0;
				int * intPtr = & integer;
				for (int i=0;i<4;i++) 
				{
					((byte*)intPtr)[i]  = buffer[offset++];
				}
				message.Amount = integer;
			}

			unsafe 
			{
				Single float_value = 0;
				float * intPtr = & float_value;

				for (int i=0;i<4;i++) 
				{
					((byte*)intPtr)[i]  = buffer[offset++];
				}
				message.OpenPrice = float_value;
			}

			unsafe {
				Single float_value = 0;
				float * intPtr = & float_value;

				for (int i = 0; i < 4; ++i) {
					((byte*)intPtr)[i]  = buffer[offset++];
				}

				message.MMRPct = float_value;
			}

			unsafe {
				Single float_value = 0;
				float * intPtr = & float_value;

				for (int i = 0; i < 4; ++i) {
					((byte*)intPtr)[i]  = buffer[offset++];
				}

				message.MMRUsed = float_value;
			}

			unsafe {
				int integer=0;
				int * intPtr = & integer;
				for (int i=0;i<4;i++) 
				{
					((byte*)intPtr)[i]  = buffer[offset++];
				}
				message.OvernightPosition = integer;
			}

			unsafe 
			{
				Single float_value = 0;
				float * intPtr = & float_value;

				for (int i=0;i<4;i++) 
				{
					((byte*)intPtr)[i]  = buffer[offset++];
				}
				message.OvernightPrice = float_value;
			}

			unsafe {
				int integer=0;
				int * intPtr = & integer;
				for (int i=0;i<4;i++) 
				{
					((byte*)intPtr)[i]  = buffer[offset++];
				}
				message.PendingBuyShares = integer;
			}

			unsafe {
				int integer=0;
				int * intPtr = & integer;
				for (int i=0;i<4;i++) 
				{
					((byte*)intPtr)[i]  = buffer[offset++];
				}
				message.PendingSellShares = integer;
			}

			unsafe 
			{
				Single float_value = 0;
				float * intPtr = & float_value;

				for (int i=0;i<4;i++) 
				{
					((byte*)intPtr)[i]  = buffer[offset++];
				}
				message.RealisedPNL = float_value;			
			}

			length = buffer [offset++];
			str = "";
			for (int i = 0; i < length; ++i) 
			{
				str = str + (char)buffer [offset++];
			}

			message.Symbol = str;

			
			if (buffer.Length > offset)  //if get from queryPosition, no posid in the response.
			{
				unsafe {

					int posId = 0;
					int * intPtr = & posId;

					for (int i = 0; i < 4; ++i) {
						((byte*)intPtr)[i]  = buffer[offset++];
					}

					message.PositionId  = posId.ToString();
				}
			}

			// A positive amount means buy and a negative one means sell; zero leaves OperationType
			// unassigned.
			if(message.Amount>0)
			{
				message.OperationType = Const.VALUE_BUY;
			}
			else if(message.Amount<0)
			{
				message.OperationType = Const.VALUE_SELL;
			}

			Message [] msgs = new Message[1];
			msgs[0] = message;
			return msgs;
		}

		#endregion
	}
}
