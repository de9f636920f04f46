/*
 * Parses an option quote record into one Quote4Message. After a 3-byte skip it reads the symbol
 * and underlier as length-prefixed strings. Then comes a fixed run of floats, ints, single bytes
 * and an 8-byte tick count, each copied byte by byte through a pointer in machine byte order, with
 * no length checks. A trailing group of greeks, expiry day, middle spot and volatility is read one
 * field at a time while four bytes remain, so shorter records leave those fields unset.
 * ParentDecoder is only stored.
 */
using System;

namespace VeldeVo.PT2.Processors
{
	using Message = com.bravoro.zendetro.message.Message;
	using Quote4Message = com.bravoro.zendetro.message.Quote4Message;


	public class Quote4MessageProcessor :IMessageProcessor
	{
		/// <summary>
		/// Kept for the IMessageProcessor contract; processMessage never reads it.
		/// </summary>
		private Object parentDecoder;

		public Quote4MessageProcessor()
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

		virtual public com.bravoro.zendetro.message.Message[] processMessage(Byte[] data)
		{ 
			Quote4Message msg = new Quote4Message();

			// parse buffer
			int offset = 0;
			// The first three bytes are not part of the quote fields and are skipped.
			offset += 3;

			int length = (int)data[offset++];
			System.String text = "";
			int i;
			for (i = 0; i < length; i++)
				text += (char) data[offset++];
			msg.Symbol = text;

			length = (int)data[offset++];
			text = "";
			for (i = 0; i < length; i++)
				text += (char) data[offset++];
			msg.Underlier = text;

			// Each unsafe block declares its own local, and the pointer to it is used only inside
			// that block.
			unsafe
			{
				float valFloat = 0;
				float * p_valFloat = &valFloat;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.StrikePrice = valFloat;
			}

			unsafe
			{
				int valInt = 0;
				int * p_valInt = &valInt;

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
			}

			unsafe
			{
				float valFloat = 0;
				float * p_valFloat = &valFloat;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.Last = valFloat;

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
			}

			unsafe
			{
				int valInt = 0;
				int * p_valInt = &valInt;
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
			}

			unsafe
			{
				float valFloat = 0;
				float * p_valFloat = &valFloat;
				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.PrevClose = valFloat;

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
			}

			unsafe
			{
				int valInt = 0;
				int * p_valInt = &valInt;
				for(i=0; i<4; i++)
				{
					*((byte *)p_valInt + i) = data[offset++];
				}
				msg.LastSize = valInt;

				for(i=0; i<4; i++)
				{
					*((byte *)p_valInt + i) = data[offset++];
				}
				msg.Volume = valInt;
			}

			// Tick is a single byte widened to int, so the next float starts just one byte later.
			msg.Tick = (int)data[offset++];

			unsafe
			{
				float valFloat = 0;
				float * p_valFloat = &valFloat;
				for(i=0; i<4; i++)
				{
					*((byte *)p_valFloat + i) = data[offset++];
				}
				msg.Open = valFloat;
			}

			unsafe
			{
				long valLong = 0;
				long * p_valLong = &valLong;
				for(i=0; i<8; i++)
				{
					*((byte *)p_valLong + i) = data[offset++];
				}
				// The 8 bytes are a DateTime tick count, and a value outside DateTime's range
				// throws ArgumentOutOfRangeException.
				msg.UTCDateTime = new System.DateTime(valLong);
			}

			unsafe
			{
				int valInt = 0;
				int * p_valInt = &valInt;
				for(i=0; i<4; i++)
				{
					*((byte *)p_valInt + i) = data[offset++];
				}
				msg.OpenInterest = valInt;
			}

			// This byte is the last required field. Everything after it is optional.
			msg.PutCall = (int)data[offset++];

			int messageLenght = data.Length;
			// offset + 3 < length means bytes offset through offset+3 all exist. With length 100,
			// offset 96 gives 99 < 100 and the field is read; offset 97 gives 100 and it is
			// skipped.
			if(offset + 3 < messageLenght)
			{
				unsafe
				{
					float valFloat = 0;
					float * p_valFloat = &valFloat;
					for(i=0; i<4; i++)
					{
						*((byte *)p_valFloat + i) = data[offset++];
					}
					msg.Delta = valFloat;
				}
			}

			// A failed check leaves offset unchanged, so every later check fails too. The optional
			// fields are therefore present only as a leading run of this list.
			if(offset + 3 < messageLenght)
			{
				unsafe
				{
					float valFloat = 0;
					float * p_valFloat = &valFloat;
					for(i=0; i<4; i++)
					{
						*((byte *)p_valFloat + i) = data[offset++];
					}
					msg.Rho = valFloat;
				}
			}

			if(offset + 3 < messageLenght)
			{
				unsafe
				{
					float valFloat = 0;
					float * p_valFloat = &valFloat;
					for(i=0; i<4; i++)
					{
						*((byte *)p_valFloat + i) = data[offset++];
					}
					msg.Theta = valFloat;
				}
			}

			if(offset + 3 < messageLenght)
			{
				unsafe
				{
					float valFloat = 0;
					float * p_valFloat = &valFloat;
					for(i=0; i<4; i++)
					{
						*((byte *)p_valFloat + i) = data[offset++];
					}
					msg.Vega = valFloat;
				}
			}

			if(offset + 3 < messageLenght)
			{
				unsafe
				{
					float valFloat = 0;
					float * p_valFloat = &valFloat;
					for(i=0; i<4; i++)
					{
						*((byte *)p_valFloat + i) = data[offset++];
					}
					msg.Gamma = valFloat;
				}
			}
			// Expiry day is an int placed among floats and is copied as four bytes like the
			// others.
			if(offset + 3 < messageLenght)
			{
				unsafe
				{
					int valInt = 0;
					int * p_valInt = &valInt;
					for(i=0; i<4; i++)
					{
						*((byte *)p_valInt + i) = data[offset++];
					}
					msg.ExpDay = valInt;
				}
			}

			if(offset + 3 < messageLenght)
			{
				unsafe
				{
					float valFloat = 0;
					float * p_valFloat = &valFloat;
					for(i=0; i<4; i++)
					{
						*((byte *)p_valFloat + i) = data[offset++];
					}
					// Middle spot and volatility come last and are read only when bytes still
					// remain after the earlier fields.
					msg.MiddleSpot = valFloat;
				}
			}
			if(offset + 3 < messageLenght)
			{
				unsafe
				{
					float valFloat = 0;
					float * p_valFloat = &valFloat;
					for(i=0; i<4; i++)
					{
						*((byte *)p_valFloat + i) = data[offset++];
					}
					msg.Volatility = valFloat;
				}
			}
			// Fields past the end of the buffer keep their defaults in the returned message.
			return new Message[]{msg};
		}
	}
}
