/*
 * Runs callbacks on dedicated background threads rather than the thread pool, and returns the
 * Thread so callers can join it. Each instance sits in the shared threads list from just before
 * its thread starts until its callback ends. BeginWait runs the polling Wait on such a thread and
 * blocks the caller for at most interval * maxCount milliseconds.
 */
using System;
using System.Threading;
using System.Collections;


namespace com.bravoro.zendetro
{
    public class SeparateThread
    {
        /// <summary>
        /// Synchronized because callers add entries while worker threads remove their own.
        /// </summary>
        private static ArrayList threads = ArrayList.Synchronized(new ArrayList());

        private WaitCallback m_callBack;
        private object m_state;
        private Thread m_thread;

        private SeparateThread() { }
        private SeparateThread(WaitCallback callBack, object state)
        {
            m_state = state;
            m_callBack = callBack;
        }

        private void ThreadMethod()
        {
            try
            {
                if (m_callBack != null)
                    m_callBack(m_state);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                threads.Remove(this);
            }
        }

        private void StartThread()
        {
            m_thread = new Thread((new ThreadStart(ThreadMethod)));
            // A background thread does not keep the process alive once foreground threads end.
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public static Thread QueueUserWorkItem(WaitCallback callBack)
        {
            return QueueUserWorkItem(callBack, null);
        }
        public static Thread QueueUserWorkItem(WaitCallback callBack, object state)
        {
            SeparateThread thread = new SeparateThread(callBack, state);
            // Added before the thread starts, so the Remove in ThreadMethod's finally can never
            // run ahead of this Add.
            threads.Add(thread);
            thread.StartThread();
            return thread.m_thread;
        }

        /// <summary>
        /// Checks canExit up to maxCount times and sleeps interval ms after each false check. It
        /// returns true only if canExit answered true first: maxCount 3 with true on the second
        /// check gives true after one sleep, while a null canExit sleeps all three times and gives
        /// false.
        /// </summary>
        public static bool Wait(int interval, int maxCount, ExitWaitDelegate canExit)
        {  
            int i = 0;
            for (; i < maxCount; i++)
            {
                if (canExit != null)
                {
                    if (canExit())
                        break;
                }
                Thread.Sleep(interval);
            }            
            return (i != maxCount);
        }
        private static void ThreadMethod(Object state)
        {
          object[] args = (object[])state;
          int interval = (int)((object[])args)[0];
          int maxCount = (int)((object[])args)[1];
          ExitWaitDelegate canExit = (ExitWaitDelegate)(args)[2];
          Wait(interval, maxCount, canExit);        
          Thread.CurrentThread.Abort();

        }

        public static void BeginWait(int interval, int maxCount, ExitWaitDelegate canExit)
        {
          Thread thread = SeparateThread.QueueUserWorkItem(new WaitCallback(ThreadMethod), new object[] { interval, maxCount, canExit });
          // Waits at most interval * maxCount ms, e.g. 100 * 5 = 500 ms, and returns earlier if
          // the worker ends first.
          thread.Join(interval * maxCount);
        }



    }
}
