/*
 * The body of a header-type block: four 4-byte words (hash chain, stop time, total records, total
 * blocks) followed by 480 raw bytes, 496 in all, which fills M3_BLOCK's body slot. FromBytes and
 * ToBytes copy the raw part byte by byte after the four words.
 */
using System;
using CommonLib.Net;

namespace DalriRia
{
    public class M3_BLOCK_UNION : M3REMOTE_UNION
    {
        /// unsigned long
        private uint _dwHashChain = 0;
        /// unsigned long
        private uint _lTimeStop = 0;
        /// unsigned long
        private uint _dwTotalRec = 0;
        /// unsigned long
        private uint _dwTotalBlocks = 0;
        /// unsigned char[480]
        private byte[] _data = new byte[480];

        public uint dwHashChain
        {
            get
            {
                return _dwHashChain;
            }
            set
            {
                _dwHashChain = value;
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
        public uint dwTotalRec
        {
            get
            {
                return _dwTotalRec;
            }
            set
            {
                _dwTotalRec = value;
            }
        }
        public uint dwTotalBlocks
        {
            get
            {
                return _dwTotalBlocks;
            }
            set
            {
                _dwTotalBlocks = value;
            }
        }

        /// <summary>
        /// Indexes the 480 raw bytes only, not the four words before them, so index 0 is byte 16 of
        /// this 496-byte body.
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

        /// <summary>
        /// Accepts any array, but FromBytes and ToBytes index 0 to 479, so a shorter array makes
        /// them throw and any bytes past 479 are ignored.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }


        #region Ovveridden control memebers (FromBytes() ByteSize, ToBytes)

        public override int ByteSize
        {
            get
            {
                return 496; // 16 + 480
            }
        }

        /// <summary>
        /// Words sit at relative offsets 0, 4, 8 and 12, and the raw bytes run from 16 to 495. The
        /// bytes are copied into the existing array, so an array taken earlier from Data sees the
        /// new values.
        /// </summary>
        public override void FromBytes(DataBuffer bytesArray, int startOffset)
        {
            GetInt(bytesArray, startOffset, ref _dwHashChain);
            startOffset += 4;

            GetInt(bytesArray, startOffset, ref _lTimeStop);
            startOffset += 4;

            GetInt(bytesArray, startOffset, ref _dwTotalRec);
            startOffset += 4;

            GetInt(bytesArray, startOffset, ref _dwTotalBlocks);
            startOffset += 4;

            for (int i = 0; i < 480; i++)
            {
                _data[i] = bytesArray[startOffset + i];
            }

        }

        /// <summary>
        /// Writes the same layout into the caller's array, which needs startOffset + 496 bytes, and
        /// returns it.
        /// </summary>
        public override Byte[] ToBytes(Byte[] bytesArray, int startOffset)
        {
            SetInt(bytesArray, startOffset, _dwHashChain);
            startOffset += 4;

            SetInt(bytesArray, startOffset, _lTimeStop);
            startOffset += 4;

            SetInt(bytesArray, startOffset, _dwTotalRec);
            startOffset += 4;

            SetInt(bytesArray, startOffset, _dwTotalBlocks);
            startOffset += 4;

            for (int i = 0; i < 480; i++)
            {
                bytesArray[startOffset + i] = _data[i];
            }
            return bytesArray;
        }

        #endregion
    }
}
