/*
 * Holds the setup for decoding one block of compressed data: a state code that begins at Start,
 * bit widths for the length and distance lookups, and the two code tables with the offset at which
 * each begins. Both constructors store the same values, but the shorter one reads each table from
 * index zero.
 */
namespace DataCompression.Trees
{
    internal sealed class InflateTree
    {

    private const int Z_OK = 0;
    private const int Z_STREAM_END = 1;
    private const int Z_NEED_DICT = 2;

    /// <summary>
    /// Negative status values mark errors.
    /// </summary>
    private const int Z_ERRNO = -1;
    private const int Z_STREAM_ERROR = -2;
    private const int Z_DATA_ERROR = -3;
    private const int Z_MEM_ERROR = -4;
    private const int Z_BUF_ERROR = -5;
    private const int Z_VERSION_ERROR = -6;

    /// <summary>
    /// Codes for the decoding stage kept in state.
    /// </summary>
    private const int Start = 0;
    private const int Length = 1;
    private const int LengthExtra = 2;
    private const int Distance = 3;
    private const int DistanceExtra = 4;
    private const int Copy = 5;
    private const int Literal = 6;
    private const int Wash = 7;
    private const int End = 8;
    private const int BadCode = 9;

    internal int state;
    internal int bitsUsed;
    internal int[] codeTable;
    internal int tableIndex;
    internal int remaining;
    internal int bitsCount;
    internal int codeCount;
    internal int codeIndex;

    internal byte lookupBits;
    internal byte distanceLookupBits;

    internal int[] lookupTable;
    internal int lookupOffset;
    internal int[] distanceTable;
    internal int distanceOffset;

    internal InflateTree (int bl, int bd, int[] tl, int tl_index, int[] td, int td_index, CommonLib.DataCompression.Zlib.ZStream z) {

      state=Start;
      // Narrowed to byte, so each width must stay within 0 to 255.
      lookupBits=(byte)bl;
      distanceLookupBits=(byte)bd;

      lookupTable=tl;
      lookupOffset=tl_index;
      distanceTable=td;
      distanceOffset=td_index;
    }

    internal InflateTree (int bl, int bd, int[] tl, int[] td, CommonLib.DataCompression.Zlib.ZStream z) {
      state=Start;
      lookupBits=(byte)bl;
      distanceLookupBits=(byte)bd;
      lookupTable=tl;
      lookupOffset=0;
      distanceTable=td;
      distanceOffset=0;
    }

    /// <summary>
    /// Entry n has its low n bits set, so value &amp; inflateMask[n] keeps the lowest n bits; for n
    /// = 3 the mask is 0x0007.
    /// </summary>
    private static readonly int[] inflateMask= new int[]{
	0, 0x0001, 0x0003, 0x0007, 0x000f, 0x001f, 0x003f, 0x007f, 0x00ff,
	0x01ff, 0x03ff, 0x07ff, 0x0fff, 0x1fff, 0x3fff, 0x7fff, 0xffff
    };
  }
}
