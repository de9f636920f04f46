/*
 * Fans out incoming non-quote messages to registered listeners through a buffered processor.
 * newMessage drops QuoteMessage instances and pushes the rest, and OnProcess handles each buffered
 * message. It first hands the message straight to the data cache when IsData allows it, then posts
 * delivery to the GUI thread through MainGUIInvoker. Listeners register either for every message
 * or for one message code. All listener state, including the data cache reference, is guarded by a
 * lock on PListeners.
 */
namespace com.bravoro.zendetro.message
{
    using com.bravoro.zendetro.util;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using CommonLib;
    using Utils = com.bravoro.zendetro.util.Utils;

    public class MessageController : BufferedProcessor, IMessageListener
    {
        /// <summary>
        /// DataCash - must be invoked from parent form
        /// </summary>
        public IMessageListener DataCash
        {
            // Reads and writes take the PListeners lock, the same one that guards both listener
            // collections.
            get
            {
                IMessageListener retValue;
                lock (PListeners)
                {
                    retValue = fDataCash;
                }
                return retValue;
            }
            set
            {
                lock (PListeners)
                {
                    fDataCash = value;
                }
            }
        }
        /// <summary>
        /// Receives messages directly on the processing side, not through the GUI thread.
        /// </summary>
        private IMessageListener fDataCash;
        /// <summary>
        /// Control used for BeginInvoke; while it is null, listeners get nothing from OnProcess.
        /// </summary>
        private System.Windows.Forms.Control FMainInvoker;
        /// <summary>
        /// Listeners that receive every message, whatever its code.
        /// </summary>
        private ArrayList FListeners = new ArrayList();
        /// <summary>
        /// Maps a message code to an ArrayList of listeners for that code only; it is also the lock
        /// object for all listener state.
        /// </summary>
        private Hashtable PListeners = new Hashtable();

        /// <summary>
        /// The processor name becomes MessageController:: followed by name, for example
        /// MessageController::Main.
        /// </summary>
        public MessageController(string name, IMessageListener quoteCash, IMessageListener dataCash)
            : base("MessageController::" + name)
        {
            fDataCash = dataCash;
        }

        public virtual void addListener(IMessageListener listener)
        {
            lock (PListeners)
            {
                // Adding the same listener twice is ignored.
                if (!FListeners.Contains(listener))
                {
                    FListeners.Add(listener);
                }
            }
        }

        public virtual void removeListener(IMessageListener listener)
        {
            lock (PListeners)
            {
                    if (FListeners.Contains(listener))
                    {
                        FListeners.Remove(listener);
                    }
            }
        }

        public virtual void addListener(int messageCode, IMessageListener listener)
        {
            System.Collections.ArrayList list;

            lock (PListeners)
            {
                // Hashtable returns null for a code that was never registered, so the first
                // listener for a code creates its list.
                list = (ArrayList)PListeners[messageCode];
                if (list == null)
                {
                    PListeners.Add(messageCode, list = new ArrayList());
                    list.Add(listener);
                }
                else
                {
                    if (!list.Contains(listener))
                    {
                        list.Add(listener);
                    }
                }
            }
        }

        public virtual void removeListener(int messageCode, IMessageListener listener)
        {
            System.Collections.ArrayList list;

            lock (PListeners)
            {
                list = (ArrayList)PListeners[messageCode];
                // Removing an unregistered code or listener does nothing, and a list emptied this
                // way stays in the table.
                if (list != null)
                {
                    if (list.Contains(listener))
                    {
                        list.Remove(listener);
                    }
                }
            }
        }

        /// <summary>
        /// Virtual so that derived classes can specify a filter here
        /// </summary>
        /// <param name="msg"></param>
        /// <returns>True if message will be redirected further.</returns>
        protected virtual bool IsQuote(Message msg)
        {
            return (msg.Code == 1
                ||msg.Code == 102
                ||msg.Code == 103
                || msg.Code == 104);
        }
        /// <summary>
        /// ovveride this function in children class !!!
        /// Virtual so that derived classes can specify a filter here
        /// </summary>
        /// <param name="msg"></param>
        /// <returns>True if message will be redirected further.</returns>
        protected virtual bool IsData(Message msg)
        {
            // By default every message is passed to the data cache.
            return true;
        }

        /// <summary>
        /// This used to:
        /// 1) send messages only to MainGUI
        /// 2) catch and log sending error description
        /// </summary>
        /// <param name="message"></param>
        protected override void OnProcess(object message)
        {
            Message msg = (Message)message;

            System.Collections.ArrayList list;
            System.Collections.ArrayList MSGlist = new System.Collections.ArrayList();

            lock (PListeners)
            {
                // The copy made under the lock lets delivery run after the lock is released, so
                // listeners added or removed meanwhile do not disturb iteration. Code-specific
                // listeners come first, and a listener registered both ways appears twice and gets
                // the message twice.
                list = (ArrayList)PListeners[msg.Code];
                if (list != null)
                {
                    foreach (object listener in list)
                    {
                        MSGlist.Add(listener);
                    }
                }
                foreach (Object listener in FListeners)
                {
                    MSGlist.Add(listener);
                }

            }
            try
            {

                // The data cache gets the message on the processing side, before any GUI delivery
                // is posted.
                if (fDataCash != null && IsData(msg))
                {
                    fDataCash.newMessage(msg);
                }

                if (FMainInvoker != null)
                {
                    // Once Utils.started is set, the whole snapshot is delivered on the GUI
                    // thread. Before that, only the invoker control itself gets the message, and
                    // only if it is registered as a listener.
                    if(Utils.started)
                        FMainInvoker.BeginInvoke(new NewMessageDelegate(this.NewControlHandler), MSGlist, msg);
                    else
                        if (MSGlist.Contains(FMainInvoker))
                             FMainInvoker.BeginInvoke(new NewSingeMsgDelegate(this.NewControlHandler), FMainInvoker, msg);
                }
            }
            catch (System.Exception ex)
            {
                // Failures caught here come from the data cache or from posting to the GUI thread;
                // a listener's own errors are caught later in NewControlHandler.
                Utils.log("_NotifyListeners::OnProcess::FMainInvoker:BeginInvoke error: " + ex.Message);
                Utils.log("_Message code: " + msg.Code);
            }
        }

        /// <summary>
        /// Special handler to chatch and log sending error description.
        /// </summary>        
        private void NewControlHandler(ArrayList list, Message msg)
        {
            for (int i = 0; i < list.Count; i++)
            {
                IMessageListener listener = (IMessageListener)list[i];
                // Each listener has its own try block, so one failing listener does not stop
                // delivery to the rest.
                try
                {
                    listener.newMessage(msg);
                }
                catch (System.Exception ex)
                {
                    Utils.log("MessageController::NewControlHandler error: " + ex.Message);
                    Utils.log("_Message code: " + msg.Code);
                    if (listener != null)
                    {
                        Utils.log("_Listener:" + listener.ToString());
                    }
                    else 
                    {
                        Utils.log("_Listener: NULL");
                    }
                }
            }
        }
        // for control only
        private void NewControlHandler(IMessageListener listener, Message msg)
        {
            try
            {
                // Used only before startup, for the invoker control acting as its own listener.
                listener.newMessage(msg);
            }
            catch (System.Exception ex)
            {
                Utils.log("MessageController::NewControlHandler error: " + ex.Message);
                Utils.log("_Message code: " + msg.Code);
                Utils.log("_Listener:" + listener.ToString());
            }
        }
        /// <summary>
        /// Both Push overloads only forward to the base processor.
        /// </summary>
        public override int Push(object what)
        {
            return base.Push(what);
        }

        public override int Push(ArrayList list)
        {
            return base.Push(list);
        }

        public void newMessage(Message message)
        {
               
            // Quote messages are dropped here and never reach any listener or the data cache.
            if (message is QuoteMessage)
                return;

           Push(message);
        }

        public System.Windows.Forms.Control MainGUIInvoker
        {
            get
            {
                return FMainInvoker;
            }
            set
            {
                FMainInvoker = value;
            }
        }
        /// <summary>
        /// These signatures match the two NewControlHandler overloads, so BeginInvoke can target
        /// either the list form or the single-listener form.
        /// </summary>
        private delegate void NewMessageDelegate(ArrayList list, Message msg);
        private delegate void NewSingeMsgDelegate(IMessageListener listener, Message msg);
    }
}
