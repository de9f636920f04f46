/*
 * Holds a 164-byte header and converts it to and from bytes with the BaseStruct helpers. The
 * layout is ten 4-byte unsigned words, a 16-byte user name, a 68-byte password text, and ten more
 * 4-byte words. FromBytes and ToBytes walk it in that same order, advancing a local offset by each
 * field's width. Any change to a field's width or order must be made in both methods and in
 * ByteSize together, or the two directions stop matching. The properties are plain accessors
 * except the two strings, which cut long input to fit its slot.
 */
using System;
using CommonLib.Net;

namespace DalriRia
{
    public class M3REMOTE_HEADER : BaseStruct
    {
        /// long dwLength;
        private uint _dwLength = 0;
        /// long dwType;
        private uint _dwType = 0;
        /// long dwClientID;
        private uint _dwClientID = 0;
        /// long dwReturnCode;
        private uint _dwReturnCode = 0;
        /// long dwReturnLength;
        private uint _dwReturnLength = 0;
        /// long hWnd;
        private uint _hWnd = 0;
        /// long ulMessage;
        private uint _ulMessage = 0;
        /// long lParam;
        private uint _lParam = 0;
        /// long hCompThread;
        private uint _hCompThread = 0;
        /// long dwCompThreadID;
        private uint _dwCompThreadID = 0;

        /// TCHAR[16]
        private string _szUserName = "";
        /// TCHAR[68]
        private string _szPassword = "";
        /// long[10]
        private uint[] _dwUserInfo = new uint[10];

        public uint dwLength
        {
            get
            {
                return _dwLength;
            }
            set
            {
                _dwLength = value;
            }
        }
        public uint dwType
        {
            get
            {
                return _dwType;
            }
            set
            {
                _dwType = value;
            }
        }
        public uint dwClientID
        {
            get
            {
                return _dwClientID;
            }
            set
            {
                _dwClientID = value;
            }
        }
        public uint dwReturnCode
        {
            get
            {
                return _dwReturnCode;
            }
            set
            {
                _dwReturnCode = value;
            }
        }
        public uint dwReturnLength
        {
            get
            {
                return _dwReturnLength;
            }
            set
            {
                _dwReturnLength = value;
            }
        }
        public uint hWnd
        {
            get
            {
                return _hWnd;
            }
            set
            {
                _hWnd = value;
            }
        }
        public uint ulMessage
        {
            get
            {
                return _ulMessage;
            }
            set
            {
                _ulMessage = value;
            }
        }
        public uint lParam
        {
            get
            {
                return _lParam;
            }
            set
            {
                _lParam = value;
            }
        }
        public uint hCompThread
        {
            get
            {
                return _hCompThread;
            }
            set
            {
                _hCompThread = value;
            }
        }
        public uint dwCompThreadID
        {
            get
            {
                return _dwCompThreadID;
            }
            set
            {
                _dwCompThreadID = value;
            }
        }
        /// <summary>
        /// Keeps at most the first 16 characters, the width of the name slot, so a 20-character
        /// name loses its last 4. Assigning null throws at value.Length.
        /// </summary>
        public string szUserName
        {
            get
            {
                return _szUserName;
            }
            set
            {
                _szUserName = (value.Length > 16) ? value.Substring(0, 16) : value;
            }
        }
        /// <summary>
        /// The same rule applies with the 68-character password slot.
        /// </summary>
        public string szPassword
        {
            get
            {
                return _szPassword;
            }
            set
            {
                _szPassword = (value.Length > 68) ? value.Substring(0, 68) : value;
            }
        }
        /// <summary>
        /// The array is handed out and stored by reference, so edits made through the getter show
        /// up in the next ToBytes; FromBytes swaps in a new array instead.
        /// </summary>
        public uint[] dwUserInfo
        {
            get
            {
                return _dwUserInfo;
            }
            set
            {
                _dwUserInfo = value;
            }
        }

        #region BaseStruct Members

        /// <summary>
        /// Fills every field from the buffer starting at startOffset and consumes 164 bytes; the
        /// offset is a local copy, so the caller's value does not move. Relative offsets are: words
        /// at 0 to 36, name at 40, password at 56, user info at 124 to 160. With startOffset 8, the
        /// name is read from 48.
        /// </summary>
        public override void FromBytes(DataBuffer byteArray, int startOffset)
        {
            // GetInt takes the offset by value, so each read is followed by an explicit += of the
            // field width.
            GetInt(byteArray, startOffset, ref _dwLength);
            startOffset += 4;   // sizeof(uint)

            GetInt(byteArray, startOffset, ref _dwType);
            startOffset += 4;   // sizeof(uint)

            GetInt(byteArray, startOffset, ref _dwClientID);
            startOffset += 4;   // sizeof(uint)

            GetInt(byteArray, startOffset, ref _dwReturnCode);
            startOffset += 4;   // sizeof(uint)

            GetInt(byteArray, startOffset, ref _dwReturnLength);
            startOffset += 4;   // sizeof(uint)

            GetInt(byteArray, startOffset, ref _hWnd);
            startOffset += 4;   // sizeof(uint)

            GetInt(byteArray, startOffset, ref _ulMessage);
            startOffset += 4;   // sizeof(uint)

            GetInt(byteArray, startOffset, ref _lParam);
            startOffset += 4;   // sizeof(uint)

            GetInt(byteArray, startOffset, ref _hCompThread);
            startOffset += 4;   // sizeof(uint)

            GetInt(byteArray, startOffset, ref _dwCompThreadID);
            startOffset += 4;   // sizeof(uint)

            GetString(byteArray, startOffset, 16, ref _szUserName);
            startOffset += 16;  // 16 * sizeof(byte)

            GetString(byteArray, startOffset, 68, ref _szPassword);
            startOffset += 68;  // 68 * sizeof(byte)

            // A new array is made on each read, so an array taken from the getter earlier keeps
            // its old values.
            _dwUserInfo = new uint[10];
            for (int i = 0; i < 10; i++)
            {
                uint val = (uint)0;
                GetInt(byteArray, startOffset, ref val);
                _dwUserInfo[i] = val;
                startOffset += 4;   // sizeof(uint)
            }
        }

        /// <summary>
        /// Writes the same layout into the caller's array, which must have room for startOffset +
        /// 164 bytes, and returns that same array rather than a copy.
        /// </summary>
        public override Byte[] ToBytes(Byte[] byteArray, int startOffset)
        {
            SetInt(byteArray, startOffset, _dwLength);
            startOffset += 4;

            SetInt(byteArray, startOffset, _dwType);
            startOffset += 4;

            SetInt(byteArray, startOffset, _dwClientID);
            startOffset += 4;

            SetInt(byteArray, startOffset, _dwReturnCode);
            startOffset += 4;

            SetInt(byteArray, startOffset, _dwReturnLength);
            startOffset += 4;

            SetInt(byteArray, startOffset, _hWnd);
            startOffset += 4;

            SetInt(byteArray, startOffset, _ulMessage);
            startOffset += 4;

            SetInt(byteArray, startOffset, _lParam);
            startOffset += 4;

            SetInt(byteArray, startOffset, _hCompThread);
            startOffset += 4;

            SetInt(byteArray, startOffset, _dwCompThreadID);
            startOffset += 4;

            // The widths 16 here and 68 below match the setter limits, so a name or password set
            // through the properties fits its slot.
            SetString(byteArray, startOffset, 16, _szUserName);
            startOffset += 16;

            SetString(byteArray, startOffset, 68, _szPassword);
            startOffset += 68;
            // dwUserInfo must be set to an array of at least ten elements before writing. When the
            // header is built by hand rather than read, the field holds ten zero words by default.
            for (int i = 0; i < 10; i++)
            {
                SetInt(byteArray, startOffset, _dwUserInfo[i]);
                startOffset += 4;
            }

            return byteArray;
        }

        #endregion
        #region Bytes-Control Ovverriden Memebrs (ByteSize, ToBytes)

        /// <summary>
        /// 164 = 10 × 4 + 16 + 68 + 10 × 4, the sum of the offset steps in FromBytes and ToBytes.
        /// </summary>
        public override int ByteSize
        {
            get
            {
                return 164;
            }
        }

        #endregion
    }
}
