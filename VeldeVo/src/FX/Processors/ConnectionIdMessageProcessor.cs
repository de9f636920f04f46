/*
 * Reads one int at FOffset and returns it as the ConnectionId of a single ConnectionIdMessage; no
 * other part of the payload is read.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
    public class ConnectionIdMessageProcessor : FXProcessor
    {
        public ConnectionIdMessageProcessor(IMsgDecoder parentDecoder)
            : base(parentDecoder)
        {
        }

        public override Message[] processMessage(byte[] data)
        {
            ConnectionIdMessage message = new ConnectionIdMessage();
            message.ConnectionId = ConvertUtil.convertBytesToInt(data, FOffset);
            return new Message[] { message };
        }
    }
}
