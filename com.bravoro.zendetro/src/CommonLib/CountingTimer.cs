/*
 * Runs a callback once, on a new thread, after about the given number of milliseconds. Create
 * stores the time and callback and starts remind, which sleeps in 10 ms steps while count lowers
 * the shared remaining time under the instance lock. It then reads the callback under that same
 * lock and calls it with null unless canceled is set.
 */
using System;
using System.Threading;

namespace CommonLib
{
    public class CountingTimer : IDisposable
	{
		private int timeOut;
		private bool canceled;
		private System.Threading.TimerCallback function;

        /// <summary>
        /// Example: timeOut 25 gives 15, then 5, then -5, so remind sleeps three times; a timeOut
        /// of zero or less still sleeps once.
        /// </summary>
        private bool count()
		{
			lock ( this )
			{
				return ( timeOut -= 10 ) > 0;
			}
        }

        private void remind()
        {
            do
                Thread.Sleep(10);
            while(count());

            System.Threading.TimerCallback timerCallback = null;
            lock (this)
			{
				if ( canceled )
					return;

				timerCallback = function;
			}
		
			if ( timerCallback != null)
				timerCallback(null);
		}

		private CountingTimer()
		{}

        public static CountingTimer Create(int timeOut, System.Threading.TimerCallback callBack)
        {
            CountingTimer countingTimer = new CountingTimer();
            countingTimer.timeOut = timeOut;
            countingTimer.function = callBack;

			Thread thread = new Thread(new ThreadStart(countingTimer.remind) );
			thread.Start();

			return countingTimer;
		}
		public void Dispose()
		{}
	}
}
