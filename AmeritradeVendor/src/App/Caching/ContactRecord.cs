/*
 * Defines one fixed 256-byte contact record that is marshaled to and from unmanaged memory. Text
 * fields are fixed-width character buffers. Four numeric fields are stored as raw 8-byte arrays,
 * and the accessor methods turn those arrays into doubles.
 */
namespace App.Caching
{
    using System;
    using System.Runtime.InteropServices;

    internal partial struct ContactRecord
    {
        /// <summary>
        /// ByValTStr's SizeConst includes the terminating null, so Account holds at most 31
        /// characters and anything longer is truncated when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
        internal string Account;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
        internal string Symbol;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x20)]
        internal string Address;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x40)]
        internal string Comment;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=4)]
        internal string KindCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=12)]
        internal string FirstKey;
        internal int Index;
        /// <summary>
        /// This field is stored as bytes rather than a double because it sits at offset 180; a
        /// double would be padded to offset 184, which would shift every later field and break the
        /// 256-byte total.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        private byte[] rawChunkOne;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=12)]
        internal string SecondKey;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        private byte[] rawOpenPrice;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        private byte[] rawQuantity;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=4)]
        internal string SuffixCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        private byte[] rawChunkFour;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x1c)]
        internal string Remark;
        /// <summary>
        /// Byte count: Account, Symbol and Address 96, Comment 64, KindCode 4, FirstKey 12, Index 4, four
        /// 8-byte chunks 32, SecondKey 12, SuffixCode 4, Remark 28. That gives 256, which is 0x100.
        /// </summary>
        internal static int Size()
        {
            // The size is a constant rather than Marshal.SizeOf, so it must be updated whenever a
            // field is added or resized.
            return 0x100;
        }

        internal double ChunkOneValue()
        {
            // This reads the 8 bytes in the machine's byte order; on a default record the array is
            // null and BitConverter throws ArgumentNullException.
            return BitConverter.ToDouble(this.rawChunkOne, 0);
        }
        internal double OpenPrice()
        {
            return BitConverter.ToDouble(this.rawOpenPrice, 0);
        }
        internal double Quantity()
        {
            return BitConverter.ToDouble(this.rawQuantity, 0);
        }
        internal double ChunkFourValue()
        {
            return BitConverter.ToDouble(this.rawChunkFour, 0);
        }
    }
}
