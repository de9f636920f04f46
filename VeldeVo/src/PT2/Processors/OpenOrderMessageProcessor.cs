/*
 * Decodes one binary open-order record into an OpenOrderMessage. Reading starts at byte 3 and
 * moves through the buffer with a single offset, taking each field in a fixed order. Strings are a
 * one-byte length followed by that many bytes, flags are one byte, integers and floats are four
 * raw bytes, and the timestamp is eight. Nothing in the data marks where a field starts, so the
 * field order and widths must match the sender exactly. The result is always a one-element array.
 */
using System;

namespace VeldeVo.PT2.Processors
{
	/// <summary>
	/// Summary description for OpenOrderMessageProcessor.
	/// </summary>
	public class OpenOrderMessageProcessor:IMessageProcessor
	{
        /// <summary>
        /// Stored for callers through ParentDecoder; nothing in this class reads it.
        /// </summary>
        private object lParentDecoder;

		public OpenOrderMessageProcessor()
		{
		}
        public object ParentDecoder
        {
            get{return lParentDecoder;}
            set{lParentDecoder=value;}
        }

        /// <summary>
        /// Marked unsafe so that raw bytes can be copied into locals through pointers, which
        /// requires a build that allows unsafe code. If the buffer is shorter than the fields it
        /// declares, an IndexOutOfRangeException is thrown partway through and no message is
        /// returned.
        /// </summary>
        public virtual unsafe com.bravoro.zendetro.message.Message[] processMessage(byte[] buffer)
        {
            com.bravoro.zendetro.message.OpenOrderMessage m_OpenOrderMessage= new com.bravoro.zendetro.message.OpenOrderMessage();
            int  count=0;
            int offset=3;
            int length=0;
            String str="";
            //skip message id, message sequence number
             length = buffer[offset];
                // Because the length is one byte, each string holds 0 to 255 characters. Each byte
                // becomes the char with the same code, so 0x41 becomes 'A'; adding '\0' adds zero.
                // Multi-byte encodings are not decoded.
                ++offset;
                str = "";
                for (count = 0; count < length; count++)
                {
                    str=str + ((char) (buffer[offset] + '\0'));
                    offset++;
                }
            m_OpenOrderMessage.Account = str;

            // Any nonzero byte reads as true, and the offset moves on by one either way.
            m_OpenOrderMessage.Acknowledged= !(buffer[offset++] == 0);

            int valInt=0;
            unsafe
            {
                // Copies four buffer bytes into the int's memory in buffer order, so the result
                // follows the host byte order. On a little-endian machine, bytes 01 00 00 00 give
                // 1. The pointer targets a local variable, so no pinning is needed.
                int* p_valInt=&valInt;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)p_valInt) + count) = buffer[offset++];
                }
            }
            m_OpenOrderMessage.BuySell = valInt;
            unsafe
            {
                int* p_valInt=&valInt;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)p_valInt) + count) = buffer[offset++];
                }
            }
            m_OpenOrderMessage.Capacity = valInt;
            length = buffer[offset];
                ++offset;
                str = "";
                for (count = 0; count < length; count++)
                {
                    str=str + ((char) (buffer[offset] + '\0'));
                    offset++;
                }
            m_OpenOrderMessage.CurrentEvent = str;
            length = buffer[offset];
                ++offset;
                str = "";
                for (count = 0; count < length; count++)
                {
                    str=str + ((char) (buffer[offset] + '\0'));
                    offset++;
                }
            m_OpenOrderMessage.Date = str;
            float valFloat=0;
            unsafe
            {
                // This is the same raw copy into a float, so the sender must write an IEEE
                // single-precision value in the same byte order.
                float* p_valFloat=&valFloat;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)p_valFloat) + count) = buffer[offset++];
                }
            }
            m_OpenOrderMessage.DiscPrice = valFloat;

            unsafe
            {
                int* p_valInt=&valInt;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)p_valInt) + count) = buffer[offset++];
                }
            }
            m_OpenOrderMessage.DisplayQuantity = valInt;
            
            length = buffer[offset];
                ++offset;
                str = "";
                for (count = 0; count < length; count++)
                {
                    str=str + ((char) (buffer[offset] + '\0'));
                    offset++;
                }
            // CreateOrderDialog compares OrderNumber with its accepted order id, so it must decode
            // to exactly the same text.
            m_OpenOrderMessage.OrderNumber = str;
            unsafe
            {
                int* p_valInt=&valInt;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)p_valInt) + count) = buffer[offset++];  
                }
            }
            m_OpenOrderMessage.OrderType = valInt;
            length = buffer[offset];
                ++offset;
                str = "";
                for (count = 0; count < length; count++)
                {
                    str=str + ((char) (buffer[offset] + '\0'));
                    offset++;
                }
            m_OpenOrderMessage.PrefMMID = str;
            unsafe
            {
                float* p_valFloat=&valFloat;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)p_valFloat) + count) = buffer[offset++];
                }
            }
            // A float keeps only about seven significant digits, so larger prices lose precision
            // before they are stored.
            m_OpenOrderMessage.Price = valFloat;

            unsafe
            {
                int* p_valInt=&valInt;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)p_valInt) + count) = buffer[offset++];
                }
            }
            m_OpenOrderMessage.Quantity= valInt;
            
            length = buffer[offset];
                ++offset;
                str = "";
                for (count = 0; count < length; count++)
                {
                    str=str + ((char) (buffer[offset] + '\0'));
                    offset++;
                }
            m_OpenOrderMessage.RemoteID = str;
            m_OpenOrderMessage.Replaceable= !(buffer[offset++] == 0);
            length = buffer[offset];
                ++offset;
                str = "";
                for (count = 0; count < length; count++)
                {
                    str=str + ((char) (buffer[offset] + '\0'));                    offset++;
                }
            m_OpenOrderMessage.Route = str;
            valInt=0;
            
            unsafe
            {
                int* p_valInt=&valInt;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)p_valInt) + count) = buffer[offset++];
                }
            }
            m_OpenOrderMessage.SharesFilled = valInt;
            valInt=0;
            unsafe
            {
                float* p_valFloat=&valFloat;
                for (count = 0; count < 4; count++)
                {
                    *(((byte*)p_valFloat) + count) = buffer[offset++];
                    
                }
            }
            m_OpenOrderMessage.StopLimit = valFloat;
            length = buffer[offset];
                ++offset;
                str = "";
                for (count = 0; count < length; count++)
                {
                    str=str + ((char) (buffer[offset] + '\0'));
                    offset++;
                }
            m_OpenOrderMessage.Symbol = str;
            length = buffer[offset];
                ++offset;
                str = "";
                for (count = 0; count < length; count++)
                {
                    str=str + ((char) (buffer[offset] + '\0'));
                    offset++;
                }
            m_OpenOrderMessage.Time  = str;
            
            long valLong=0;
            unsafe
            {
                // The eight raw bytes form a tick count. new DateTime(ticks) throws
                // ArgumentOutOfRangeException if the count is outside the DateTime range, and it
                // gives DateTimeKind.Unspecified, so the UTC meaning depends on the sender.
                long* p_valLong=&valLong;
                for (count = 0; count < 8; count++)
                {
                    *(((byte*)p_valLong) + count) = buffer[offset++];
                }
            }
            m_OpenOrderMessage.UTCDateTime = new DateTime(valLong);
            valInt=0;
            unsafe
            {
                int* p_valInt=&valInt;
                for (count = 0; count < 4; count++)
                {

                    *(((byte*)p_valInt) + count) = buffer[offset++];

                }
            }
            m_OpenOrderMessage.TimeInForce = valInt;
            length = buffer[offset];
                ++offset;
                str = "";
                for (count = 0; count < length; count++)
                {
                    str=str + ((char) (buffer[offset] + '\0'));
                    offset++;
                }
                m_OpenOrderMessage.Token= str;
            length = buffer[offset];
            ++offset;
            str = "";
            for (count = 0; count < length; count++)
            {
                str=str + ((char) (buffer[offset] + '\0'));
                offset++;
            }
            m_OpenOrderMessage.TraderID= str;
            valInt=0;
            unsafe
            {
                int* p_valInt=&valInt;
                for (count = 0; count < 4; count++) 
                {
                
                    *(((byte*)p_valInt) + count) = buffer[offset++];
                
                }
            }
            m_OpenOrderMessage.VolumeType= valInt;
            // Active is not read from the buffer; every decoded record is marked active.
            m_OpenOrderMessage.Active = true;
            // Any bytes after the last field are ignored.
            return new com.bravoro.zendetro.message.Message[]{m_OpenOrderMessage};
        }
	}
}
