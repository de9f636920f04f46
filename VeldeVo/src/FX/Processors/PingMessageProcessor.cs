/*
 * Turns every FX ping frame into one PingFxMessage with code CODE_PING_FX; the frame's bytes are
 * never read.
 */
using com.bravoro.zendetro.message;

namespace VeldeVo.FX.Processors
{
    public class PingMessageProcessor : FXProcessor
    {
        public PingMessageProcessor(IMsgDecoder parentDecoder)
            : base(parentDecoder)
        {
        }

        public override Message[] processMessage(byte[] message)
        {
            PingFxMessage pingMessage = new PingFxMessage();
            ((Message)pingMessage).Code = Message.CODE_PING_FX;
            return new Message[] { pingMessage };
        }
    }
}
