/*
 * Parses a quote record into one Quote1Message by walking a running offset. It skips 3 bytes,
 * reads length-prefixed strings (one length byte, each byte taken as a char), and reads fixed-size
 * numbers by copying bytes one at a time into a local through a pointer, so values use the
 * machine's own byte order. Every field is required, and a buffer shorter than the layout ends in
 * IndexOutOfRangeException. ParentDecoder is only stored.
 */
using System;

namespace VeldeVo.PT2.Processors
{
	using Message = com.bravoro.zendetro.message.Message;
	using Quote1Message = com.bravoro.zendetro.message.Quote1Message;

	public class Quote1MessageProcessor :IMessageProcessor
	{
		/// <summary>
		/// Kept for the IMessageProcessor contract; processMessage never reads it.
		/// </summary>
		private Object parentDecoder;

		public Quote1MessageProcessor()
		{
		}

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

		/// <summary>
		/// Needs the assembly to be compiled with unsafe code allowed, because of the pointer
		/// copies below.
		/// </summary>
		virtual public com.bravoro.zendetro.message.Message[] processMessage(Byte[] data)
		{
			Quote1Message msg = new Quote1Message();

			// parse buffer
			unsafe
			{
				float valFloat = 0;
				float * p_valFloat = &valFloat;
				long valLong = 0;
				long * p_valLong = &valLong;
				int valInt = 0;
				int * p_valInt = &valInt;

				int offset = 0;
				// The first three bytes come before the symbol's length byte and are skipped.
				offset += 3;

				int length = (int)data[offset++];
				System.String text = "";
				int i;

			    for (i = 0; i < length; i++)
					text += (char) data[offset++];
				msg.Symbol = text;

				// The same float local is reused for each field. Every loop rewrites all four of
				// its bytes, so nothing carries over from the previous value.
				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.Bid = valFloat;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.Ask = valFloat;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.High = valFloat;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.Low = valFloat;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.LastPice = valFloat;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valInt + i) = data[offset++];
				}
				msg.LastSize = valInt;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valInt + i) = data[offset++];
				}
				msg.VolumeTotal = valInt;

				for(i=0; i<8; i++)
				{
					*((byte *)p_valLong + i) = data[offset++];
				}
				// The 8 bytes are taken as a DateTime tick count, and a value outside DateTime's
				// range throws ArgumentOutOfRangeException.
				msg.Date = new System.DateTime(valLong);

				for(i=0; i<4; i++)
				{
					*((byte *)p_valInt + i) = data[offset++];
				}
				msg.BidSize = valInt;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valInt + i) = data[offset++];
				}
				msg.AskSize = valInt;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.PrevClose = valFloat;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.Open = valFloat;

				length = (int)data[offset++];
				text = "";
				for (i = 0; i < length; i++)
					text += (char) data[offset++];
				msg.Market = text;

				length = (int)data[offset++];
				text = "";
				for (i = 0; i < length; i++)
					text += (char) data[offset++];
				msg.Company = text;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valInt + i) = data[offset++];
				}
				msg.Flags = valInt;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.MarginMult = valFloat;

				// Put/call is a single byte, unlike the 4-byte expiry fields around it.
				msg.PutCall = data[offset++];

				for(i=0; i<4; i++)
				{
					*((byte *)p_valInt + i) = data[offset++];
				}
				msg.ExpMonth = valInt;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valInt + i) = data[offset++];
				}
				msg.ExpYear = valInt;


				// The underlier is the last field, and any bytes after it are ignored.
				length = (int)data[offset++];
				text = "";
				for (i = 0; i < length; i++)
					text += (char) data[offset++];
				msg.Underlier = text;
			}

			return new Message[]{msg};
		}
	}
}
