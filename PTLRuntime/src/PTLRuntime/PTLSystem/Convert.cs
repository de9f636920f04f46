/*
 * Converts between the script's numeric encodings and .NET values: seconds since 1970 as int or
 * double, packed date and hour-minute integers, day numbers counted from 1900, dotted date and
 * colon time strings, RGB integers and a 1 to 16 palette index. Parsing checks fixed shapes with
 * the Is* predicates, builds a DateTime with missing fields taken from the clock, and ends in the
 * seconds form. Formatting goes the other way, from seconds to DateTime to text. Every member is
 * static, and the class can't be instantiated or subclassed from outside.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Windows.Forms;
using PTLRuntime.Shared;
using System.Drawing;
using System.Globalization;

namespace PTLRuntime.PTLSystem
{
	public abstract class Convert
	{
        /// <summary>
        /// Passes the three parts SharedHelper.GetIndex gives for radix 256 to Color.FromArgb in
        /// reverse order, r[2] as red and r[0] as blue; the three-argument FromArgb sets alpha to
        /// 255.
        /// </summary>
        public static int FromRGB(int rgb)
        {
            int[] No = { 256, 256, 256 };
            int[] r = SharedHelper.GetIndex(rgb, No);
            return Color.FromArgb(r[2], r[1], r[0]).ToArgb();
        }

        /// <summary>
        /// Packs red into the low byte, green above it and blue on top, dropping alpha: pure red
        /// gives 255 and pure blue gives 0xFF0000 (16711680).
        /// </summary>
        public static int ToRGB(int  color)
        {
            Color c = Color.FromArgb(color);
            return c.R + c.G * 0x100 + c.B * 0x10000;
        }
        
        /// <summary>
        /// Checks only the shape yyyy.MM.dd, ten characters with dots at 4 and 7; ranges aren't
        /// checked, so "2024.13.40" passes here and the DateTime constructor in ParseDateTimeString
        /// rejects it later. A null string throws on Length.
        /// </summary>
        protected static bool IsDate(string datetime)
        {
            if (datetime.Length != 10)
                return false;

            //年 ( /\d{4}/ ) 
            for (int i = 0; i < 4; ++i)
            {
                if (!Char.IsDigit(datetime, i))
                    return false;
            }

            if (datetime[4] != '.')
                return false;

            //月 ( /\d{2}/ ) 
            for (int i = 5; i < 7; ++i)
            {
                if (!Char.IsDigit(datetime, i))
                    return false;
            }

            if (datetime[7] != '.')
                return false;

            //日 ( /\d{2}/ ) 
            for (int i = 8; i < 10; ++i)
            {
                if (!Char.IsDigit(datetime, i))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks only the shape HH:mm with the colon at index 2; "25:61" passes here and fails
        /// only when the DateTime is built.
        /// </summary>
        protected static bool IsTime(string datetime)
        {
            if (datetime.Length != 5)
                return false;

            //時 ( /\d{2}/ )
            for (int i = 0; i < 2; ++i)
            {
                if (!Char.IsDigit(datetime, i))
                    return false;
            }

            if (datetime[2] != ':')
                return false;

            //分 ( /\d{2}/ ) 
            for (int i = 3; i < 5; ++i)
            {
                if (!Char.IsDigit(datetime, i))
                    return false;
            }

            return true;
        }

        protected static bool IsDateTime(string datetime)
        {
            //[日付文字列+半角スペース+時間文字列]文字列
            if (datetime.Length != 16)
                return false;

            // Sixteen characters are ten for the date, a space and five for the time, e.g.
            // "2024.01.05 09:30"; two parts means exactly one space.
            string[] sep = datetime.Split(' ');
            if (sep.Length != 2)
                return false;

            return IsDate(sep[0]) && IsTime(sep[1]);
        }



        /// <summary>
        /// XQSSの日時をDateTime型に変換
        /// </summary>
        /// <param name="timevalue">変換したい値</param>
        static internal DateTime UnixIntToDateTime(int timevalue)
        {
            // Seconds are added as ticks to the 1970-01-01 start; t is the tick count one second
            // after the zero date, 10,000,000.
            long st = new System.DateTime(1970, 1, 1, 0, 0, 0, 0).Ticks;
            long t = new System.DateTime(0001, 1, 1, 0, 0, 1, 0).Ticks;
            // The int is promoted to long before multiplying: 86400 gives 1970-01-02 00:00,
            // negative values give dates before 1970, and no time zone is applied.
            st = st + (timevalue * t);
            return new System.DateTime(st);
        }


        /// <summary>
        /// 秒数を日時型DateTimeに変換
        /// </summary>
        /// <param name="timevalue">日時型に変換したい秒数</param>
        public static DateTime TimeToDateTime(double timevalue)
        {
            // ToInt32 rounds halves to even (2.5 gives 2, 3.5 gives 4) and throws
            // OverflowException outside the int range.
            return UnixIntToDateTime(System.Convert.ToInt32(timevalue));
        }

        /// <summary>
        /// DateTimeをXQSSの日時型に変換
        /// </summary>
        /// <param name="timevalue">変換したい値</param>
		static internal int DateTimeToUnixInt(DateTime timevalue)
        {
            //1970年1月1日0時0分0秒
            long st = new System.DateTime(1970, 1, 1, 0, 0, 0, 0).Ticks;
            //1秒
            long t = new System.DateTime(0001, 1, 1, 0, 0, 1, 0).Ticks;
            // Integer division drops sub-second ticks, so 1970-01-01 00:00:01.9 gives 1; anything
            // at or before the start returns 0 below.
            long ticks = (timevalue.Ticks - st) / t;

            //マイナスはないはずだが念の為チェック
            if (ticks <= 0)
                return 0;

            return (int)ticks;
        }
        /// <summary>
        /// 日時型DateTimeを秒数に変換
        /// </summary>
        /// <param name="dt">秒数に変換したい日時型</param>
        public static double DateTimeToTime(System.DateTime dt)
        {
            return System.Convert.ToDouble(DateTimeToUnixInt(dt));
        }

        /// <summary>
        /// DateTimeを年・月・日を並べた数字にします
        /// </summary>
        static internal int DateToEraInt(System.DateTime value)
        {
            //日本の書式で日付文字列を作る
            string str = value.ToString(new System.Globalization.CultureInfo("ja-JP")).Substring(0, 10).Replace("/", "");
            // The ja-JP general format starts with yyyy/MM/dd, so the first ten characters without
            // slashes are yyyyMMdd. For years before 2000 both century digits go, so 1999-12-31
            // gives 991231; from 2000 only the leading 2 is removed.
            if (value.Year >= 2000)
                str = str.Remove(0, 1);// 1桁目を消す
            else
                str = str.Remove(0, 2);//20世紀は6桁

            // int.Parse drops any zeros left at the front after the removal.
            return int.Parse(str);
        }
        /// <summary>
        /// 年・月・日を並べた数字をDateTimeに
        /// </summary>
        static internal System.DateTime EraIntToDate(int value)
        {
            // Rebuilds an eight-digit yyyyMMdd string by digit count: 991231 becomes 19991231 and
            // 10305 becomes 20010305; other lengths are used as they are.
            string str = value.ToString();
            if (str.Length == 6)
                str = "19" + str;
            else if (str.Length == 7)
                str = "2" + str;
            else if (str.Length == 5)
                str = "200" + str;
            // Inserting at 6 before 4 keeps index 4 on the same digit, so "19991231" becomes
            // "1999/12/31". Fewer than six characters make Insert throw
            // ArgumentOutOfRangeException.
            str = str.Insert(6, "/").Insert(4, "/") + " 00:00:00";
            // ja-JP reads the parts as year, month, day; an impossible day such as 02/30 throws
            // FormatException.
            return System.DateTime.Parse(str, new System.Globalization.CultureInfo("ja-JP"));
        }

        /// <summary>
        /// DateTimeのTimeプロパティをXQSSの1桁目か2桁目が"時"、3、4桁目が"分"の数字に
        /// </summary>
        static internal int DateTimeToHourMinuteInt(System.DateTime value)
        {
            // The digits follow the current culture's short time pattern; with H:mm, 9:05 gives
            // 905 and 13:30 gives 1330.
            string str = value.ToShortTimeString().Replace(":", "");
            return int.Parse(str);
        }
        /// <summary>
        /// XQSSの1桁目か2桁目が"時"、3、4桁目が"分"の数字をDateTimeのTimeプロパティに
        /// </summary>
        static internal System.DateTime HourMinuteIntToDateTime(int value)
        {
            string str = value.ToString();
            // Left-pads so the hour and minute sit at fixed positions: 905 becomes "0905", 5
            // becomes "0005".
            if (str.Length < 4)
                str = new string('0', 4 - str.Length) + str;
            // "0905" becomes "09:05:00"; DateTime.Parse given only a time uses today's date.
            str = str.Insert(2, ":") + ":00";
            return System.DateTime.Parse(str);
        }

        /// <summary>
        /// 1900年1月1日からの経過日数。閏年に対応。
        /// </summary>
        /// <param name="value">日付プロパティを持つDateTime</param>
        static internal int DateToDayNumber(System.DateTime value)
        {
            // Adds 365 days per year since 1900, one leap day for each fourth year from 1904 up to
            // the year before, and the days already gone this year. For 1904-03-01 that is 60 + 0
            // + 1460 = 1520, and for 1905-01-01 it is 0 + 1 + 1825 = 1826. For 1900, (-1) / 4
            // truncates to 0. The time of day is ignored.
            return value.DayOfYear - 1 + ((value.Year - 1901) / 4) + (value.Year - 1900) * 365;
        }
        /// <summary>
        /// 1900年1月1日からの経過日数から日付プロパティに
        /// </summary>
        static internal System.DateTime DayNumberToDate(int value)
        {
            long st = new System.DateTime(1900, 1, 1, 0, 0, 0, 0).Ticks;
            // t is one day in ticks, so 1520 gives back 1904-03-01 at midnight.
            long t = new System.DateTime(0001, 1, 2, 0, 0, 0, 0).Ticks;
            st = st + (value * t);
            return new System.DateTime(st);
        }

        static internal double ParseDateTimeString(string value)
        {
            string[] y;
            System.DateTime dt;
            string[] y1, y2;
            // The three shapes have lengths 5, 10 and 16, so at most one branch matches; any other
            // text returns 0.
            if (Convert.IsTime(value))
            {
                y = value.Split(':');
                try
                {
                    // A bare time takes today's date and the current second and millisecond;
                    // DateTime.Now is read anew for each field.
                    dt = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day
                            , int.Parse(y[0]), int.Parse(y[1]), System.DateTime.Now.Second, System.DateTime.Now.Millisecond);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // An hour above 23 or a minute above 59 throws in the constructor and yields
                    // 0, the same as unparsed text.
                    return 0;
                }
            }
            else if (Convert.IsDate(value))
            {
                y = value.Split('.');
                try
                {
                    // A bare date keeps the current time of day; "2024.02.30" throws and gives 0.
                    dt = new System.DateTime( int.Parse(y[0]), int.Parse(y[1]), int.Parse(y[2])
                            , System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second, System.DateTime.Now.Millisecond);
                }
                catch (ArgumentOutOfRangeException)
                {
                    return 0;
                }
            }
            else if (Convert.IsDateTime(value))
            {
                y = value.Split(' ');
                y1 = y[0].Split('.');
                y2 = y[1].Split(':');
                try
                {
                    // The string carries only minutes, so seconds and milliseconds still come from
                    // the clock.
                    dt = new System.DateTime(int.Parse(y1[0]), int.Parse(y1[1]), int.Parse(y1[2])
                            , int.Parse(y2[0]), int.Parse(y2[1]), System.DateTime.Now.Second, System.DateTime.Now.Millisecond);
                }
                catch (ArgumentOutOfRangeException)
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }

            // Sub-second parts are dropped, and dates up to 1970-01-01 give 0, indistinguishable
            // from a failed parse.
            return DateTimeToTime(dt);
        }

        /// <summary>
        /// TimeToString(<時刻/日付/日付と時刻>[,<出力形式>[,<年月日の区切り記号>]])
        /// </summary>
        static internal string FormatTimeWithStyle(double value, double t)
        {
            string ret = "";
            System.DateTime dt = TimeToDateTime(value);
            // The style is truncated, so 3.9 selects 3; value is rounded to whole seconds by
            // TimeToDateTime.
            int form = (int)t;
            // A style outside 1 to 5 matches no case and returns an empty string.
            switch (form)
            {
                // The year isn't padded while month and day are, so 0 gives "1970.01.01", the
                // shape IsDate accepts.
                case 1://　日　付 　　　日付文字列　
                    int ii = dt.Year;
                    ret = ii.ToString();
                    if (dt.Month < 10)
                        ret += ".0" + dt.Month;
                    else
                        ret += "." + dt.Month;

                    if (dt.Day < 10)
                        ret += ".0" + dt.Day;
                    else
                        ret += "." + dt.Day;
                    break;
                // 3661 seconds gives "01:01", the shape IsTime accepts.
                case 2: //　時　刻 　　　時刻文字列 
                    if (dt.Hour < 10)
                        ret += "0" + dt.Hour;
                    else
                        ret += dt.Hour.ToString();

                    if (dt.Minute < 10)
                        ret += ":0" + dt.Minute;
                    else
                        ret += ":" + dt.Minute;
                    break;
                //日付と時刻　　　日付文字列＋半角スペース＋時刻文字列
                case 3:
                    {
                        // One space joins date and time, so 0 gives "1970.01.01 00:00", which
                        // IsDateTime accepts.
                        int i = dt.Year;
                        ret = i.ToString();
                        if (dt.Month < 10)
                            ret += ".0" + dt.Month;
                        else
                            ret += "." + dt.Month;
                        if (dt.Day < 10)
                            ret += ".0" + dt.Day;
                        else
                            ret += "." + dt.Day;
                    
                        if (dt.Hour < 10)
                            ret += " 0" + dt.Hour;
                        else
                            ret += " " + dt.Hour.ToString();

                        if (dt.Minute < 10)
                            ret += ":0" + dt.Minute;
                        else
                            ret += ":" + dt.Minute;
                        break;
                    }
                // 3661 gives "01:01:01"; none of the Is* checks accepts this shape.
                case 4: //　時　刻（秒まで）　　　時刻文字列（秒まで） 
                    if (dt.Hour < 10)
                        ret += "0" + dt.Hour;
                    else
                        ret += dt.Hour.ToString();

                    if (dt.Minute < 10)
                        ret += ":0" + dt.Minute;
                    else
                        ret += ":" + dt.Minute;

                    if (dt.Second < 10)
                        ret += ":0" + dt.Second;
                    else
                        ret += ":" + dt.Second;
                    break;
                // 90061 seconds gives "1970.01.02 01:01:01".
                case 5: //　日付と時刻（秒まで）　　　日付文字列＋半角スペース＋時刻文字列（秒まで） 
                    {
                        int i = dt.Year;
                        ret = i.ToString();
                        if (dt.Month < 10)
                            ret += ".0" + dt.Month;
                        else
                            ret += "." + dt.Month;
                        if (dt.Day < 10)
                            ret += ".0" + dt.Day;
                        else
                            ret += "." + dt.Day;

                        if (dt.Hour < 10)
                            ret += " 0" + dt.Hour;
                        else
                            ret += " " + dt.Hour.ToString();

                        if (dt.Minute < 10)
                            ret += ":0" + dt.Minute;
                        else
                            ret += ":" + dt.Minute;

                        if (dt.Second < 10)
                            ret += ":0" + dt.Second;
                        else
                            ret += ":" + dt.Second;

                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        ///　TimeToString(<時刻>[,<年月日の区切り記号>])
        /// </summary>
        static internal string FormatTime(double value)
        {
            return FormatTimeWithStyle(value, 3);
        }

        #region  Color <=> int
        /// <summary>
        /// Equality also compares whether a color is named, so Color.FromArgb(255, 0, 0) doesn't
        /// match Color.Red and gives 0.
        /// </summary>
        static internal int ColorToIndex(Color value)
        {
            if (value == Color.Black)
                return 1;
            else if (value == Color.Blue)
                return 2;
            else if (value == Color.Cyan)
                return 3;
            else if (value == Color.Green)
                return 4;
            else if (value == Color.Magenta)
                return 5;
            else if (value == Color.Red)
                return 6;
            else if (value == Color.Yellow)
                return 7;
            else if (value == Color.White)
                return 8;
            else if (value == Color.DarkBlue)
                return 9;
            else if (value == Color.DarkCyan)
                return 10;
            else if (value == Color.DarkGreen)
                return 11;
            else if (value == Color.DarkMagenta)
                return 12;
            else if (value == Color.DarkRed)
                return 13;
            else if (value == Color.Brown)
                return 14;
            else if (value == Color.DarkGray)
                return 15;
            else if (value == Color.LightGray)
                return 16;
            else
                return 0;
        }

        static internal Color IndexToColor(int value)
        {
            int x = value;
            switch (x)
            {
                case 1:
                    return Color.Black;
                case 2:
                    return Color.Blue;
                case 3:
                    return Color.Cyan;
                case 4:
                    return Color.Green;
                case 5:
                    return Color.Magenta;
                case 6:
                    return Color.Red;
                case 7:
                    return Color.Yellow;
                case 8:
                    return Color.White;
                case 9:
                    return Color.DarkBlue;
                case 10:
                    return Color.DarkCyan;
                case 11:
                    return Color.DarkGreen;
                case 12:
                    return Color.DarkMagenta;
                case 13:
                    return Color.DarkRed;
                case 14:
                    return Color.Brown;
                case 15:
                    return Color.DarkGray;
                case 16:
                    return Color.LightGray;
            }

            // 0 and any number outside 1 to 16 fall back to White, so index 0 comes back from
            // ColorToIndex as 8.
            return Color.White;
        }
        #endregion

        /// <summary>
        /// Abstract with only a private constructor, so members are reached statically.
        /// </summary>
        private Convert()
        {
        }
    }
}
