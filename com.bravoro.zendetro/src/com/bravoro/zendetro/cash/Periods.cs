/*
 * Defines period lengths in minutes and chart-style codes, and converts between periods and axis
 * labels, display names, list indices and base-bar decompositions. A period of TIC means a single
 * tick, and a negative period means a count of ticks. GetBasePeriodExtended splits a period into a
 * base period times a bar count, and IsBasePeriod builds on it. formatWithConvert and
 * formatWithConvert2 choose label formats from the same minute ranges after passing the time
 * through Utils.getLocalTime. GetPeriodNames and DecodePeriodCode share one index order, and
 * getTicByName searches the output of getTicName and getTicNameShort; all members are static and
 * keep no state.
 */
using System;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cash
{
    /// <summary>
    /// Класс констант периодов
    /// </summary>
    public class Periods
    {
        /// <summary>
        /// Values are minutes, so WEEK is 10080, MONTH is a fixed 30 days (43200) and YEAR is
        /// twelve such months (518400), not a calendar year.
        /// </summary>
        public const int TIC = 0;
        public const int MIN = 1;
        public const int MIN5 = 5;
        public const int MIN15 = 15;
        public const int MIN30 = 30;
        public const int HOUR = 60;
        public const int HOUR4 = 240;
        public const int DAY = 1440;
        public const int WEEK = 7 * DAY;
        public const int MONTH = 30 * DAY;
        public const int YEAR = 12 * MONTH;

        /// <summary>
        /// Chart drawing styles; LINE to SOLID double as indices into getChartTypeNames, while
        /// TICTAC has no slot there and no case in getChartTypeName.
        /// </summary>
        public const int LINE = 0;
        public const int BAR = 1;
        public const int CANDLE = 2;
        public const int DOT = 3;
        public const int DOTLINE = 4;
        public const int FOREST = 5;
        public const int SOLID = 6;
        public const int TICTAC = 7;


        /// <summary>
        /// Primary axis label for a bar time: tick-count periods (negative) give seconds, TIC adds
        /// milliseconds, 1 to 60 minutes give HH:mm, 61 to 1440 add day and month, and exactly
        /// WEEK, MONTH or YEAR give month and year. Any other period, such as 2880 (two days),
        /// matches no branch and returns an empty string.
        /// </summary>
        public static string formatWithConvert(DateTime t, int tictype, bool last, SessionSettings sesSett, BaseDataCache dataCache)
        {
            String result = "";

            if (tictype < 0)
                result = String.Format("{0:HH:mm:ss}", com.bravoro.zendetro.util.Utils.getLocalTime(t, sesSett, dataCache));
            else if (tictype == TIC)
                result = String.Format("{0:HH:mm:ss:fff}", com.bravoro.zendetro.util.Utils.getLocalTime(t, sesSett, dataCache));
            else if (tictype > 0 && tictype <= HOUR)
                result = String.Format("{0:HH:mm}", com.bravoro.zendetro.util.Utils.getLocalTime(t, sesSett, dataCache));
            else if (tictype > HOUR && tictype <= DAY)
                result = String.Format("{0:HH:mm/dd MMM}", com.bravoro.zendetro.util.Utils.getLocalTime(t, sesSett, dataCache));
            else if (tictype == WEEK || tictype == MONTH || tictype == YEAR)
                result = String.Format("{0:MMM yyyy}", com.bravoro.zendetro.util.Utils.getLocalTime(t, sesSett, dataCache));

            return result;
        }


        /// <summary>
        /// Secondary label that complements formatWithConvert: periods up to an hour show the full
        /// date, 61 to 1440 minutes only the year, and anything longer month and year. TIC and
        /// negative tick-count periods fall through and get an empty string.
        /// </summary>
        public static string formatWithConvert2(DateTime t, int tictype, bool last, SessionSettings sesSett, BaseDataCache dataCache)
        {
            String result = "";
            if (tictype >0)
            {
                if (tictype <= HOUR)
                    result = String.Format("{0:dd MMM yyyy}", com.bravoro.zendetro.util.Utils.getLocalTime(t, sesSett, dataCache));
                else if (tictype > HOUR && tictype <= DAY)
                    result = String.Format("{0:yyyy}", com.bravoro.zendetro.util.Utils.getLocalTime(t, sesSett, dataCache));
                else
                    result = String.Format("{0:MMM yyyy}", com.bravoro.zendetro.util.Utils.getLocalTime(t, sesSett, dataCache));

            }
            return result;
        }

        /// <summary>
        /// Treats currentBarTime as a tick count and returns how many whole base periods lie
        /// between the start of the enclosing extended bar and that time. Example: base 1, extended
        /// 5, and a time 3 minutes 20 seconds past a multiple of 5 minutes gives a remainder of
        /// 3:20, which divides to 3. Extended bars are aligned to multiples of their length counted
        /// from tick zero.
        /// </summary>
        public static int GetLatestBar(long currentBarTime, int baseBarPeriod, int extBarPeriod)
        {
            long currentBarTimeTicks, baseBarPeriodTicks, extBarTicks, tickPart;
            TimeSpan bt = TimeSpan.FromMinutes(baseBarPeriod);
            baseBarPeriodTicks = bt.Ticks;
            extBarTicks = TimeSpan.FromMinutes(extBarPeriod).Ticks;            

            tickPart = currentBarTime % extBarTicks;
            long basePeriodCount = tickPart / baseBarPeriodTicks;

            return (int)basePeriodCount;                   
        }

        /// <summary>
        /// Splits a period into basePeriod times barsCount, for example 2880 into DAY and 2. The
        /// ref parameters are always assigned, and each branch returns as soon as it sets them.
        /// </summary>
        public static void GetBasePeriodExtended(int period, ref int basePeriod, ref int barsCount, bool isCustom)
        {
            if (period < 0)
            {
                basePeriod = TIC;
                barsCount = Math.Abs(period);
                return;
            }
            if (period == TIC)
            {
                basePeriod = TIC;
                barsCount = 1;
                return;
            }

            // Units are tried from largest to smallest, so the coarsest exact divisor wins: 480
            // gives HOUR4 and 2, while 120 fails HOUR4 and gives HOUR and 2.
            if (period % (YEAR) == 0)
            {
                basePeriod = YEAR;
                barsCount = period / YEAR;
                return;
            }

            if (period % (MONTH) == 0)
            {
                basePeriod = MONTH;
                barsCount = period / MONTH;
                return;
            }

            if (period % (WEEK) == 0)
            {
                basePeriod = WEEK;
                barsCount = period / WEEK;
                return;
            }

            if (period % (DAY) == 0)
            {
                if (period == DAY) // для выделения базового дневного бара
                {
                    // A custom one-day period is built from HOUR bars, 24 of them.
                    if (isCustom) // custom бар
                    {                        
                        basePeriod = HOUR;
                        barsCount = DAY / HOUR;
                        return;
                    }
                }
                basePeriod = DAY;
                barsCount = period / DAY;
                return;
            }

            if (period % (HOUR4) == 0)
            {
                basePeriod = HOUR4;
                barsCount = period / HOUR4;
                return;
            }

            if (period % (HOUR) == 0)
            {
                // Like the custom day case above, a custom one-hour period is built from 60
                // one-minute bars instead of being a single HOUR bar.
                if (period == HOUR) // для выделения базового часового бара
                {
                    if (isCustom) // custom бар
                    {
                        basePeriod = MIN;
                        barsCount = HOUR;
                        return;
                    }
                }
                basePeriod = HOUR;
                barsCount = period / HOUR;
                return;
            }

            if (period % (MIN30) == 0)
            {
                basePeriod = MIN30;
                barsCount = period / MIN30;
                return;
            }

            if (period % (MIN15) == 0)
            {
                basePeriod = MIN15;
                barsCount = period / MIN15;
                return;
            }

            if (period % MIN5 == 0)
            {
                basePeriod = MIN5;
                barsCount = period / 5;
                return;
            }

            // Reached when no larger unit divides evenly, for example 7 or 13, so the period
            // becomes that many one-minute bars.
            basePeriod = MIN;
            barsCount = period / MIN;
        }

        /// <summary>
        /// True when GetBasePeriodExtended yields a single bar. For example, 60 is a base period
        /// when isCustom is false, but not when it is true (60 MIN bars); -1 is a base period and
        /// -5 is not.
        /// </summary>
        public static bool IsBasePeriod(int period, bool isCustom)
        {
            int basePeriod = period;
            int barsCount = 1; // default
            GetBasePeriodExtended(period, ref basePeriod, ref barsCount, isCustom);
            return barsCount == 1;
        }

        /// <summary>
        /// Maps each period constant to a code from a separate numbering whose order differs from
        /// the minute order. Any value not listed, including YEAR, custom periods and negative tick
        /// counts, returns 7.
        /// </summary>
        public static int TranslateToBasePeriod(int period)
        {
            switch (period)
            {
                case TIC:
                    return 8;
                case MIN:
                    return 0;
                case MIN5:
                    return 1;
                case MIN15:
                    return 2;
                case MIN30:
                    return 9;
                case HOUR:
                    return 3;
                case HOUR4:
                    return 10;
                case DAY:
                    return 4;
                case WEEK:
                    return 5;
                case MONTH:
                    return 6;
                default: // YEAR
                    return 7;
            }
        }

        /// <summary>
        /// Builds a new array of localized names indexed by the chart-type constants, so
        /// names[CANDLE] is the candle label.
        /// </summary>
        public static String[] getChartTypeNames()
        {
            String[] names = new String[7];
            names[LINE] = Resources.getResource("chart.tool.line");
            names[BAR] = Resources.getResource("chart.tool.bar");
            names[CANDLE] = Resources.getResource("chart.tool.candle");
            names[DOT] = Resources.getResource("chart.tool.dot");
            names[DOTLINE] = Resources.getResource("chart.tool.dotline");
            names[FOREST] = Resources.getResource("chart.tool.forest");
            names[SOLID] = Resources.getResource("chart.tool.solid");
            return names;
        }

        /// <summary>
        /// Unknown chart types, including TICTAC, return an empty string.
        /// </summary>
        public static String getChartTypeName(int chartType)
        {
            switch (chartType)
            {
                case LINE:
                    return Resources.getResource("chart.tool.line");
                case BAR:
                    return Resources.getResource("chart.tool.bar");
                case CANDLE:
                    return Resources.getResource("chart.tool.candle");
                case DOT:
                    return Resources.getResource("chart.tool.dot");
                case DOTLINE:
                    return Resources.getResource("chart.tool.dotline");
                case FOREST:
                    return Resources.getResource("chart.tool.forest");
                case SOLID:
                    return Resources.getResource("chart.tool.solid");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Matches the text against each localized chart-type name; text that matches none of them
        /// falls back to CANDLE.
        /// </summary>
        public static int getChartTypeByName(String s)
        {
            if (s == Resources.getResource("chart.tool.line")) return LINE;
            if (s == Resources.getResource("chart.tool.bar")) return BAR;
            if (s == Resources.getResource("chart.tool.candle")) return CANDLE;
            if (s == Resources.getResource("chart.tool.dot")) return DOT;
            if (s == Resources.getResource("chart.tool.dotline")) return DOTLINE;
            if (s == Resources.getResource("chart.tool.forest")) return FOREST;
            if (s == Resources.getResource("chart.tool.solid")) return SOLID;
            return CANDLE;
        }

        public static String[] GetPeriodNames()
        {
            // Name order here matches DecodePeriodCode, which maps index 8 to WEEK
            // and 9 to MONTH.
            String[] names = new String[11];
            names[0] = Resources.getResource("chart.tic.1tic.name");
            names[1] = Resources.getResource("chart.tic.1min.name");
            names[2] = Resources.getResource("chart.tic.5min.name");
            names[3] = Resources.getResource("chart.tic.15min.name");
            names[4] = Resources.getResource("chart.tic.30min.name");
            names[5] = Resources.getResource("chart.tic.1hour.name");
            names[6] = Resources.getResource("chart.tic.4hour.name");
            names[7] = Resources.getResource("chart.tic.1day.name");
            names[8] = Resources.getResource("chart.tic.week.name");
            names[9] = Resources.getResource("chart.tic.month.name");
            names[10] = Resources.getResource("chart.tic.year.name");

            return names;
        }

        /// <summary>
        /// Turns a position in the GetPeriodNames list into minutes; an index outside 0 to 10 gives
        /// MIN.
        /// </summary>
        public static int DecodePeriodCode(int comboIndex)
        {
            switch (comboIndex)
            {
                case 0:
                    return TIC;
                case 1:
                    return MIN; // 1 min
                case 2:
                    return MIN5;
                case 3:
                    return MIN15;
                case 4:
                    return MIN30;
                case 5:
                    return HOUR;
                case 6:
                    return HOUR4;
                case 7:
                    return DAY;
                case 8:
                    return WEEK;
                case 9:
                    return MONTH;
                case 10:
                    return YEAR;
                default:
                    return MIN;
            }
        }

        /// <summary>
        /// Compact label for a period. Standard periods get fixed labels; all other values, and
        /// every value when isCustom is true, are computed below.
        /// </summary>
        public static string getTicNameShort(int tic, bool isCustom)
        {
            if (!isCustom)
            // не кастом - единоразово вычисляем часть строковых значений
            { 
                if (tic == TIC) return "Tick";
                if (tic == MIN) return "1M";
                if (tic == HOUR) return "1H";
                if (tic == MIN5) return "5M";
                if (tic == DAY) return "1D";
                if (tic == WEEK) return "1W";
                if (tic == MONTH) return "1M";
                if (tic == MIN15) return "15M";
                if (tic == MIN30) return "30M";
                if (tic == HOUR4) return "4H";
                if (tic == YEAR) return "1Y";
            }
            // Tick counts are shown with a T suffix, so -5 becomes "5T".
            if (tic < 0) return (-tic) + "T";
            if (tic == TIC) return "Tick";
            // Up to an hour the count stays in minutes, so 45 gives "45M". Up to a day it is split
            // into hours and remaining minutes, so 90 gives "1H 30M" and 1440 gives "24H".
            if (tic <= HOUR)
                return tic + "M";
            else if (tic <= DAY)
            {
                int m = tic % 60;
                if (m == 0)
                    return (tic / 60) + "H";
                return (tic / 60) + "H " + m + "M";
            }
            else
                return (tic / DAY) + "D";
        }

        /// <summary>
        /// Long label for a period: standard periods use localized resource names, and other or
        /// custom values fall back to the English text built below.
        /// </summary>
        public static string getTicName(int tic, bool isCustom)
        {
            if (!isCustom)
            // стандартный установленный набор
            {
                switch (tic)
                {
                    case TIC:
                        return Resources.getResource("chart.tic.1tic.name");
                    case MIN:
                        return Resources.getResource("chart.tic.1min.name");
                    case HOUR:
                        return Resources.getResource("chart.tic.1hour.name");
                    case MIN5:
                        return Resources.getResource("chart.tic.5min.name");
                    case MIN15:
                        return Resources.getResource("chart.tic.15min.name");
                    case MIN30:
                        return Resources.getResource("chart.tic.30min.name");
                    case HOUR4:
                        return Resources.getResource("chart.tic.4hour.name");
                    case DAY:
                        return Resources.getResource("chart.tic.1day.name");
                    case WEEK:
                        return Resources.getResource("chart.tic.week.name");
                    case MONTH:
                        return Resources.getResource("chart.tic.month.name");
                    case YEAR:
                        return Resources.getResource("chart.tic.year.name");
                }
            }
            // Unlike getTicNameShort, the bounds here are strict, so a custom 60 is worded in
            // hours and a custom 1440 as "1 Day".
            if (tic < 0) return (-tic) + " Ticks";
            if (tic == TIC) return Resources.getResource("chart.tic.1tic.name");
            if (tic < HOUR)
                return tic + " Minutes";
            else if (tic < DAY)
            {
                // Example: 150 gives h = 2 and m = 30, producing "2 Hours 30 Minutes"; when m is 0
                // only the hour part is returned.
                int h = tic / 60;
                int m = tic % 60;
                String s = h + (h == 1 ? " Hour " : " Hours ");
                if (m > 0)
                    s += m + (m == 1 ? " Minute" : " Minutes");
                return s;
            }
            else
            {
                int d = tic / DAY;
                return d + (d == 1 ? " Day" : " Days");
            }
        }

        /// <summary>
        /// Inverse of getTicName: the period whose name is the given text; an unknown name gives MIN.
        /// </summary>
        public static int getTicByName(string name, bool isCustom)
        {
            int[] tics = new int[] { TIC, MIN, MIN5, MIN15, MIN30, HOUR, HOUR4, DAY, WEEK, MONTH, YEAR };
            foreach (int tic in tics)
            {
                // Checks the long name and then the short name for each standard period in list
                // order, and the first match wins.
                if (getTicName(tic, isCustom) == name || getTicNameShort(tic, isCustom) == name)
                    return tic;
            }
            return MIN;
        }

        /// <summary>
        /// Only 1 to 1439 minutes count as intraday; TIC, negative tick counts and periods of a day
        /// or longer do not.
        /// </summary>
        public static bool IsIntraday(int period)
        {
            return (period > TIC && period < DAY);
        }
    }
}
