/*
 * Base for fixed-layout binary structures. Subclasses fill themselves from a DataBuffer through
 * FromBytes and write themselves into a byte array at a caller-given offset through ToBytes; the
 * parameterless ToBytes allocates a buffer of ByteSize bytes for them. The static helpers move
 * single numeric values and fixed-width strings between buffers and locals by copying raw bytes
 * through a pointer, so numbers follow the running machine's byte order. Each Get helper both
 * returns the value and stores it into its ref argument, so a caller can assign a field and use
 * the result in one call.
 */
using System;

using System.Text;
using DalriRia;

namespace DalriRia
{
    public abstract class BaseStruct
    {
        /// <summary>
        /// Subclasses read their fields starting at startOffset, so the buffer must hold ByteSize
        /// bytes from there.
        /// </summary>
        public abstract void FromBytes(CommonLib.Net.DataBuffer bytesArray, int startOffset);

        /// <summary>
        /// Writes into byteArray from startOffset and returns that same array, so a structure can
        /// serialize itself inside a larger structure's buffer.
        /// </summary>
        public abstract byte[] ToBytes(byte[] byteArray, int startOffset);

        /// <summary>
        /// Allocates exactly ByteSize bytes and serializes at offset 0, so ByteSize must cover
        /// every byte the subclass writes or the writes index past the end and throw.
        /// </summary>
        public virtual byte[] ToBytes()
        {
            return ToBytes(new byte[this.ByteSize], 0);
        }

        /// <summary>
        /// Defaults to 0, which makes the parameterless ToBytes hand a zero-length array to the
        /// subclass; structures that rely on it override this.
        /// </summary>
        public virtual int ByteSize
        {
            get { return 0; }
        }

        #region Utils

        /// <summary>
        /// Copies the 8 bytes one at a time into the local double's storage, so index needs no
        /// alignment; bytes go in memory order, so on a little-endian machine byteArray[index] is
        /// the least significant byte.
        /// </summary>
        unsafe static public double GetDouble(byte[] byteArray, int index, ref double value)
        {
            double v = 0;
            double* pv = &v;
            for (int i = 0; i < 8; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }

        /// <summary>
        /// Same byte copy as the array version, read through the DataBuffer indexer.
        /// </summary>
        unsafe static public double GetDouble(CommonLib.Net.DataBuffer byteArray, int index, ref double value)
        {
            double v = 0;
            double* pv = &v;
            for (int i = 0; i < 8; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }


        /// <summary>
        /// Inverse of GetDouble: writes the 8 bytes of value in memory order, so byteArray needs
        /// room up to index + 8.
        /// </summary>
        unsafe static public void SetDouble(byte[] byteArray, int index, double value)
        {
            double v = value;
            double* pv = &v;
            for (int i = 0; i < 8; ++i)
                byteArray[index + i] = ((byte*)pv)[i];
        }


        /// <summary>
        /// Reads 2 bytes in machine order; on a little-endian machine, bytes FF 7F give 32767 and
        /// FF FF give -1.
        /// </summary>
        unsafe static public short GetShort(byte[] byteArray, int index, ref short value)
        {
            Int16 v = 0;
            Int16* pv = &v;
            for (int i = 0; i < 2; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }

        unsafe static public short GetShort(CommonLib.Net.DataBuffer byteArray, int index, ref short value)
        {
            short v = 0;
            short* pv = &v;
            for (int i = 0; i < 2; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }


        unsafe static public void SetShort(byte[] byteArray, int index, short value)
        {
            Int16 v = value;
            Int16* pv = &v;
            for (int i = 0; i < 2; ++i)
                byteArray[index + i] = ((byte*)pv)[i];
        }



        /// <summary>
        /// Unsigned 2-byte read, picked by the ref argument's type; FF FF gives 65535 here.
        /// </summary>
        unsafe static public ushort GetShort(byte[] byteArray, int index, ref ushort value)
        {
            UInt16 v = 0;
            UInt16* pv = &v;
            for (int i = 0; i < 2; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }

        unsafe static public ushort GetShort(CommonLib.Net.DataBuffer byteArray, int index, ref ushort value)
        {
            ushort v = 0;
            ushort* pv = &v;
            for (int i = 0; i < 2; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }


        unsafe static public void SetShort(byte[] byteArray, int index, ushort value)
        {
            UInt16 v = value;
            UInt16* pv = &v;
            for (int i = 0; i < 2; ++i)
                byteArray[index + i] = ((byte*)pv)[i];
        }

        /// <summary>
        /// 4-byte read in machine order; the overload is picked by the ref type, so passing a uint
        /// selects the unsigned version below.
        /// </summary>
        unsafe static public int GetInt(byte[] byteArray, int index, ref int value)
        {
            int v = 0;
            int* pv = &v;
            for (int i = 0; i < 4; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }

        unsafe static public int GetInt(CommonLib.Net.DataBuffer byteArray, int index, ref int value)
        {
            int v = 0;
            int* pv = &v;
            for (int i = 0; i < 4; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }


        unsafe static public void SetInt(byte[] byteArray, int index, int value)
        {
            int v = value;
            int* pv = &v;
            for (int i = 0; i < 4; ++i)
                byteArray[index + i] = ((byte*)pv)[i];
        }


        unsafe static public uint GetInt(byte[] byteArray, int index, ref uint value)
        {
            uint v = 0;
            uint* pv = &v;
            for (int i = 0; i < 4; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }

        unsafe static public uint GetInt(CommonLib.Net.DataBuffer byteArray, int index, ref uint value)
        {
            uint v = 0;
            uint* pv= &v;
            for (int i = 0; i < 4; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }


        unsafe static public void SetInt(byte[] byteArray, int index, uint value)
        {
            uint v = value;
            uint* pv = &v;
            for (int i = 0; i < 4; ++i)
                byteArray[index + i] = ((byte*)pv)[i];
        }



        /// <summary>
        /// Reads only 4 bytes into an 8-byte value whose other bytes start at zero, so on a
        /// little-endian machine the result never exceeds the 32-bit unsigned range.
        /// </summary>
        unsafe static public ulong GetShortLong(byte[] byteArray, int index, ref ulong value)
        {
            ulong v = 0;
            ulong* pv = &v;
            for (int i = 0; i < 4; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }

        unsafe static public ulong GetShortLong(CommonLib.Net.DataBuffer byteArray, int index, ref ulong value)
        {
            ulong v = 0;
            ulong* pv = &v;
            for (int i = 0; i < 4; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }


        /// <summary>
        /// Writes only the first 4 bytes of value's memory, which on a little-endian machine are
        /// the low 32 bits; higher bits are dropped.
        /// </summary>
        unsafe static public void SetShortLong(byte[] byteArray, int index, ulong value)
        {
            ulong v = value;
            ulong* pv = &v;
            for (int i = 0; i < 4; ++i)
                byteArray[index + i] = ((byte*)pv)[i];
        }

        /// <summary>
        /// The upper 4 bytes stay zero and no sign is extended, so on a little-endian machine bytes
        /// FF FF FF FF read as 4294967295, not -1.
        /// </summary>
        unsafe static public long GetShortLong(byte[] byteArray, int index, ref long value)
        {
            long v = 0;
            long* pv= &v;
            for (int i = 0; i < 4; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }

        unsafe static public long GetShortLong(CommonLib.Net.DataBuffer byteArray, int index, ref long value)
        {
            long v = 0;
            long* pv= &v;
            for (int i = 0; i < 4; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }


        /// <summary>
        /// Writes the low 32 bits on a little-endian machine, so a negative long read back through
        /// GetShortLong comes out positive.
        /// </summary>
        unsafe static public void SetShortLong(byte[] byteArray, int index, long value)
        {
            long v = value;
            long* pv= &v;
            for (int i = 0; i < 4; ++i)
                byteArray[index + i] = ((byte*)pv)[i];
        }


        /// <summary>
        /// Full 8-byte read in machine order, unlike GetShortLong.
        /// </summary>
        unsafe static public ulong GetLong(byte[] byteArray, int index, ref ulong value)
        {
            ulong v = 0;
            ulong* pv = &v;
            for (int i = 0; i < 8; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }

        unsafe static public ulong GetLong(CommonLib.Net.DataBuffer byteArray, int index, ref ulong value)
        {
            ulong v = 0;
            ulong* pv = &v;
            for (int i = 0; i < 8; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }


        unsafe static public void SetLong(byte[] byteArray, int index, ulong value)
        {
            ulong v = value;
            ulong* pv = &v;
            for (int i = 0; i < 8; ++i)
                byteArray[index + i] = ((byte*)pv)[i];
        }

        unsafe static public long GetLong(byte[] byteArray, int index, ref long value)
        {
            long v = 0;
            long* pv = &v;
            for (int i = 0; i < 8; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }

        unsafe static public long GetLong(CommonLib.Net.DataBuffer byteArray, int index, ref long value)
        {
            long v = 0;
            long* pv = &v;
            for (int i = 0; i < 8; ++i)
                ((byte*)pv)[i] = byteArray[index + i];
            return value = v;
        }


        unsafe static public void SetLong(byte[] byteArray, int index, long value)
        {
            long v = value;
            long* pv = &v;
            for (int i = 0; i < 8; ++i)
                byteArray[index + i] = ((byte*)pv)[i];
        }

        /// <summary>
        /// Maps each byte to the char with the same code (0–255) and always yields exactly size
        /// characters; zero padding bytes come through as '\0' characters rather than ending the
        /// string.
        /// </summary>
        static public string  GetString(byte[] byteArray, int index, int size, ref string value)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < size; ++i)
            {
                sb.Append((char)byteArray[index + i]);
            }
            return value = sb.ToString();
        }

        /// <summary>
        /// Same byte-to-char mapping as the array version, built by string concatenation.
        /// </summary>
        static public string GetString(CommonLib.Net.DataBuffer byteArray, int index, int size, ref string value)
        {
            string sb = "";
            for (int i = 0; i < size; ++i)
            {
                sb += (char)byteArray[index + i];
            }
            return value = sb;
        }

        /// <summary>
        /// Fills exactly size bytes: characters keep only their low 8 bits, longer strings are
        /// truncated and shorter ones are zero-padded, so "AB" with size 4 writes 41 42 00 00.
        /// </summary>
        static public void SetString(byte[] byteArray, int index, int size, string value)
        {
            if (value != null && value.Length > 0)
            {
                for (int i = 0; i < size; ++i)
                    byteArray[index + i] = (i < value.Length ? (byte)value[i] : (byte)0);
            }
            else
            {
                // A null or empty value clears the whole field to zeros.
                for (int i = 0; i < size; ++i)
                    byteArray[index + i] = 0;
            }

        }

        #endregion
    }
}
