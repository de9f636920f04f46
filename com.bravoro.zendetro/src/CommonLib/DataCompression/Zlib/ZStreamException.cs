/*
 * An IOException subtype marked serializable, with a default constructor and one taking a message.
 */
using System;
using System.IO;

namespace CommonLib.DataCompression.Zlib
{
    [Serializable()]
    public class ZStreamException : IOException
    {

        public ZStreamException()
            : base()
        {
        }

        public ZStreamException(string s)
            : base(s)
        {
        }
    }
}
