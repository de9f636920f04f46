/*
 * Decodes one Quote3Message from a raw buffer, starting at offset 3 so the first three bytes are
 * skipped. The fields are read in this order: a length-prefixed symbol, an 8-byte timestamp, a
 * length-prefixed exchange, a 4-byte float price, then 4-byte integers for size and LType. A route
 * string is read last if enough bytes remain. Numbers are copied byte by byte in native byte
 * order, strings map each byte to one char, and the result is always a single-element array.
 */
using System;
using com.bravoro.zendetro.message;

namespace VeldeVo.PT2.Processors
{
    public class Quote3MessageProcessor : IMessageProcessor
    {
        public Quote3MessageProcessor()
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


        public virtual unsafe Message[] processMessage(byte[] data)
        {
            Quote3Message message = new Quote3Message();

            int index = 3;

            int symLength;

            symLength = data[index++];
            String symbol = "";
            for (int i = 0; i < symLength; i++)
            {
                symbol += (char)data[index++];
            }

            message.Symbol = symbol;


            Int64 timestamp = 0;
            Int64* ptr64 = &timestamp;
            for (int i = 0; i < 8; i++)
                ((byte*)ptr64)[i] = data[index++];

            // The 8-byte value is used as DateTime ticks in UTC, and a value outside DateTime's
            // range throws ArgumentOutOfRangeException.
            message.UTCTime = new DateTime(timestamp, DateTimeKind.Utc);

            symLength = data[index++];
            symbol = "";
            for (int i = 0; i < symLength; i++)
            {
                symbol += (char)data[index++];
            }

            message.Exchange = symbol;

            Single price = 0;
            Single* ptrF = &price;
            // price starts at 0, so adding each byte leaves exactly that byte.
            for (int i = 0; i < 4; i++)
                ((byte*)ptrF)[i] += data[index++];

            message.Price = price;

            int value = 0;
            int* ptrI = &value;
            for (int i = 0; i < 4; i++)
                ((byte*)ptrI)[i] = data[index++];

            message.Size = value;

            for (int i = 0; i < 4; i++)
                ((byte*)ptrI)[i] = data[index++];

            message.LType = value;

            // The route is read only when at least two bytes remain after LType. Otherwise Route
            // is not set here.
            if (data.Length > (index + 1))
            {
                int routeLength = data[index++];
                symbol = "";
                for (int i = 0; i < routeLength; i++)
                {
                    symbol += (char)data[index++];
                }
                message.Route = symbol;
            }
            Message[] msg = { message };
            return msg;
        }

    }
}
