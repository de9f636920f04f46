/*
 * Calls a callback on a Windows Forms timer every timeDelay milliseconds, starting as soon as it
 * is constructed. Forms timers raise Tick through the message loop of the thread that owns them.
 * Pause and Resume only stop and start the timer, and Dispose unhooks the handler and releases it.
 * TimerEventProcessor is virtual so a subclass can replace what each tick does.
 */
using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.commons.connection
{
    class ActionTimer : IDisposable
    {
        protected Timer TickTimer;
        private executeCommand method;

        internal ActionTimer(int timeDelay, executeCommand method)
        {
            TickTimer = new Timer();
            TickTimer.Interval = timeDelay;
            TickTimer.Tick += new EventHandler(TimerEventProcessor);
            TickTimer.Start();
            this.method = method;
        }

        internal void Pause()
        {
            TickTimer.Stop();
        }

        internal void Resume()
        {
            TickTimer.Start();
        }

        protected virtual void TimerEventProcessor(Object obj, EventArgs e)
        {
            if (method != null)
            {
                // Locking on the delegate serialises calls with any other code that locks the same
                // delegate object.
                lock (method)
                {
                    method(new object[0]);
                }
            }
        }

        public void Dispose()
        {
            TickTimer.Stop();
            TickTimer.Tick -= new EventHandler(TimerEventProcessor);
            TickTimer.Dispose();
            // After Dispose, Pause or Resume throws NullReferenceException because the timer field
            // is null.
            TickTimer = null;
        }
    }
}
