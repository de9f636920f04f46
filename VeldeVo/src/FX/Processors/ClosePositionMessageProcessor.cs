/*
 * Turns a close-position payload into one ClosePositionMessage by reading fixed fields that start
 * at the FOffset supplied by the FXProcessor base.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
    public class ClosePositionMessageProcessor : FXProcessor
    {
        public ClosePositionMessageProcessor(IMsgDecoder parentDecoder)
            : base(parentDecoder)
        {
        }

        public override Message[] processMessage(byte[] data)
        {
            ClosePositionMessage closePositionMessage = new ClosePositionMessage();
            // The fields sit back to back from FOffset: open order id at +0, close order id at +4,
            // price at +8 and close time at +12. Both ids are read as ints and kept as decimal
            // strings.
            closePositionMessage.OpenOrderId = ConvertUtil.convertBytesToInt(data, this.FOffset).ToString();
            closePositionMessage.CloseOrderId = ConvertUtil.convertBytesToInt(data, 4 + this.FOffset).ToString();
            closePositionMessage.ClosePrice = ConvertUtil.convertBytesToFloat(data, 8 + this.FOffset);
            closePositionMessage.CloseTime = ConvertUtil.convertBytesToDate(data, 12 + this.FOffset);
            return new Message[] { closePositionMessage };
        }
    }
}
