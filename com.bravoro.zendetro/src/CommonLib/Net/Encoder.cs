using System;
using System.Text;

namespace CommonLib.Net
{
    /// <summary>
    /// Encodes/decodes bytes to string.
    /// </summary>
    public class Encoder: IEncorder
    {
        /// <summary>
        /// Every conversion uses this one encoding, so bytes and strings round-trip only through
        /// the same code page.
        /// </summary>
        private Encoding _encoding;

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="encoding">codepage type</param>
        public Encoder(Encoding encoding)
        {
            _encoding = encoding;
        }

        /// <summary>
        /// Converts array of bytes to string.
        /// </summary>
        /// <param name="byteArray">array of bytes</param>
        /// <param name="count">number of bytes to be converted</param>
        /// <returns>string</returns>
        public string ToString(byte [] byteArray, int count) 
        {
            // Decodes from offset 0; count must not exceed the array length, or Encoding.GetString
            // throws.
            return (_encoding.GetString(byteArray, 0, count));
        }

        /// <summary>
        /// Converts array of bytes to string.
        /// </summary>
        /// <param name="byteArray">array of bytes</param>
        /// <param name="startIndex">start index in array</param>
        /// <param name="count">number of bytes to be converted</param>
        /// <returns>string</returns>
        public string ToString(byte [] byteArray, int startIndex, int count) 
        {
            // startIndex plus count must lie within the array, or Encoding.GetString throws.
            return (_encoding.GetString(byteArray, startIndex, count));
        }

        /// <summary>
        /// Converts array of bytes to string.
        /// </summary>
        /// <param name="byteArray">array of bytes</param>
        /// <returns>string</returns>
        public string ToString(byte [] byteArray) 
        {
            // Decodes the whole array, so any trailing unused buffer bytes are decoded too.
            return (_encoding.GetString(byteArray));
        }

        /// <summary>
        /// Converts string into array of bytes.
        /// </summary>
        /// <param name="str">string to convert</param>
        /// <returns>array of bytes</returns>
        public byte [] ToByteArray(String str)
        {
            // Encoding.GetBytes throws on a null string; characters the code page cannot represent
            // follow the encoding's fallback.
            return (_encoding.GetBytes(str));
        }
    }
}
