/*
 * Adapts raw DateTime tick counts to the script's integer forms through Convert. Ticks become a
 * DateTime, then either seconds since 1970 or a day number counted from 1900. The reverse methods
 * take that integer back to a DateTime and return its Ticks.
 */
using System.Reflection.Emit;
using System.Windows.Forms;
using PTLRuntime.Shared;

namespace App.StackErrors
{
    class TicksConverter
    {
        public TicksConverter()
        {
        }

        // DateTime ticks and the script's integer (seconds since 1970) and day-number forms.
        internal static int TicksToInt(long ticks)
        {
            return PTLRuntime.PTLSystem.Convert.DateTimeToUnixInt(new System.DateTime(ticks));
        }

        internal static long IntToTicks(int value)
        {
            return PTLRuntime.PTLSystem.Convert.UnixIntToDateTime(value).Ticks;
        }

        internal static int TicksToJulian(long ticks)
        {
            return PTLRuntime.PTLSystem.Convert.DateToDayNumber(new System.DateTime(ticks));
        }

        internal static long JulianToTicks(int value)
        {
            return PTLRuntime.PTLSystem.Convert.DayNumberToDate(value).Ticks;
        }
    }
}
