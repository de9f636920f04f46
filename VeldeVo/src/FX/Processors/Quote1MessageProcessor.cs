/*
 * Decodes one binary Quote1 packet into a single quote message. A fixed block of four-byte values
 * and an eight-byte date always comes first. An optional extended block with length-prefixed
 * strings and more numbers follows when the packet is long enough. The symbol is finally taken
 * from the parent decoder's InstrumentDecodeMap, keyed by an instrument code.
 */
using System;
using VeldeVo.FX;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
	public class Quote1MessageProcessor : FXProcessor
	{
		public Quote1MessageProcessor(Object parentDecoder) : base(parentDecoder)
		{
		}

		public override com.bravoro.zendetro.message.Message[] processMessage(byte[] data)
		{
			float tempFloat = (float) 0.0;
			int tempInt = 0;	
			byte[] tempBytes = new byte[4];
			com.bravoro.zendetro.message.Quote1Message message = new com.bravoro.zendetro.message.Quote1Message();
			// The code defaults to the byte at FOffset and is replaced only by a trailing int
			// after the extended block.
			int code = data[FOffset];
			PFSFXMsgDecoder decoder = (PFSFXMsgDecoder) ParentDecoder;
			// Fixed fields start three bytes past FOffset and are four bytes each.
			message.Bid = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 3 + FOffset);
			message.Ask = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 7 + FOffset);
			message.High = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 11 + FOffset);
			message.Low = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 15 + FOffset);
			message.LastPice = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 19 + FOffset);
			message.NetChange = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 23 + FOffset);
			message.NetChangePercent = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 27 + FOffset);
			// The size is read as a float and truncated, then reused for bid and last size until
			// the extended block supplies ints.
			message.AskSize = (int) com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 31 + FOffset);
			message.BidSize = message.AskSize;
			message.LastSize = message.AskSize;
			message.VolumeTotal = (int) com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 35 + FOffset);
			message.CrossPrice = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, 39 + FOffset);
			message.Date = com.bravoro.zendetro.util.ConvertUtil.convertBytesToDate(data, 43 + FOffset);
			int offset = 0;
			// The extended block begins right after the eight-byte date; with FOffset 0 it starts
			// at byte 51, so the packet needs at least 52 bytes.
			if (data.Length > 43 + FOffset + 8)
			{
				offset = 43 + FOffset + 8;

				string tmpstr = "";
				// Each string is one length byte followed by one character per byte.
				int tmpint = (int) data[offset++];
				tmpstr = "";
				for (int i = 0; i < tmpint; i++)
				{
					tmpstr = tmpstr + (char) data[offset++];
				}
				((com.bravoro.zendetro.message.QuoteMessage) message).Symbol = tmpstr;
				// LastSize is not reread here and keeps the value from the fixed block.
				message.BidSize = com.bravoro.zendetro.util.ConvertUtil.convertBytesToInt(data, offset);
				offset += 4;
				message.AskSize = com.bravoro.zendetro.util.ConvertUtil.convertBytesToInt(data, offset);
				offset += 4;
				message.PrevClose = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, offset);
				offset += 4;
				message.Open = com.bravoro.zendetro.util.ConvertUtil.convertBytesToFloat(data, offset);
				offset += 4;
				tmpstr = "";
				tmpint = (int) data[offset++];
				tmpstr = "";
				for (int i = 0; i < tmpint; i++)
				{
					tmpstr = tmpstr + (char) data[offset++];
				}
				message.Market = tmpstr;

				tmpint = data[offset++];
				tmpstr = "";
				for (int i = 0; i < tmpint; i++)
				{
					tmpstr = tmpstr + (char) data[offset++];
				}
				message.Company = tmpstr;

				// BitConverter reads these bytes in machine byte order.
				for (int i = 0; i < 4; i++)
				{
					tempBytes[i] = data[offset++];
				}
				tempInt = System.BitConverter.ToInt32(tempBytes, 0);
				message.Flags = tempInt;

				for (int i = 0; i < 4; i++)
				{
					tempBytes[i] = data[offset++];
				}
				tempFloat = System.BitConverter.ToSingle(tempBytes, 0);
				message.MarginMult = tempFloat;
				// PutCall takes a single byte, so widening it would shift every later field.
				message.PutCall = data[offset++];
				for (int i = 0; i < 4; i++)
				{
					tempBytes[i] = data[offset++];
				}
				tempInt = System.BitConverter.ToInt32(tempBytes, 0);
				message.ExpMonth = tempInt;
				for (int i = 0; i < 4; i++)
				{
					tempBytes[i] = data[offset++];
				}
				tempInt = System.BitConverter.ToInt32(tempBytes, 0);
				message.ExpYear = tempInt;

				tmpint = data[offset++];
				tmpstr = "";
				for (int i = 0; i < tmpint; i++)
				{
					tmpstr = tmpstr + (char) data[offset++];
				}
				message.Underlier = tmpstr;
			}

			// Zero sizes are raised to 1, for example when the fixed-block size reads 0.
			if (message.AskSize == 0) 
				message.AskSize = 1;
			if (message.BidSize == 0)
				message.BidSize = 1;
			if (message.LastSize == 0)
				message.LastSize = 1;

			// The offset is nonzero only after the extended block was parsed, so a short packet
			// keeps the first-byte code.
			if (offset > 0 && data.Length > offset)
			{
				code = com.bravoro.zendetro.util.ConvertUtil.convertBytesToInt(data, offset);
				offset += 4;
			}

			// The lookup replaces any symbol read from the packet, and a code missing from the map
			// leaves an empty symbol.
			System.Collections.Hashtable instrumentDecodeMap = (System.Collections.Hashtable) decoder.InstrumentDecodeMap;

			((com.bravoro.zendetro.message.QuoteMessage) message).Symbol = (string) instrumentDecodeMap[code];

			if (((com.bravoro.zendetro.message.QuoteMessage) message).Symbol == null)
				((com.bravoro.zendetro.message.QuoteMessage) message).Symbol = "";

			com.bravoro.zendetro.message.Message[] result = new com.bravoro.zendetro.message.Message[1];
			result[0] = message;
			return result;
		}
	}
}
