/*
 * Collects the rows of one historical-data request and turns them into BaseInterval objects. Set
 * receives each row. A date beginning with "finished" marks one stream as done and is not stored.
 * With a nonzero period, each row becomes its own six-slot array. With period zero, rows that
 * share a date string are merged into one array: the bid id fills slot 1 and any other id fills
 * slot 2. Finished reads a different flag for each mode, and once it is true Set ignores every
 * later row. BuildIntervals wraps the arrays in arrival order, and Finish forces completion before
 * doing the same.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.bravoro.zendetro.cash;

namespace Brokerage.Bars
{
    class IntervalBuilder
    {
        internal const int MaxPending = 10;
        internal const int MaxQueued = 500;
        internal const int BatchSize = 20;

        /// <summary>
        /// Besides being format patterns, these lengths (8 and 18 characters) are how ToTime tells
        /// a date-only string from a date-and-time string.
        /// </summary>
        internal const string DateFormat = "yyyyMMdd";
        internal const string DateTimeFormat = "yyyyMMdd  hh:mm:ss";

        /// <summary>
        /// Zero selects the merged bid/ask mode in Set and the two-flag test in Finished.
        /// </summary>
        private int period;
        /// <summary>
        /// Hours added to each parsed date before its ticks are stored in slot 0.
        /// </summary>
        private int timeOffset;
        private int serverOffset;

        /// <summary>
        /// Keyed by the raw date string so period-zero rows for the same date reach the same array;
        /// barList keeps the order in which arrays were first made.
        /// </summary>
        private Dictionary<string, double[]> barDic;
        private List<double[]> barList;

        private int customMode;
        private int customBasis;
        private int customNonbasis;

        internal int CustomMode
        {
            get { return this.customMode; }
            set { customMode = value; }
        }

        internal int CustomBasis
        {
            get { return customBasis; }
            set { customBasis = value; }
        }

        internal int CustomNonbasis
        {
            get { return customNonbasis; }
            set { customNonbasis = value; }
        }

        // Request ids of the trades, bid and ask requests, under the names the processor uses.
        internal int Context
        {
            get { return CustomMode; }
            set { CustomMode = value; }
        }

        internal int BidContext
        {
            get { return CustomNonbasis; }
            set { CustomNonbasis = value; }
        }

        internal int AskContext
        {
            get { return CustomBasis; }
            set { CustomBasis = value; }
        }

        private bool finishedTrades;
        private bool finishedBidsAsks;
        private bool finishedMidpoint;

        internal bool Finished
        {
            // With a period, only the trades stream must report finished; in period-zero mode,
            // both the bid/ask flag and the midpoint flag must be set.
            get
            {
                if (period != 0)
                    return finishedTrades;
                else
                    return (finishedBidsAsks && finishedMidpoint);
            }
        }

        internal bool IsRequestComplete
        {
            get { return Finished; }
        }

        internal bool HasRequests
        {
            get { return !Finished; }
        }

        private bool gotData;

        internal bool GotData
        {
            get { return gotData; }
        }

        internal IntervalBuilder(int period, int timeOffset, int serverOffset)
        {
            this.period = period;
            this.timeOffset = timeOffset;
            this.serverOffset = serverOffset;
            this.barDic = new Dictionary<string, double[]>();
            this.barList = new List<double[]>();

            // -1 marks each request id as unset until the caller assigns it.
            this.customMode = this.customBasis = this.customNonbasis = -1;
        }

        internal ArrayList BuildIntervals()
        {
            ArrayList results = new ArrayList();
            for (int i = 0; i < barList.Count; i++)
            {
                BaseInterval bar = new BaseInterval(barList[i], period, serverOffset);
                results.Add(bar);
            }
            return results;
        }

        internal ArrayList Finish()
        {
            finishedBidsAsks = finishedMidpoint = finishedTrades = true;
            return BuildIntervals();
        }

        internal void Set(int customId, double close, double high, double low, double open, int _time, string date)
        {
            /// return if already finished
            ///
            if (Finished)
                return;

            if (date.StartsWith("finished"))
            {
                // The ids are tested in order: trades, then bid; any other id, the ask id
                // included, sets finishedMidpoint.
                if (customId == customMode)
                    this.finishedTrades = true;
                else if (customId == customNonbasis)
                    this.finishedBidsAsks = true;
                else
                    this.finishedMidpoint = true;
                return;
            }

            gotData = true;
            DateTime localTime = ToTime(date);
            DateTime serverTime = localTime.AddHours(timeOffset);

            if (period == 0)
            {
                // Merged mode: the first row for a date creates the array and stores ticks and
                // _time; later rows for that date only fill slot 1 or 2. Through
                // ProcessHistoryData, the value arriving as high is the caller's close.
                double[] ib;
                if (barDic.ContainsKey(date))
                {
                    ib = barDic[date];
                }
                else
                {
                    ib = new double[6];
                    ib[0] = serverTime.Ticks;
                    ib[5] = _time;
                    barDic[date] = ib;
                    barList.Add(ib);
                }

                if (customId == customNonbasis)
                    ib[1] = high;
                else
                    ib[2] = high;
            }
            else
            {
                double[] ib = new double[6];
                ib[0] = serverTime.Ticks;
                ib[1] = close;
                ib[2] = high;
                ib[3] = low;
                ib[4] = open;
                ib[5] = _time;
                // The dictionary entry is overwritten, but barList still appends, so two rows with
                // the same date here produce two bars.
                barDic[date] = ib;
                barList.Add(ib);
            }
        }

        internal void ProcessHistoryData(int reqId, double open, double close, double high, double low, int volume, string date)
        {
            // Set fills slots 1-4 in the order given; BaseInterval reads them as open, close, high, low.
            Set(reqId, open, close, high, low, volume, date);
        }

        /// <summary>
        /// convert string to time
        /// </summary>
        internal static DateTime ToTime(string timeStr)
        {
            // Defaults give year 1, January 1, midnight for null input or any other length. A
            // field that fails to parse keeps its default, but an out-of-range value such as month
            // 13 makes the DateTime constructor throw.
            int year = 1, month = 1, day = 1;
            int hour = 0, minute = 0, second = 0;

            if (timeStr != null)
            {
                if (timeStr.Length == DateFormat.Length || timeStr.Length == DateTimeFormat.Length)
                {
                    try
                    {
                        year = Int32.Parse(timeStr.Substring(0, 4));
                        month = Int32.Parse(timeStr.Substring(4, 2));
                        day = Int32.Parse(timeStr.Substring(6, 2));
                    }
                    catch (Exception) { }
                }
                if (timeStr.Length == DateTimeFormat.Length)
                {
                    try
                    {
                        // Time fields sit after the two spaces at offsets 10, 13 and 16, skipping
                        // the colons.
                        hour = Int32.Parse(timeStr.Substring(10, 2));
                        minute = Int32.Parse(timeStr.Substring(13, 2));
                        second = Int32.Parse(timeStr.Substring(16, 2));
                    }
                    catch (Exception) { }
                }
            }
            return new DateTime(year, month, day, hour, minute, second);
        }

        private static string AddZeroHead(int value, int length)
        {
            // Prefixes zeros, then keeps the rightmost digits: 7 with length 2 gives "007", then
            // "07"; 12345 with length 4 gives "2345", so longer values are truncated.
            string str = new string('0', length);
            str += value.ToString();
            return str.Substring(str.Length - length);
        }

        internal static string FromDateTime(DateTime time)
        {
            return ToString(time);
        }

        internal static string ToString(DateTime time)
        {
            //yyyyMMdd  hh:mm:ss
            string format = DateTimeFormat;
            // Replace is case-sensitive, so "MM" and "mm" stay distinct, and replaced digits can't
            // match later patterns. The 18-character result parses back through ToTime.
            format = format.Replace("yyyy", AddZeroHead(time.Year, 4));
            format = format.Replace("MM", AddZeroHead(time.Month, 2));
            format = format.Replace("dd", AddZeroHead(time.Day, 2));
            format = format.Replace("hh", AddZeroHead(time.Hour, 2));
            format = format.Replace("mm", AddZeroHead(time.Minute, 2));
            format = format.Replace("ss", AddZeroHead(time.Second, 2));
            return format;
        }
    }
}
