/*
 * Reads little-endian ints, floats, longs and dates, and one-byte-per-character strings, from byte
 * arrays at a given offset, and writes string characters back as single bytes. The float and date
 * readers are built on the int and long readers. The reading methods do no bounds checks of their
 * own, so an offset too close to the end of the array ends in an IndexOutOfRangeException.
 */
using System;
using System.Drawing.Drawing2D;


namespace com.bravoro.zendetro.util
{
	public class ConvertUtil
	{
        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        public static string getRussString(string str)
        {
            return str;
        }

        /// <summary>
        /// The byte at from is the lowest. Bytes 0x01, 0x00, 0x00, 0x80 give 0x80000001, which is a
        /// negative int because the last byte fills the sign bit.
        /// </summary>
        public static int convertBytesToInt(byte[] data, int from)
        {
            int result = ((data[from++] & 0xFF) |
                         ((data[from++] << 8) & 0xFF00) |
                         ((data[from++] << 16) & 0xFF0000) |
                         ((data[from] << 24) & unchecked((int)0xFF000000)));
            return result;
        }

        /// <summary>
        /// Reinterprets the four bytes read as an int as the bits of an IEEE single-precision
        /// value; no numeric conversion takes place.
        /// </summary>
        public static float convertBytesToFloat(byte[] data, int from)
        {
            int intVal = convertBytesToInt(data, from);
            byte[] bytes = BitConverter.GetBytes(intVal);
            float result = BitConverter.ToSingle(bytes, 0);
            return result;
        }

        /// <summary>
        /// Reads eight bytes, lowest first. Each byte is shifted as an int before the cast, so the
        /// masks remove the sign extension that a shift of 24 can produce.
        /// </summary>
        public static long convertBytesToLong(byte[] data, int from)
        {
            ulong lowbits = (((ulong)data[from++] & 0xFF) |
                            ((ulong)(data[from++] << 8) & 0xFF00) |
                            ((ulong)(data[from++] << 16) & 0xFF0000) |
                            ((ulong)(data[from++] << 24) & 0xFF000000));

            ulong result = (((ulong)lowbits) |
                      ((ulong)((ulong)data[from++] << 32) & 0xFF00000000) |
                      ((ulong)((ulong)data[from++] << 40) & 0xFF0000000000) |
                      ((ulong)((ulong)data[from++] << 48) & 0xFF000000000000));
            // The eighth byte is read and placed in bits 56 to 63 of the result.
            ulong hi = (ulong)data[from++] << 56;
            return (long)(result | hi);
        }
        /**
        * Конвертация отдает время таймзоны
        */
        public static DateTime convertBytesToDate(byte[] data, int from)
        {
            // The eight bytes are read as a long, and Utils.getNetTime turns that long into the
            // tick count used to build the DateTime.
            long lDate = convertBytesToLong(data, from);

            return new DateTime(Utils.getNetTime(lDate));
        }

        /// <summary>
        /// Each byte copied becomes the char with the same code, 0 to 255.
        /// </summary>
        public static string convertBytesToString(byte[] data, int from, int length)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            for (int i = 0; i < length; i++)
            {
                if (data[from] != 0)
                {
                    result.Append((char)data[from++]);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Copies characters from sourceStart up to but not including sourceEnd, keeping only the
        /// low 8 bits of each; "AB" becomes 0x41, 0x42.
        /// </summary>
        public static void GetbytesFromString(string sourceString,
              int sourceStart, int sourceEnd, byte[] destinationArray, int destinationStart)

        {
            int source_index = sourceStart;
            int dest_index = destinationStart;
            while (source_index < sourceEnd)
            {
                destinationArray[dest_index] = (byte)sourceString[source_index];
                source_index++;
                dest_index++;
            }
        }
        


	}
}
