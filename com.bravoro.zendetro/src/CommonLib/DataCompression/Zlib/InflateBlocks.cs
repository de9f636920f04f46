/*
 * Holds the state of a zlib-style block decoder: a byte window whose size the caller chooses, an
 * int table buffer, several position and bit fields, and a current mode taken from the Mode
 * constants. The constructor allocates both buffers, sets end to the window size and mode to
 * ModeType, and only then calls Reset, so Reset runs with the buffers already allocated.
 */
namespace CommonLib.DataCompression.Zlib {
    internal sealed partial class InflateBlocks {

        private const int Many = 1440;

        private const int ZOk = 0;
        private const int ZStreamEnd = 1;
        private const int ZNeedDict = 2;

        private const int ZErrno = -1;
        private const int ZStreamError = -2;
        private const int ZDataError = -3;
        private const int ZMemError = -4;
        private const int ZBufError = -5;
        private const int ZVersionError = -6;

        private const int ModeType = 0;
        private const int ModeLens = 1;
        private const int ModeStored = 2;
        private const int ModeTable = 3;
        private const int ModeBtree = 4;
        private const int ModeDtree = 5;
        private const int ModeCodes = 6;
        private const int ModeDry = 7;
        private const int ModeDone = 8;
        private const int ModeBad = 9;

        internal int mode;
        internal int left;
        internal int table;
        internal int index;
        internal int[] blens;
        internal int[] bb = new int[1];
        internal int[] tb = new int[1];
        internal InflateCodes codes;
        internal int last;
        internal int bitk;
        internal int bitb;
        internal int[] hufts;
        internal byte[] window;
        internal int end;
        internal int read;
        internal int write;
        internal object checkFunction;
        internal long check;

        internal InflateBlocks(ZStream z, object checkfn, int windowSize) {
            // Sized as Many * 3 ints, which is 4320 entries.
            hufts = new int[Many * 3];
            window = new byte[windowSize];
            end = windowSize;
            checkFunction = checkfn;
            mode = ModeType;
            Reset(z, null);
        }

        /// <summary>
        /// Entry n is 2^n - 1, the mask that keeps the low n bits of a value, for n from 0 to 16;
        /// for example inflateMask[5] is 31.
        /// </summary>
        private static readonly int[] inflateMask = {
      0, 1, 3, 7, 15, 31, 63, 127, 255, 511, 1023,
      2047, 4095, 8191, 16383, 32767, 65535
   };

        // Order of the bit length code lengths
        internal static readonly int[] border = {
      16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15
   };
    }
}
