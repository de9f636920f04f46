/*
 * Decodes one raw buffer into a single RouteMessage. Bytes 0 to 2 are not read. Twenty-six
 * one-byte flags follow, then two length-prefixed strings with one byte per character, then an
 * optional four-byte commission id. ParentDecoder is only stored and is never read during
 * decoding.
 */
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;

namespace VeldeVo.PT2.Processors
{
    public class RouteMessageProcessor : IMessageProcessor
    {
        private object FParentDecoder;

        public RouteMessageProcessor()
        {
        }

        public object ParentDecoder
        {
            get { return FParentDecoder; }
            set { FParentDecoder = value; }
        }

        public virtual unsafe Message[] processMessage(byte[] buffer)
        {
            RouteMessage result = new RouteMessage();

            int index = 3;

            // The flags occupy offsets 3 to 28 in this fixed order, and any nonzero byte counts as
            // true.
            result.AllowConditional = buffer[index++] != 0;
            result.AllowCoveredCalls = buffer[index++] != 0;
            result.AllowDay = buffer[index++] != 0;
            result.AllowDayNB = buffer[index++] != 0;
            result.AllowDayPlus = buffer[index++] != 0;
            result.AllowDiscReserve = buffer[index++] != 0;
            result.AllowDiscretionary = buffer[index++] != 0;
            result.AllowGTC = buffer[index++] != 0;
            result.AllowGTX = buffer[index++] != 0;
            result.AllowIOC = buffer[index++] != 0;
            result.AllowLOC = buffer[index++] != 0;
            result.AllowLOO = buffer[index++] != 0;
            result.AllowMarket = buffer[index++] != 0;
            result.AllowMOC = buffer[index++] != 0;
            result.AllowMOO = buffer[index++] != 0;
            result.AllowOptionFutures = buffer[index++] != 0;

            result.AllowPegged = buffer[index++] != 0;
            result.AllowPref = buffer[index++] != 0;
            result.AllowReplace = buffer[index++] != 0;
            result.AllowReserve = buffer[index++] != 0;
            result.AllowStop = buffer[index++] != 0;
            result.AllowStopLimit = buffer[index++] != 0;
            result.AllowTimeTriggered = buffer[index++] != 0;
            result.AllowTrailingStop = buffer[index++] != 0;
            result.AllowTTO = buffer[index++] != 0;
            result.AllowVWAP = buffer[index++] != 0;

            // A length byte of 0 to 255 precedes each string. With a length of 3, the next three
            // bytes each become a char by numeric value. A buffer shorter than the stated length
            // throws IndexOutOfRangeException.
            char byteCount = (char)buffer[index++];
            string name = "";
            for (int i = 0; i < byteCount; i++)
            {
                name += (char)buffer[index++];
            }
            result.Name = name;

            byteCount = (char)buffer[index++];
            string exch = "";
            for (int i = 0; i < byteCount; i++)
            {
                exch += (char)buffer[index++];
            }
            result.Exchanges = exch;

            // This needs at least four bytes left. With index at 40, Length must be 44 or more;
            // otherwise CommissionId keeps its default.
            if (buffer.Length > index + 3) // for backward compatibility
            {
                int commissionId = 0;
                // The bytes are copied in memory order, so the int follows host byte order: on
                // little-endian hardware, 01 00 00 00 gives 1.
                byte* pByte = (byte*)&commissionId;
                for (int j = 0; j < 4; j++)
                {
                    *pByte++ = buffer[index++];
                }
                result.CommissionId = commissionId;
            }

            return new Message[] { result };
        }
    }
}
