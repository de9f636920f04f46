/*
 * Builds one InstrumentTypeMessage from a raw buffer. Reading starts at offset 3, skipping the
 * first three bytes, and then takes a length-prefixed name followed by two 4-byte integers: the
 * type id and the super-type id. ParentDecoder is only stored here and is not used while decoding.
 */
using System;
using com.bravoro.zendetro.message;

namespace VeldeVo.PT2.Processors
{
    public class InstrumentTypeMessageProcessor : IMessageProcessor
    {
       
        public InstrumentTypeMessageProcessor()
        {
        }

        private Object parentDecoder;
        public Object ParentDecoder
        {
            get
            {
                return parentDecoder;
            }

            set
            {
                parentDecoder = value;
            }
        }

        public unsafe virtual Message[] processMessage(byte[] buffer)
        {
            InstrumentTypeMessage message = new InstrumentTypeMessage();
            int index = 3;

            // The name length is a single byte, so names hold at most 255 characters, and each
            // byte becomes one char with no text decoding.
            int length = buffer[index++];
            String str = "";
            for (int i = 0; i < length; i++)
            {
                str += ((char)buffer[index++]);
            }

            message.TypeName = str;
            int value = 0;
            // The integers are copied byte by byte in the machine's native byte order. The same
            // variable is reused, and all four bytes are overwritten each time, so nothing from
            // TypeId carries into SuperTypeId.
            int* vPtr = &value;

            for (int i = 0; i < 4; i++)
                ((byte*)vPtr)[i] = buffer[index++];

            message.TypeId = value;

            for (int i = 0; i < 4; i++)
                ((byte*)vPtr)[i] = buffer[index++];

            message.SuperTypeId = value;

            Message[] tmp = { message };
            return tmp;
        }
    }
}
