/*
 * Runs queued callbacks one per tick, oldest first, so successive calls are spaced at least one
 * timer interval apart. Enqueue and the tick handler lock the same list, which keeps the method
 * and argument lists in step.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace com.bravoro.zendetro.commons.connection
{
    class QueuedActionTimer : ActionTimer
    {
        private List<executeCommand> methods;
        private List<object[]> args;

        internal QueuedActionTimer(int timeDelay)
            : base(timeDelay, null)
        {
            methods = new List<executeCommand>();
            args = new List<object[]>();
        }

        internal void Enqueue(executeCommand method, params object[] args)
        {
            lock (methods)
            {
                this.methods.Add(method);
                this.args.Add(args);
            }
        }

        protected override void TimerEventProcessor(Object obj, EventArgs e)
        {
            lock (methods)
            {
                if (methods.Count > 0)
                {
                    // The callback runs under the lock, so Enqueue from another thread waits. If
                    // it throws, the removals are skipped and the same entry runs again on the
                    // next tick.
                    methods[0](args[0]);
                    methods.RemoveAt(0);
                    args.RemoveAt(0);
                }
            }
        }
    }
}
