/*
 * Wraps a 56-byte buffer as one bar record. Each property reads or writes straight at a fixed
 * offset through BaseStruct's static helpers, so the bytes are the only storage and Data always
 * reflects the latest set. The layout is: time at 0, four doubles (open, high, low, close) at 4,
 * 12, 20 and 28, three 4-byte volumes at 36, 40 and 44, and four 2-byte tick counts at 48, 50, 52
 * and 54.
 */
namespace DalriRia
{
    public class M3_BAR
    {
        #region Bytes-Control Ovverriden Memebrs (ByteSize, ToBytes)

        /// unsigned char[56]
        private byte[] _data = new byte[56];

        /// <summary>
        /// Returns the live array, not a copy, so writing into it changes what the properties read.
        /// There is no setter, so the buffer is always the same 56 bytes.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _data;
            }
        }

        /// <summary>
        /// Gives raw byte access; an index outside 0 to 55 throws IndexOutOfRangeException.
        /// </summary>
        public byte this[int index]
        {
            get
            {
                return _data[index];
            }
            set
            {
                _data[index] = value;
            }
        }

        public int Length
        {
            get
            {
                return this._data.Length;
            }
        }

        #endregion

        private int get_int(int idx)
        {
            int result = 0;
            return BaseStruct.GetInt(_data, idx, ref result);
        }

        private ushort get_short(int idx)
        {
            ushort result = 0;
            return BaseStruct.GetShort(_data, idx, ref result);
        }

        private double get_double(int idx)
        {
            double result = 0;
            return BaseStruct.GetDouble(_data, idx, ref result);
        }

        /// <summary>
        /// A 4-byte signed value at offset 0; the (int) cast in the setter changes nothing.
        /// </summary>
        public int lTime
        {
            get
            {
                return get_int(0);
            }
            set
            {
                BaseStruct.SetInt(_data, 0, (int)value);
            }
        }
        public double dOpen
        {
            get
            {
                return get_double(4);
            }
            set
            {
                BaseStruct.SetDouble(_data, 4, (double)value);
            }
        }

        public double dHigh
        {
            get
            {
                return get_double(12);
            }
            set
            {
                BaseStruct.SetDouble(_data, 12, (double)value);
            }
        }

        public double dLow
        {
            get
            {
                return get_double(20);
            }
            set
            {
                BaseStruct.SetDouble(_data, 20, (double)value);
            }
        }

        public double dClose
        {
            get
            {
                return get_double(28);
            }
            set
            {
                BaseStruct.SetDouble(_data, 28, (double)value);
            }
        }

        public int lTotalVolume
        {
            get
            {
                return get_int(36);
            }
            set
            {
                BaseStruct.SetInt(_data, 36, value);
            }
        }

        public int lUpVolume
        {
            get
            {
                return get_int(40);
            }
            set
            {
                BaseStruct.SetInt(_data, 40, value);
            }
        }

        public int lDnVolume
        {
            get
            {
                return get_int(44);
            }
            set
            {
                BaseStruct.SetInt(_data, 44, value);
            }
        }

        /// <summary>
        /// The tick counts are 2-byte unsigned values from 0 to 65535, so a count past that cannot
        /// be stored.
        /// </summary>
        public ushort wTotalTicks
        {
            get
            {
                return get_short(48);
            }
            set
            {
                BaseStruct.SetShort(_data, 48, value);
            }
        }

        public ushort wUpTicks
        {
            get
            {
                return get_short(50);
            }
            set
            {
                BaseStruct.SetShort(_data, 50, value);
            }
        }

        public ushort wDnTicks
        {
            get
            {
                return get_short(52);
            }
            set
            {
                BaseStruct.SetShort(_data, 52, value);
            }
        }

        public ushort wBidAskTicks
        {
            get
            {
                return get_short(54);
            }
            set
            {
                BaseStruct.SetShort(_data, 54, value);
            }
        }
    }
}
