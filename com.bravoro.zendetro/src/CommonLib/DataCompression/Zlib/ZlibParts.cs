using System;
using System.IO;
using System.IO.Compression;

namespace CommonLib.DataCompression.Zlib
{
    /// <summary>
    /// Helpers of the port.
    /// </summary>
    internal class SupportClass
    {
        /// <summary>
        /// Returns the literal as it is; used where a constant must be converted to a narrower type.
        /// </summary>
        public static long Identity(long literal)
        {
            return literal;
        }
    }

    /// <summary>
    /// The state of one compression stream: input and output buffers with their positions and
    /// counters, the last message and the running Adler-32 checksum.
    /// </summary>
    public sealed class ZStream
    {
        public byte[] next_in;
        public int next_in_index;
        public int avail_in;
        public long total_in;
        public byte[] next_out;
        public int next_out_index;
        public int avail_out;
        public long total_out;
        public string msg;
        public long adler;
    }

    /// <summary>
    /// State of the codes phase of one inflate block (literal/length and distance trees in use).
    /// </summary>
    internal sealed class InflateCodes
    {
    
    }

    internal sealed partial class InflateBlocks
    {
        /// <summary>
        /// Returns the blocks to their start: the running check is handed back in c[0] and the
        /// check restarts at the Adler-32 of no data (1).
        /// </summary>
        internal void Reset(ZStream z, long[] c)
        {
            if (c != null)
                c[0] = check;
            mode = ModeType;
            bitk = 0;
            bitb = 0;
            read = write = 0;
            blens = null;
            codes = null;
            if (checkFunction != null)
                z.adler = check = 1L;
        }
    }

    /// <summary>
    /// Reads zlib-compressed data (two header bytes, deflate data, Adler-32) from a stream and
    /// returns it inflated.
    /// </summary>
    public class ZInputStream : BinaryReader
    {
        private Stream inflater;

        public ZInputStream(Stream input)
            : base(input)
        {
            // The two header bytes (method and flags) precede the deflate data.
            input.ReadByte();
            input.ReadByte();
            this.inflater = new DeflateStream(input, CompressionMode.Decompress, true);
        }

        /// <summary>
        /// Reads up to len inflated bytes into b at off; returns -1 at the end of the data.
        /// </summary>
        public virtual int read(byte[] b, int off, int len)
        {
            int count = this.inflater.Read(b, off, len);
            return count > 0 ? count : -1;
        }

        public override void Close()
        {
            this.inflater.Close();
            base.Close();
        }
    }
}
