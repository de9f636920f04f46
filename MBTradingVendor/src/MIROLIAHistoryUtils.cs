using System;
using System.IO;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.util;

namespace DalriRia
{
    /// <summary>
    /// Reads the bars of an inflated compressed history response (MIROLIAHistoryStream), one bar
    /// a line, columns separated by '|': minute bars "seconds since 1970|open|high|low|close|volume",
    /// daily and weekly bars "yyyyMMdd|open|high|low|close|volume". Null at the end of the data.
    /// </summary>
    public class MIROLIAHistoryUtils
    {
        /// <summary>
        /// The request's file type and time period for a period in minutes, read the way
        /// MIROLIAHistoryStream.ProcessResponce reads the answer: 0 daily, 1440 weekly, else minutes.
        /// </summary>
        public static int GetFileType(int period, ref int timePeriod)
        {
            switch (period)
            {
                case 0:
                    timePeriod = (int)Periods.BarPeriod.Day;
                    return (int)Interop.HistoryType.DailyBars;
                case 1440:
                    timePeriod = (int)Periods.BarPeriod.Week;
                    return (int)Interop.HistoryType.DailyBars;
                default:
                    timePeriod = period;
                    return (int)Interop.HistoryType.MinuteBars;
            }
        }

        private static string[] ReadColumns(StreamReader sr)
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                string[] columns = line.Split('|');
                if (columns.Length >= 6)
                    return columns;
            }
            return null;
        }

        private static BaseInterval Bar(long ticks, double open, double high, double low, double close, string volume, int period)
        {
            double[] data = new double[] { ticks, open, close, high, low, 0 };
            int vol = 0;
            if (int.TryParse(volume, out vol))
                data[5] = vol;
            return new BaseInterval(data, period, 0);
        }

        private static long Day(string column)
        {
            return new DateTime(int.Parse(column.Substring(0, 4)), int.Parse(column.Substring(4, 2)), int.Parse(column.Substring(6, 2))).Ticks;
        }

        public static BaseInterval readM15Bar(StreamReader sr, int period, bool isForex)
        {
            string[] c = ReadColumns(sr);
            if (c == null)
                return null;
            return Bar(Utils.getNetTimeFromSeconds(int.Parse(c[0])), Utils.ParseDouble(c[1]), Utils.ParseDouble(c[2]),
                       Utils.ParseDouble(c[3]), Utils.ParseDouble(c[4]), c[5], period);
        }

        /// <summary>
        /// An empty open or low column repeats the previous bar's value, kept in open and low.
        /// </summary>
        public static BaseInterval readD1Bar(StreamReader sr, ref double open, ref double low)
        {
            string[] c = ReadColumns(sr);
            if (c == null)
                return null;
            if (c[1].Length > 0)
                open = Utils.ParseDouble(c[1]);
            if (c[3].Length > 0)
                low = Utils.ParseDouble(c[3]);
            return Bar(Day(c[0]), open, Utils.ParseDouble(c[2]), low, Utils.ParseDouble(c[4]), c[5], 1440);
        }

        public static BaseInterval readW1Bar(StreamReader sr, bool isForex)
        {
            string[] c = ReadColumns(sr);
            if (c == null)
                return null;
            return Bar(Day(c[0]), Utils.ParseDouble(c[1]), Utils.ParseDouble(c[2]),
                       Utils.ParseDouble(c[3]), Utils.ParseDouble(c[4]), c[5], 10080);
        }
    }
}
