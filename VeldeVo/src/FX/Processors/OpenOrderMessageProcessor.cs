/*
 * Decodes one binary open-order record into a single OpenOrderMessage. Fixed fields sit at set
 * offsets from FOffset, and the FX codes for order type, side and duration are mapped to standard
 * values through OrderDialog. An optional tail follows, made of length-prefixed strings and 4-byte
 * numbers, and each piece is read only while bytes remain. The symbol id is resolved last, through
 * the parent decoder.
 */
using VeldeVo.FX.Processors.Dialog;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.message;
using VeldeVo.FX.Processors;

namespace VeldeVo.FX.Processors
{
	public class OpenOrderMessageProcessor : FXProcessor
	{
		public OpenOrderMessageProcessor(object parentDecoder) : base(parentDecoder)
		{}

		public override com.bravoro.zendetro.message.Message[] processMessage(byte[] data)
		{	
			OpenOrderMessage msg = new OpenOrderMessage();

			//Read data from inputed arrays to msg fields
			msg.OrderNumber = ConvertUtil.convertBytesToInt(data, FOffset).ToString();
			// The order number takes bytes 0-3 after FOffset, so the one-byte codes start at
			// offset 4.
			msg.OrderType = data[4+FOffset];
			msg.OrderType = OrderDialog.OrderTypeFromFXToStd(msg.OrderType);
			msg.BuySell = data[5+FOffset];
			msg.BuySell = OrderDialog.BuySellFromFXToStd(msg.BuySell);
			msg.Quantity = ConvertUtil.convertBytesToFloat(data,6+FOffset);
			// The symbol id is held in a local and not resolved yet, because the tail may replace
			// it with a full 4-byte id.
			int symbolId = data[10+FOffset];
			msg.Price = ConvertUtil.convertBytesToFloat(data,11+FOffset);
			msg.TimeInForce = data[15 + FOffset];
			msg.TimeInForce = OrderDialog.DurationFromFXToStd(msg.TimeInForce);

			msg.BoundToOrderId = ConvertUtil.convertBytesToInt(data, 16+FOffset).ToString();
			msg.UTCDateTime = ConvertUtil.convertBytesToDate(data, 20+FOffset);
			msg.Account = ConvertUtil.convertBytesToInt(data, 28+FOffset).ToString();

			// A zero byte means the order is active, and any other value means inactive.
			msg.Active = data[32+FOffset]==0?true:false;

			// The tail exists only when the buffer runs past the fixed 33-byte header.
			if(data.Length > 33 + FOffset)
			{
				int pos = 33 + FOffset;
				// Each string is one length byte followed by that many bytes, each cast to char.
				// The loop also stops at the buffer end, so a cut-off string comes out shorter.
				int len = data[pos++], strLen = data.Length;
				string val = "";
			    for (int i = 0; i < len && pos < strLen; i++)
					val += (char)data[pos++];
				msg.Route = val;

				// The option block of four 4-byte fields needs more than 16 bytes after pos.
				if (pos+16<strLen)
				{
					msg.ExpYear = ConvertUtil.convertBytesToInt(data, pos);
					pos+=4;
					msg.ExpMonth = ConvertUtil.convertBytesToInt(data, pos);
					pos+=4;
					msg.PutCall = ConvertUtil.convertBytesToInt(data, pos);
					pos+=4;
					msg.StrikePrice = ConvertUtil.convertBytesToFloat(data, pos);
					pos+=4;
				}

				if (data.Length>pos)
				{
					len = data[pos++]; strLen = data.Length;
					val = "";
					for (int i = 0; i < len && pos < strLen; i++)
						val += (char)data[pos++];
					msg.Comment = val;
				}
				
				if (data.Length>pos)
				{
					// This value is read only to move pos past its 4 bytes.
					float param3 = ConvertUtil.convertBytesToFloat(data, pos);
					pos+=4;
				}
				if (data.Length>pos)
				{
					msg.SharesFilled = ConvertUtil.convertBytesToFloat(data, pos);
					pos+=4;
					msg.EverageFilledPrice = ConvertUtil.convertBytesToFloat(data, pos);
					pos+=4;
				}

				if (data.Length>pos)
				{
					// This overrides the one-byte symbol id taken from offset 10.
					symbolId = ConvertUtil.convertBytesToInt(data, pos);
					pos+=4;
				}

				if (data.Length>pos)
				{
					int orderGroupId = ConvertUtil.convertBytesToInt(data, pos);
					msg.OrderGroupId = orderGroupId;
					pos+=4;
				}

				if (data.Length>pos)
				{
					int expDay = ConvertUtil.convertBytesToInt(data, pos);

					msg.ExpDay=expDay;
					pos+=4;
				}
			}

			// ParentDecoder must implement IMsgDecoder, or this cast throws InvalidCastException.
			msg.Symbol = ((IMsgDecoder)ParentDecoder).GetSymbolById(symbolId);
			return new Message[]{msg};
		}
	}
}
