using System;

namespace DortaDor
{
    /// <summary>
    /// Shifts times by the US Eastern offset, taking daylight saving time into account
    /// </summary>
    internal class EasternTimeConverter
    {
        /// <summary>
        /// Both DST bounds are computed from the year of the time passed in, and reused by later
        /// calls until a time of another year comes in. They are dates of the New York clock, as
        /// the times compared with them are, whatever this machine's zone.
        /// </summary>
        private static DateTime? dstStart;
        private static DateTime? dstEnd;

        /// <summary>
        /// Adds 4 hours inside the DST window and 5 hours outside it, after converting the input to
        /// UTC.
        /// </summary>
        public static DateTime GetEstTime(DateTime time)
        {
            return Shift(time, 4, 5);
        }

        /// <summary>
        /// Takes the time as the New York clock reads it, whatever its kind, and adds the hours of
        /// the same DST window as GetEstTime: 4 in summer, 5 in winter.
        /// </summary>
        public static DateTime EasternToUtc(DateTime time)
        {
            return Shift(DateTime.SpecifyKind(time, DateTimeKind.Utc), 4, 5);
        }

        private static DateTime Shift(DateTime time, double summerHours, double winterHours)
        {
            if (dstStart == null || dstStart.Value.Year != time.Year)
            {
                DateTime day = new DateTime(time.Year, 3, 1);
                int sundays = 0;
                // The loop stops right after it counts the second Sunday of March, so day ends one
                // day past that Sunday.
                while (sundays < 2)
                {
                    if (day.DayOfWeek == DayOfWeek.Sunday)
                    {
                        sundays++;
                    }
                    day = day.AddDays(1);
                }
                dstStart = DateTime.SpecifyKind(day, DateTimeKind.Utc);
            }
            if (dstEnd == null || dstEnd.Value.Year != time.Year)
            {
                DateTime day = new DateTime(time.Year, 10, 31);
                int saturdays = 0;
                // The loop stops right after the first Saturday from October 31 on, so day ends on
                // the following day, the first Sunday of November.
                while (saturdays < 1)
                {
                    if (day.DayOfWeek == DayOfWeek.Saturday)
                    {
                        saturdays++;
                    }
                    day = day.AddDays(1);
                }
                dstEnd = DateTime.SpecifyKind(day, DateTimeKind.Utc);
            }
            time = time.ToUniversalTime();
            // Both bounds are exclusive, so a time that equals a bound gets the winter offset.
            if (time > dstStart.Value && time < dstEnd.Value)
            {
                time = time.AddHours(summerHours);
            }
            else
            {
                time = time.AddHours(winterHours);
            }
            return time;
        }
    }
}
