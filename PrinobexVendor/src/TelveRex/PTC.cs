using System;
using System.Collections.Generic;
using System.Collections;
using com.bravoro.zendetro.cash;

/**
 * Tick data consolidator for particular period
 */
namespace TelveRex
{
    /// <summary>
    /// Collects bars or quote ticks for one period and tracks when the last request or row
    /// happened, so callers know when a new request may be sent.
    /// </summary>
    class PTC
    {		
        /// <summary>
        /// Number of seconds to wait before a request may be resent once at least one interval has
        /// arrived.
        /// </summary>
        private const double MAX_SILENCE = 2.0;
		/// <summary>
		/// Longer wait, in seconds, used while no interval has arrived yet.
		/// </summary>
		private const double MAX_SILENCE_DAILY = 5.0;
	
		private int				period;
		private long			lastRequestTime;
		private List<BaseInterval>		intervals;

		/**
		 * Tick data consolidator constructor
		 * @param period - tick data period
		 */
		internal PTC(int period)
		{
			intervals = new List<BaseInterval>();

			this.period   = period;
        }

		/**
		 * Clear tick data 
		 */
		internal void Clear() 
		{
            intervals.Clear();
		}

		/**
		 * Mark current time 
		 */
		internal void MakeMark() 
		{
			// Stored in DateTime ticks of 100 ns each, so it compares directly with
			// DateTime.Now.Ticks in IsResendable.
			lastRequestTime = DateTime.Now.Ticks;
		}

		/** 
		 * Check is time to make next request  
		 * @return true if it's possible to send next request
		 */
		internal bool IsResendable()
		{
            double MS;
            bool result;
            lock (intervals)
            {
                // An empty list means nothing has arrived since the last request, so the longer
                // wait applies.
                MS = intervals.Count > 0 ? MAX_SILENCE : MAX_SILENCE_DAILY;
                // Seconds are turned into ticks by multiplying by 10,000,000. For example, 2.0 s
                // gives 20,000,000 ticks.
                result = DateTime.Now.Ticks - lastRequestTime >= MS * 10000000;
            }
			return result;
		}

        /**
         * Get collected tick data
         * @return snapshot of tick data
         */
        internal ArrayList GetIntervals()
		{
            // Copies the list so callers can enumerate it while rows are still being added. The
            // copy is taken while holding the lock on intervals.
            ArrayList result;
            lock (intervals)
            {
                result = new ArrayList(intervals);
            }
            return result;
		}

        /**
		 * Produce tick data
		 * @param row - array of tick data parameters
		 */
        private void GetInterval(double[] row)
        {
            BaseInterval interval = new BaseInterval(row, period, 0);
            lock (intervals)
            {
                intervals.Add(interval);
            }
            // Each row that arrives pushes the resend window forward, just as MakeMark does.
            lastRequestTime = DateTime.Now.Ticks;
        }

        /**
		 * Produce tick data based on year, month, day, hour, minute and OHLC prices
		 * @see PTC.GetInterval(double[] row)
		 */
        internal void GetInterval(int year, int month, int day, int hour, int minute, int ticks, int timezoneKeyId, double open, double high, double low, double close)
        {
            DateTime time = GetTimeFromParameters(year, month, day, hour, minute, 0, timezoneKeyId);
            // The row layout is time ticks, open, close, high, low and then the tick count. Close
            // comes before high here, so consumers must read the indices in this order.
            GetInterval(new double[6] { time.Ticks, open, close, high, low, ticks });
        }

        /**
		 * Produce tick data based on year, month, day, hour, minute, second and quote price
		 * @see PTC.GetInterval(double[] row)
		 */
        internal void GetInterval(int year, int month, int day, int hour, int minute, int exchange, int timezoneKeyId, int second, double price, int type)
        {
            DateTime time = GetTimeFromParameters(year, month, day, hour, minute, second, timezoneKeyId);
            // Only one side carries a price: type 512 fills the bid slot and type 256 fills the
            // ask slot. Any other type leaves both at 0.
            double tbid = (type == 512) ? price : 0;
            double task = (type == 256) ? price : 0;
            // Uses the same six-slot layout as the bar overload. The ask goes where open is, the
            // bid where close is, high and low stay 0, and the exchange takes the tick-count slot.
            double[] row = new double[6] { time.Ticks, task, tbid, 0, 0, exchange };
            GetInterval(row);
        }

		/**
		 * Get time based on set of specified parameters, corrected according to the timezone
		 * @param year - years number
		 * @param month - months number
		 * @param day - days number
		 * @param hour - hours number
		 * @param minute - minutes number
		 * @param second - seconds number
		 * @param timezoneKeyId - timezone offset in hours
		 * @return DateTime object
		 */
        private static DateTime GetTimeFromParameters(int year, int month, int day, int hour, int minute, int second, int timezoneKeyId)
        {
            // Invalid parts, such as month 13, make the DateTime constructor throw
            // ArgumentOutOfRangeException.
            DateTime time = new DateTime(year, month, day, hour, minute, second);
            // The value is added as a whole number of hours. For example, 10:00 with 2 becomes
            // 12:00, and a negative value moves the time back.
            return time.AddHours(timezoneKeyId);
        }
        
    }
}
