/*
 * Watchdog that calls a WaitCallback once if Semaphore is not set back to true within a time-out
 * period. A background thread started by Start checks the flag every timeOut milliseconds: a true
 * flag is cleared and the wait repeats, while a false flag fires the handler with callBackArgs and
 * disposes the object, which ends the loop.
 */
using System;
using System.Threading;

namespace CommonLib
{
    // the class implements the sequence of events one of which should happen while certain time period
    public class TimeOutEventer : System.IDisposable
    {
        WaitCallback handler;
        object callBackArgs;
        int timeOut;

        /// <summary>
        /// Starts true so the first check only clears it; callers must keep setting it to true more
        /// often than timeOut to keep the handler from firing. Example: timeOut 1000 and no further
        /// sets means the handler runs about one second after Start.
        /// </summary>
        bool semaphore = true;
        private ManualResetEvent cancelTimeOut;

        //ctor
        public TimeOutEventer(int timeOut, WaitCallback callBack, object callBackArgs)
        {
            this.timeOut = timeOut;
            handler = callBack;
            this.callBackArgs = callBackArgs;
            this.cancelTimeOut = new ManualResetEvent(false);
        }

        public void Start(string threadName)
        {
            if (!Disposed)
            {
                // Each call starts a separate thread running waitLoop.
                Thread tr = new Thread(new ThreadStart(waitLoop));
                tr.IsBackground = true;
                tr.Name = threadName;
                tr.Start();
            }
            else
                throw new Exception("Object has been disposed already! ");
        }

        // semaphore
        public bool Semaphore
        {
            get { lock (this) { return semaphore; } }
            set { lock (this) { semaphore = value; } }
        }

        // the monitoring time interval thread's function
        private void waitLoop()
        {
            do
            {
                if (!Semaphore)
                {
                    if (handler != null)
                    {
                        handler(callBackArgs);
                    }
                    // suspend the thread
                    Dispose();
                }
                else
                    Semaphore = false;
                // wait till next time 
                cancelTimeOut.WaitOne(timeOut, true);
            }
            while (!Disposed);
        }
        bool disposed = false;
        public bool Disposed
        {
            get
            {
                lock (this) { return disposed; }
            }
        }

        // cancel time-out watching
        public void Dispose()
        {
            // The loop reads Disposed only after its wait, so the thread exits once its current
            // wait ends.
            lock (this)
            {
                disposed = true;
                System.GC.SuppressFinalize(this);
            }
            cancelTimeOut.Reset();
        }

        ~TimeOutEventer()
        {
            disposed = true;
            try
            {
                cancelTimeOut.Reset();
            }
            catch (Exception)
            {
            }
        }
}

}
