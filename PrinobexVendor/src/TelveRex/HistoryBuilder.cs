using System.Collections;

namespace TelveRex
{
    /// <summary>
    /// Collects the chart points of one history request (symbol and period) for GetHistory: PTC
    /// under the names GARLAVIOMsgProcessor uses. The request is marked when it is sent; it is
    /// complete once the feed has been silent for PTC's silence span.
    /// </summary>
    class HistoryBuilder : PTC
    {
        internal HistoryBuilder(int period) : base(period)
        {
        }

        internal void Prepare()
        {
            MakeMark();
        }

        internal bool IsComplete()
        {
            return IsResendable();
        }

        internal ArrayList GetBars()
        {
            return GetIntervals();
        }

        internal void Add(int year, int month, int day, int hour, int minute, int ticks, int timezoneKeyId, double open, double high, double low, double close)
        {
            GetInterval(year, month, day, hour, minute, ticks, timezoneKeyId, open, high, low, close);
        }

        internal void Add(int year, int month, int day, int hour, int minute, int exchange, int timezoneKeyId, int second, double price, int type)
        {
            GetInterval(year, month, day, hour, minute, exchange, timezoneKeyId, second, price, type);
        }
    }
}
