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
            message.Hold = data[offset] == 1;
            offset++;
            message.BrokerPin = ConvertUtil.convertBytesToInt(data, offset).ToString();
            offset += 4;
            int num = 0;
            if (data.Length > offset + 1)
                num = ConvertUtil.convertBytesToInt(data, offset);
            else
                num = data[offset];
            message.Symbol = ((IMsgDecoder)ParentDecoder).GetSymbolById(num);
            return new Message[] { message };
        }
    }
}
