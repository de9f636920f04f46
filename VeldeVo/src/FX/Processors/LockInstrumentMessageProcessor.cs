/*
 * Decodes a binary instrument lock message into a LockInstrumentMessage, reading its fields from
 * FOffset onward and resolving symbol ids through the parent decoder.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
  public  class LockInstrumentMessageProcessor : FXProcessor
   {

        public LockInstrumentMessageProcessor(object parentDecoder) : base(parentDecoder)
        {
        }

        public override Message[] processMessage(byte[] data)
        {
            LockInstrumentMessage message = new LockInstrumentMessage();
            // Layout after FOffset: one lock byte where only 1 means locked, a one-byte symbol id,
            // then a four-byte broker pin.
            int offset = FOffset;
            message.Locked = (data[offset]) == 1;
            offset++;
            message.Symbol = ((IMsgDecoder) ParentDecoder).GetSymbolById(data[offset]);
            offset++;
            message.BrokerPin = ConvertUtil.convertBytesToInt(data, offset).ToString();
            offset += 4;
            // When four more bytes remain, they hold a wider symbol id that replaces the symbol
            // resolved from the single byte.
            if (data.Length >= offset + 4)
            {
                var id = ConvertUtil.convertBytesToInt(data, offset);
                message.Symbol = ((IMsgDecoder) ParentDecoder).GetSymbolById(id);
            }
            return new Message[] {message};
        }
   }
}
