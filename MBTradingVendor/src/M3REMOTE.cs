/*
 * Binary message made of a header followed directly by a body whose kind depends on the header's
 * dwType: one constant selects a history body, the other a request body. FromBytes reads the
 * header first and then the matching body right after it, and ToBytes writes them back in the same
 * order.
 */
using CommonLib.Net;

namespace DalriRia
{
    #region M3REMOTE

    public class M3REMOTE : BaseStruct
    {
        public const uint M3REMOTETYPE_HISTORY = 0xFFFFFF02;
        public const uint M3REMOTETYPE_REQUEST = 0xFFFFFF03;

        private M3REMOTE_HEADER _hdr;
        private M3REMOTE_UNION _body;

        public M3REMOTE_HEADER hdr
        {
            set { _hdr = value; }
            get { return _hdr; }
        }

        /// <summary>
        /// Uses an as-cast, so the getter returns null when the stored body is of the other kind.
        /// </summary>
        public M3REMOTE_HISTORY h
        {
            set { _body = value; }
            get { return _body as M3REMOTE_HISTORY; }
        }

        public M3REMOTE_REQUEST r
        {
            set { _body = value; }
            get { return _body as M3REMOTE_REQUEST; }
        }

        /// <summary>
        /// Fixed total size used by the parameterless ToBytes; header and body together must fit in
        /// it.
        /// </summary>
        public override int ByteSize
        {
            get { return 296; }
        }

        public override void FromBytes(DataBuffer bytesArray, int startOffset)
        {
            _hdr = new M3REMOTE_HEADER();
            _hdr.FromBytes(bytesArray, startOffset);

            // Any other dwType leaves _body as it was, which is null on a new object.
            if (_hdr.dwType == M3REMOTETYPE_HISTORY)
            {
                _body = new M3REMOTE_HISTORY();
                _body.FromBytes(bytesArray, startOffset + _hdr.ByteSize);
            }
            else if (_hdr.dwType == M3REMOTETYPE_REQUEST)
            {
                _body = new M3REMOTE_REQUEST();
                _body.FromBytes(bytesArray, startOffset + _hdr.ByteSize);
            }

    	}

        public override byte[] ToBytes(byte[] byteArray, int startOffset)
        {
            // With no header, the body is written at startOffset itself.
            if (_hdr != null)
            {
                _hdr.ToBytes(byteArray, startOffset);
                startOffset += _hdr.ByteSize;
            }
            if (_body != null)
            {
                _body.ToBytes(byteArray, startOffset);
            }

			return byteArray;
        }
    }
    #endregion    
}
