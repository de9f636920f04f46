/*
 * Declares the constants and per-stream state of a zlib-style inflater: flush codes, result codes,
 * and mode values that step through the stream header, the compressed blocks and the trailing
 * check. The class defines no methods. It holds the current mode, compression method, window bits,
 * a block decoder and working counters that the inflating code reads and updates as input arrives.
 */
using System;

namespace c
{
	internal sealed class Inflate
	{
		#region Constants
		private const Int32 MAX_WBITS		= 15;
		private const Int32 PRESET_DICT		= 32;

		internal const Int32 Z_NO_FLUSH		= 0;
		internal const Int32 Z_PARTIAL_FLUSH	= 1;
		internal const Int32 Z_SYNC_FLUSH	= 2;
		internal const Int32 Z_FULL_FLUSH	= 3;
		internal const Int32 Z_FINISH		= 4;

		private const Int32 Z_DEFLATED		= 8;

		private const Int32 Z_OK		=   0;
		private const Int32 Z_STREAM_END	=   1;
		private const Int32 Z_NEED_DICT		=   2;
		private const Int32 Z_ERRNO		=  -1;
		private const Int32 Z_STREAM_ERROR	=  -2;
		private const Int32 Z_DATA_ERROR	=  -3;
		private const Int32 Z_MEM_ERROR		=  -4;
		private const Int32 Z_BUF_ERROR		=  -5;
		private const Int32 Z_VERSION_ERROR	=  -6;

		/// <summary>
		/// Mode values in the order a zlib stream is read: the method byte, the flag byte, four
		/// dictionary-id bytes (DICT4 down to DICT0), the block data, four check bytes, then DONE.
		/// BAD marks a stream that failed.
		/// </summary>
		private const Int32 METHOD	= 0;
		private const Int32 FLAG	= 1;
		private const Int32 DICT4	= 2;
		private const Int32 DICT3	= 3;
		private const Int32 DICT2	= 4;
		private const Int32 DICT1	= 5;
		private const Int32 DICT0	= 6;
		private const Int32 BLOCKS	= 7;
		private const Int32 CHECK4	= 8;
		private const Int32 CHECK3	= 9;
		private const Int32 CHECK2	= 10;
		private const Int32 CHECK1	= 11;
		private const Int32 DONE	= 12;
		private const Int32 BAD		= 13;
		#endregion
		#region Variables
		/// <summary>
		/// mode holds one of the METHOD..BAD values above. was is a one-element array, so code
		/// given the array can store a value back into it.
		/// </summary>
		internal Int32 mode;
		internal Int32 method;
		internal Int64 need;
		internal Int32 marker;
		internal Int32 nowrap;
		internal Int32 wbits;
		internal CommonLib.DataCompression.Zlib.InflateBlocks blocks;
		internal Int64[] was = new Int64[1];

		private static Byte[] mark = { 0, 0, (Byte)CommonLib.DataCompression.Zlib.SupportClass.Identity(255L), (Byte)CommonLib.DataCompression.Zlib.SupportClass.Identity(255L) };
		#endregion
	}
}
