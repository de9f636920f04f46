/*
 * Decodes an instrument-type record: a one-byte type id, a 64-byte name field, and two trailing
 * ints that are read only when the payload is long enough to reach them.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
    public class InstrumentTypeMessageProcessor : FXProcessor
    {
        public InstrumentTypeMessageProcessor(IMsgDecoder parentDecoder)
            : base(parentDecoder)
        {
        }

        public override Message[] processMessage(byte[] data)
        {
            InstrumentTypeMessage message = new InstrumentTypeMessage();
            message.TypeId = (data[FOffset]&0xFF);
            message.TypeName = ConvertUtil.convertBytesToString(data, 1 + FOffset, 64);
            // With FOffset 3 the name spans bytes 4 to 67, SuperTypeId starts at 68 and SortId at
            // 72. A shorter payload leaves those properties unset.
            if (data.Length > (1 + FOffset + 64))
            {
                message.SuperTypeId = ConvertUtil.convertBytesToInt(data, 1 + FOffset + 64);
            }
            if (data.Length > (1 + FOffset + 64 + 4))
            {
                message.SortId = ConvertUtil.convertBytesToInt(data, 1 + FOffset + 64 + 4);
            }
            return new Message[] { message };
        }
    }
}
