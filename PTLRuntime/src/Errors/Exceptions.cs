/*
 * Provides an exception whose message is tagged with a StackErrorCode, and an abstract base
 * holding static date and time helpers. The helpers that take a time argument convert that script
 * time through PTLSystem.Convert.TimeToDateTime and read one field of the result. The
 * parameterless helpers read the local clock directly.
 */
using System;
using App.StackErrors;

namespace Errors
{
  /// <summary>
  /// Exception for the virtual processor machine.
  /// </summary>
  internal class PTLException : System.Exception
  {
    /// <summary>
    /// Kept only so Message can prefix it.
    /// </summary>
    private StackErrorCode _exceptionType;

    internal PTLException(StackErrorCode exceptType, string message)
      : base(message)
    {
      this._exceptionType = exceptType;
    }

    /// <summary>
    /// Builds "Exception type", then the code name, a space and the constructor's message.
    /// </summary>
    public override string Message
    {
      get
      {
        // No separator is put between "Exception type" and the code name.
        return ("Exception type" + this._exceptionType.ToString() + " " + base.Message);
      }
    }
  }

  internal abstract class RuntimeBase
  {
    protected RuntimeBase()
    {
    }

    // Script times are seconds since 1970-01-01 (see PTLSystem.Convert.TimeToDateTime).
    internal static int TimeDay(double time) { return PTLRuntime.PTLSystem.Convert.TimeToDateTime(time).Day; }
    /// <summary>
    /// The System.DayOfWeek cast gives 0 for Sunday up to 6 for Saturday.
    /// </summary>
    internal static int TimeDayOfWeek(double time) { return (int)PTLRuntime.PTLSystem.Convert.TimeToDateTime(time).DayOfWeek; }
    internal static int TimeHour(double time) { return PTLRuntime.PTLSystem.Convert.TimeToDateTime(time).Hour; }
    internal static int TimeMinute(double time) { return PTLRuntime.PTLSystem.Convert.TimeToDateTime(time).Minute; }
    internal static int TimeMonth(double time) { return PTLRuntime.PTLSystem.Convert.TimeToDateTime(time).Month; }
    internal static int TimeSeconds(double time) { return PTLRuntime.PTLSystem.Convert.TimeToDateTime(time).Second; }
    internal static int TimeYear(double time) { return PTLRuntime.PTLSystem.Convert.TimeToDateTime(time).Year; }
    /// <summary>
    /// Converts the local current time into script time through DateTimeToTime.
    /// </summary>
    internal static double CurTime() { return PTLRuntime.PTLSystem.Convert.DateTimeToTime(DateTime.Now); }
    /// <summary>
    /// Each helper reads DateTime.Now on its own, so calling Day and then Hour near midnight can
    /// mix two moments.
    /// </summary>
    internal static int Day() { return DateTime.Now.Day; }
    internal static int DayOfWeek() { return (int)DateTime.Now.DayOfWeek; }
    /// <summary>
    /// Milliseconds since system start; the value wraps to negative after about 24.9 days.
    /// </summary>
    internal static int GetTickCount() { return Environment.TickCount; }
    internal static int Hour() { return DateTime.Now.Hour; }
    internal static int Minute() { return DateTime.Now.Minute; }
    internal static int Month() { return DateTime.Now.Month; }
    internal static int Seconds() { return DateTime.Now.Second; }
    internal static int Year() { return DateTime.Now.Year; }
  }
}
