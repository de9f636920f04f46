/*
 * Decodes an FX instrument frame into one InstrumentMessage by reading fields at fixed offsets
 * from FOffset, then records the instrument's id and name in the parent decoder's two lookup maps.
 * The frame is read in tiers, and each later tier is read only when the buffer is long enough: the
 * core block, prices, margins, flags, swaps and a variable tail. Short frames without a margin
 * block get built-in margin defaults chosen by instrument type.
 */
using System;
using System.Collections;

using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using VeldeVo;
using VeldeVo.FX.Processors;

namespace VeldeVo.FX.Processors
{
    public class InstrumentMessageProcessor : FXProcessor
    {

        public InstrumentMessageProcessor(object parentDecoder) : base(parentDecoder)
		{			
		}
                
        /// <summary>
        /// The core block needs at least 78 + FOffset bytes, because TypeId is read at 77 + FOffset
        /// outside any try; a shorter frame throws out of this method.
        /// </summary>
        public override Message[] processMessage(byte[] data)
        {
            InstrumentMessage result = new InstrumentMessage();
            
            // Id
            int symbolId = data[FOffset];
            // The symbolId just read is one byte, so it ranges from 0 to 255; a 4-byte id in the
            // tail, read further down, replaces it when present.
            result.LotSize = ConvertUtil.convertBytesToInt(data, 1 + FOffset);
            result.PointSize = ConvertUtil.convertBytesToFloat(data, 5 + FOffset);
            result.Precision = data[9 + FOffset];
            // Every string sits in a fixed slot whatever its length: Name's length byte is at 10 +
            // FOffset, Exp1's is 33 bytes later at 43, and Exp2's is at 60.
            result.Name = ConvertUtil.convertBytesToString(data, 11 + FOffset, data[10 + FOffset]);
            result.Exp1 = ConvertUtil.convertBytesToString(data, 33 + 11 + FOffset, data[33 + 10 + FOffset]);
            result.Exp2 = ConvertUtil.convertBytesToString(data, 17 + 33 + 11 + FOffset, data[17 + 33 + 10 + FOffset]);
            result.TypeId = data[17 + 33 + 11 + FOffset + 16];
			
            // Open, high, low, close and volume are five floats at 78, 82, 86, 90 and 94 past
            // FOffset, so the buffer must hold at least 98 + FOffset bytes.
            if (data.Length >= 17 + 33 + 11 + FOffset + 16 + 1 + 20)
            {
                result.Open = ConvertUtil.convertBytesToFloat(data, 17 + 33 + 11 + FOffset + 16 + 1);
                result.Hight = ConvertUtil.convertBytesToFloat(data, 17 + 33 + 11 + FOffset + 16 + 1 + 4);
                result.Low = ConvertUtil.convertBytesToFloat(data, 17 + 33 + 11 + FOffset + 16 + 1 + 8);
                result.Close = ConvertUtil.convertBytesToFloat(data, 17 + 33 + 11 + FOffset + 16 + 1 + 12);
                result.Volume = ConvertUtil.convertBytesToFloat(data, 17 + 33 + 11 + FOffset + 16 + 1 + 16);
            }
            // Strictly more than 98 + FOffset bytes selects the margin block: CalculateMarginType
            // at 98, then four hold sizes, four init sizes and the hedged size at 4-byte steps
            // from 102, and Divider at 138.
            if(data.Length > 17 + 33 + 11 + FOffset + 16 + 1 + 20)
            {
                result.CalculateMarginType = ConvertUtil.convertBytesToInt(data, 17 + 33 + 11 + FOffset + 16 + 1 + 20);
                result.HoldMarginCallSize10 = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 4);
                result.HoldMarginCallSize25 = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 8);
                result.HoldMarginCallSize50 = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 12);
                result.HoldMarginCallSize = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 16);
                result.InitMarginCallSize10 = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20);
                result.InitMarginCallSize25 = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 4);
                result.InitMarginCallSize50 = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 8);
                result.InitMarginCallSize = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 12);
                result.HedgedMarginCallSize = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 16);
                result.Divider = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 20);
				
                // AllowSpot and AllowOptions are single bytes at 142 and 143, and any nonzero
                // value means true; if only byte 142 exists, the read of 143 throws, the catch
                // swallows it, and AllowOptions stays unassigned.
                if (data.Length > FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 24)
                {
                    try
                    {
                        result.AllowSpot = !(data[FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 24] == 0);
                        result.AllowOptions = !(data[FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 25] == 0);
                    }
                    catch (Exception)
                    {
                    }
                }                

                // LotSizeOptions + SwapBuy + SwapSell + IsTradable
				if (data.Length > FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 26)
				{
                    // Next come LotSizeOptions (144), SwapBuy (148), SwapSell (152), the
                    // IsTradable byte (156) and SortId (157), with the description's length byte
                    // at 161; a read past the end throws into the empty catch, so fields already
                    // set stay and the rest are skipped.
                    try
                    {
                        result.LotSizeOptions = ConvertUtil.convertBytesToInt(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 26);
                        result.SwapBuy = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 30);
                        result.SwapSell = ConvertUtil.convertBytesToFloat(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 34);
                        result.IsTradable = !(data[FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 38] == 0);
                        result.SortId = ConvertUtil.convertBytesToInt(data, FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 38 + 1);
                        int index = FOffset + 17 + 33 + 11 + 16 + 1 + 20 + 20 + 38 + 1 + 4;
                        int len = data[index++];
                        result.Descr = "";
                        for (int i = 0; i < len; i++) result.Descr += (char)data[index++];
                        // Id
						if (data.Length > index)
						{
					        // This 4-byte id overrides the one-byte symbolId, and it is the value
					        // that keys the decoder maps below.
					        symbolId = ConvertUtil.convertBytesToInt(data, index);
					        index += 4;
						}
						if (data.Length > index)
						{
							result.HistoryType = (int) data[index++];
						}
						if (data.Length > index)
						{
							result.StrikeIncrement = ConvertUtil.convertBytesToFloat(data, index);
							index += 4;
						}
						// The route length is two bytes, low byte first: 0x05 followed by 0x01
						// gives 5 + 256 = 261 characters.
						if (data.Length > index)
						{
							// Length is stored in two bytes
							len = data[index++] & 0xFF | (data[index++] << 8) & 0xFF00;
							result.RoutesSupported = "";
                            for (int i = 0; i < len; i++) result.RoutesSupported += (char) data[index++];
						}
                    }
                    catch (Exception)
                    {
                    }

				}
            }
			else
			{
                // Only frames without a margin block reach this branch; currencies and metals get
                // fixed margin fractions, any other TypeId leaves the margin fields unassigned,
                // and Divider is set to 1 in every case.
                if (result.TypeId == (int)BaseInstrumentType.CURRENCIES)
                {
                    result.CalculateMarginType = 0;
                    result.HoldMarginCallSize10 = 0.0004f;
                    result.HoldMarginCallSize25 = 0.0008f;
                    result.HoldMarginCallSize50 = 0.0016f;
                    result.HoldMarginCallSize = 0.0032f;
                    result.CalculateMarginType = 0;
                    result.InitMarginCallSize10 = 0.0020f;
                    result.InitMarginCallSize25 = 0.0040f;
                    result.InitMarginCallSize50 = 0.0080f;
                    result.InitMarginCallSize = 0.0160f;
                    result.HedgedMarginCallSize = 0.0016f;                    
                }
                else if (result.TypeId == (int) BaseInstrumentType.METAL)
                {
                    result.CalculateMarginType = 0;
                    result.HoldMarginCallSize10 = 0.0060f;
                    result.HoldMarginCallSize25 = 0.0060f;
                    result.HoldMarginCallSize50 = 0.0120f;
                    result.HoldMarginCallSize = 0.0120f;
                    result.CalculateMarginType = 0;
                    result.InitMarginCallSize10 = 0.03f;
                    result.InitMarginCallSize25 = 0.03f;
                    result.InitMarginCallSize50 = 0.06f;
                    result.InitMarginCallSize = 0.06f;
                    result.HedgedMarginCallSize = 0.006f;
                }
                result.Divider = 1;				
			}

            // The object given to the constructor must implement IMsgDecoder, or this cast throws.
            IMsgDecoder parentDecoder = (IMsgDecoder) ParentDecoder;

			// Configure cache map
            Hashtable decMap = parentDecoder.InstrumentDecodeMap;
            // Both maps are written through the Hashtable indexer, so a repeated id or name
            // overwrites the earlier entry instead of failing.
            decMap[symbolId] = result.Name;
            Hashtable codeMap = parentDecoder.SymbolDecodeMap;
            codeMap[result.Name] = symbolId;
			
            Message[] messages = new Message[1];
            messages[0] = result;
            return messages;
        }
    }

}
