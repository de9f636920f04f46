/*
 * Static helpers that write integers, booleans and characters into a byte array at a given
 * position, always least significant byte first by explicit masking and shifting, so the layout
 * does not depend on the machine's byte order. Nothing checks bounds; the array must have room for
 * every byte written.
 */
using DalriRia;

namespace DalriRia
{
    public class ByteWriter
    {
        /// <summary>
        /// Writes only the low 32 bits of l into 4 bytes; 0x01020304 becomes 04 03 02 01.
        /// </summary>
        public static void writeDwordToBytes(byte[] dist, int pos, long l)
        {
            dist[pos] = (byte)((l & 0xff));
            dist[pos + 1] = (byte)((l & 0xff00) >> 8);
            dist[pos + 2] = (byte)((l & 0xff0000) >> 16);
            dist[pos + 3] = (byte)((l & 0xff000000) >> 24);            
        }
		
		public static void writeIntToBytes(byte[] dist, int pos, int i)
        {
            dist[pos] = (byte)((i & 0xff));
            dist[pos + 1] = (byte)((i & 0xff00) >> 8);
            dist[pos + 2] = (byte)((i & 0xff0000) >> 16);
            dist[pos + 3] = (byte)((i & 0xff000000) >> 24);            
        }

        /// <summary>
        /// Encodes the flag as a 4-byte integer, 1 or 0.
        /// </summary>
        public static void writeBoolToBytes(byte[] dist, int pos, bool b)
        {
			int i = 0;
			if (b)
				i = 1;
            dist[pos] = (byte)((i & 0xff));
            dist[pos + 1] = (byte)((i & 0xff00) >> 8);
            dist[pos + 2] = (byte)((i & 0xff0000) >> 16);
            dist[pos + 3] = (byte)((i & 0xff000000) >> 24);
        }

        /// <summary>
        /// The top byte is shifted down first and then masked, so the sign bits of a negative l do
        /// not leak into it.
        /// </summary>
        public static void writeLongToBytes(byte[] dist, int pos, long l)
        {
            dist[pos] = (byte)((l & 0xff));
            dist[pos + 1] = (byte)((l & 0xff00) >> 8);
            dist[pos + 2] = (byte)((l & 0xff0000) >> 16);
            dist[pos + 3] = (byte)((l & 0xff000000) >> 24);
            dist[pos + 4] = (byte)((l & 0xff00000000) >> 32);
            dist[pos + 5] = (byte)((l & 0xff0000000000) >> 40);
            dist[pos + 6] = (byte)((l & 0xff000000000000) >> 48);
            dist[pos + 7] = (byte)((l >> 56) & 0xff);
        }


        /// <summary>
        /// Keeps only the low 8 bits of the char, so characters above 255 lose their high byte.
        /// </summary>
        public static void writeCharToBytes(byte[] dist, int pos, char c)
        {
            dist[pos] = (byte)(c & 0xff);
        }

        /// <summary>
        /// One byte per character at consecutive positions, with no terminator or padding added.
        /// </summary>
        public static void writeCharsToBytes(byte[] dist, int pos, string c)
        {
            for (int i = 0; i < c.Length; ++i)
            {
                writeCharToBytes(dist, pos, c[i]);
                ++pos;
            }
        }

        /// <summary>
        /// Each element takes 4 bytes, so dist needs room for pos + 4 × l.Length bytes.
        /// </summary>
        public static void writeDwordsToBytes(byte[] dist, int pos, long[] l)
        {
            for (int i = 0; i < l.Length; ++i )
            {
                writeDwordToBytes(dist, pos, l[i]);
                pos += 4;
            }
        }
    }
}
