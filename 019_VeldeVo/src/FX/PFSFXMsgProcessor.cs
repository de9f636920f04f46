// Only the part of the PFSX live stream that its subclass PT2.GARRIVIKMsgProcessor (and so 014's
// MiroliaOrderStream) builds on; the stream itself (IQuoteStream/IOrderStream, connect, the push
// channel, subscriptions) is the work of issue 15.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cash;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;

namespace VeldeVo.FX
{
    public class PFSFXMsgProcessor
    {
        private string name;
        private int mode;
        private DialogHolder dialogHolder;
        private ArrayList listeners = new ArrayList();
        protected IMsgDecoder FMsgDecoder;
        protected XmlMessageController FXmlMessageController = new XmlMessageController();

        public PFSFXMsgProcessor(String name, int mode)
        {
            this.name = name;
            this.mode = mode;
        }

        public int Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public DialogHolder DialogHolder
        {
            get { return dialogHolder; }
            set { dialogHolder = value; }
        }

        public virtual string VendorName
        {
            get { return name; }
        }

        public virtual void InitRules(RulesSet rs)
        {
        }

        public virtual bool IsForex(string symbol)
        {
            return false;
        }

        public virtual bool IsOption(string symbol)
        {
            return false;
        }

        public virtual bool IsFutures(string symbol)
        {
            return false;
        }

        public event MessageSndRcvDelegate OnMessageSndRcv;

        protected void CallOnMsgSndRcv(MessageType messageType)
        {
            if (OnMessageSndRcv != null)
                OnMessageSndRcv(this as IBaseStream, messageType);
        }

        public void AddListener(IMessageListener listener)
        {
            if (!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void RemoveListener(IMessageListener listener)
        {
            listeners.Remove(listener);
        }

        protected void NotifyListeners(Message message)
        {
            foreach (IMessageListener listener in listeners.ToArray())
                listener.newMessage(message);
        }

        /// <summary>
        /// The server's logon answer on the push channel: it carries the session's state.
        /// </summary>
        protected virtual void HandleLogon(PingMessage message)
        {
            NotifyListeners(message);
        }

        /// <summary>
        /// Posts one control request of the session and returns the server's answer (null on failure).
        /// </summary>
        protected string SendRequest(DialogHolder holder, String query, int timeOut)
        {
            if (holder == null || query == null)
                return null;
            try
            {
                WebRequest request = holder.PrepareRequest(query, RequestType.Control);
                request.Timeout = timeOut;
                byte[] body = Encoding.UTF8.GetBytes(query);
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string SendXmlMessage(string message)
        {
            return SendRequest(DialogHolder, message, DialogHolder != null ? DialogHolder.TimeOut : 0);
        }

        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
            SeparateThread.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                string result = SendXmlMessage(message);
                if (callBack != null)
                    callBack(this, result);
            }), null);
        }

        protected virtual void OnProcess(object message)
        {
        }

        protected virtual String GetSymbols(String[] symbols, int[] services, bool doSubscribed)
        {
            return null;
        }

        protected virtual void SendCallback(object state)
        {
        }

        protected virtual String CreateHistoryRequest(String symbol, int historyType, int period, int count, ReloadHistoryParams historyParams)
        {
            return null;
        }

        public virtual String PlaceOrder(Hashtable paramsTable)
        {
            return null;
        }

        public virtual bool BeginPlaceOrder(Hashtable paramsTable, OrderStreamCallback callBack)
        {
            return false;
        }

        public virtual String CancelOrder(Object orderId, Hashtable parameters)
        {
            return null;
        }

        public virtual bool BeginCancelOrder(Object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            return false;
        }

        public virtual String ReplaceOrder(Object orderId, Hashtable parameters)
        {
            return null;
        }

        public virtual bool BeginReplaceOrder(Object orderId, Hashtable parameters, OrderStreamCallback callBack)
        {
            return false;
        }

        public virtual String ClosePosition(Hashtable parameters)
        {
            return null;
        }

        public virtual bool BeginClosePosition(Hashtable parameters, OrderStreamCallback callBack)
        {
            return false;
        }
    }
}
