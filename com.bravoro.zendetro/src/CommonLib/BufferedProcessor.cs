using System;
using System.Threading;
using System.Collections;
using com.bravoro.zendetro.util;

namespace CommonLib
{
    // the class provides inter-thread messages piping processing with wait-blocked buffereing and processing thread
    public class BufferedProcessor : IBufferedProcessor, IDisposable
    {
        public const int TH_ENTERED_LOOP = 0;
        public const int TH_ENTERED_CRIT_SEC = 1;
        public const int TH_LEFT_CRIT_SEC = 2;
        public const int TH_ENTERED_PROC = 3;
        public const int TH_LEFT_PROC = 4;
        public const int TH_ENTERED_WAITER = 5;
        public const int TH_LEFT_WAITER = 6;
        public const int TH_LEFT_LOOP = 7;

        private ProcessEventDelegate processEventHandler;
        private Thread processThread;
        // global semephore
        bool enabled = true;
        bool bFinish;
        System.Collections.Queue proctab = new System.Collections.Queue();
        private ManualResetEvent manualResetEvent;

        /// <summary>
        /// the property tells whether the processor is enabled - i.e. it processes messages, sent to it or it just put them into internal queue.
        /// Such this property can be used to temporary pause the processor or simply to manage it like it can be done with services or .NET threads.
        /// To resume the processing after it has been paused, just set this property to the value true.
        /// </summary>
        public bool Enabled
        {
            get { lock (this) { return enabled; } }
            set
            {
                // assignment to Enable property is an atomic synchronization operation
                // using memory write barrier
                lock (this)
                {
                    enabled = value;
                    if (value)
                        bSet(false);
                }
            }
        }
        // push some message
        public virtual int Push(object what)
        {
            int ret;
            lock (this)
            {
                proctab.Enqueue(what);
                if (enabled)
                    bSet(false);
                ret = proctab.Count;
            }
            return ret;
        }
        // push next bunch of messages
        public virtual int Push(ArrayList list)
        {
            int ret, i;
            lock (this)
            {
                for (i = 0; i < list.Count; i++)
                {
                    proctab.Enqueue(list[i]);
                }
                if (enabled)
                    bSet(false);
                ret = proctab.Count;
            }
            return ret;
        }
        // number of messages, tha are waiting to be processed
        public int Count
        {
            get { lock (this) { return proctab.Count; } }
        }

        // event handler
        protected virtual void OnProcess(object message)
        {
            if (processEventHandler != null)
            {
                processEventHandler(message);
            }
        }

        public event ProcessEventDelegate Process
        {
            add { processEventHandler += value; }
            remove
            {
                if (processEventHandler != null)
                {
                    processEventHandler -= value;
                }
            }
        }

        // test if the control flow has been abnormally altered somewhere
        // in this case the thread should be killed and properly terminated
        // according to the determined termination strategy DIS_STATE
        private bool bTest { get { lock (this) { return bFinish; } } }
        /// <summary>
        /// true resets the wake event and false sets it. Exceptions, such as those after the event
        /// is closed, are ignored.
        /// </summary>
        private void bSet(bool tf)
        {
            try
            {
                if (tf)
                    manualResetEvent.Reset();
                else
                    manualResetEvent.Set();
            }
            catch (Exception)
            {
            }
        }

        // current state, useful for debugging multithread mechanics
        public int State { get { return state; } }
        private int state = -1;

        private void ProcessLoop()
        {
            Console.WriteLine("Thread of buffered processor {0} started. ", Thread.CurrentThread.Name);
            state = TH_ENTERED_LOOP;
            while (true)
            {
                object message = null;
                state = TH_ENTERED_CRIT_SEC;
                lock (this)
                {
                    if (bFinish)
                        break;
                    // The event is reset under the same lock that Push takes. A Push after the
                    // unlock therefore sets it again, and no wake-up is lost.
                    if (enabled && proctab.Count > 0)
                        message = proctab.Dequeue();
                    else
                        bSet(true);
                }
                state = TH_LEFT_CRIT_SEC;

                // A dequeued null is dropped like an empty queue.
                if (message != null)		// if there is something to process
                {
                    state = TH_ENTERED_PROC;
                    {
                        try
                        {
                            OnProcess(message);
                        }
                        catch (Exception e)
                        {
                            com.bravoro.zendetro.util.Utils.log("error in BufferedProcessor.ProcessLoop()" + e.Message);
                        }
                    }
                    state = TH_LEFT_PROC;
                }
                else
                {
                    state = TH_ENTERED_WAITER;
                    manualResetEvent.WaitOne();
                    state = TH_LEFT_WAITER;
                }
            }
            state = TH_LEFT_LOOP;
            Console.WriteLine("Thread of buffered processor {0} finished. ", Thread.CurrentThread.Name);
        }
        // reset the messages buffer
        public void ClearBuffer()
        {
            lock (this)
            {
                proctab.Clear();
            }
        }

        public Thread Thread
        {
            get { return processThread; }
        }

        protected BufferedProcessor() : this("<NONAME>")
        {
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
        private string name = "";
        /// <summary>
        /// The thread starts at once, so messages pushed right after construction are processed.
        /// </summary>
        public BufferedProcessor(string threadName)
        {
            manualResetEvent = new ManualResetEvent(false);
            processThread = new Thread(new ThreadStart(ProcessLoop));
            processThread.Name = threadName;
            processThread.IsBackground = true;
            bFinish = false;
            name = processThread.Name;
            processThread.Start();
        }

        /// <summary>
        /// Sets the finish flag and wakes the thread. Messages still queued are not processed.
        /// </summary>
        public virtual void Dispose()
        {
            // release the thread
            lock (this)
            {
                bFinish = true;
                bSet(false);// makes the processing thread, waiting for new messages, to wake up and to finish itself properly
            }
        }
    }

    // provide processing loop in separate thread 
    // to manage the data processing when the data are coming from other threads.
    // the data processing loop in the thread controlled by global thread.Enabled flag
    // might be temporary hanged up until the flag allows the processor to continue 
    // its operations 
}
