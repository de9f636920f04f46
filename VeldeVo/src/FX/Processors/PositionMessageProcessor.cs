/*
 * Decodes an FX position frame into one PositionMessage. The frame has a fixed 62-byte block past
 * FOffset holding the open, close, stop-loss and take-profit legs, the account and the swaps. An
 * optional tail follows with the route, option fields, comment and extra ints. The symbol id
 * gathered along the way is turned into a symbol through the parent decoder at the end.
 */
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using VeldeVo;
using VeldeVo.FX.Processors;

namespace VeldeVo.FX.Processors
{
    public class PositionMessageProcessor : FXProcessor
    {
        public PositionMessageProcessor(object parentDecoder): base(parentDecoder)
        {
        }
                
        public override Message[] processMessage(byte[] data)
        {
            PositionMessage result = new PositionMessage();
            
            result.OperationType = data[FOffset];
            // The raw side byte is passed through OrderDialog.BuySellFromFXToStd, so OperationType
            // holds the converted value, not the byte itself.
            result.OperationType = VeldeVo.FX.Processors.Dialog.OrderDialog.BuySellFromFXToStd(result.OperationType);            
            result.Amount = ConvertUtil.convertBytesToFloat(data, 1 + FOffset);
            result.CloseableShares = result.Amount;

            // Serv
            int symbolId = data[5 + FOffset];            

            // Open
            result.OpenOrderId = ConvertUtil.convertBytesToInt(data, 6 + FOffset).ToString();
            // The open order id also serves as PositionId; each time is 8 bytes, so the open leg
            // spans bytes 6 to 21 past FOffset and the close leg spans 22 to 37.
            result.PositionId = result.OpenOrderId;
            result.OpenPrice = ConvertUtil.convertBytesToFloat(data, 10 + FOffset);
            result.OpenTime = ConvertUtil.convertBytesToDate(data, 14 + FOffset);

            // Close
            result.CloseOrderId = ConvertUtil.convertBytesToInt(data, 22 + FOffset).ToString();
            result.ClosePrice= ConvertUtil.convertBytesToFloat(data, 26 + FOffset);
            result.CloseTime = ConvertUtil.convertBytesToDate(data, 30 + FOffset);

            // Stoplossa
            result.StopLossOrderId = ConvertUtil.convertBytesToInt(data, 38 + FOffset).ToString();
            result.StopLossLimit = ConvertUtil.convertBytesToFloat(data, 42 + FOffset);

            // Takeprofit
            result.TakeProfitOrderId = ConvertUtil.convertBytesToInt(data, 46 + FOffset).ToString();
            result.TakeProfitLimit = ConvertUtil.convertBytesToFloat(data, 50 + FOffset);

            // Account
            result.Account = ConvertUtil.convertBytesToInt(data, 54 + FOffset).ToString();
            
            // Swap
            result.Swaps = ConvertUtil.convertBytesToFloat(data, 58 + FOffset);
            
            // The fixed fields end at 61 + FOffset, so any later byte belongs to the tail; the
            // route is a length byte followed by that many characters, cut short at the end of the
            // buffer.
            if (data.Length > 62 + FOffset)
            {
                int index = 62 + FOffset;
                
                // Route
                int len = data[index++];
                string str = "";
                int zLen = data.Length;
                for (int i = 0; i < len && index < zLen; i++)
                    str += (char)data[index++];
                result.Route = str;

                // The four option fields need strictly more than 16 bytes after the route, so a
                // buffer with exactly 16 bytes left skips them.
                if (index + 16 < zLen)
                {
                    // ExpYear
                    result.ExpYear = ConvertUtil.convertBytesToInt(data, index);
                    index += 4;
                    // ExpMonth
                    result.ExpMonth = ConvertUtil.convertBytesToInt(data, index);
                    index += 4;
                    // PutCall
                    result.PutCall = ConvertUtil.convertBytesToInt(data, index);
                    index += 4;
                    // StrikePrice
                    result.StrikePrice = ConvertUtil.convertBytesToFloat(data, index);
                    index += 4;
                }

                // Custom Comment
                bool bMoreFlags = true;
                if (data.Length > index)
                {
                    len = data[index++];
                    zLen = data.Length;
                    // When more than 255 bytes remain past the comment's declared end, the comment
                    // is read as len + 255 characters and the trailing ints are skipped; for
                    // example, index 100, len 10 and buffer length 400 give 365 < 400, so 265
                    // characters are read and bMoreFlags becomes false.
                    if (index + len + 255 < zLen) 
                    {
                        len += 255;
                        bMoreFlags = false;
                    }
                    str = "";
                    for (int i = 0; i < len && index < zLen; i++)
                        str += (char)data[index++];
                    result.Comment = str;
                }

                // ServerOrderId
				if (data.Length >= index + 4)
				{
					if (bMoreFlags)
					{
						int serverOrderId = ConvertUtil.convertBytesToInt(data, index);
						// A nonzero value replaces the one-byte symbolId read at 5 + FOffset; zero
						// keeps it.
						if (serverOrderId != 0)
							symbolId = serverOrderId;
						index += 4;
					}
				}
				// OrderGroupd
				if (data.Length >= index + 4)
				{
					if (bMoreFlags)
					{
						int orderGroupId = ConvertUtil.convertBytesToInt(data, index);
						result.OrderGroupId = orderGroupId;
						index += 4;
					}
				}
				// ExpDay
				if (data.Length >= index + 4)
				{
					if (bMoreFlags)
					{
						int expDay = ConvertUtil.convertBytesToInt(data, index);
						result.ExpDay = expDay;
						index += 4;
					}
				}
				// Commission
				if (data.Length >= index + 4)
				{
					if (bMoreFlags)
					{
						float commission = ConvertUtil.convertBytesToFloat(data, index);
						result.Commission = commission;
						index += 4;
					}
				}

            }

            // ParentDecoder must implement IMsgDecoder, and the final symbolId is resolved to a
            // Symbol through it.
            result.Symbol = ((IMsgDecoder)this.ParentDecoder).GetSymbolById(symbolId);
            
            Message[] messages = new Message[1];
            messages[0] = result;
            
            return messages;        
            
        }

    }
}
