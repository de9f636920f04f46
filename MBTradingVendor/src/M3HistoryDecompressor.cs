/*
 * Decodes compressed history bars from a list of blocks into an output array, filling it from a
 * starting index downward. HistBarDecodeBlock walks each block's records. Two control bytes per
 * record say which field groups are present, and for each present group a map byte says which
 * single bytes follow. M3DecompressBytes copies only the flagged bytes into fixed offsets of the
 * bar's byte buffer, so unflagged bytes keep what the bar already held. Fields left out are
 * derived from others, such as the previous close or the total volume. Decoding stops and returns
 * the count stored when data, output room or blocks run out.
 */
namespace DalriRia
{
    /// <summary>
    /// This whole class is ported from MIROLIA com object's HistDecompress.cpp.
    /// </summary>
    public class M3HistoryDecompressor
    {
        /// <summary>
        /// Flags read from the first control byte of each record. They mark which time, volume,
        /// tick and bid/ask groups carry data.
        /// </summary>
        public const byte QSBARBIT_TIME = 1;
        public const byte QSBARBIT_VOLUME = 2;
        public const byte QSBARBIT_UPVOL = 4;
        public const byte QSBARBIT_DNVOL = 8;
        public const byte QSBARBIT_TOTALTK = 16;
        public const byte QSBARBIT_UPTK = 32;
        public const byte QSBARBIT_DNTK = 64;
        public const byte QSBARBIT_BIDASKS = 128;

        /// <summary>
        /// Flags read from the second control byte. The SAME flags reuse the close, each price flag
        /// means that price has bytes, and OPENHIGHER selects which order the price defaults are
        /// chained in.
        /// </summary>
        public const byte QSBARBIT_OPENSAME = 1;
        public const byte QSBARBIT_HIGHSAME = 2;
        public const byte QSBARBIT_CLOSESAME = 4;
        public const byte QSBARBIT_OPENHIGHER = 8;
        public const byte QSBARBIT_OPEN = 16;
        public const byte QSBARBIT_HIGH = 32;
        public const byte QSBARBIT_LOW = 64;
        public const byte QSBARBIT_CLOSE = 128;

        /// <summary>
        /// Returns the index just past the first zero byte, or the array length when there is none.
        /// Decoding then starts after that zero byte.
        /// </summary>
        private static int SkipTimeZoneData(byte[] lpTimeZone, int index)
        {
            for (; index < lpTimeZone.Length && lpTimeZone[index] != 0; index++)
            {
            }
            // Example: for data 5,7,0,9 the scan stops at index 2 and returns 3. For 5,7,9, which
            // has no zero, it returns 3, the length, so the record loop then finds no bytes.
            return index < lpTimeZone.Length ? index + 1 : index;
        }

        /// <summary>
        /// Bars are written to m3Bars starting at lpBar and moving toward index 0, at most
        /// dwMaxCount of them. Blocks are read from lpBlock for dwBlockCount blocks. The first
        /// dwSkipRecs records are decoded but not stored. Returns the number of bars stored.
        /// </summary>
        public static int HistBarDecodeBlock(int lpBar, M3_BAR[] m3Bars, int dwMaxCount, int lpBlock, M3_BLOCK[] m3Blocks, int dwBlockCount, int dwSkipRecs, bool bSyncBytes)
        {
            int wRecCount;
            int dwDecoded = 0;
            int lpBuf= 0;
            byte[] lpData= null;
            byte ucBits0;
            byte ucBits1;
            byte ucMapByte;


            while (dwBlockCount > 0 && lpBlock < m3Blocks.Length)
            {
                wRecCount = m3Blocks[lpBlock].wRecCount;
                // A block of type 65535 starts with zero-terminated leading bytes, which are
                // skipped before its records. A type 0 block starts its records at byte 0. Any
                // other type ends decoding with a return of 0.
                if (m3Blocks[lpBlock].wBlockType == 65535)
                {
                    lpData = ((M3_BLOCK_UNION)m3Blocks[lpBlock].Union).Data;
                    lpBuf = SkipTimeZoneData(lpData, 0);
                }
                else if (m3Blocks[lpBlock].wBlockType == 0)
                {
                    lpData = ((M3_DATA)m3Blocks[lpBlock].Union).Data;
                    lpBuf = 0;
                }
                else
                    return 0; //unknown data
                // One bar per block is carried across that block's records, so bytes and fields a
                // record omits come from the record decoded before it.
                M3_BAR m3Bar= new M3_BAR();
                while (wRecCount > 0)
                {
                    if (dwMaxCount == 0)
                        return dwDecoded; //destination buffer is full
                    //get control bytes and get into data decompression
                    if (lpBuf + 2 > lpData.Length)
                        return dwDecoded; //block data ends early
                    // Both control bytes must exist before anything else is read. Each later map
                    // byte is checked against the data length first.
                    ucBits0 = lpData[lpBuf++];
                    ucBits1 = lpData[lpBuf++];
                    // A single map byte serves both time and volume. Time tests bits 0x01 to 0x08
                    // for its 4 bytes, and volume tests bits 0x10 to 0x80. Example: with both
                    // flags set and map byte 0x13, time bytes 0 and 1 and volume byte 0 are
                    // copied, which uses three data bytes.
                    if ((ucBits0 & QSBARBIT_TIME) > 0 || (ucBits0 & QSBARBIT_VOLUME) > 0)
                    {
                        if (lpBuf >= lpData.Length)
                            return dwDecoded; //block data ends early
                        ucMapByte = lpData[lpBuf++];

                        if ((ucBits0 & QSBARBIT_TIME) > 0)
                        {
                            lpBuf = M3DecompressBytes(0x01, ucMapByte, lpBuf, lpData, 0, m3Bar.Data, 4);
                        }
                        else
                        { //previous values are the same as this block
                            // With no time bytes, the time is the previous record's time minus 60.
                            // For example, 1000 becomes 940.
                            m3Bar.lTime -= 60;
                        }

                        if ((ucBits0 & QSBARBIT_VOLUME) > 0)
                        {
                            lpBuf = M3DecompressBytes(0x10, ucMapByte, lpBuf, lpData, 36, m3Bar.Data, 4);
                        }
                    }
                    else
                        m3Bar.lTime -= 60;
                    // These defaults hold when no up or down volume group is present: all of the
                    // volume counts as up volume, and down volume is 0.
                    m3Bar.lUpVolume = m3Bar.lTotalVolume;
                    m3Bar.lDnVolume = 0;

                    if ((ucBits0 & QSBARBIT_UPVOL) > 0 || (ucBits0 & QSBARBIT_DNVOL) > 0)
                    {
                        if (lpBuf >= lpData.Length)
                            return dwDecoded; //block data ends early
                        ucMapByte = lpData[lpBuf++];

                        if ((ucBits0 & QSBARBIT_UPVOL) > 0)
                        {
                            lpBuf = M3DecompressBytes(0x01, ucMapByte, lpBuf, lpData, 40, m3Bar.Data, 4);
                        }
                        // Down volume is first derived as total minus up. Example: a total of 500
                        // with up 320 gives 180. An explicit down value may then patch the bytes
                        // at offset 44.
                        m3Bar.lDnVolume = m3Bar.lTotalVolume - m3Bar.lUpVolume;

                        if ((ucBits0 & QSBARBIT_DNVOL) > 0)
                        {
                            //get to M3BarStruct and go forward 4 bytes
                            lpBuf = M3DecompressBytes(0x10, ucMapByte, lpBuf, lpData, 44, m3Bar.Data, 4);
                        }
                    }

                    m3Bar.wUpTicks = m3Bar.wTotalTicks;
                    m3Bar.wDnTicks = 0;

                    // The tick map byte is split in pairs of bits, two bytes per field: total
                    // ticks 0x01 and 0x02, up ticks 0x04 and 0x08, down ticks 0x10 and 0x20,
                    // bid/ask 0x40 and 0x80.
                    if ((ucBits0 & QSBARBIT_TOTALTK) > 0 ||
                        (ucBits0 & QSBARBIT_UPTK) > 0 ||
                        (ucBits0 & QSBARBIT_DNTK) > 0 ||
                        (ucBits0 & QSBARBIT_BIDASKS) > 0)
                    {
                        if (lpBuf >= lpData.Length)
                            return dwDecoded; //block data ends early
                        ucMapByte = lpData[lpBuf++];

                        if ((ucBits0 & QSBARBIT_TOTALTK) > 0)
                        {
                            lpBuf = M3DecompressBytes((byte)0x01, ucMapByte, lpBuf, lpData, 48, m3Bar.Data, 2);
                            m3Bar.wUpTicks = m3Bar.wTotalTicks;
                        }

                        if ((ucBits0 & QSBARBIT_UPTK) > 0)
                        {
                            lpBuf = M3DecompressBytes(0x04, ucMapByte, lpBuf, lpData, 50, m3Bar.Data, 2);
                        }
                        // The unsigned cast wraps when up exceeds total. For example, 10 minus 12
                        // gives 65534.
                        m3Bar.wDnTicks = (ushort)(m3Bar.wTotalTicks - m3Bar.wUpTicks);

                        if ((ucBits0 & QSBARBIT_DNTK) > 0)
                        {
                            lpBuf = M3DecompressBytes((byte)0x10, ucMapByte, lpBuf, lpData, 52, m3Bar.Data, 2);
                        }

                        if ((ucBits0 & QSBARBIT_BIDASKS) > 0)
                        {
                            lpBuf = M3DecompressBytes(0x40, ucMapByte, lpBuf, lpData, 54, m3Bar.Data, 2);
                        }
                    }

                    // The close used here is still the one from the previous record, because this
                    // record's close has not been decoded yet.
                    if ((ucBits1 & QSBARBIT_OPENSAME) > 0)
                    {
                        m3Bar.dOpen = m3Bar.dClose;
                    }
                    if ((ucBits1 & QSBARBIT_HIGHSAME) > 0)
                    {
                        m3Bar.dHigh = m3Bar.dClose;
                    }
                    // The low defaults to the close. The LOW flag then overwrites only the flagged
                    // bytes of the 8-byte slot at offset 20, using all eight map bits.
                    m3Bar.dLow = m3Bar.dClose;

                    if ((ucBits1 & QSBARBIT_LOW) > 0)
                    {
                        if (lpBuf >= lpData.Length)
                            return dwDecoded; //block data ends early
                        ucMapByte = lpData[lpBuf++];
                        lpBuf = M3DecompressBytes(0x01, ucMapByte, lpBuf, lpData, 20, m3Bar.Data, 8);
                    }
                    // With OPENHIGHER, the chain runs from low to close, then close to open, then
                    // open to high. Each default is assigned first, and then only the flagged
                    // bytes of the matching slot are replaced.
                    if ((ucBits1 & QSBARBIT_OPENHIGHER) > 0)
                    {
                        //close is the same as low, subsequent stuff is higher
                        if ((ucBits1 & QSBARBIT_CLOSESAME) == 0) //skip error check of -0.0
                        {
                            m3Bar.dClose = m3Bar.dLow; //closesame not set, low and close different
                            if ((ucBits1 & QSBARBIT_CLOSE) > 0)
                            {
                                if (lpBuf >= lpData.Length)
                                    return dwDecoded; //block data ends early
                                ucMapByte = lpData[lpBuf++];
                                lpBuf = M3DecompressBytes(0x01, ucMapByte, lpBuf, lpData, 28, m3Bar.Data, 8);
                            }
                        }
                        if ((ucBits1 & QSBARBIT_OPENSAME) == 0) //skip error check on -0.0
                        {
                            //open is higher than close
                            m3Bar.dOpen = m3Bar.dClose;
                            if ((ucBits1 & QSBARBIT_OPEN) > 0)
                            {
                                if (lpBuf >= lpData.Length)
                                    return dwDecoded; //block data ends early
                                ucMapByte = lpData[lpBuf++];
                                lpBuf = M3DecompressBytes(0x01, ucMapByte, lpBuf, lpData, 4, m3Bar.Data, 8);
                            }
                        }
                        if ((ucBits1 & QSBARBIT_HIGHSAME) == 0) //skip error check on -0.0
                        {
                            //high is higher than open, subsequent must also
                            m3Bar.dHigh = m3Bar.dOpen;
                            if ((ucBits1 & QSBARBIT_HIGH) > 0)
                            {
                                if (lpBuf >= lpData.Length)
                                    return dwDecoded; //block data ends early
                                ucMapByte = lpData[lpBuf++];
                                lpBuf = M3DecompressBytes(0x01, ucMapByte, lpBuf, lpData, 12, m3Bar.Data, 8);
                            }
                        }
                    }
                    else
                    {
                        // Without OPENHIGHER, the chain runs from low to open, then open to close,
                        // then close to high. The same rule applies: assign the default, then
                        // patch the flagged bytes.
                        if ((ucBits1 & QSBARBIT_OPENSAME) == 0) //skip error check on -0.0
                        {
                            m3Bar.dOpen = m3Bar.dLow;
                            if ((ucBits1 & QSBARBIT_OPEN) > 0)
                            {
                                if (lpBuf >= lpData.Length)
                                    return dwDecoded; //block data ends early
                                ucMapByte = lpData[lpBuf++];
                                lpBuf = M3DecompressBytes(0x01, ucMapByte, lpBuf, lpData, 4, m3Bar.Data, 8);
                            }
                        }
                        if ((ucBits1 & QSBARBIT_CLOSESAME) == 0) //skip error check on -0.0
                        {
                            m3Bar.dClose = m3Bar.dOpen;
                            if ((ucBits1 & QSBARBIT_CLOSE) > 0)
                            {
                                if (lpBuf >= lpData.Length)
                                    return dwDecoded; //block data ends early
                                ucMapByte = lpData[lpBuf++];
                                lpBuf = M3DecompressBytes(0x01, ucMapByte, lpBuf, lpData, 28, m3Bar.Data, 8);
                            }
                        }
                        if ((ucBits1 & QSBARBIT_HIGHSAME) == 0) //skip error check on -0.0
                        {
                            m3Bar.dHigh = m3Bar.dClose;
                            if ((ucBits1 & QSBARBIT_HIGH) > 0)
                            {
                                if (lpBuf >= lpData.Length)
                                    return dwDecoded; //block data ends early
                                ucMapByte = lpData[lpBuf++];
                                lpBuf = M3DecompressBytes(0x01, ucMapByte, lpBuf, lpData, 12, m3Bar.Data, 8);
                            }
                        }
                    }

                    //all done decode that record, write it out to output buffer
                    if (lpBuf > lpData.Length)
                        return dwDecoded; //record runs past the end of the block
                    // Skipped records are still fully decoded, because later records inherit their
                    // bytes and chained prices. Skipping does not use up dwMaxCount.
                    if (dwSkipRecs > 0)
                    {
                        dwSkipRecs--;
                        wRecCount--;
                    }
                    else
                    {
                        // Since lpBar counts down, starting at index 9 stores at most ten bars, at
                        // indexes 9 to 0, even when dwMaxCount is 20.
                        if (lpBar < 0 || lpBar >= m3Bars.Length)
                            return dwDecoded; //destination buffer is full
                        m3Bars[lpBar] = m3Bar;
                        lpBar--;
                        dwDecoded++;
                        wRecCount--;
                        dwMaxCount--;
                    }
                }
                dwBlockCount--;
                lpBlock++;
            }
            return dwDecoded;
        }

        /// <summary>
        /// Each of the iLendth destination bytes is tested against ucBit, which doubles for each
        /// byte. When the bit is set, the next source byte is copied. Example: ucBit 0x01, map byte
        /// 0x05 and length 4 copy destination bytes 0 and 2, and the method returns lpBuf plus 2.
        /// Past the end of the source, the index still advances but nothing is copied, so the
        /// caller detects the overrun by finding lpBuf greater than the length.
        /// </summary>
        public static int M3DecompressBytes(byte ucBit, byte bMapByte, int lpBuf, byte[]buf, int lpDest, byte[] dest, int iLendth)
        {

            for (int i = 0; i < iLendth; i++)
            {
                if ((bMapByte & ucBit) > 0)
                {
                    if (lpBuf < buf.Length)
                        dest[lpDest+i]=buf[lpBuf];
                    lpBuf++;
                }
                ucBit <<= 1;
            }
            return lpBuf;
        }

    }
}
