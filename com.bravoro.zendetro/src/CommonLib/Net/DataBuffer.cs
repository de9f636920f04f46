/*
 * Accumulates bytes in a growable array and lets callers read typed values, search for byte
 * patterns, cut ranges out and copy bytes back out. Only the first Length bytes count as data; the
 * array behind them is usually larger and may still hold stale bytes past Length. Append grows the
 * array, Remove and Clear shrink only the logical length, and every read goes through the
 * Length-checked indexer or copies bounded by Length.
 */
using System;

namespace CommonLib.Net
{
    public class DataBuffer
    {
        /// <summary>
        /// Used both as the default capacity and as the spare room added whenever Append has to
        /// grow the array.
        /// </summary>
        public const int INITIAL_BUFFER_SIZE = 4096;

        private byte[] m_cBuffer;                        
        /// <summary>
        /// Logical length: the count of valid bytes at the start of m_cBuffer, always at most
        /// m_cBuffer.Length.
        /// </summary>
        private int m_iBufferPos = 0;
        
        public DataBuffer() 
            : this(INITIAL_BUFFER_SIZE)
        {
            
        }
        
        public DataBuffer(int initialSize)
        {
            m_cBuffer = new byte[initialSize];  
        }
        
        /// <summary>
        /// Copies 8 bytes starting at offset into the long's memory in order, so the bytes are read
        /// in the host's native byte order. Each read goes through the indexer, so offset + 8
        /// beyond Length throws IndexOutOfRangeException.
        /// </summary>
        public static long ToLong(DataBuffer data, int offset)
        {
            long v = 0;
            unsafe
            {
                byte* dp = (byte*)&v;
                for (int i = 0; i < 8; ++i)
                    dp[i] = (byte)data[offset++];
            }
            return v;
        }
        
        public long ToLong(int offset)
        { 
            return ToLong(this, offset);
        }
        
        /// <summary>
        /// Same scheme as ToLong with 4 bytes reinterpreted as a float.
        /// </summary>
        public static float ToFloat(DataBuffer data, int offset)
        {
            float v = 0;
            unsafe
            {
                byte* dp = (byte*)&v;
                for (int i = 0; i < 4; ++i)
                    dp[i] = (byte)data[offset++];
            }
            return v;
        }
        
        public float ToFloat(int offset)
        { 
            return ToFloat(this, offset);
        }
        
        /// <summary>
        /// Same scheme as ToLong with 4 bytes reinterpreted as an int.
        /// </summary>
        public static int ToInt(DataBuffer data, int offset)
        {
            int v = 0;
            unsafe
            {
                byte* dp = (byte*)&v;
                for (int i = 0; i < 4; ++i)
                    dp[i] = (byte)data[offset++];
            }
            return v;
        }
        
        public int ToInt(int offset)
        { 
            return ToInt(this, offset);
        }
        
        /// <summary>
        /// Same scheme as ToLong with 8 bytes reinterpreted as a double.
        /// </summary>
        public static double ToDouble(DataBuffer data, int offset)
        {
            double v = 0;
            unsafe
            {
                byte* dp = (byte*)&v;
                for (int i = 0; i < 8; ++i)
                    dp[i] = (byte)data[offset++];
            }
            return v;
        }

        public double ToDouble(int offset)
        { 
            return ToDouble(this, offset);
        }
        
        public static int SearchBytes(byte[] data, byte[] what)
        {
            return SearchBytes(0, data, what);
        }

        /// <summary>
        /// Finds the first index at or after from where what appears in data, or -1 if it does not
        /// appear or either array is empty. With data {1,1,2} and what {1,2}, the second byte
        /// breaks the partial match, i goes back to 0 and the loop increment moves it to 1, where
        /// the match completes and 3 - 2 = 1 is returned.
        /// </summary>
        public static int SearchBytes(int from, byte[] data, byte[] what)
        {
            int res = -1;
            int t = 0;
            if ((what.Length > 0) && (data.Length > 0))
            {
                int i = from;
                for (; i < data.Length; ++i)
                {
                    if (t >= what.Length)
                        break;

                    if (data[i] == what[t])
                        t++;
                    else
                    {
                        // After a partial match fails, restart one byte past where that match
                        // began, so overlapping candidates are not skipped.
                        i -= t;
                        t = 0;
                    }
                }
                // When the loop ends, i is one past the last matched byte, so subtracting the
                // pattern length gives the match start.
                if (t == what.Length)
                    return i - what.Length;
            }
            return res;
        }
        
        public int SearchBytes(byte[] what)
        {
            int r = SearchBytes(m_cBuffer, what);
            // The static search scans the whole array, stale bytes included, so a hit counts only
            // if it ends within Length.
            return ((r >= 0) && (r + what.Length <= m_iBufferPos)) ? r : -1;
        }

        public void Append(byte[] buffer)
        {
            Append(buffer, buffer.Length);
        }
        
        public void Clear()
        {
            m_iBufferPos = 0;
        }
        
        /// <summary>
        /// Copies the first count bytes of buffer onto the end. Any exception is caught and
        /// discarded, so a failing append returns without an error.
        /// </summary>
        public void Append(byte[] buffer, int count)
        {
            try
            {
                if ((m_iBufferPos + count) > m_cBuffer.Length)
                {
                    // Grows to the exact size needed plus INITIAL_BUFFER_SIZE spare, so a run of
                    // small appends does not reallocate each time.
                    byte[] tmp = new byte[m_iBufferPos + count + INITIAL_BUFFER_SIZE];
                    for (int i = 0; i < m_iBufferPos; i++)
                        tmp[i] = m_cBuffer[i];
                    for (int i = 0; i < count; i++)
                        tmp[m_iBufferPos++] = buffer[i];
                    m_cBuffer = tmp;
                }
                else
                    for (int i = 0; i < count; i++)
                        m_cBuffer[m_iBufferPos++] = buffer[i];
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes count bytes at startIndex by shifting the tail left. With Length 10, Remove(2,
        /// 3) moves bytes 5..9 to 2..6 and leaves Length 7. A startIndex outside 0..Length-1
        /// changes nothing.
        /// </summary>
        public void Remove(int startIndex, int count)
        {
            try 
            {
                if ((startIndex >= 0) && (startIndex < m_iBufferPos))
                {
                    int endIndex = startIndex + count;
                    for (int i = endIndex; i < m_iBufferPos; i++)
                        m_cBuffer[startIndex++] = m_cBuffer[i];
                    // If startIndex + count reaches past Length, nothing is copied and the buffer
                    // is cut off at startIndex.
                    m_iBufferPos = startIndex;
                }
            }
            catch (Exception)
            {
            }
            
        }

        public int Length
        {
            get
            {
              return m_iBufferPos;
            }
        }

        /// <summary>
        /// Allows access only below Length, so stale bytes past it are unreachable even though the
        /// array still holds them.
        /// </summary>
        public byte this[int index]
        {
            get {
                if ((index >= 0) && (index < m_iBufferPos))
                    return m_cBuffer[index];
                else
                    throw new IndexOutOfRangeException();
            }
            set { 
                if ((index >= 0) && (index < m_iBufferPos))
                    m_cBuffer[index] = value;
                else
                    throw new IndexOutOfRangeException();
            }  
        }

        public byte[] GetBytes()
        {
            return GetBytes(m_iBufferPos);
        }

        public byte[] GetBytes(int count)
        {
            return GetBytes(0, count);
        }

        public byte[] GetBytes(int from, int count)
        {
            // Clamps the count to the bytes available: with Length 10, GetBytes(8, 5) returns 2
            // bytes. It returns null rather than an empty array when no bytes remain.
            count = ((from + count) > m_iBufferPos) ? m_iBufferPos - from : count;
            if (count > 0)
            {
                byte[] result = new byte[count];
                for (int i = 0; i < count; i++)
                    result[i] = m_cBuffer[from + i];
                return result;
            }
            else
                return null;
        }

        public byte[] GetAllBytesFrom(int from)
        {
            // Returns null when from is at or past Length.
            if (from < m_iBufferPos)
            {
                int count = m_iBufferPos - from;
                byte[] result = new byte[count];
                for (int i = 0; i < count; i++)
                    result[i] = m_cBuffer[from + i];
                return result;
            }
            else
                return null;
        }
    }
}
