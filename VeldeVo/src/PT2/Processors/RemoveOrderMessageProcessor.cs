/*
 * Decodes a PT2 remove-order frame: a length-prefixed token starting at byte 3, then, when
 * present, the order id and DialogId as two 4-byte ints.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;

namespace VeldeVo.PT2.Processors
{
    public class RemoveOrderMessageProcessor : IMessageProcessor
    {
        private IMsgDecoder parentDecoder;
		public RemoveOrderMessageProcessor()
		{
		}

        public object ParentDecoder
        {
            get
            {
                return parentDecoder;
            }
            set
            {
                // The setter casts to IMsgDecoder, so assigning an object of another type throws
                // InvalidCastException.
                parentDecoder = (IMsgDecoder)value;
            }
        }

        public virtual Message[] processMessage(byte[] data)
        {
            RemoveOrderMessage removeOrderMessage = new RemoveOrderMessage();
            int offset = 3;
            int length = data[offset++];
            string token = "";
            for (int i = 0; i < length; i++)
                token += (char)(data[offset++]&0xFF);

            removeOrderMessage.Token = token;
            // When nothing follows the token, OrderId stays "-1" and DialogId stays -1.
            removeOrderMessage.OrderId = "-1";
            removeOrderMessage.DialogId = -1;
            // Any byte after the token triggers both reads: the order id at offset and DialogId at
            // offset + 4.
            if (offset < data.Length)
            {
                removeOrderMessage.OrderId = ConvertUtil.convertBytesToInt(data, offset).ToString();
                removeOrderMessage.DialogId = ConvertUtil.convertBytesToInt(data, 4 + offset);
            }
            return new Message[] { removeOrderMessage };
		}

    }
}
