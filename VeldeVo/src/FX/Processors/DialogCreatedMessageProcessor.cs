/*
 * Decodes a dialog-created payload into one DialogCreatedMessage that holds two consecutive ints
 * read from FOffset.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;

namespace VeldeVo.FX.Processors
{
    public class DialogCreatedMessageProcessor : FXProcessor
    {
        public DialogCreatedMessageProcessor(IMsgDecoder parentDecoder)
            : base(parentDecoder)
        {
        }

        public override Message[] processMessage(byte[] data)
        {
            DialogCreatedMessage createdMessage = new DialogCreatedMessage();
            createdMessage.DialogId = ConvertUtil.convertBytesToInt(data, this.FOffset);
            // The second int, four bytes after the dialog id, is kept as its decimal string, so a
            // value of 42 becomes "42".
            createdMessage.Pin = ConvertUtil.convertBytesToInt(data, 4 + this.FOffset).ToString();
            return new Message[] { createdMessage };
        }
    }
}
