/*
 * Wraps the native trading library's exports as static P/Invoke entry points and turns the raw
 * buffers its callbacks hand back into the program's message objects. Parsing works on byte
 * offsets into unmanaged memory, and each record kind has a fixed stride and field layout that
 * must match what the library writes: level 2 book rows, level 1 updates guided by a presence
 * bitmask, news records and option chain entries. Level 1 parsing updates objects cached in
 * caller-owned hashtables rather than building new ones. Each parser catches exceptions from its
 * reads and returns null or a partial list instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;
using com.bravoro.zendetro;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.xmlmessage;

namespace DortaDor
{
    /// <summary>
    /// All members are static and the class keeps no state of its own, so the level 1 cache lives
    /// in the hashtables that callers pass to getL1Message.
    /// </summary>
    class Fun
    {
        #region dll functions
        [DllImport("TDADLL.dll", EntryPoint = "TDASetCallback@16")]
        public static extern int TDASetCallback(int VHandle, int type, int OPtr, Delegate C);
        [DllImport("TDADLL.dll", EntryPoint = "TDASetSourceApp@8")]
        public static extern int TDASetSourceApp(int VHandle, String App);
        /// <summary>
        /// len tells the library how much room the buffer has, so the StringBuilder's capacity must
        /// cover it before the call.
        /// </summary>
        [DllImport("TDADLL.dll", EntryPoint = "TDAGetAccountIDs@12")]
        public static extern int TDAGetAccountIDs(int VHandle, StringBuilder ids, int len);
        [DllImport("TDADLL.dll", EntryPoint = "TDAGetAccountInfo@12")]
        public static extern int TDAGetAccountInfo(int VHandle, string account, IntPtr No);
        [DllImport("TDADLL.dll", EntryPoint = "TDAOrderCommandX@24")]
        public unsafe static extern int TDAOrderCommandX(int VHandle, Int32 OrderID, Int32 SubmitType, String OrderParams, byte* RefOrg, Int32 OPtr);
        [DllImport("TDADLL.dll", EntryPoint = "TDAOrderCommand@20")]
        public static extern int TDAOrderCommand(int VHandle, Int32 OrderID, Int32 SubmitType, Int32 ReferenceID, String OrderParams);

        /// <summary>
        /// Tot is passed by reference, so the library receives a pointer to the caller's variable
        /// and can write into it.
        /// </summary>
        [DllImport("TDADLL.dll", EntryPoint = "TDARequestBalancesAndPositionsX@16")]
        public static extern int TDARequestBalancesAndPositionsX(int VHandle, String AccountNumber, ref int Tot, IntPtr No);
        [DllImport("TDADLL.dll", EntryPoint = "TDARequestBalancesAndPositions@8")]
        public static extern int RequestBalancesAndPositions(int VHandle, String AccountNumber);
        [DllImport("TDADLL.dll", EntryPoint = "TDARequestTransactions@12")]
        public static extern int TDARequestTransactions(int VHandle, string AccountNumber, string QList);
        [DllImport("TDADLL.dll", EntryPoint = "TDARequestTransactionsX@28")]
        public static extern int TDARequestTransactionsX(int VHandle, string AccountNumber, string QList, ref Int32 TStartDate, ref Int32 TEndDate, ref Int32 FStartDate, ref Int32 FEndDate);
        [DllImport("TDADLL.dll", EntryPoint = "TDARequestLastOrderStatus@8")]
        public static extern int RequestLastOrderStatus(Int32 VHandle, String AccountNumber);
        [DllImport("TDADLL.dll", EntryPoint = "TDARequestLastOrderStatusX@12")]
        public unsafe static extern int TDARequestLastOrderStatusX(Int32 VHandle, String AccountNumber, byte* No);

        [DllImport("TDADLL.dll", EntryPoint = "TDAInitSession@4")]
        public static extern int TDAInitSession(int VHandle);
        [DllImport("TDADLL.dll", EntryPoint = "TDATerminateSession@4")]
        public static extern int TerminateSession(int VHandle);
        [DllImport("TDADLL.dll", EntryPoint = "TDARegisterSubscriber@12")]
        public static extern int TDARegisterSubscriber(int VHandle, int OType, int OPtr);
        [DllImport("TDADLL.dll", EntryPoint = "TDAUnregisterSubscriber@8")]
        public static extern int UnregisterSubscriber(int VHandle, int OType, int OPtr);
        [DllImport("TDADLL.dll", EntryPoint = "TDAStart@4")]
        public static extern int Start(int VHandle);
        [DllImport("TDADLL.dll", EntryPoint = "TDAStop@4")]
        public static extern int Stop(int VHandle);
        [DllImport("TDADLL.dll", EntryPoint = "TDAIsLoggedIn@4")]
        public static extern int IsLoggedIn(int VHandle);
        /// <summary>
        /// Strings in these imports are marshaled as ANSI copies, which is the DllImport default.
        /// </summary>
        [DllImport("TDADLL.dll", EntryPoint = "TDASetLoginInfo@12")]
        public static extern int SetLoginInfo(int VHandle, String UserName, String Password);
        [DllImport("TDADLL.dll", EntryPoint = "TDASetLoginSite@8")]
        public static extern int SetLoginSite(int VHandle, String Site);
        [DllImport("TDADLL.dll", EntryPoint = "TDASetProxy@32")]
        public static extern int TDASetProxy(int VHandle, String ProxyAddress, Int32 ProxyPort, String ProxyUserName,
            Int32 ProxyUserPort, String ProxyUserPassword, String ProxyHTTPVERB, bool Authentication);
        [DllImport("TDADLL.dll", EntryPoint = "TDALogoutX@4")]
        public static extern int LogoutX(int VHandle);
        [DllImport("TDADLL.dll", EntryPoint = "TDALogout@4")]
        public static extern int Logout(int VHandle);

        [DllImport("TDADLL.dll", EntryPoint = "TDASubscribe@16")]
        public static extern int TDASubscribe(int VHandle, int type, String Sym, int OPtr);
        [DllImport("TDADLL.dll", EntryPoint = "TDAUnsubscribe@16")]
        public static extern int Unsubscribe(int VHandle, int type, String Sym, int OPtr);
        [DllImport("TDADLL.dll", EntryPoint = "TDARequestOptionChain@16")]
        public static extern int TDARequestOptionChain(int VHandle, int OPtr, String Symbol, String Reply);
        [DllImport("TDADLL.dll", EntryPoint = "TDAGetSyncResult@12")]
        public static extern int TDAGetSyncResult(int VHandle, int Command, IntPtr Message);


        [DllImport("TDADLL.dll", EntryPoint = "TDARequestBackfillX@20")]
        public static extern int TDARequestBackfillX(int VHandle, string sym, int Duration, int Period, ref int typeIndex);
        [DllImport("TDADLL.dll", EntryPoint = "TDARequestHistBackfillX@24")]
        public static extern int TDARequestHistBackfillX(int VHandle, string Sym, string fdt, string tdt, string ptype, ref int typeIndex);
        [DllImport("TDADLL.dll", EntryPoint = "TDARequestNewsHistory@12")]
        public static extern int TDARequestNewsHistory(int VHandle, int OPtr, string Sym);
        #endregion

        #region util functions
        /// <summary>
        /// Get level 2 quote messages
        /// </summary>
        /// <param name="sym">symbol</param>
        /// <param name="numBids">number of bids</param>
        /// <param name="numAsks">number of asks</param>
        /// <param name="Bids">bids pointer</param>
        /// <param name="Asks">asks pointer</param>
        /// <param name="ptr">pointer</param>
        /// <returns></returns>
        public static unsafe List<Quote2Message> getT2Messages(string sym, int numBids, int numAsks, IntPtr Bids,  IntPtr Asks, IntPtr ptr)
        {
            // Any failure while reading either side discards both lists and returns null, so
            // callers never get a half-filled book.
            try
            {
                List<Quote2Message> msg = new List<Quote2Message>();

                // Each book row is 20 bytes: a 4-character market-maker code at 0, a double price
                // at 4 (narrowed to float), an int size at 12 and an int time at 16. Row 3
                // therefore starts at byte 60.
                byte* p = (byte*)Bids.ToPointer();
                DateTime date = DateTime.Now;
                // The midnight base comes from the local clock when the buffer is read, not from
                // the feed. It is marked UTC so that GetEstTime shifts the New York time by the
                // Eastern offset alone, not first by this machine's own zone.
                DateTime today = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, DateTimeKind.Utc);
                // When numBids is zero or negative the loop is skipped, and the same holds for
                // asks. If both counts are zero, the result is an empty list, not null.
                for (int i = 0; i < numBids; i++)
                {
                    int offset = 20 * i;
                    Quote2Message t = new Quote2Message();
                    t.Symbol = sym;
                    t.Side = 1; // bid
                    t.MMID = Utils.StringFromPointer(p, offset, 4);
                    t.Price = (float)Utils.DoubleFromPointer(p, offset + 4);
                    t.Size = Utils.IntFromPointer(p, offset + 4 + 8);
                    // The time int is added as milliseconds from midnight: 34,200,000 gives
                    // 09:30:00. GetEstTime then moves that by 4 hours inside the DST window or by
                    // 5 outside it, giving 13:30 or 14:30.
                    int HHmmss = Utils.IntFromPointer(p, offset + 4 + 8 + 4);
                    t.Time = EasternTimeConverter.GetEstTime(today.AddMilliseconds(HHmmss));
                    t.Source = "";
                    msg.Add(t); 
                }
                // The ask buffer uses the same 20-byte row layout and the same midnight base as
                // the bids.
                p = (byte*)Asks.ToPointer();
                for (int i = 0; i < numAsks; i++)
                {
                    Quote2Message t = new Quote2Message();
                    int offset = 20 * i;
                    t.Symbol = sym;
                    t.Side = 2; // ask
                    t.MMID = Utils.StringFromPointer(p, offset, 4);
                    t.Price = (float)Utils.DoubleFromPointer(p, offset + 4);
                    t.Size = Utils.IntFromPointer(p, offset + 4 + 8);
                    int HHmmss = Utils.IntFromPointer(p, offset + 4 + 8 + 4);
                    t.Time = EasternTimeConverter.GetEstTime(today.AddMilliseconds(HHmmss));
                    t.Source = "";
                    msg.Add(t);
                }
                return msg;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// L1 message
        /// </summary>
        /// <param name="p"></param>
        /// <param name="quote1Messages"></param>
        /// <param name="quote4Messages"></param>
        /// <returns></returns>
        public static unsafe QuoteMessage getL1Message(IntPtr p, Hashtable quote1Messages, Hashtable quote4Messages)
        {
            // After updating it, this returns the cached message object for the symbol, or null if
            // any read or cast throws. The caller gets a live reference that later updates for the
            // same symbol will change.
            try
            {
                byte* d = (byte*)p.ToPointer();
                // Have is a presence bitmask in which each set bit marks one field in this record
                // as fresh. Only those fields are copied, so fields whose bit is clear keep the
                // value from an earlier update. For example, Have 0x05 updates only Bid and Last.
                Int64 Have = Utils.LongFromPointer(d, 32);
                Int64 Via = Utils.LongFromPointer(d, 40);
                // The symbol is a 32-character field at offset 0 and serves as the key for both
                // caches.
                String sym = Utils.StringFromPointer(d, 0, 32);
                // A symbol found in quote4Messages is treated as an option quote and never reaches quote1Messages.
                Quote4Message t4 = quote4Messages[sym] as Quote4Message;
                if (t4 != null)
                {
                    // The doubles from Bid at 48 to Open at 96 sit 8 bytes apart, one per bit from
                    // 0x01 to 0x40.
                    if ((Have & 0x01) > 0)
                    {
                        t4.Bid = (float)Utils.DoubleFromPointer(d, 48);
                    }
                    if ((Have & 0x02) > 0)
                    {
                        t4.Ask = (float)Utils.DoubleFromPointer(d, 56);
                    }
                    if ((Have & 0x04) > 0)
                    {
                        t4.Last = (float)Utils.DoubleFromPointer(d, 64);
                    }
                    if ((Have & 0x08) > 0)
                    {
                        t4.High = (float)Utils.DoubleFromPointer(d, 72);
                    }
                    if ((Have & 0x10) > 0)
                    {
                        t4.Low = (float)Utils.DoubleFromPointer(d, 80);
                    }
                    if ((Have & 0x20) > 0)
                    {
                        t4.PrevClose = (float)Utils.DoubleFromPointer(d, 88);
                    }
                    if ((Have & 0x40) > 0)
                    {
                        t4.Open = (float)Utils.DoubleFromPointer(d, 96);
                    }
                    // Volume is read as a 64-bit value and cast to int, which keeps only its low
                    // 32 bits in the default unchecked context.
                    if ((Have & 0x800) > 0)
                    {
                        t4.Volume = (int)Utils.LongFromPointer(d, 132);
                    }
                    if ((Have & 0x1000) > 0)
                    {
                        t4.BidSize = (int)Utils.IntFromPointer(d, 140);
                    }
                    if ((Have & 0x2000) > 0)
                    {
                        t4.AskSize = (int)Utils.IntFromPointer(d, 144);
                    }
                    if ((Have & 0x4000) > 0)
                    {
                        t4.LastSize = (int)Utils.IntFromPointer(d, 148);
                    }
                    // Either time bit triggers reading an int day count at 172 and an int second
                    // count at 164, both counted from the Unix epoch in UTC. Day 2 with second 90
                    // gives two days and 90 seconds past the epoch.
                    if ((Have & 0x80000) > 0 || (Have & 0x200000) > 0)
                    {
                        int time = (int)Utils.IntFromPointer(d, 164);
                        int date = (int)Utils.IntFromPointer(d, 172);
                        DateTime tt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        tt = tt.AddDays(date);
                        tt = tt.AddSeconds(time);
                        t4.UTCDateTime = tt;
                    }
                    if ((Have & 0x40000) > 0 || (Have & 0x100000) > 0)
                    {
                        Int32 exchangeTimeSecs = Utils.IntFromPointer(d, 160);
                        Int32 downloadedTimeUs = Utils.IntFromPointer(d, 168);
                    }
                    // These fields are read only on the option path: open interest at 380, and the
                    // greeks as doubles from 392 to 424, each behind its own high bit of the mask.
                    if ((Have & 0x10000000000) > 0)
                    {
                        t4.OpenInterest = (int)Utils.IntFromPointer(d, 380);
                    }
                    if ((Have & 0x80000000000) > 0)
                    {
                        t4.Delta = (float)Utils.DoubleFromPointer(d, 392);
                    }
                    if ((Have & 0x800000000000) > 0)
                    {
                        t4.Rho = (float)Utils.DoubleFromPointer(d, 424);
                    }
                    if ((Have & 0x100000000000) > 0)
                    {
                        t4.Gamma = (float)Utils.DoubleFromPointer(d, 400);
                    }
                    if ((Have & 0x200000000000) > 0)
                    {
                        t4.Theta = (float)Utils.DoubleFromPointer(d, 408);
                    }
                    if ((Have & 0x400000000000) > 0)
                    {
                        t4.Vega = (float)Utils.DoubleFromPointer(d, 416);
                    }
                    return t4;
                }

                // quote1Messages entries are created on first sight and updated in place, so each update
                // returns the same cached object for that symbol.
                Quote1Message temp = (Quote1Message)quote1Messages[sym];
                // The new entry is stored before any field is set, so if a later read throws, the
                // symbol stays cached with whatever fields were already filled.
                if (temp == null)
                {
                    temp = new Quote1Message();
                    quote1Messages[sym] = temp;
                    temp.Symbol = sym;
                }

                if ((Have & 0x01) > 0)
                {
                    temp.Bid = (float)Utils.DoubleFromPointer(d, 48);
                }
                if ((Have & 0x02) > 0)
                {
                    temp.Ask = (float)Utils.DoubleFromPointer(d, 56);
                }
                if ((Have & 0x04) > 0)
                {
                    temp.LastPice = (float)Utils.DoubleFromPointer(d, 64);
                }
                if ((Have & 0x08) > 0)
                {
                    temp.High = (float)Utils.DoubleFromPointer(d, 72);
                }
                if ((Have & 0x10) > 0)
                {
                    temp.Low = (float)Utils.DoubleFromPointer(d, 80);
                }
                if ((Have & 0x20) > 0)
                {
                    temp.PrevClose = (float)Utils.DoubleFromPointer(d, 88);
                }
                if ((Have & 0x40) > 0)
                {
                    temp.Open = (float)Utils.DoubleFromPointer(d, 96);
                }
                // Change at offset 104 is copied only on this non-option path.
                if ((Have & 0x80) > 0)
                {
                    temp.Change = (float)Utils.DoubleFromPointer(d, 104);
                }
                if ((Have & 0x800) > 0)
                {
                    temp.VolumeTotal = (int)Utils.LongFromPointer(d, 132);
                }
                if ((Have & 0x1000) > 0)
                {
                    temp.BidSize = (int)Utils.IntFromPointer(d, 140);
                }
                if ((Have & 0x2000) > 0)
                {
                    temp.AskSize = (int)Utils.IntFromPointer(d, 144);
                }
                if ((Have & 0x4000) > 0)
                {
                    temp.LastSize = (int)Utils.IntFromPointer(d, 148);
                }
                // This uses the same epoch day and second decoding as the option path, but stores
                // the result in cTime.
                if ((Have & 0x80000) > 0 || (Have & 0x200000) > 0)
                {
                    int time = (int)Utils.IntFromPointer(d, 164);
                    int date = (int)Utils.IntFromPointer(d, 172);
                    DateTime tt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    tt = tt.AddDays(date);
                    tt = tt.AddSeconds(time);
                    temp.cTime = tt;
                }
                if ((Have & 0x40000) > 0 || (Have & 0x100000) > 0)
                {
                    Int32 exchangeTimeSecs = Utils.IntFromPointer(d, 160);//Exchange_TimeSecs
                    Int32 downloadedTimeUs = Utils.IntFromPointer(d, 168);//Downloaded_TimeUS
                }
                return temp;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Get NewsMessage
        /// </summary>
        /// <param name="sym"></param>
        /// <param name="ptr"></param>
        /// <returns></returns>
        public static unsafe NewsMessage getNewsMessage(string sym, IntPtr ptr)
        {
            byte* p; NewsMessage t; Int64 dt;
            try
            {
                // The record is 828 bytes: a 24-character ID at 0, a 256-character headline at 24,
                // an int time at 280, a 32-character source at 284 and a 512-character link at
                // 316.
                p = (byte*)ptr.ToPointer();
                t = new NewsMessage();
                t.NewsId = Utils.StringFromPointer(p, 0, 24);
                t.Headline = Utils.StringFromPointer(p, 24, 256);
                try
                {
                    // The int at offset 280 is seconds since 1970, turned into ticks; if that
                    // fails, the current UTC ticks are used instead.
                    dt = Utils.IntFromPointer(p, 24 + 256);
                    t.Utcdatetime = Utils.getNetTimeFromSeconds((int)dt);
                }
                catch (Exception)
                {
                    t.Utcdatetime = DateTime.UtcNow.Ticks;
                }
                t.Source = Utils.StringFromPointer(p, 24 + 256 + 4, 32);
                t.Link = Utils.StringFromPointer(p, 24 + 256 + 4 + 32, 512);
                // Content and Link carry the same text, and Category and Priority are always empty
                // strings.
                t.Content = t.Link;
                t.Category = "";
                t.Priority = "";
                return t;
            }
            catch (Exception)
            {
                // A failure in any read other than the time returns null rather than a partial
                // message.
                return null;
            }

        }

        /// <summary>
        /// Get Option List
        /// </summary>
        /// <param name="underlier"></param>
        /// <param name="tot"></param>
        /// <param name="ptr"></param>
        /// <returns></returns>
        public static unsafe List<Quote4Message> getOptionList(string underlier, int tot, IntPtr ptr)
        {
            // The list is created before the try, so a parse failure returns the entries read so
            // far instead of null.
            List<Quote4Message> t1 = new List<Quote4Message>();

            try
            {
                // A tot of zero or less yields an empty list.
                for (int i = 0; i < tot; i++)
                {
                    Quote4Message t = new Quote4Message();
                    byte* p = (byte*)ptr.ToPointer();
                    // Entries are 228 bytes apart: 44 bytes of fields followed by 184 bytes that
                    // are skipped. Entry 2 starts at byte 456, and its strike double is at 456 +
                    // 32 = 488.
                    int offset = i * (8 + 4 + 12 + 4 + 4 + 8 + 4 + 184);
                    String sym = Utils.StringFromPointer(p, offset, 8);
                    String cp = Utils.StringFromPointer(p, offset + 8, 4);
                    String exp = Utils.StringFromPointer(p, offset + 8 + 4, 12);
                    int temp = (int)Utils.IntFromPointer(p, offset + 8 + 4 + 12);
                    String outTyp = Utils.StringFromPointer(p, offset + 8 + 4 + 12 + 4, 4);
                    double price = (double)Utils.DoubleFromPointer(p, offset + 8 + 4 + 12 + 4 + 4);
                    String sess = Utils.StringFromPointer(p, offset + 8 + 4 + 12 + 4 + 4 + 8, 4);
                    t.Symbol = sym;
                    t.Underlier = underlier;
                    // Trimming removes padding around the flag. Any value other than C or P leaves
                    // PutCall as the constructor set it.
                    cp = cp.Trim();
                    if (cp == "C")
                    {
                        t.PutCall = 0; // call
                    }
                    else if (cp == "P")
                    {
                        t.PutCall = 1; // put
                    }
                    // The expiry text must hold a four-digit year in characters 0 to 3 and a
                    // two-digit month in characters 4 and 5. Shorter or non-numeric text throws,
                    // which ends the whole loop.
                    t.ExpMonth = int.Parse(exp.Substring(4, 2));
                    t.ExpYear = int.Parse(exp.Substring(0, 4));
                    t.StrikePrice = (float)price;
                    t1.Add(t);
                }
            }
            catch (Exception)
            {
            }

            return t1;
        }
        #endregion

        #region convert functions
        /// <summary>
        /// Copies tot consecutive structures of the given type out of unmanaged memory, with size
        /// as the byte stride, which must match the native record size. With tot 3 and size 48,
        /// structures are read at offsets 0, 48 and 96. A negative tot throws from the ArrayList
        /// constructor before the try is entered. A failure midway returns the structures copied so
        /// far.
        /// </summary>
        public static ArrayList PtrToArray(IntPtr ptr, int tot, Type type, int size)
        {
            ArrayList ret = new ArrayList(tot);

            try
            {
                unsafe
                {
                    byte* p = (byte*)ptr.ToPointer();
                    for (int i = 0; i < tot; i++)
                    {
                        IntPtr pp = new IntPtr(p);
                        ret.Add(Marshal.PtrToStructure(pp, type));
                        p += size;
                    }
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }
        /// <summary>
        /// Returns null instead of throwing when the structure cannot be marshaled, so callers must
        /// check for null before unboxing.
        /// </summary>
        public static Object PtrToStructure(IntPtr ptr, Type type)
        {
            try
            {
                return Marshal.PtrToStructure(ptr, type);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

    }
}
