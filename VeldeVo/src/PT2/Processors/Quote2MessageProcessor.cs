/*
 * Decodes a level-two quote frame field by field from byte 3 onward. The fields are three
 * length-prefixed strings (symbol, MMID, source), a side byte, price, size, time ticks, a two-byte
 * expiry and an optional route string. Numeric fields are copied byte by byte into locals through
 * pointers, so they are read in the machine's native byte order.
 */
using System;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.cache;

namespace VeldeVo.PT2.Processors
{
    public class Quote2MessageProcessor : IMessageProcessor
    {
        private IMsgDecoder parentDecoder;
        public Quote2MessageProcessor()
        {
        }

        public object ParentDecoder
        {
            get
            {
                return this.parentDecoder;
            }
            set
            {
                // Any value that is not an IMsgDecoder, other than null, throws
                // InvalidCastException here.
                this.parentDecoder = (IMsgDecoder)value;
            }
        }

        public virtual unsafe Message[] processMessage(byte[] data)
        {
            Quote2Message quoteMessage = new Quote2Message();
            int offset = 3;
            // Each string is one length byte followed by that many bytes, each taken as one char.
            // For example, the bytes 3,'E','U','R' at positions 3 to 6 give "EUR" and leave offset
            // at 7.
            int length = data[offset++];
            string symbol = "";
            int i;
            for (i = 0; i < length; i++)
                symbol += (char)(data[offset++]&0xFF);
            ((QuoteMessage)quoteMessage).Symbol = symbol;
            length = data[offset++];
            symbol = "";
            int j;
            for (j = 0; j < length; j++)
                symbol += (char)(data[offset++]&0xFF);
            quoteMessage.MMID = symbol;
            length = data[offset++];
            symbol = "";
            int k;
            for (k = 0; k < length; k++)
                symbol += (char)(data[offset++]&0xFF);
            quoteMessage.Source = symbol;
            quoteMessage.Side = (byte)(data[offset++]&0xFF);

            float @float = 0.0F;
            // Writing through a byte pointer into the float reinterprets the four bytes as they
            // are, with no byte-order conversion.
            byte* floatBytes = (byte*)&@float;
            for (int l = 0; l < 4; l++)
                floatBytes[l] = data[offset++];
            quoteMessage.Price = @float;

            int size = 0;
            byte* sizeBytes = (byte*)&size;
            for (int m = 0; m < 4; m++)
                sizeBytes[m] = data[offset++];
            quoteMessage.Size = size;

            long ticks = 0L;
            byte* ticksBytes = (byte*)&ticks;
            for (int m = 0; m < 8; m++)
                ticksBytes[m] = data[offset++];
            // The eight bytes are DateTime ticks, counted in 100-nanosecond units from year 1.
            // Values outside DateTime's range throw.
            quoteMessage.Time = new DateTime(ticks);

            // These two bytes are read only to move offset past the field; no property receives
            // them.
            short expiry = 0;
            byte* expiryBytes = (byte*)&expiry;
            for (int m = 0; m < 2; m++)
                expiryBytes[m] = data[offset++];

            // Route is read only when at least two bytes remain, that is, its length byte plus at
            // least one more.
            if (data.Length > offset + 1)
            {
                length = data[offset++]&0xFF;
                symbol = "";
                for (int m = 0; m < length; m++)
                    symbol += (char)(data[offset++]&0xFF);

                quoteMessage.Route = symbol;
            }
            return new Message[] { quoteMessage };
        }
    }
}
