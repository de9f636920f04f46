/*
 * Holds a request as a 4-byte type number followed by a 128-byte key, 132 bytes in all, and adds a
 * ToBytes overload that allocates a buffer of exactly that size.
 */
using System;
using CommonLib.Net;

namespace DalriRia
{
    public class M3REMOTE_REQUEST : M3REMOTE_UNION
    {
        /// int 
        private int _iRequestType = 0;
        /// TCHAR[128]
        private string _szRequestKey = "";

        public int iRequestType
        {
            get
            {
                return _iRequestType;
            }
            set
            {
                _iRequestType = value;
            }
        }
        public string szRequestKey
        {
            get
            {
                return _szRequestKey;
            }
            set
            {
                // Longer keys keep their first 128 characters; unlike the other string setters
                // here, null is stored rather than throwing.
                _szRequestKey = (value != null && value.Length > 128) ? value.Substring(0, 128) : value;
            }
        }

        #region BaseStruct Members

        /// <summary>
        /// Reads the type at startOffset and the key from the next 128 bytes.
        /// </summary>
        public override void FromBytes(DataBuffer bytesArray, int startOffset)
        {
            GetInt(bytesArray, startOffset, ref _iRequestType);
            startOffset += 4;

            GetString(bytesArray, startOffset, 128, ref _szRequestKey);
        }

        public override byte[] ToBytes()
        {
            // 132 = 4 + 128 and must stay equal to ByteSize.
            return this.ToBytes(new byte[132], 0);  // sizeof(int) + (128 * sizeof(byte))
        }

        public override Byte[] ToBytes(Byte[] byteArray, int startOffset)
        {
            SetInt(byteArray, startOffset, _iRequestType);
            startOffset += 4;

            SetString(byteArray, startOffset, 128, _szRequestKey);

            return byteArray;
        }

        #endregion

        #region Bytes-Control Ovverriden Memebrs (ByteSize, ToBytes)

        public override int ByteSize
        {
            get
            {
                return 132;
            }
        }

        #endregion
    }
}
