/*
 * Reads and writes a 512-byte block: a 16-byte header (CRC, block type, start and stop times,
 * record count, byte count) and a 496-byte body. FromBytes reads the header, lets the block type
 * pick the body class, and then hands the rest of the bytes to that body. ToBytes writes the
 * header and then whatever body Union holds. The CRC and the counts are carried as given.
 */
using System;
using CommonLib.Net;

namespace DalriRia
{
    public class M3_BLOCK : BaseStruct
    {
        public const ushort M3BLOCKTYPE_HEADER = 0xFFFF;
        public const ushort M3BLOCKTYPE_DATA = 0x0000;
        /// <summary>
        /// FromBytes treats this value like DATA; only the HEADER value selects M3_BLOCK_UNION.
        /// </summary>
        public const ushort M3BLOCKTYPE_UNUSED = 0xEEEE;

        /// unsigned short
        private ushort _wCRC = 0;
        /// unsigned short
        private ushort _wBlockType = 0;
        /// unsigned long lTimeStart
        private uint _lTimeStart = 0;
        /// unsigned long lTimeStop
        private uint _lTimeStop = 0;
        /// unsigned short
        private ushort _wRecCount = 0;
        /// unsigned short
        private ushort _wByteCount = 0;
        /// M3REMOTE_UNION
        private M3REMOTE_UNION _union;

        public ushort wCRC
        {
            get
            {
                return _wCRC;
            }
            set
            {
                _wCRC = value;
            }
        }
        public ushort wBlockType
        {
            get
            {
                return _wBlockType;
            }
            set
            {
                _wBlockType = value;
            }
        }
        public uint lTimeStart
        {
            get
            {
                return _lTimeStart;
            }
            set
            {
                _lTimeStart = value;
            }
        }
        public uint lTimeStop
        {
            get
            {
                return _lTimeStop;
            }
            set
            {
                _lTimeStop = value;
            }
        }
        public ushort wRecCount
        {
            get
            {
                return _wRecCount;
            }
            set
            {
                _wRecCount = value;
            }
        }
        public ushort wByteCount
        {
            get
            {
                return _wByteCount;
            }
            set
            {
                _wByteCount = value;
            }
        }
        /// <summary>
        /// Must be set before ToBytes for a body to be written; FromBytes replaces it with a new
        /// object each time.
        /// </summary>
        public M3REMOTE_UNION Union
        {
            get
            {
                return _union;
            }
            set
            {
                _union = value;
            }
        }

        #region Bytes-Control Ovverriden Memebrs (ByteSize, ToBytes)

        public override int ByteSize
        {
            get
            {
                // A 16-byte header plus a 496-byte body, the size of both M3_BLOCK_UNION and
                // M3_DATA.
                return 512; // 16 + 496
            }
        }

        /// <summary>
        /// Header fields sit at relative offsets 0, 2, 4, 8, 12 and 14, so the body starts at 16.
        /// With startOffset 512, the body is read from 528.
        /// </summary>
        public override void FromBytes(DataBuffer bytesArray, int startOffset)
        {
            GetShort(bytesArray, startOffset, ref _wCRC);
            startOffset += 2;

            GetShort(bytesArray, startOffset, ref _wBlockType);
            startOffset += 2;

            GetInt(bytesArray, startOffset, ref _lTimeStart);
            startOffset += 4;

            GetInt(bytesArray, startOffset, ref _lTimeStop);
            startOffset += 4;

            GetShort(bytesArray, startOffset, ref _wRecCount);
            startOffset += 2;

            GetShort(bytesArray, startOffset, ref _wByteCount);
            startOffset += 2;

            // Example: wBlockType 0xFFFF gives M3_BLOCK_UNION, while 0x0000 or 0xEEEE gives
            // M3_DATA.
            if (_wBlockType == M3BLOCKTYPE_HEADER)
            {
                _union = new M3_BLOCK_UNION();
            }
            else
            {
                _union = new M3_DATA();
            }

            _union.FromBytes(bytesArray, startOffset);  
        }

        /// <summary>
        /// The caller's array needs room for startOffset + 16 plus the body's size. A body of
        /// another M3REMOTE_UNION class, such as M3REMOTE_REQUEST at 132 bytes, writes fewer than
        /// 496 bytes and leaves the rest of the block untouched.
        /// </summary>
        public override Byte[] ToBytes(Byte[] bytesArray, int startOffset)
        {
            SetShort(bytesArray, startOffset, _wCRC);
            startOffset += 2;

            SetShort(bytesArray, startOffset, _wBlockType);
            startOffset += 2;

            SetInt(bytesArray, startOffset, _lTimeStart);
            startOffset += 4;

            SetInt(bytesArray, startOffset, _lTimeStop);
            startOffset += 4;

            SetShort(bytesArray, startOffset, _wRecCount);
            startOffset += 2;

            SetShort(bytesArray, startOffset, _wByteCount);
            startOffset += 2;

            // With no Union, only the 16 header bytes are written.
            if (_union != null)
            {
                _union.ToBytes(bytesArray, startOffset);
            }

            return bytesArray;
        }

        #endregion
    }
}
