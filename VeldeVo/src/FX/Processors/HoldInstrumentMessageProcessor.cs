/*
 * Decodes a hold or release notice made of a flag byte, a broker pin int and an instrument id. The
 * parent decoder turns the id into the message's Symbol.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
    public class HoldInstrumentMessageProcessor : FXProcessor
    {
        public HoldInstrumentMessageProcessor(IMsgDecoder parentDecoder)
            : base(parentDecoder)
        {
        }

        public override Message[] processMessage(byte[] data)
        {
            HoldInstrumentMessage message = new HoldInstrumentMessage();
            int offset = FOffset;
            // Only the exact byte value 1 sets Hold; any other value, including 2, clears it.
            message.Hold = data[offset] == 1;
            offset++;
            message.BrokerPin = ConvertUtil.convertBytesToInt(data, offset).ToString();
            offset += 4;
            int instrumentId = 0;
            // The id is read as a four-byte int when at least two bytes remain from offset, and as
            // a single byte otherwise. For example, FOffset 3 gives offset 8, so a 9-byte array
            // reads data[8] alone.
            if (data.Length > offset + 1)
                instrumentId = ConvertUtil.convertBytesToInt(data, offset);
            else
                instrumentId = data[offset];
            message.Symbol = ((IMsgDecoder)ParentDecoder).GetSymbolById(instrumentId);
            return new Message[] { message };
        }
    }
}
