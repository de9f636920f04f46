/*
 * Holds a 52-byte history request: a handle, a 24-byte symbol, a file-type number, an 8-byte start
 * time, a period, a maximum count and a compression number. FromBytes reads them and ToBytes
 * writes them in that order. The class derives from M3REMOTE_UNION, so an M3_BLOCK can carry it in
 * its Union slot. StartTime and lStartTime share one 64-bit field, so setting either changes the
 * other.
 */
using System;
using CommonLib.Net;

namespace DalriRia
{
    public class M3REMOTE_HISTORY : M3REMOTE_UNION
    {
        #region M4History file type
        public const int M3HISTFILE_EOD = 0;
        public const int M3HISTFILE_BAR = 1;
        public const int M3HISTFILE_TICK = 2; 
        #endregion

        #region M4History Compression type
        public const int M4COMPRESSTYPE_M4BINARY = 0;
        public const int M4COMPRESSTYPE_M4BLOCKS = 1;
        public const int M4COMPRESSTYPE_DELIMITEDTEXT = 2;
        public const int M4COMPRESSTYPE_DELIMTEDTEXT_ZLIB = 3;
        public const int M4COMPRESSTYPE_XML = 4;
        public const int M4COMPRESSTYPE_XML_ZLIB = 5;

        /// <summary>
        /// These method codes reuse the numbers of the type codes above: 2 is both
        /// M4COMPRESSTYPE_DELIMITEDTEXT and M4COMPRESSMETHOD_XML, so a stored value alone does not
        /// say which group was meant. No setter checks values against either group.
        /// </summary>
        public const int M4COMPRESSMETHOD_DELIMTEDTEXT = 0;
        public const int M4COMPRESSMETHOD_DELIMITEDTEXT_ZLIB = 1;
        public const int M4COMPRESSMETHOD_XML = 2;
        public const int M4COMPRESSMETHOD_XML_ZLIB = 3;
 
        public const int M4COMPRESSMETHOD_DELIMTEDTEXT_LONG = 4;
        public const int M4COMPRESSMETHOD_DELIMITEDTEXT_LONG_ZLIB = 5;
        public const int M4COMPRESSMETHOD_XML_LONG = 6;
        public const int M4COMPRESSMETHOD_XML_LONG_ZLIB = 7;

        public const int M4COMPRESSMETHOD_DELIMTEDTEXT_EX = 8;
        public const int M4COMPRESSMETHOD_DELIMITEDTEXT_ZLIB_EX = 9; 
        #endregion

        /// int
        private int _bCompress = 0;
        /// int
        private int _hHist = 0;

        /// TCHAR[24]
        private string _szSymbol = "";

        /// int
        private int _iFileType = 0;

        /// long
        private long _lStartTime = 0;

        /// long
        private int _lTimePeriod = 0;
        /// long
        private uint _dwMax = 0;

        public int hHist
        {
            get
            {
                return _hHist;
            }
            set
            {
                _hHist = value;
            }
        }
        /// <summary>
        /// Keeps at most 24 characters, the width of the symbol slot; null throws at value.Length.
        /// </summary>
        public string szSymbol
        {
            get
            {
                return _szSymbol;
            }
            set
            {
                _szSymbol = (value.Length > 24) ? value.Substring(0, 24) : value;
            }
        }
        public int iFileType
        {
            get
            {
                return _iFileType;
            }
            set
            {
                _iFileType = value;
            }
        }
        /// <summary>
        /// Converts through DateTime ticks, which are 100-nanosecond units. The getter throws
        /// ArgumentOutOfRangeException when _lStartTime is negative or above
        /// DateTime.MaxValue.Ticks, and the setter drops the Kind.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return new DateTime(_lStartTime);
            }
            set
            {
                _lStartTime = value.Ticks;
            }
        }
        public long lStartTime
        {
            get
            {
                return _lStartTime;
            }
            set
            {
                _lStartTime = value;
            }
        }
        /// <summary>
        /// Held as an int and written as 4 bytes.
        /// </summary>
        public int lTimePeriod
        {
            get
            {
                return _lTimePeriod;
            }
            set
            {
                _lTimePeriod = value;
            }
        }
        public uint dwMax
        {
            get
            {
                return _dwMax;
            }
            set
            {
                _dwMax = value;
            }
        }
        public int bCompress
        {
            get
            {
                return _bCompress;
            }
            set
            {
                _bCompress = value;
            }
        }

        #region BaseStruct Members

        /// <summary>
        /// Relative offsets are: handle 0, symbol 4, file type 28, start time 32 (8 bytes), period
        /// 40, maximum 44, compression 48. With startOffset 100, the start time is read from 132;
        /// 52 bytes are read in all.
        /// </summary>
        public override void FromBytes(DataBuffer byteArray, int startOffset)
        {
            GetInt(byteArray, startOffset, ref _hHist);
            startOffset += 4;

            GetString(byteArray, startOffset, 24, ref _szSymbol);
            startOffset += 24;

            GetInt(byteArray, startOffset, ref _iFileType);
            startOffset += 4;

            GetLong(byteArray, startOffset, ref _lStartTime);
            startOffset += 8;
            
            GetInt(byteArray, startOffset, ref _lTimePeriod);
            startOffset += 4;

            GetInt(byteArray, startOffset, ref _dwMax);
            startOffset += 4;

            // This is the last field, so no offset step follows.
            GetInt(byteArray, startOffset, ref _bCompress);
        }

        /// <summary>
        /// Writes the same layout into the caller's array, which must have room for startOffset +
        /// 52 bytes, and returns that array.
        /// </summary>
        public override Byte[] ToBytes(Byte[] byteArray, int startOffset)
        {
            SetInt(byteArray, startOffset, _hHist);
            startOffset += 4;

            SetString(byteArray, startOffset, 24, _szSymbol);
            startOffset += 24;

            SetInt(byteArray, startOffset, _iFileType);
            startOffset += 4;

            SetLong(byteArray, startOffset, _lStartTime);
            startOffset += 8;
            
            SetInt(byteArray, startOffset, _lTimePeriod);
            startOffset += 4;

            SetInt(byteArray, startOffset, _dwMax);
            startOffset += 4;

            SetInt(byteArray, startOffset, _bCompress);

            return byteArray;
        }

        #endregion
        #region Bytes-Control Ovverriden Memebrs (ByteSize, ToBytes)

        public override int ByteSize
        {
            get
            {
                // 52 = 4 + 24 + 4 + 8 + 4 + 4 + 4.
                return 52;
            }
        }
        #endregion
    }
}
