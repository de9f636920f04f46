/*
 * Connects to a quote vendor in two stages, keeps per-feed subscription tables, and turns the
 * vendor's incoming text messages into quote objects for listeners. Connect opens the permission
 * server; when that server reports "G", MPServer_MessageEvent calls ConnectQuoteServer, which
 * connects the net stream and calls Logon. Logon blocks until OnProcess, on the processing thread,
 * passes the logon reply to HandleLogon. After logon, subscriptions are resent, OnConnect is
 * raised and a heartbeat thread starts. If a minute passes with no parsed message, or the stream
 * reports a lost connection, NetStream_ConnectionLost switches to reconnecting, and Reconnect
 * retries on the thread pool every ReconnectInterval until it logs on again. The lock on
 * m_NetStream guards the connection state, and each subscription table has its own lock.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Vendor.data;
using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.commons.connection;
using com.bravoro.zendetro.message;
using CommonLib;
using CommonLib.Net;
using DynProperty = com.bravoro.zendetro.util.DynProperty;
using Logger = com.bravoro.zendetro.util.Utils;

namespace DalriRia
{
    /// <summary>
    /// Holds the connection state machine, the subscription tables and the cached quote objects,
    /// and acts as both the parser of incoming messages and the source of outgoing subscribe
    /// requests.
    /// </summary>
    public class MIROLIAMsgProcessor : BufferedProcessor, IQuoteStream
    {
        int m_Mode;
        public int Mode
        {
            set { m_Mode = value; }
            get { return m_Mode; }
        }

        /// <summary>
        /// Does nothing here; a derived class may override it.
        /// </summary>
        public virtual void InitRules(RulesSet rs)
        { }

        /// <summary>
        /// m_State holds one of these three values. CONNECTED is set only after a logon reply with
        /// code 'G'. RECONNECTING is set only by NetStream_ConnectionLost, and Reconnect acts only
        /// in that state, so Disconnect setting CLOSED ends any pending retry chain.
        /// </summary>
        private const int STATE_CONNECTED = 0;
        private const int STATE_RECONNECTING = 1;
        private const int STATE_CLOSED = 2;

        /// <summary>
        /// Guards only m_HeartBeatCounter, which the processing thread and the heartbeat thread
        /// both touch.
        /// </summary>
        private object m_LockObject = new object();

        /// <summary>
        /// Counts messages parsed since the last heartbeat check: OnProcess adds one per parsed
        /// message and CheckHeartbeat resets it to 0 once a minute.
        /// </summary>
        private int m_HeartBeatCounter;
        private MIROLIAPermissionServer m_PermissionServer;

        /// <summary>
        /// Every change of m_State outside the constructor is made while holding the lock on
        /// m_NetStream.
        /// </summary>
        private int m_State = STATE_CLOSED;

        /// <summary>
        /// Null whenever no heartbeat thread runs; StartTimer tests it so that only one thread is
        /// created, and the thread clears it as it exits.
        /// </summary>
        private System.Threading.Thread m_TimerThread;
        private MIROLIANetStream m_NetStream;


        /// <summary>
        /// The credentials of the last successful quote-server connect, kept so Reconnect can log
        /// on again without the parameter table; a failed logon resets them to these defaults.
        /// </summary>
        private string m_Login = "";
        private string m_Password = "";
        /// <summary>
        /// Milliseconds Logon waits for the reply; read from "timeOut" when present.
        /// </summary>
        private int m_Timeout = 10000;
        private string m_EncryptedPassword = "NO_HASH";

        /// <summary>
        /// m_EnableReconnect decides whether a lost connection starts the retry loop or closes;
        /// m_ReconnectInterval is the pause in milliseconds before each retry after the first.
        /// </summary>
        private bool m_EnableReconnect = true;
        private int m_ReconnectInterval = 1000;

        /// <summary>
        /// Each table is keyed by subscribed symbol, and its keys are what Resubscribe sends.
        /// Values start as null and are filled by the parsers with cached objects: a Quote1Message
        /// shared by 'N' and '1' messages, a two-element Quote2Message array (ask, bid), a
        /// Hashtable of option symbol to Quote4Message under each underlier, and a Quote3Message.
        /// </summary>
        private Hashtable m_FundamentalSubscriptions = new Hashtable();
        private Hashtable m_QuoteTwoSubscriptions = new Hashtable();
        private Hashtable m_QuoteFourSubscriptions = new Hashtable();
        private Hashtable m_QuoteThreeSubscriptions = new Hashtable();

        /// <summary>
        /// Handoff from HandleLogon on the processing thread to Logon on the connecting thread: the
        /// reply is stored first and the event is set after it.
        /// </summary>
        private MIROLIAMessage m_AckMessage;
        private ManualResetEvent m_AckEvent;




        #region timer thread

        /// <summary>
        /// "G" from the permission server first pushes its forex instruments to the listeners, then
        /// connects the quote server with a copy of the permission parameters. The copy leaves
        /// sender.ParamTable unchanged while its "address" is replaced by the quote server host
        /// with port 5020, in the "host:port" form Services.GetAddress reads. "D" tears everything
        /// down through Disconnect. Any other status is ignored.
        /// </summary>
        private void MPServer_MessageEvent(MIROLIAPermissionServer sender, string status, string extra)
        {
            switch (status)
            {
                case "G":
                    foreach (InstrumentMessage im in m_PermissionServer.ForexList)
                        OnMessage(im);

                    Hashtable newHashtable = new Hashtable();
                    foreach (DictionaryEntry de in sender.ParamTable)
                        newHashtable[de.Key] = de.Value;

                    newHashtable["address"] = sender.QuoteServerAddress + ":5020";

                    ConnectQuoteServer(newHashtable);
                    break;
                case "D":
                    Disconnect();
                    break;
            }
        }

        /// <summary>
        /// Returns true only when no message was counted since the previous check. For example, 37
        /// messages in the last minute reset the counter to 0 and return false; a following minute
        /// with none returns true.
        /// </summary>
        private bool CheckHeartbeat()
        {
            bool result;
            lock (m_LockObject)
            {
                Logger.log("CheckHeartbeat()");
                if (m_HeartBeatCounter > 0)
                {
                    Logger.log("FHeartBeatCounter>0 Set it to 0");
                    m_HeartBeatCounter = 0;
                    return false;
                }
                else Logger.log("FHeartBeatCounter==0. Need to be reconnected!");
                result = true;
            }
            return result;
        }

        private void IncrementHeartBeatCounter()
        {
            lock (m_LockObject)
                m_HeartBeatCounter++;
        }

        /// <summary>
        /// Runs on a thread-pool thread because the heartbeat thread ends itself right after
        /// queuing this call, and it goes through the same path as a lost connection.
        /// </summary>
        private void ReconnectByHeatbeat(object state)
        {
            Logger.log("ReconnectByHeatbeat() Before FNetStream_ConnectionLost ");
            NetStream_ConnectionLost();
            Logger.log("ReconnectByHeatbeat() After FNetStream_ConnectionLost");
        }

        /// <summary>
        /// Wakes every 60000 ms. The loop leaves only by an exception: the one thrown after a
        /// failed check, or the ThreadAbortException raised by StopTimer. Both land in the catch,
        /// and the finally clears m_TimerThread so that a later StartTimer can create a new thread.
        /// </summary>
        private void HeartbeatTimerLoop()
        {
            try
            {
                Logger.log("HeartbeatTimerLoop()launched ");
                while (true)
                {
                    // The first check comes a period after the logon, not before its reply is counted.
                    Thread.Sleep(60000);
                    if (CheckHeartbeat() == true)
                    {
                        Logger.log("CheckHeartbeat() offers to reconnect vendor. Call of Connection Lost");
                        System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ReconnectByHeatbeat));
                        throw new Exception("ReconnectByHeatbeat has been called inseparate thread. This thread is being aborted. ");
                    }
                }
            }
            catch (Exception e)
            {
                m_TimerThread = null; Logger.log("HeartbeatTimerLoop Aborted! {0}", e.Message);
            }
            finally
            {
                m_TimerThread = null;
            }

        }

        /// <summary>
        /// Called after each successful logon; does nothing while a heartbeat thread still exists.
        /// A background thread does not keep the process alive.
        /// </summary>
        private void StartTimer()
        {
            Logger.log("Launching StartTimer(). ");
            if (m_TimerThread == null)
            {
                m_TimerThread = new Thread(new ThreadStart(HeartbeatTimerLoop));
                m_TimerThread.IsBackground = true;
                m_TimerThread.Start();
                Logger.log("StartTimer() started. ");
            }
        }

        /// <summary>
        /// Aborts the heartbeat thread; used by Disconnect and Dispose, so no reconnect can be
        /// started by the heartbeat afterwards.
        /// </summary>
        private void StopTimer()
        {
            Logger.log("Filishing StartTimer(). ");
            if (m_TimerThread != null)
            {
                m_TimerThread.Abort();
                m_TimerThread = null;
                Logger.log("StopTimer() started. ");
            }
        }
        #endregion

        #region DalriRia members

        /// <summary>
        /// True only in the CONNECTED state; a connection that is retrying reads as not connected.
        /// </summary>
        public bool Connected
        {
            get
            {
                return m_State == STATE_CONNECTED;
            }
        }

        /// <summary>
        /// The ack is cleared and the event reset before the logon is written, so a reply left over
        /// from an earlier attempt cannot satisfy this wait. The wait ends when HandleLogon stores
        /// a 'D' or 'G' reply or when timeout milliseconds pass. Only 'G' counts as success; 'D'
        /// and a timeout, where m_AckMessage stays null, both return false. Callers hold the lock
        /// on m_NetStream during the wait, which HandleLogon does not take.
        /// </summary>
        private bool Logon(string login, string password, int timeout, string encryptedPassword)
        {
            m_AckMessage = null;
            m_AckEvent.Reset();

            MIROLIAMessage message = MiroliaFixOutMessageFactory.GetFixLogonMessageSimple(login, password, encryptedPassword);
            NetworkStream ns = null;
            lock (m_NetStream)
                ns = m_NetStream;
            ns.Write(message.ToString());

            m_AckEvent.WaitOne(timeout, true);

            message = m_AckMessage;

            return message != null && message.Code == 'G';
        }

        #endregion

        #region vendor methods

        /// <summary>
        /// Both Accounts and Routes come straight from the permission server.
        /// </summary>
        public string Accounts
        {
            get { return m_PermissionServer.Accounts; }
        }

        public string Routes
        {
            get
            {
                return m_PermissionServer.Routes;
            }
        }

        /// <summary>
        /// Return the credentials of the last successful quote-server logon, or empty strings after
        /// a failed one.
        /// </summary>
        public string GetLogin
        {
            get
            {
                return m_Login;
            }
        }


        public string GetPassword
        {
            get
            {
                return m_Password;
            }
        }

        #endregion

        /// <summary>
        /// Starts only the first stage: the quote-server connection follows later, when the
        /// permission server raises "G". Returns false without contacting anything if no address
        /// and port can be read from the table. "memId" and "hostVersion" are optional DynProperty
        /// values that default to 425 and "0"; "user" and "password" are passed through as strings.
        /// </summary>
        public bool Connect(Hashtable parameters)
        {
            m_PermissionServer.ParamTable = parameters;
            string address = "";
            int port = 0;
            bool res = Services.GetAddress(parameters, ref address, ref port);
            if (!res)
                return false;

            string login = (string)parameters["user"];
            string password = (string)parameters["password"];
            DynProperty memberID = (DynProperty)parameters["memId"];
            int nmemberID = (memberID == null) ? 425 : (int)memberID.Value;

            DynProperty hostVersion = (DynProperty)parameters["hostVersion"];
            string strHostVersion = (hostVersion != null) ? (string)hostVersion.Value : "0";

            bool created = m_PermissionServer.OpenPermissionServer(address, port, login, password, nmemberID, strHostVersion);

            return created;
        }

        /// <summary>
        /// Wires the stream's lost-connection event to NetStream_ConnectionLost and hands the
        /// stream this processor. The ack event is created unsignaled, and the permission server's
        /// status events go to MPServer_MessageEvent.
        /// </summary>
        public MIROLIAMsgProcessor(string name)
            : base("MIROLIAMsgProcessor" + "::" + name)
        {
            m_NetStream = new MIROLIANetStream(name);
            m_NetStream.ConnectionLost += new ConnectionLostDelegate(this.NetStream_ConnectionLost);
            m_NetStream.Proc = this;

            m_AckEvent = new ManualResetEvent(false);
            m_PermissionServer = new MIROLIAPermissionServer();
            m_PermissionServer.MessageEvent += MPServer_MessageEvent;

            m_cIts = new Vendor.data.MiroliaITSContainer(this);
        }

        /// <summary>
        /// Stops the heartbeat before closing the stream so that no reconnect is queued while
        /// disposal runs, then disposes the permission server and the base processor.
        /// </summary>
        public override void Dispose()
        {
            StopTimer();
            lock (m_NetStream)
            {
                if (m_NetStream != null)
                    m_NetStream.Dispose();
            }
            m_PermissionServer.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Under the stream lock, any current connection is dropped, the new endpoint is connected
        /// and Logon is called. "timeOut" and "encryptPass" are optional and keep their previous
        /// values when absent. On a failed logon the stream is closed and the stored credentials
        /// are reset, so GetParameters then reports empty ones. The state is set before the lock is
        /// left, because Resubscribe writes only in the CONNECTED state. Resubscribe, OnConnect and
        /// StartTimer run outside the lock.
        /// </summary>
        private bool ConnectQuoteServer(Hashtable parameters)
        {
            bool connected = false;

            lock (m_NetStream)
            {
                if (m_State == STATE_CONNECTED)
                    if (m_NetStream.Connected)
                        m_NetStream.Disconnect();

                string address = "";
                int port = 0;

                bool res = Services.GetAddress(parameters, ref address, ref port);
                bool cres = false;
                if (res)
                    cres = m_NetStream.Connect(address, port);
                if (cres)
                {
                    m_Login = (string)parameters["user"];
                    m_Password = (string)parameters["password"];
                    if (parameters.ContainsKey("timeOut"))
                        m_Timeout = (int)parameters["timeOut"];
                    if (parameters.ContainsKey("encryptPass"))
                        m_EncryptedPassword = (string)parameters["encryptPass"];

                    if (Logon(m_Login, m_Password, m_Timeout, m_EncryptedPassword) == true)
                        connected = true;
                    else
                    {
                        m_NetStream.Disconnect();
                        m_Login = "";
                        m_Password = "";
                        m_Timeout = 0;
                        m_EncryptedPassword = "NO_HASH";
                    }
                }
                m_State = connected ? STATE_CONNECTED : STATE_CLOSED;
            }// lock m_NetStream
            // Subscriptions made before the logon completed are sent now.
            if (connected)
                Resubscribe();
            if (connected && OnConnect != null)
                OnConnect(this);

            if (connected)
                StartTimer();
            return connected;
        }


        /// <summary>
        /// Unlike a lost connection, this empties every subscription table, so nothing is resent on
        /// the next connect and later subscriptions start from scratch. Setting CLOSED under the
        /// stream lock makes any pending Reconnect do nothing.
        /// </summary>
        public void Disconnect()
        {
            m_PermissionServer.ClosePermissionServer();
            StopTimer();

            lock (m_FundamentalSubscriptions) m_FundamentalSubscriptions.Clear();
            lock (m_QuoteTwoSubscriptions) m_QuoteTwoSubscriptions.Clear();
            lock (m_QuoteFourSubscriptions) m_QuoteFourSubscriptions.Clear();
            lock (m_QuoteThreeSubscriptions) m_QuoteThreeSubscriptions.Clear();
            lock (m_NetStream)
            {
                m_State = STATE_CLOSED;
                if (m_NetStream.Connected)
                    m_NetStream.Disconnect();
            }
        }



        /// <summary>
        /// Each failed Reconnect queues one of these, so retries form a chain: with the default
        /// interval of 1000 ms, an attempt starts about once a second plus the connect time and up
        /// to m_Timeout of logon wait. The chain ends on a successful logon, a state other than
        /// RECONNECTING, or reconnect being disabled. The interval is read anew for each retry.
        /// </summary>
        private void DoReconnect(object state)
        {
            Logger.log("DoReconnect(object state) sleeped for {0} msec", ReconnectInterval);
            Thread.Sleep(ReconnectInterval);
            Logger.log("DoReconnect(object state) awake. Launched Reconnect procedure");
            Reconnect(null);
            Logger.log("DoReconnect(object state) awake. After reconnect procedure. Finished. ");
        }

        /// <summary>
        /// The first attempt is queued by NetStream_ConnectionLost with no delay. It acts only
        /// while the state is still RECONNECTING and reconnect is enabled; otherwise it returns
        /// silently.
        /// </summary>
        private void Reconnect(object state)
        {
            bool connected = false;
            lock (m_NetStream)
            {
                Logger.log("Reconnect(object state) started... ");
                if ((m_State == STATE_RECONNECTING) && m_EnableReconnect == true)
                {
                    Logger.log("Reconnect(object state) State - RECONNECTING and reconnect endbled... ");
                    // Keeps every subscribed symbol but sets its cached value back to null. The
                    // first messages after reconnecting therefore build fresh quote objects, and
                    // OnQuoteOne publishes a symbol's first snapshot again.
                    ArrayList al = new ArrayList();

                    lock (m_FundamentalSubscriptions)
                    {
                        al.AddRange(m_FundamentalSubscriptions.Keys);
                        m_FundamentalSubscriptions.Clear();
                        foreach (object key in al)
                            m_FundamentalSubscriptions[key] = null;
                    }

                    // The one list is reused for each table and must be emptied first, or the
                    // previous table's keys would be added to this one.
                    al.Clear();
                    lock (m_QuoteTwoSubscriptions)
                    {
                        al.AddRange(m_QuoteTwoSubscriptions.Keys);
                        m_QuoteTwoSubscriptions.Clear();
                        foreach (object key in al)
                            m_QuoteTwoSubscriptions[key] = null;
                    }

                    al.Clear();
                    lock (m_QuoteFourSubscriptions)
                    {
                        al.AddRange(m_QuoteFourSubscriptions.Keys);
                        m_QuoteFourSubscriptions.Clear();
                        foreach (object key in al)
                            m_QuoteFourSubscriptions[key] = null;
                    }

                    al.Clear();
                    lock (m_QuoteThreeSubscriptions)
                    {
                        al.AddRange(m_QuoteThreeSubscriptions.Keys);
                        m_QuoteThreeSubscriptions.Clear();
                        foreach (object key in al)
                            m_QuoteThreeSubscriptions[key] = null;
                    }

                    Logger.log("Reconnect(object state) Connecting... ");
                    // Reuses the stream's own stored endpoint and the credentials kept by the last
                    // successful connect.
                    if (m_NetStream.Connect())
                    {
                        Logger.log("Reconnect(object state) Connected.  ");
                        Logger.log("Reconnect(object state) Logging in....  ");
                        connected = Logon(m_Login, m_Password, m_Timeout, m_EncryptedPassword);
                        if (connected) Logger.log("Reconnect(object state) Logged in. ");
                        else Logger.log("Reconnect(object state) Failed to login.");
                    }
                    // The state stays RECONNECTING on failure, which is what lets the queued
                    // DoReconnect go on trying.
                    if (connected == false)
                    {
                        Logger.log("Reconnect(object state) Disconnecting...");
                        if (m_NetStream.Connected)
                            m_NetStream.Disconnect();

                        Logger.log("Reconnect(object state) Launching new connect try... ");
                        ThreadPool.QueueUserWorkItem(new WaitCallback(DoReconnect));
                        Logger.log("Reconnect(object state) New connect try launched. ");
                    }
                    else
                    {
                        m_State = STATE_CONNECTED;
                        Logger.log("Reconnect(object state) Reconnected successfully. ");
                    }
                }
            }
            // Same order as after a first connect: subscriptions are resent before OnConnect, and
            // the heartbeat restarts last.
            if (connected)
            {
                Logger.log("Reconnect(object state) Before Resubscribe event. ");
                Resubscribe();
                Logger.log("Reconnect(object state) After Resubscribe event. ");
                Logger.log("Reconnect(object state) Before OnConnect event. ");
                if (OnConnect != null)
                    OnConnect(this);
                Logger.log("Reconnect(object state) After OnConnect event. ");
                StartTimer();
            }
        }

        /// <summary>
        /// Snapshots the keys of all four tables while holding only the stream lock, then writes
        /// one subscribe per symbol. A fundamentals symbol gets two messages, a fundamental request
        /// and a QuoteOne subscribe, matching service 1 in Subscribe. It does nothing unless the
        /// state is CONNECTED.
        /// </summary>
        private void Resubscribe()
        {
            lock (m_NetStream)
            {
                if (m_State == STATE_CONNECTED)
                {
                    ArrayList al = new ArrayList();
                    al.AddRange(m_FundamentalSubscriptions.Keys);
                    ArrayList al1 = new ArrayList();
                    al1.AddRange(m_QuoteTwoSubscriptions.Keys);
                    ArrayList al2 = new ArrayList();
                    al2.AddRange(m_QuoteFourSubscriptions.Keys);
                    ArrayList al3 = new ArrayList();
                    al3.AddRange(m_QuoteThreeSubscriptions.Keys);

                    foreach (string key in al)
                    {
                        m_NetStream.Write(MiroliaFixOutMessageFactory.GetFundamentalMessage(key).ToString());
                        m_NetStream.Write(MiroliaFixOutMessageFactory.GetSubscribeMessage(key, SubscriptionType.QuoteOne).ToString());
                    }
                    foreach (string key in al1)
                    {
                        m_NetStream.Write(MiroliaFixOutMessageFactory.GetSubscribeMessage(key, SubscriptionType.QuoteTwo).ToString());
                    }
                    foreach (string key in al2)
                    {
                        m_NetStream.Write(MiroliaFixOutMessageFactory.GetSubscribeMessage(key, SubscriptionType.QuoteFour).ToString());
                    }
                    foreach (string key in al3)
                    {
                        m_NetStream.Write(MiroliaFixOutMessageFactory.GetSubscribeMessage(key, SubscriptionType.QuoteThree).ToString());
                    }

                }
            }

        }

        /// <summary>
        /// Reached from the stream's event and from the heartbeat. Only a CONNECTED processor is
        /// torn down: it moves to RECONNECTING with a queued Reconnect, or to CLOSED if reconnect
        /// is disabled. losing is false only when a reconnect is already under way, so OnDisconnect
        /// is raised once per outage and not again for each retry. It is raised outside the lock.
        /// </summary>
        private void NetStream_ConnectionLost()
        {
            bool losing = false;
            lock (m_NetStream) // added to prevent 2 reconnections
            {
                losing = m_State != STATE_RECONNECTING; //check that reconnection is launched first time
                Logger.log("FNetStream_ConnectionLost() Check connecting...");
                if (m_State == STATE_CONNECTED)
                {
                    Logger.log("FNetStream_ConnectionLost() Was connected. Disconnecting... ");
                    m_NetStream.Disconnect();
                    Logger.log("FNetStream_ConnectionLost() Disconnected. ");
                    if (m_EnableReconnect == true)
                    {
                        Logger.log("FNetStream_ConnectionLost() Reconnect enabled. Launchin reconnecting logic... ");
                        m_State = STATE_RECONNECTING;
                        System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(Reconnect));
                        Logger.log("FNetStream_ConnectionLost() Reconnect loop started. ");
                    }
                    else
                    {
                        m_State = STATE_CLOSED;

                    }
                }
                else Logger.log("FNetStream_ConnectionLost() Was not connected.");
            } // end of added
            if (OnDisconnect != null)
                if (losing == true)
                    OnDisconnect(this);
        }

        /// <summary>
        /// Read by Reconnect under the same lock, so disabling it stops the retry chain at its next
        /// attempt.
        /// </summary>
        public bool EnableReconnect
        {
            get
            {
                bool result;
                lock (m_NetStream)
                    result = m_EnableReconnect;
                return result;
            }
            set
            {
                lock (m_NetStream)
                    m_EnableReconnect = value;
            }
        }

        /// <summary>
        /// Read by DoReconnect before each sleep; a change applies to the next retry.
        /// </summary>
        public int ReconnectInterval
        {
            get
            {
                int result;
                lock (m_NetStream)
                    result = m_ReconnectInterval;
                return result;
            }
            set
            {
                lock (m_NetStream)
                    m_ReconnectInterval = value;
            }
        }

        /// <summary>
        /// Address and Port fall back to "" and -1 when there is no stream; GetParameters joins
        /// them as "address:port".
        /// </summary>
        public string Address
        {
            get
            {
                string result;
                lock (m_NetStream)
                    result = (m_NetStream != null) ? m_NetStream.Address : "";
                return result;
            }
        }

        public int Port
        {
            get
            {
                int result;
                lock (m_NetStream)
                    result = (m_NetStream != null) ? m_NetStream.Port : -1;
                return result;
            }
        }

        /// <summary>
        /// Handles 'N' messages. These fill the same cached Quote1Message that OnFundamental
        /// updates, and a clone is published only when that object is first created. Later 'N'
        /// messages just update Market, Company, Flags and MarginMult, which reach listeners
        /// through the next fundamental clone. Company is not taken for symbols that start with
        /// '+'.
        /// </summary>
        private void OnQuoteOne(MIROLIAMessage msg)
        {
            string symbol = (string)msg["1003"];
            if (symbol != null && symbol.Length > 0)
            {
                Quote1Message q = null;
                bool firstTime = false;
                lock (m_FundamentalSubscriptions)
                {
                    q = (Quote1Message)m_FundamentalSubscriptions[symbol];
                    if (q == null)
                    {
                        m_FundamentalSubscriptions[symbol] = q = new Quote1Message();
                        firstTime = true;
                    }
                }

                q.Symbol = symbol;

                double d = 0;

                string tmp = (string)msg["2022"];
                q.Market = tmp != null ? tmp : "";
                if (symbol[0] != '+')
                {
                    tmp = (string)msg["2021"];
                    q.Company = tmp != null ? tmp : "";
                }
                tmp = (string)msg["2032"];
                if (tmp != null) Utils.TryParseInt(tmp, ref q.Flags);
                tmp = (string)msg["2031"];
                if (tmp != null) { Utils.TryParseDouble(tmp, ref d); q.MarginMult = (float)d; }

                if (firstTime) OnMessage((Message)q.GetClone());
            }
        }

        /// <summary>
        /// Handles '1' messages. Each field is overwritten only when its tag is present and parses,
        /// so missing tags keep the values cached from earlier messages.
        /// </summary>
        private void OnFundamental(MIROLIAMessage msg)
        {
            string symbol = (string)msg["1003"];
            if (symbol != null && symbol.Length > 0)
            {
                Quote1Message q = null;
                lock (m_FundamentalSubscriptions)
                {
                    q = (Quote1Message)m_FundamentalSubscriptions[symbol];
                    if (q == null)
                        m_FundamentalSubscriptions[symbol] = q = new Quote1Message();

                }

                q.Symbol = symbol;

                double d = 0;
                int i = 0;


                // Both TryParse helpers reuse d and i, so each field is assigned only inside its
                // own successful test.
                string tmp = (string)msg["2002"];
                if (tmp != null && Utils.TryParseDouble(tmp, ref d)) q.LastPice = (float)d;
                tmp = (string)msg["2003"];
                if (tmp != null && Utils.TryParseDouble(tmp, ref d)) q.Bid = (float)d;
                tmp = (string)msg["2004"];
                if (tmp != null && Utils.TryParseDouble(tmp, ref d)) q.Ask = (float)d;
                tmp = (string)msg["2005"];
                if (tmp != null && Utils.TryParseInt(tmp, ref i)) q.BidSize = i;
                tmp = (string)msg["2006"];
                if (tmp != null && Utils.TryParseInt(tmp, ref i)) q.AskSize = i;
                tmp = (string)msg["2009"];
                if (tmp != null && Utils.TryParseDouble(tmp, ref d)) q.High = (float)d;
                tmp = (string)msg["2010"];
                if (tmp != null && Utils.TryParseDouble(tmp, ref d)) q.Low = (float)d;
                tmp = (string)msg["2007"];
                if (tmp != null && Utils.TryParseInt(tmp, ref i)) q.LastSize = i;
                tmp = (string)msg["2012"];
                if (tmp != null && Utils.TryParseInt(tmp, ref i)) q.VolumeTotal = i;
                tmp = (string)msg["2011"];
                if (tmp != null && Utils.TryParseDouble(tmp, ref d)) q.Open = (float)d;
                tmp = (string)msg["2008"];
                if (tmp != null && Utils.TryParseDouble(tmp, ref d)) q.PrevClose = (float)d;
                // Tag 2043 is parsed as a complete time. Otherwise a date in MM/dd/yy from 2015
                // and a time from 2014 are combined and passed through the permission server's
                // CorrectTime. If either is missing or fails to parse, cTime keeps its earlier
                // value.
                tmp = (string)msg["2043"];
                if (tmp != null) Utils.ParseTime(tmp, ref q.cTime);
                else
                {
                    System.Globalization.DateTimeFormatInfo time = new DateTimeFormatInfo();
                    time.ShortDatePattern = "MM/dd/yy";
                    time.ShortTimePattern = "hh:mm:ss";
                    string strT = (string)msg["2014"];
                    string strD = (string)msg["2015"];
                    if (strD != null && strT != null)
                        try
                        {
                            DateTime dt = DateTime.Parse(strD, time);
                            DateTime ldt = DateTime.Parse(strT, time);
                            q.cTime = new DateTime(dt.Year, dt.Month, dt.Day, ldt.Hour, ldt.Minute, ldt.Second);
                            q.cTime = m_PermissionServer.CorrectTime(q.cTime);
                        }
                        catch (Exception)
                        { }
                }

                // Option details for '+' symbols are read only while ContractSize is still 0. Once
                // a contract size parses, later messages skip this block and Underlier stays "".
                // Company is rewritten into an underlier, expiry and strike description only when
                // a company name is already present.
                q.Underlier = "";
                if (symbol[0] == '+' && q.ContractSize == 0)
                {
                    tmp = (string)msg["2041"];
                    if (tmp != null && Utils.TryParseInt(tmp, ref q.ContractSize))
                    {

                        tmp = (string)msg["2035"];
                        if (tmp != null && Utils.TryParseDouble(tmp, ref d)) q.StrikePrice = (float)d;
                        tmp = (string)msg["2036"];
                        if (tmp != null && Utils.TryParseInt(tmp, ref i)) q.ExpMonth = i;
                        tmp = (string)msg["2040"];
                        if (tmp != null && Utils.TryParseInt(tmp, ref i)) q.ExpYear = i;
                        tmp = (string)msg["2038"];
                        q.PutCall = (int)(tmp[0] == 'P' ? DalriRia.Structs.enumPutCall.PUT : DalriRia.Structs.enumPutCall.CALL);
                        tmp = (string)msg["2034"];
                        q.Underlier = tmp != null ? tmp : "";
                        if (q.Company != null && q.Company.Length > 0 && q.ContractSize > 0)
                            q.Company = q.Underlier + " " + (new DateTime(q.ExpYear, q.ExpMonth, 1, 0, 0, 0)).ToLongDateString() + " " + q.StrikePrice.ToString("f2") + " " + q.PutCall.ToString().Remove(0, 2);
                    }
                }

                // Underlier is set to a non-null string just above, so every '+' symbol returns
                // here after updating its cache, without a message being published.
                if (symbol[0] == '+') //option
                    if (q.Underlier != null)//option
                        return;


                // Forex sizes above 10000 are divided by 10000 with integer division: 250000
                // becomes 25 and 10001 becomes 1, while 8000 stays 8000.
                if (IsForex(q.Symbol))
                {
                    if (q.BidSize > 10000) q.BidSize /= 10000;
                    if (q.AskSize > 10000) q.AskSize /= 10000;
                    if (q.LastSize > 10000) q.LastSize /= 10000;
                }
                OnMessage((Message)q.GetClone());
            }
        }

        /// <summary>
        /// Handles '2' messages. Each symbol caches an ask object at index 0 and a bid object at
        /// index 1, and tag 2017 picks the side: "20010" is ask, "20011" is bid, and any other
        /// value drops the message after only the symbols have been set. Only the chosen side is
        /// cloned and published.
        /// </summary>
        private void OnQuoteTwo(MIROLIAMessage msg)
        {
            string symbol = (string)msg["1003"];
            if (symbol != null && symbol.Length > 0)
            {
                Quote2Message[] q = null;
                lock (m_QuoteTwoSubscriptions)
                {
                    q = (Quote2Message[])m_QuoteTwoSubscriptions[symbol];
                    if (q == null)
                    {
                        m_QuoteTwoSubscriptions[symbol] = q = new Quote2Message[] { new Quote2Message(), new Quote2Message() };
                        q[0].Side = enumAskBid.ASK;
                        q[1].Side = enumAskBid.BID;
                    }
                }

                ((QuoteMessage)q[0]).Symbol = symbol;
                ((QuoteMessage)q[1]).Symbol = symbol;
                String tmp = (string)msg["2017"];
                Quote2Message qq = null;
                if (tmp == "20010")
                    qq = q[0];
                else if (tmp == "20011")
                    qq = q[1];
                else return;
                // Market-maker ids are rewritten by prefix: "ISLD:ABC" becomes "INET:ABC" and
                // "TDMXABC" becomes "TDMX:ABC"; a missing or empty id becomes "".
                tmp = (string)msg["2016"];
                if (tmp != null && tmp.Length > 0)
                {
                    if (tmp.StartsWith("ISLD:")) tmp = "INET:" + tmp.Remove(0, 5);
                    if (tmp.StartsWith("TDMX")) tmp = "TDMX:" + tmp.Remove(0, 4);
                    if (tmp.StartsWith("TDFX")) tmp = "TDFX:" + tmp.Remove(0, 4);
                    qq.MMID = tmp;
                }
                else
                    qq.MMID = "";
                tmp = (string)msg["2033"];
                if (tmp != null && tmp.Length > 0)
                    qq.Source = tmp;
                else
                    qq.Source = "";

                double d = 0;
                int i = 0;
                tmp = (string)msg["2018"];

                if (tmp != null && Utils.TryParseDouble(tmp, ref d)) qq.Price = (float)d;
                tmp = (string)msg["2019"];
                if (tmp != null && Utils.TryParseInt(tmp, ref i)) qq.Size = i;
                // Tag 2044 is parsed as a full time over the current local time. Otherwise tag
                // 2020 only updates the time of day on today's local date.
                tmp = (string)msg["2044"];
                if (tmp != null)
                {
                    qq.Time = DateTime.Now;
                    Utils.ParseTime(tmp, ref qq.Time);
                }
                else
                {
                    tmp = (string)msg["2020"];
                    qq.Time = DateTime.Now;
                    if (tmp != null) Utils.UpdateTime(tmp, ref qq.Time);
                }
                tmp = (string)msg["2024"];
                // Closed is true for any value other than "O", including a missing tag.
                qq.Closed = tmp != "O";

                if (IsForex(qq.Symbol) && qq.Size > 10000) qq.Size /= 10000;
                OnMessage((Message)qq.GetClone());
            }
        }

        /// <summary>
        /// Swaps Symbol and Underlier in place and returns the same object it was given.
        /// </summary>
        private Quote4Message ReverseQuote4MessageSymbols(Quote4Message m)
        {
            string tmp = m.Symbol;
            m.Symbol = m.Underlier;
            m.Underlier = tmp;
            return m;
        }

        /// <summary>
        /// Handles '4' messages. They are keyed first by the underlier in tag 2034, and a message
        /// whose underlier is not subscribed under service 8 is dropped. Under it, each option
        /// symbol from tag 1003 gets its own cached Quote4Message, created on first sight. Contract
        /// terms are parsed while the table lock is held, and prices and sizes after it is
        /// released. A missing option symbol publishes nothing.
        /// </summary>
        private void OnQuoteFour(MIROLIAMessage msg)
        {
            string symbol = (string)msg["2034"];
            if (symbol != null && symbol.Length > 0)
            {
                Hashtable h = null;
                Quote4Message q4 = null;
                // The lock statement covers the whole if/else, so the early return for an
                // unsubscribed underlier also happens under the lock.
                lock (m_QuoteFourSubscriptions)
                    if (m_QuoteFourSubscriptions.ContainsKey(symbol))
                    {
                        h = (Hashtable)m_QuoteFourSubscriptions[symbol];
                        if (h == null) m_QuoteFourSubscriptions[symbol] = h = new Hashtable();

                        string tmp = (string)msg["1003"];
                        if (tmp != null && tmp.Length > 0)
                        {
                            Quote4Message q = (Quote4Message)h[tmp];
                            if (q == null)
                                h[tmp] = q = new Quote4Message();
                            q.Symbol = tmp;
                            q.Underlier = symbol;

                            #region parsing option parametrs
                            double d = 0;
                            int i = 0;
                            tmp = (string)msg["2035"];
                            if (tmp != null && tmp.Length > 0 && Utils.TryParseDouble(tmp, ref d))
                                q.StrikePrice = (float)d;
                            tmp = (string)msg["2036"];
                            if (tmp != null && tmp.Length > 0 && Utils.TryParseInt(tmp, ref i))
                                q.ExpMonth = i;
                            tmp = (string)msg["2040"];
                            if (tmp != null && tmp.Length > 0 && Utils.TryParseInt(tmp, ref i))
                                q.ExpYear = i;
                            tmp = (string)msg["2037"];
                            if (tmp != null && tmp.Length > 0 && Utils.TryParseInt(tmp, ref i))
                                q.OpenInterest = i;

                            tmp = (string)msg["2038"];
                            q.PutCall = (int)(tmp == "P" ? DalriRia.Structs.enumPutCall.PUT : DalriRia.Structs.enumPutCall.CALL);
                            #endregion

                            q4 = q;
                        }
                    }
                    else return;
                if (q4 != null)
                {
                    #region parsing option params
                    double d = 0;
                    int i = 0;
                    string tmp = (string)msg["2002"];
                    if (tmp != null && tmp.Length > 0 && Utils.TryParseDouble(tmp, ref d))
                        q4.Last = (float)d;
                    tmp = (string)msg["2007"];
                    if (tmp != null && tmp.Length > 0 && Utils.TryParseInt(tmp, ref i))
                        q4.LastSize = i;

                    tmp = (string)msg["2003"];
                    if (tmp != null && tmp.Length > 0 && Utils.TryParseDouble(tmp, ref d))
                        q4.Bid = (float)d;
                    tmp = (string)msg["2004"];
                    if (tmp != null && tmp.Length > 0 && Utils.TryParseDouble(tmp, ref d))
                        q4.Ask = (float)d;
                    tmp = (string)msg["2005"];
                    if (tmp != null && tmp.Length > 0 && Utils.TryParseInt(tmp, ref i))
                        q4.BidSize = i;
                    tmp = (string)msg["2006"];
                    if (tmp != null && tmp.Length > 0 && Utils.TryParseInt(tmp, ref i))
                        q4.AskSize = i;

                    tmp = (string)msg["2008"];
                    if (tmp != null && tmp.Length > 0 && Utils.TryParseDouble(tmp, ref d))
                        q4.PrevClose = (float)d;

                    tmp = (string)msg["2009"];
                    if (tmp != null && tmp.Length > 0 && Utils.TryParseDouble(tmp, ref d))
                        q4.High = (float)d;
                    tmp = (string)msg["2010"];
                    if (tmp != null && tmp.Length > 0 && Utils.TryParseDouble(tmp, ref d))
                        q4.Low = (float)d;
                    tmp = (string)msg["2011"];
                    if (tmp != null && tmp.Length > 0 && Utils.TryParseDouble(tmp, ref d))
                        q4.Open = (float)d;

                    // Only "20020" and "20021" change Tick; any other value leaves the direction
                    // from the previous message.
                    tmp = (string)msg["2013"];
                    if (tmp == "20020") //zero tick- new price is the same
                        q4.Tick = enumTickDirection.NONE;
                    else if (tmp == "20021")
                        q4.Tick = enumTickDirection.UP;
                    #endregion

                    // Tag 2043 is used when it parses. Otherwise the time in 2014 and the date in
                    // 2015, when present, are applied to the current local time, so with neither
                    // tag the quote is stamped with the arrival time.
                    tmp = (string)msg["2043"];

                    DateTime tTime = DateTime.Now;
                    if (tmp != null && Utils.ParseTime(tmp, ref tTime))
                        q4.UTCDateTime = tTime;
                    else
                    {
                        tmp = (string)msg["2014"];
                        if (tmp != null) Utils.UpdateTime(tmp, ref tTime);
                        tmp = (string)msg["2015"];
                        if (tmp != null) Utils.UpdateDate(tmp, ref tTime);
                        q4.UTCDateTime = tTime;
                    }
                    OnMessage((Quote4Message)q4.GetClone());
                }
            }


        }

        /// <summary>
        /// Both a refusal ('D') and an acceptance ('G') release Logon. The ack is stored before the
        /// event is set, so Logon reads this message. A ForexMode property of "false" is then
        /// published to listeners for either outcome.
        /// </summary>
        private void HandleLogon(MIROLIAMessage msg)
        {
            Logger.log("HandleLogon({0})", msg.ToString());
            if (msg.Code == 'D' || msg.Code == 'G')
            {
                m_AckMessage = msg;
                m_AckEvent.Set();
                QuotePropertyMessage mes = new QuotePropertyMessage();
                mes.Name = "ForexMode";
                mes.Value = "false";
                OnMessage(mes);
            }
        }

        /// <summary>
        /// Handles '3' messages. A trade is published only when tag 2002 gives a price and tag 2007
        /// gives a size; a price with no valid size is cached but not published. A missing or
        /// unparsable 2039 gives LType 0, and a missing 2022 gives an empty Exchange.
        /// </summary>
        private void OnQuoteThree(MIROLIAMessage msg)
        {
            string symbol = (string)msg["1003"];
            if (symbol != null && symbol.Length > 0)
            {
                Quote3Message q = null;
                lock (m_QuoteThreeSubscriptions)
                {
                    q = (Quote3Message)m_QuoteThreeSubscriptions[symbol];
                    if (q == null)
                        m_QuoteThreeSubscriptions[symbol] = q = new Quote3Message();

                }

                q.Symbol = symbol;
                double d = 0;
                int i = 0;
                string tmp = (string)msg["2002"];
                if (tmp != null && Utils.TryParseDouble(tmp, ref d))
                {
                    q.Price = (float)d;
                    tmp = (string)msg["2007"];
                    if (tmp == null || !Utils.TryParseInt(tmp, ref i)) return;
                    q.Size = i;
                    if ((q.Exchange = (string)msg["2022"]) == null) q.Exchange = "";
                    tmp = (string)msg["2039"];
                    if (tmp == null || !Utils.TryParseInt(tmp, ref i))
                        q.LType = 0;
                    else q.LType = i;
                    // Without a full time in 2043, the time of day from 2014 is placed on today's
                    // UTC date, or on the previous day if it is later than the current UTC time.
                    // For example, at 00:05:00 UTC a trade stamped 23:59:30 gives 86370 > 300
                    // seconds and is dated the day before. The result goes through CorrectTime. A
                    // missing tag makes DateTime.Parse throw, and the catch then stamps the trade
                    // with the current UTC time.
                    tmp = (string)msg["2043"];
                    DateTime dt1 = DateTime.Now;
                    if (tmp != null && Utils.ParseTime(tmp, ref dt1))
                        q.UTCTime = dt1;
                    else
                    {
                        tmp = (string)msg["2014"];
                        DateTime dt2 = DateTime.UtcNow;
                        DateTimeFormatInfo timeInfo = new DateTimeFormatInfo();
                        timeInfo.ShortTimePattern = "hh:mm:ss";
                        try
                        {
                            DateTime time = DateTime.Parse(tmp, timeInfo);
                            int seconds = time.Hour * 3600 + time.Minute * 60 + time.Second;
                            int curseconds = dt2.Hour * 3600 + dt2.Minute * 60 + dt2.Second;
                            if (seconds > curseconds) //previous day
                            {
                                DateTime prevday = new DateTime(dt2.Year, dt2.Month, dt2.Day, dt2.Hour, dt2.Minute, dt2.Second);
                                prevday = prevday.AddDays(-1);
                                time = new DateTime(prevday.Year, prevday.Month, prevday.Day, time.Hour, time.Minute, time.Second);
                            }
                            else
                            {
                                time = new DateTime(dt2.Year, dt2.Month, dt2.Day, time.Hour, time.Minute, time.Second);
                            }
                            q.UTCTime = m_PermissionServer.CorrectTime(time);

                        }
                        catch (Exception)
                        {
                            q.UTCTime = dt2;
                        }
                    }
                    OnMessage((Message)q.GetClone());
                }

            }

        }

        /// <summary>
        /// Backing delegate for the VendorMessage event, raised through OnVendorMessage.
        /// </summary>
        VendorMessageDelegate m_OnVendorMessage;
        /// <summary>
        /// Called by the base processor with one buffered message text. A text that does not parse
        /// is ignored and not counted. Codes without a handler are still counted, so any parsed
        /// traffic keeps the heartbeat from forcing a reconnect.
        /// </summary>
        protected override void OnProcess(object message)
        {
            StringBuilder sb = (StringBuilder)message;
            MIROLIAMessage msg = MIROLIAMessage.Create(sb);
            if (msg != null)
            {
                switch (msg.Code)
                {
                    case 'D':
                    case 'G':
                        HandleLogon(msg);
                        break;
                    case 'N':
                        OnQuoteOne(msg);
                        break;
                    case '1':
                        OnFundamental(msg);
                        break;
                    case '2':
                        OnQuoteTwo(msg);
                        break;
                    case '4':
                        OnQuoteFour(msg);
                        break;
                    case '3':
                        OnQuoteThree(msg);
                        break;
                }
                IncrementHeartBeatCounter();
            }
        }

        #region quotestream implementation

        /// <summary>
        /// The state array is laid out as { symbols, callback, services }. The work runs on the
        /// calling thread, and the callback, when given, fires only after every symbol has been
        /// handled.
        /// </summary>
        protected virtual void BeginSubscribeGroupCallback(object state)
        {
            object[] objectState = (object[])state;
            SubscribeGroup((string[])objectState[0], (object[])objectState[2]);

            if (objectState[1] != null)
                ((SubcribeGroupCallbackDelegate)objectState[1])((string[])objectState[0], (object[])objectState[2]);
        }

        /// <summary>
        /// services[0] must be an int[] parallel to symbols, giving each symbol its own service
        /// code. For example, symbols { "A", "B" } with codes { 1, 2 } subscribe A to fundamentals
        /// and quote one, and B to quote two. It returns true whatever the individual results are.
        /// </summary>
        public bool SubscribeGroup(string[] symbols, object[] services)
        {
            int[] servs = (int[])services[0];

            for (int i = 0; i < symbols.Length; i++)
            {
                string symbol = symbols[i];
                Subscribe(symbol, new object[] { servs[i] });
            }
            return true;
        }

        /// <summary>
        /// Same layout as the subscribe callback, but it calls UnSubscribeGroup; it is reached from
        /// UnBeginSubscribeGroup and runs on the calling thread.
        /// </summary>
        protected virtual void BeginUnSubscribeGroupCallback(object state)
        {
            object[] objectState = ((object[])state);
            UnSubscribeGroup((string[])objectState[0], (object[])objectState[2]);

            if (objectState[1] != null)
                ((SubcribeGroupCallbackDelegate)objectState[1])((string[])objectState[0], (object[])objectState[2]);

        }

        /// <summary>
        /// Runs the subscriptions on the calling thread before returning.
        /// </summary>
        public void BeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack,
            object[] services)
        {
            BeginSubscribeGroupCallback(new object[] { symbols, callBack, services });
        }

        /// <summary>
        /// Same parallel int[] in services[0] as SubscribeGroup; each symbol is unsubscribed from
        /// its own service, and it returns true whatever the individual results are.
        /// </summary>
        public bool UnSubscribeGroup(string[] symbols, object[] services)
        {
            int[] servs = (int[])services[0];

            for (int i = 0; i < symbols.Length; i++)
            {
                string symbol = symbols[i];
                Unsubscribe(symbol, new object[] { servs[i] });
            }
            return true;
        }

        public void UnBeginSubscribeGroup(string[] symbols, SubcribeGroupCallbackDelegate callBack,
            object[] services)
        {
            BeginUnSubscribeGroupCallback(new object[] { symbols, callBack, services });
        }

        /// <summary>
        /// Both Begin methods complete synchronously and then invoke the callback, if any, with the
        /// same arguments.
        /// </summary>
        public void BeginSubscribe(string symbol, SubcribeCallbackDelegate callBack,
           object[] services)
        {
            Subscribe(symbol, services);

            if (callBack != null)
                callBack(symbol, services);
        }

        public void BeginUnsubscribe(string symbol, SubcribeCallbackDelegate callBack,
           object[] services)
        {
            Unsubscribe(symbol, services);

            if (callBack != null)
                callBack(symbol, services);
        }

        /// <summary>
        /// services[0] must hold a boxed int service code: 1 is fundamentals (two requests), 2 is
        /// quote two, 8 is quote four and 4 is quote three. Code 3 and unknown codes change nothing
        /// but still return true. The symbol is recorded even while not connected, and Resubscribe
        /// sends it after the next logon. A symbol already in its table is not sent again. The
        /// result is false only when there is no stream.
        /// </summary>
        public bool Subscribe(string symbol, object[] services)
        {
            CallOnMsgSndRcv(MessageType.OUT_MESSAGE); // set sinal_out on the toolbar

            MIROLIANetStream ns = null;
            bool success = false;
            lock (m_NetStream)
            {
                ns = m_NetStream;
                if (ns != null)
                {
                    // send is set only when the symbol is newly added, so a repeated subscribe
                    // writes nothing.
                    bool send = false;
                    int svc = (int)services[0];
                    switch (svc)
                    {
                        case 1:
                            lock (m_FundamentalSubscriptions)
                                if (m_FundamentalSubscriptions.ContainsKey(symbol) == false)
                                {
                                    m_FundamentalSubscriptions.Add(symbol, null);
                                    send = true;
                                }
                            if (send && m_State == STATE_CONNECTED)
                            {
                                ns.Write(MiroliaFixOutMessageFactory.GetFundamentalMessage(symbol).ToString());
                                ns.Write(MiroliaFixOutMessageFactory.GetSubscribeMessage(symbol, SubscriptionType.QuoteOne).ToString());
                            }
                            break;
                        case 2:
                            lock (m_QuoteTwoSubscriptions)
                                if (m_QuoteTwoSubscriptions.ContainsKey(symbol) == false)
                                {
                                    m_QuoteTwoSubscriptions.Add(symbol, null);
                                    send = true;
                                }
                            if (send && m_State == STATE_CONNECTED)
                                ns.Write(MiroliaFixOutMessageFactory.GetSubscribeMessage(symbol, SubscriptionType.QuoteTwo).ToString());
                            break;
                        case 8:
                            lock (m_QuoteFourSubscriptions)
                                if (m_QuoteFourSubscriptions.ContainsKey(symbol) == false)
                                {
                                    m_QuoteFourSubscriptions.Add(symbol, null);
                                    send = true;
                                }
                            if (send && m_State == STATE_CONNECTED)
                                ns.Write(MiroliaFixOutMessageFactory.GetSubscribeMessage(symbol, SubscriptionType.QuoteFour).ToString());
                            break;
                        case 4:
                            lock (m_QuoteThreeSubscriptions)
                                if (m_QuoteThreeSubscriptions.ContainsKey(symbol) == false)
                                {
                                    m_QuoteThreeSubscriptions.Add(symbol, null);
                                    send = true;
                                }
                            if (send && m_State == STATE_CONNECTED)
                                ns.Write(MiroliaFixOutMessageFactory.GetSubscribeMessage(symbol, SubscriptionType.QuoteThree).ToString());
                            break;
                        case 3: //doesn't work now
                            break;
                    }
                    success = true;
                }
                else success = false;

            }

            return success;
        }

        /// <summary>
        /// Mirrors Subscribe with the same service codes. An unsubscribe is written only for a
        /// symbol that was present and only while connected. Removing the key also discards its
        /// cached quote object, so a later subscribe starts from an empty cache.
        /// </summary>
        public bool Unsubscribe(string symbol, object[] services)
        {
            CallOnMsgSndRcv(MessageType.OUT_MESSAGE);
            MIROLIANetStream ns = null;
            bool success = false;
            lock (m_NetStream)
            {
                ns = m_NetStream;
                if (ns != null)
                {
                    bool send = false;
                    int svc = (int)services[0];
                    switch (svc)
                    {
                        case 1:
                            lock (m_FundamentalSubscriptions)
                                if (m_FundamentalSubscriptions.ContainsKey(symbol))
                                {
                                    m_FundamentalSubscriptions.Remove(symbol);
                                    send = true;
                                }
                            if (send && m_State == STATE_CONNECTED)
                                ns.Write(MiroliaFixOutMessageFactory.GetUnsubscribeMessage(symbol, SubscriptionType.QuoteOne).ToString());
                            break;
                        case 2:
                            lock (m_QuoteTwoSubscriptions)
                                if (m_QuoteTwoSubscriptions.ContainsKey(symbol))
                                {
                                    m_QuoteTwoSubscriptions.Remove(symbol);
                                    send = true;
                                }
                            if (send && m_State == STATE_CONNECTED)
                                ns.Write(MiroliaFixOutMessageFactory.GetUnsubscribeMessage(symbol, SubscriptionType.QuoteTwo).ToString());
                            break;
                        case 8:
                            lock (m_QuoteFourSubscriptions)
                                if (m_QuoteFourSubscriptions.ContainsKey(symbol))
                                {
                                    m_QuoteFourSubscriptions.Remove(symbol);
                                    send = true;
                                }
                            if (send && m_State == STATE_CONNECTED)
                                ns.Write(MiroliaFixOutMessageFactory.GetUnsubscribeMessage(symbol, SubscriptionType.QuoteFour).ToString());
                            break;
                        case 4:
                            lock (m_QuoteThreeSubscriptions)
                                if (m_QuoteThreeSubscriptions.ContainsKey(symbol))
                                {
                                    m_QuoteThreeSubscriptions.Remove(symbol);
                                    send = true;
                                }
                            if (send && m_State == STATE_CONNECTED)
                                ns.Write(MiroliaFixOutMessageFactory.GetUnsubscribeMessage(symbol, SubscriptionType.QuoteThree).ToString());
                            break;
                        case 3://doesn't work now
                            break;
                    }
                    success = true;
                }
                else success = false;
            }
            return success;
        }
        #endregion

        /// <summary>
        /// Container created in the constructor around this processor; GetInstrumentMessage looks
        /// symbols up through it.
        /// </summary>
        Vendor.data.MiroliaITSContainer m_cIts;

        public InstrumentMessage GetInstrumentMessage(string symbol)
        {
            return ((BaseITSContainer)m_cIts).GetInstrumentMessage(symbol);
        }

        /// <summary>
        /// Holds the registered IMessageListener objects and doubles as the lock for every change
        /// to that list.
        /// </summary>
        ArrayList m_Messages = new ArrayList();
        /// <summary>
        /// The listener list is copied under the lock into a buffer of this call's own, and the
        /// listeners are called outside the lock, so a listener may add or remove listeners during
        /// delivery, and the permission server's and the quote thread's messages do not share it.
        /// </summary>
        void OnMessage(Message m)
        {
            CallOnMsgSndRcv(MessageType.IN_MESSAGE); // set sinal_in on the toolbar
            ArrayList m_Listeners1 = new ArrayList();
            lock (m_Messages)
            {
                foreach (Object o in m_Messages)
                    m_Listeners1.Add(o);
            }
            foreach (IMessageListener listener in m_Listeners1)
                listener.newMessage(m);
        }

        /// <summary>
        /// Duplicate registrations are ignored, so a listener receives each message once.
        /// </summary>
        public void AddListener(IMessageListener listener)
        {
            lock (m_Messages)
            {
                if (m_Messages.Contains(listener) == false)
                    m_Messages.Add(listener);
            }
        }
        /// <summary>
        /// Removing a listener that is not registered does nothing.
        /// </summary>
        public void RemoveListener(IMessageListener listener)
        {
            lock (m_Messages)
            {
                if (m_Messages.Contains(listener) == true)
                    m_Messages.Remove(listener);
            }
        }

        #region vendor implementation

        /// <summary>
        /// Outgoing vendor messages are ignored by this processor.
        /// </summary>
        public virtual void SendMessageToVendor(Hashtable message)
        { }

        /// <summary>
        /// Raises VendorMessage with this processor as sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnVendorMessage(Hashtable message)
        {
            if (m_OnVendorMessage != null)
                m_OnVendorMessage(this, message);
        }

        public event VendorMessageDelegate VendorMessage
        {
            add { m_OnVendorMessage += value; }
            remove { m_OnVendorMessage -= value; }
        }

        /// <summary>
        /// Text and XML messages are not handled; each returns a fixed string, and the Begin
        /// variants pass that string straight to the callback on the calling thread.
        /// </summary>
        public string SendTextMessage(string message, string pin)
        {
            return "Not supported";
        }

        public void BeginSendTextMessage(string message, string pin, SendMessageDelegate callBack)
        {
            if (callBack != null)
                callBack(this, SendTextMessage(message, pin));
        }

        public string SendXmlMessage(string message)
        {
            return "Not implemented";
        }

        public void BeginSendXmlMessage(string message, SendMessageDelegate callBack)
        {
            if (callBack != null)
                callBack(this, SendXmlMessage(message));
        }
        #endregion

        #region quotestream members

        public string VendorName
        {
            get { return "MIROLIA"; }
        }

        public event ConnectStateDelegate OnDisconnect;
        public event ConnectStateDelegate OnConnect;

        /// <summary>
        /// A forex symbol is exactly seven characters with '/' in the fourth place, such as
        /// "ABC/DEF". The parsers use this test to scale forex sizes down.
        /// </summary>
        public bool IsForex(string symbol)
        {
            return symbol != null && symbol.Length == 7 && symbol[3] == '/';
        }
        /// <summary>
        /// Options are marked by a leading '+' and futures by a leading '/'; null and empty symbols
        /// are neither.
        /// </summary>
        public bool IsOption(string symbol)
        {
            return symbol != null && symbol.Length > 0 && symbol[0] == '+';
        }
        public bool IsFutures(string symbol)
        {
            return symbol != null && symbol.Length > 0 && symbol[0] == '/';
        }

        #endregion

        #region IBaseStream members

        /// <summary>
        /// Builds a table in the shape ConnectQuoteServer reads: "address" as "host:port", plus
        /// "user", "password", "timeOut" and "encryptPass". After a failed logon these hold the
        /// reset values "", "", 0 and the default hash marker, and with no stream the port reads
        /// -1.
        /// </summary>
        public Hashtable GetParameters()
        {
            Hashtable parameters = new Hashtable();
            parameters["address"] = Address + ":" + Port;
            if (m_Login != null)
                parameters["user"] = m_Login;
            if (m_Password != null)
                parameters["password"] = m_Password;
            if (m_EncryptedPassword != null)
                parameters["timeOut"] = m_Timeout;
            if (m_EncryptedPassword != null)
                parameters["encryptPass"] = m_EncryptedPassword;
            return parameters;
        }

        /// <summary>
        /// Parameters passed here are ignored; connection settings come only through Connect and
        /// the permission server.
        /// </summary>
        public void SetParameters(Hashtable pTable)
        {
        }

        #endregion

        #region IbaseStream_event

        /// <summary>
        /// Backing delegate for OnMessageSndRcv: Subscribe and Unsubscribe raise it with
        /// OUT_MESSAGE, and each message delivered to listeners raises it with IN_MESSAGE.
        /// </summary>
        MessageSndRcvDelegate m_OnMessageSndRcv;

        protected virtual void CallOnMsgSndRcv(MessageType msgType)
        {
            if (m_OnMessageSndRcv != null)
                m_OnMessageSndRcv(this, msgType);
        }

        public event MessageSndRcvDelegate OnMessageSndRcv
        {
            add { m_OnMessageSndRcv += value; }
            // The null check means removing a handler when none are attached leaves the delegate
            // null.
            remove { if (m_OnMessageSndRcv != null) m_OnMessageSndRcv -= value; }
        }
        #endregion
    }
}
